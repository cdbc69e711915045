/*
 * These xUnit tests drive MainForm and its control bar without running Main. The constructor
 * writes a small 24x24 TDR file to the temp folder, builds the form and, by reflection, stores the
 * form and the app in D3ViewerApp's private fields. Tests then open the file through Open or an
 * initial-file field, click menu items found by caption through Item, and check that the menu, the
 * bar controls and the application data agree. The last two tests use bare controls: one checks
 * the three command invokers with a recording command, and one checks the typed magnification
 * range on a standalone bar.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MiraTo.D3Viewer.Core;
using MiraTo.D3Viewer.Wellatec;
using MiraTo.D3Viewer.Wellatec.Forms;
using Xunit;

namespace MiraTo.D3Viewer.Tests
{
	/// <summary>
	/// プログラム: MainForm の起動、ファイルを開く・閉じる、メニューとコントロールバーの各コマンド、その同期と入力倍率の範囲。
	/// </summary>
	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// Width and height of the grid, so each per-pixel block in the file holds Side * Side =
		/// 576 entries.
		/// </summary>
		const int Side = 24;
		/// <summary>
		/// The expected titles below end in this file name, " - program.tdr".
		/// </summary>
		readonly string m_file = Path.Combine( Path.GetTempPath(), "program.tdr" );
		/// <summary>
		/// The true argument lets Activator call a non-public parameterless constructor.
		/// </summary>
		readonly D3ViewerApp m_app = (D3ViewerApp)Activator.CreateInstance( typeof( D3ViewerApp ), true );
		readonly MainForm m_form;
		readonly OperateUserControl m_bar;

		// 24x24 の斜面の TDR を書き、Main と同じく D3ViewerApp にメインフォームを持たせる (Main はテストランナーの引数を読むので通さない)
		public ProgramTests()
		{
			// A 64-byte field starting with "um" in UTF-16, with the rest left zero; it is written
			// after each of the two scale values.
			byte[] um = new byte[64];
			Encoding.Unicode.GetBytes( "um" ).CopyTo( um, 0 );
			using( BinaryWriter w = new BinaryWriter( File.Create( m_file ) ) )
			{
				// Layout written in this order: magic, two int sizes, two double-plus-64-byte
				// pairs, 3 bytes per pixel, one ushort per pixel, then a trailing int.
				w.Write( Encoding.ASCII.GetBytes( "TDR1" ) );
				w.Write( Side ); w.Write( Side );
				w.Write( 1.0 ); w.Write( um );
				w.Write( 0.001 ); w.Write( um );
				for( int i = 0; i < Side * Side; i++ ) w.Write( new byte[] { 40, 160, 200 } );
				// The largest value is 575 * 100 = 57500, which is below the ushort maximum of
				// 65535, so the heights rise by 100 per pixel with no wraparound.
				for( int i = 0; i < Side * Side; i++ ) w.Write( (ushort)( i * 100 ) );
				w.Write( 2 );
			}
			// The file must exist before any test opens it through the form.
			m_form = new MainForm();
			m_bar = Find<OperateUserControl>( m_form );
			// frm_ is set on the app instance, and the static app_ field is set with a null
			// target.
			Set( "frm_", m_app, m_form );
			Set( "app_", null, m_app );
		}

		public void Dispose()
		{
			m_form.Dispose();
		}

		/// <summary>
		/// Both Instance and Static are in the flags, so one helper serves both kinds of field.
		/// </summary>
		static void Set( string field, object target, object value )
		{
			typeof( D3ViewerApp ).GetField( field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static ).SetValue( target, value );
		}

		/// <summary>
		/// Depth-first search in Controls order that returns the first match, or null if none is
		/// found.
		/// </summary>
		static T Find<T>( Control parent ) where T : Control
		{
			foreach( Control c in parent.Controls )
			{
				T found = c as T ?? Find<T>( c );
				if( found != null ) return found;
			}
			return null;
		}

		// メニューを見出しの文字 (アクセスキーの "(&X)" を除く) でたどる
		MenuItem Item( params string[] path )
		{
			Menu menu = m_form.Menu;
			// Split('(')[0] keeps the text before the first '(', so "ファイル(&F)" matches "ファイル", and
			// captions such as "5" match unchanged. First throws if no caption matches.
			foreach( string text in path ) menu = menu.MenuItems.Cast<MenuItem>().First( mi => mi.Text.Split( '(' )[0] == text );
			return (MenuItem)menu;
		}

		D3ViewerApplicationData Open()
		{
			// The form is shown before Load, just as the start-up test expects the form to be
			// visible when a file loads.
			m_form.Show();
			D3ViewerApp.Instance.Load( m_file );
			return m_form.D3ViewerControl.D3ViewerData.ApplicationData;
		}

		[Fact]
		public void StartUpTitlesTheFormWithTheProductAndLoadsTheInitialFileWhenShown()
		{
			Assert.Equal( D3ViewerApp.AppName, m_form.Text );
			Assert.Equal( new[] { "ファイル(&F)", "編集(&E)", "表示(&V)", "ヘルプ(&H)" }, m_form.Menu.MenuItems.Cast<MenuItem>().Select( mi => mi.Text ) );
			Assert.False( Item( "ファイル", "閉じる" ).Enabled );
			Assert.False( m_bar.ResetButton.Enabled );
			Assert.True( Item( "ファイル", "開く" ).Enabled );

			// The initial file is set before Show, and the assertions after it expect the load to
			// happen when the form is shown.
			Set( "strInitFile_", m_app, m_file );
			m_form.Show();
			Assert.Equal( D3ViewerApp.AppName + " - program.tdr", m_form.Text );
			Assert.Equal( m_file, m_form.D3ViewerControl.D3ViewerData.FileName );
			Assert.True( Item( "ファイル", "閉じる" ).Enabled );
			Assert.True( m_bar.CopyButton.Enabled );
		}

		[Fact]
		public void FileCloseDropsTheDataRestoresTheTitleAndDisablesTheCommands()
		{
			Open();
			Item( "ファイル", "閉じる" ).PerformClick();
			Assert.Null( m_form.D3ViewerControl.D3ViewerData );
			Assert.Equal( D3ViewerApp.AppName, m_form.Text );
			Assert.False( Item( "編集", "コピー" ).Enabled );
			Assert.False( m_bar.ZAxisMagTrackBar.Enabled );
			Assert.False( Item( "表示", "メッシュ表示" ).Enabled );
		}

		[Fact]
		public void DroppingOneTdrFileOpensItAndOtherDropsAreRefused()
		{
			// OnDragEnter is protected, so it is raised by reflection instead of by a real drag.
			MethodInfo raise = typeof( Control ).GetMethod( "OnDragEnter", BindingFlags.NonPublic | BindingFlags.Instance );
			// A .tdv file dropped before the form is shown must be refused with None.
			DragEventArgs tdv = new DragEventArgs( new DataObject( DataFormats.FileDrop, new[] { "a.tdv" } ), 0, 0, 0, DragDropEffects.All, DragDropEffects.None );
			raise.Invoke( m_form, new object[] { tdv } );
			Assert.Equal( DragDropEffects.None, tdv.Effect );

			m_form.Show();
			DragEventArgs e = new DragEventArgs( new DataObject( DataFormats.FileDrop, new[] { m_file } ), 0, 0, 0, DragDropEffects.All, DragDropEffects.None );
			raise.Invoke( m_form, new object[] { e } );
			Assert.Equal( DragDropEffects.Copy, e.Effect );
			// After the drop is handled, the test expects the effect to be None again and the file
			// to be open.
			typeof( Control ).GetMethod( "OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( m_form, new object[] { e } );
			Assert.Equal( DragDropEffects.None, e.Effect );
			Assert.Equal( D3ViewerApp.AppName + " - program.tdr", m_form.Text );
		}

		[Fact]
		public void DisplayMethodFromMenuOrRadioButtonSetsTheModeAndChecksTheOther()
		{
			D3ViewerApplicationData app = Open();
			Item( "表示", "表示方法", "擬似カラー" ).PerformClick();
			Assert.Equal( DisplayMethods.Surface, app.D3DispMode );
			Assert.True( m_bar.PseudoColorRadioButton.Checked );
			Assert.False( m_bar.NormalRadioButton.Checked );

			m_bar.WireframeRadioButton.PerformClick();
			Assert.Equal( DisplayMethods.WireFrame, app.D3DispMode );
			Assert.True( Item( "表示", "表示方法", "ワイヤフレーム" ).Checked );
			Assert.False( Item( "表示", "表示方法", "擬似カラー" ).Checked );
		}

		[Fact]
		public void ZAxisRatioFollowsTheSubmenuTheTrackBarAndTheTypedMagnification()
		{
			D3ViewerApplicationData app = Open();
			TextBox typed = Find<TextBox>( m_bar );
			Item( "表示", "Z軸倍率", "5" ).PerformClick();
			Assert.Equal( 5.0, app.D3RatioZ );
			Assert.Equal( 5, m_bar.ZAxisMagTrackBar.Value );

			// Setting the trackbar in code is still expected to change the ratio and to move the
			// submenu check from 5 to 3.
			m_bar.ZAxisMagTrackBar.Value = 3;
			Assert.Equal( 3.0, app.D3RatioZ );
			Assert.True( Item( "表示", "Z軸倍率", "3" ).Checked );
			Assert.False( Item( "表示", "Z軸倍率", "5" ).Checked );

			// 任意倍率: 入力欄が開きトラックバーが閉じる。数でない入力は無視され、1 倍ボタンは入力欄を 1 にする
			m_bar.ZAxisMagAnyCheckBox.Checked = true;
			Assert.True( Item( "表示", "任意Z軸倍率入力" ).Checked );
			Assert.True( typed.Enabled );
			Assert.False( m_bar.ZAxisMagTrackBar.Enabled );
			// ToString uses the current culture, so the text carries that culture's decimal
			// separator.
			typed.Text = 2.5.ToString();
			Assert.Equal( 2.5, app.D3RatioZ );
			typed.Text = "x";
			Assert.Equal( 2.5, app.D3RatioZ );
			m_bar.ZAxis1xButton.PerformClick();
			Assert.Equal( "1", typed.Text );
			Assert.Equal( 1.0, app.D3RatioZ );

			// 任意倍率を外すとトラックバーの倍率に戻る
			Item( "表示", "任意Z軸倍率入力" ).PerformClick();
			// Clearing the flag from the menu must also uncheck the bar's box and re-enable the
			// trackbar, which still holds 3.
			Assert.False( m_bar.ZAxisMagAnyCheckBox.Checked );
			Assert.True( m_bar.ZAxisMagTrackBar.Enabled );
			Assert.Equal( 3.0, app.D3RatioZ );
			Assert.Equal( "3", typed.Text );
			m_bar.ZAxis1xButton.PerformClick();
			Assert.Equal( 1.0, app.D3RatioZ );
		}

		[Fact]
		public void OnOffCommandsToggleWhatTheyNameAndMeshDivideCountSetsBothAxes()
		{
			D3ViewerApplicationData app = Open();
			Item( "表示", "スケール表示" ).PerformClick();
			Assert.False( app.D3DispScaleLine );
			Assert.False( m_bar.ScaleCheckBox.Checked );
			m_bar.ScaleCheckBox.Checked = true;
			Assert.True( app.D3DispScaleLine );
			Assert.True( Item( "表示", "スケール表示" ).Checked );

			Item( "表示", "高さ逆転表示" ).PerformClick();
			Item( "表示", "パースペクティブ投影" ).PerformClick();
			Assert.True( app.InvertZ );
			Assert.False( app.EnablePerspective );

			Assert.False( Item( "表示", "メッシュ分割量" ).MenuItems[0].Enabled );
			Item( "表示", "メッシュ表示" ).PerformClick();
			Assert.True( app.MeshEnable );
			Assert.True( Item( "表示", "メッシュカラー" ).Enabled );
			Item( "表示", "メッシュ分割量", "6" ).PerformClick();
			Assert.Equal( 6, app.MeshDivideCountX );
			Assert.Equal( 6, app.MeshDivideCountY );

			Item( "表示", "コントロールバー" ).PerformClick();
			Assert.False( m_bar.Visible );
		}

		[Fact]
		public void ResetRestoresModeRatioScaleAndViewAndSyncsTheControls()
		{
			D3ViewerApplicationData app = Open();
			Item( "表示", "表示方法", "ワイヤフレーム" ).PerformClick();
			Item( "表示", "Z軸倍率", "7" ).PerformClick();
			Item( "表示", "スケール表示" ).PerformClick();
			m_bar.ZAxisMagAnyCheckBox.Checked = true;
			// After the rotation, the reset is expected to bring Matrix[0, 0] back to 1.0,
			// compared to 9 decimal places.
			m_form.D3ViewerControl.ModelView.Rotate( 30, 40 );

			m_bar.ResetButton.PerformClick();
			Assert.Equal( DisplayMethods.Texture, app.D3DispMode );
			Assert.True( Item( "表示", "表示方法", "陰影" ).Checked );
			Assert.Equal( 1.0, app.D3RatioZ );
			Assert.Equal( 1, m_bar.ZAxisMagTrackBar.Value );
			Assert.True( m_bar.ZAxisMagTrackBar.Enabled );
			Assert.False( Item( "表示", "任意Z軸倍率入力" ).Checked );
			Assert.True( app.D3DispScaleLine );
			Assert.Equal( 1.0, m_form.D3ViewerControl.ModelView.Matrix[0, 0], 9 );
			// 陰影のラジオボタンが選ばれたままでも、データの表示方法を戻す
			app.D3DispMode = DisplayMethods.Surface;
			m_bar.ResetButton.PerformClick();
			Assert.Equal( DisplayMethods.Texture, app.D3DispMode );
		}

		// 実行されるたびに、そのときの invoker の値を記録するコマンド
		class Recorder : Wellatec.Command.ICommand
		{
			/// <summary>
			/// Each Execute adds the invoker's current value, in call order; the receiver is
			/// ignored.
			/// </summary>
			public readonly System.Collections.Generic.List<object> Runs = new System.Collections.Generic.List<object>();
			public Func<object, object> Read;
			public void Execute( object invoker, object receiver ) { Runs.Add( Read( invoker ) ); }
		}

		[Fact]
		public void InvokersRunTheCommandOnceForEachUserChangeWithTheNewValueAndNotWhenCodeSetsThem()
		{
			Panel panel = new Panel();
			RadioButton rb1 = new RadioButton(), rb2 = new RadioButton();
			CheckBox cb1 = new CheckBox(), cb2 = new CheckBox();
			TrackBar tb = new TrackBar();
			panel.Controls.AddRange( new Control[] { rb1, rb2, cb1, cb2, tb } );
			MenuItem radioMenu = new MenuItem(), onOffMenu = new MenuItem(), trackMenu = new MenuItem();

			Recorder radio = new Recorder { Read = i => ( (RadioCommandInvoker)i ).Selected };
			RadioCommandInvoker rci = new RadioCommandInvoker( radio );
			rci.Add( rb1, 1 );
			rci.Add( rb2, 2 );
			rci.Add( radioMenu, 1 );
			// A value set in code must not run the command. The user check of rb2 records 2 and
			// the menu click records 1, giving { 2, 1 } and leaving rb1 checked.
			rci.Selected = 1;
			rb2.Checked = true;
			radioMenu.PerformClick();
			Assert.Equal( new object[] { 2, 1 }, radio.Runs );
			Assert.True( rb1.Checked );
			Assert.False( rb2.Checked );

			Recorder onOff = new Recorder { Read = i => ( (OnOffCommandInvoker)i ).Checked };
			OnOffCommandInvoker oci = new OnOffCommandInvoker( onOff );
			oci.Add( cb1 );
			oci.Add( cb2 );
			oci.Add( onOffMenu );
			// The value set in code is not recorded. Unchecking cb1 records false and mirrors to
			// cb2, and the menu click toggles back to true for both.
			oci.Checked = true;
			cb1.Checked = false;
			Assert.False( cb2.Checked );
			onOffMenu.PerformClick();
			Assert.Equal( new object[] { false, true }, onOff.Runs );
			Assert.True( cb1.Checked && cb2.Checked );

			Recorder track = new Recorder { Read = i => ( (TrackCommandInvoker)i ).Value };
			TrackCommandInvoker tci = new TrackCommandInvoker( track );
			tci.Add( tb );
			// With range 0 to 10 and step 1, submenu index i stands for value i, so MenuItems[6]
			// selects 6 and MenuItems[8] is checked once the trackbar reaches 8.
			tci.Add( trackMenu, 0, 10, 1 );
			tci.Value = 4;
			trackMenu.MenuItems[6].PerformClick();
			// Setting the trackbar directly counts as a change and records 8, while tci.Value = 4
			// above records nothing.
			tb.Value = 8;
			Assert.Equal( new object[] { 6, 8 }, track.Runs );
			Assert.True( trackMenu.MenuItems[8].Checked );
			panel.Dispose();
		}

		[Fact]
		public void TypedMagnificationIsANumberFrom0To10000AndSettingItAlwaysRaisesTheEvent()
		{
			OperateUserControl bar = new OperateUserControl();
			TextBox typed = Find<TextBox>( bar );
			int raised = 0;
			bar.OnChangedZAxisMag += delegate { raised++; };
			// Setting the same value twice still raises the event twice.
			bar.ZAxisMag = 10000;
			bar.ZAxisMag = 10000;
			Assert.Equal( 2, raised );
			Assert.Equal( "10000", typed.Text );
			Assert.Equal( 10000.0, bar.ZAxixAnyMag );
			typed.Text = "0";
			Assert.Equal( 0.0, bar.ZAxixAnyMag );
			// -1 and 10001 lie just outside 0 to 10000, and NaN is rejected as out of range too.
			// The error comes when ZAxixAnyMag is read, not when the text is typed.
			foreach( string text in new[] { "-1", "10001", double.NaN.ToString() } )
			{
				typed.Text = text;
				Assert.Throws<ArgumentOutOfRangeException>( () => bar.ZAxixAnyMag );
			}
			// Text that is not a number makes the read throw FormatException instead of a range
			// error.
			typed.Text = "x";
			Assert.Throws<FormatException>( () => bar.ZAxixAnyMag );
		}
	}
}
