/*
 * Keeps track bars and generated numeric menu items in step with one integer value. Moving a bar
 * or clicking a menu entry sets Value, which pushes it to every bar and menu check and then runs
 * the command. Setting Value from code only syncs the controls.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MiraTo.D3Viewer.Wellatec.Command;

namespace MiraTo.D3Viewer.Wellatec.Forms
{
	public class TrackCommandInvoker : BaseCommandInvoker
	{
		private ArrayList trackBars_ = new ArrayList();
		private ArrayList menuItems_ = new ArrayList();
		private Hashtable menuToValues_ = new Hashtable();

		private int value_ = 0;
		// 自分でトラックバーを動かしている間は、ValueChanged でコマンドを実行しない
		private bool bSetting_ = false;

		public TrackCommandInvoker()
		{
		}

		public TrackCommandInvoker( ICommand command ) : base( command )
		{
		}

		public int Value
		{
			get { return value_; }
			// Setting a track bar's Value raises ValueChanged, which runs no command while this sets
			// the track bars.
			set
			{
				value_ = value;

				SetTrackBarValue();
				SetMenuValue();
			}
		}

		public void Add( TrackBar trackBar )
		{
			// The value is set before hooking ValueChanged, so registering a bar runs no command;
			// a bar whose range excludes the current value throws.
			trackBar.Value = value_;
			trackBar.ValueChanged += new EventHandler( InvokeTrackCommand );
			trackBars_.Add( trackBar );
		}

		public void Add( MenuItem menuItem, int min, int max, int step )
		{
			// Builds one entry per step from min up to max inclusive: min 0, max 9, step 4 gives
			// 0, 4 and 8. A step of zero or less never ends the loop.
			for ( int i = min; i <= max; i += step )
			{
				MenuItem mi = new MenuItem();
				mi.Text = i.ToString();
				mi.RadioCheck = true;
				mi.Click += new EventHandler( InvokeMenuCommand );

				if ( i == Value )
				{
					mi.Checked = true;
				}

				menuToValues_.Add( mi, i );
				menuItem.MenuItems.Add( mi );
			}

			menuItems_.Add( menuItem );
		}

		protected override void EnableControls()
		{
			foreach ( TrackBar tb in trackBars_ )
			{
				tb.Enabled = Enabled;
			}

			// Only the generated entries are enabled or disabled, not the parent menu item.
			foreach ( MenuItem mi in menuToValues_.Keys )
			{
				mi.Enabled = Enabled;
			}
		}

		private void InvokeTrackCommand( object sender, EventArgs e )
		{
			TrackBar tb = ( TrackBar )sender;
			if ( bSetting_ )
			{
				return;
			}

			Value = tb.Value;
			InvokeCommand();
		}

		private void InvokeMenuCommand( object sender, EventArgs e )
		{
			MenuItem mi = ( MenuItem )sender;

			Value = ( int )menuToValues_[ mi ];
			InvokeCommand();
		}

		private void SetTrackBarValue()
		{
			bSetting_ = true;
			foreach ( TrackBar tb in trackBars_ )
			{
				tb.Value = value_;
			}
			bSetting_ = false;
		}

		private void SetMenuValue()
		{
			foreach ( MenuItem topMi in menuItems_ )
			{
				foreach ( MenuItem mi in topMi.MenuItems )
				{
					// Every child of a registered parent menu must have come from Add, or unboxing
					// the missing table entry fails.
					int val = ( int )menuToValues_[ mi ];
					mi.Checked = ( val == Value );
				}
			}
		}
	}
}
