/*
 * Keeps groups of radio buttons and radio menu items in step with one selected value, with each
 * control registered under the value it stands for. A user pick on either kind records the
 * control's value, syncs the other kind and runs the command. Setting Selected syncs both kinds
 * without running it. Programmatic checks are guarded by a flag so the radio buttons' change
 * events do not fire the command back.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using MiraTo.D3Viewer.Core.Utility;
using MiraTo.D3Viewer.Wellatec.Command;

namespace MiraTo.D3Viewer.Wellatec.Forms
{
	public class RadioCommandInvoker : BaseCommandInvoker
	{
		/// <summary>
		/// Both tables map a value to an ArrayList of controls, so several controls can share one
		/// value.
		/// </summary>
		private Hashtable htRadioButton_ = new Hashtable();
		private Hashtable htMenuItem_ = new Hashtable();
		
		private object val_ = null;
		// 自分でチェックを動かしている間は、ボタンの CheckedChanged でコマンドを実行しない
		private bool bSetting_ = false;

		public RadioCommandInvoker()
		{
		}

		public RadioCommandInvoker( ICommand command ) : base( command )
		{
		}

		public object Selected
		{
			get { return val_; }
			set
			{
				val_ = value;

				SetRadioButtonChecked();
				SetMenuItemChecked();
			}
		}

		/// <summary>
		/// Several buttons may be registered for the same value; each one gets its own
		/// CheckedChanged handler.
		/// </summary>
		public void Add( RadioButton rb, object val )
		{
			ArrayList list = GetRadioButtonList( val );
			list.Add( rb );

			// CheckedChanged also fires on the button being unchecked; only the newly checked one
			// runs the command.
			rb.CheckedChanged += new EventHandler( InvokeRadioCommand );
		}

		public void Add( MenuItem mi, object val )
		{
			ArrayList list = GetMenuItemList( val );
			list.Add( mi );

			mi.RadioCheck = true;
			mi.Click += new EventHandler( InvokeMenuItemCommand );
		}

		protected override void EnableControls()
		{
			foreach ( ArrayList list in htRadioButton_.Values )
			{
				foreach ( RadioButton rb in list )
				{
					rb.Enabled = Enabled;
				}
			}

			foreach ( ArrayList list in htMenuItem_.Values )
			{
				foreach ( MenuItem mi in list )
				{
					mi.Enabled = Enabled;
				}
			}
		}

		private ArrayList GetRadioButtonList( object val )
		{
			ArrayList list = ( ArrayList )htRadioButton_[ val ];
			if ( list == null )
			{
				list = new ArrayList();
				htRadioButton_[ val ] = list;
			}

			return list;
		}

		private ArrayList GetMenuItemList( object val )
		{
			ArrayList list = ( ArrayList )htMenuItem_[ val ];
			if ( list == null )
			{
				list = new ArrayList();
				htMenuItem_[ val ] = list;
			}

			return list;
		}

		private object GetValue( RadioButton rb )
		{
			return GetValue( rb, htRadioButton_ );
		}

		private object GetValue( MenuItem mi )
		{
			return GetValue( mi, htMenuItem_ );
		}

		private object GetValue( object ctrl, Hashtable ht )
		{
			// Finds the value by reference match on the control, scanning every list; a control
			// never added gives null.
			foreach ( object obj in ht.Keys )
			{
				ArrayList list = ( ArrayList )ht[ obj ];
				
				if ( list != null )
				{
					foreach ( object item in list )
					{
						if ( item == ctrl )
						{
							return obj;
						}
					}
				}
			}

			return null;
		}

		private void InvokeRadioCommand( object sender, System.EventArgs e )
		{
			RadioButton rb = ( RadioButton )sender;
			if ( bSetting_ || !rb.Checked )
			{
				return;
			}
			val_ = GetValue( rb );

			SetMenuItemChecked();
			InvokeCommand();
		}

		private void InvokeMenuItemCommand( object sender, System.EventArgs e )
		{
			MenuItem mi = ( MenuItem )sender;
			// Menu items need no guard flag here because changing Checked does not raise Click.
			val_ = GetValue( mi );

			SetMenuItemChecked();
			SetRadioButtonChecked();
			InvokeCommand();
		}

		private void SetRadioButtonChecked()
		{
			bSetting_ = true;
			foreach ( object obj in htRadioButton_.Keys )
			{
				ArrayList list = ( ArrayList )htRadioButton_[ obj ];
				
				if ( list != null )
				{
					bool bCheck = ObjectUtil.IsEquals( obj, val_ );
					// Only buttons of the matching value are checked; buttons of other values are
					// left as they are, and if no key matches val_ nothing changes.
					if ( bCheck )
					{
						foreach ( RadioButton rb in list )
						{
							rb.Checked = bCheck;
						}
					}
				}
			}
			bSetting_ = false;
		}

		private void SetMenuItemChecked()
		{
			foreach ( object obj in htMenuItem_.Keys )
			{
				ArrayList list = ( ArrayList )htMenuItem_[ obj ];
				
				if ( list != null )
				{
					// Unlike the radio buttons, every menu item is set explicitly, so items of
					// other values are cleared.
					bool bCheck = ObjectUtil.IsEquals( obj, val_ );
					
					foreach ( MenuItem mi in list )
					{
						mi.Checked = bCheck;
					}
				}
			}
		}
	}
}
