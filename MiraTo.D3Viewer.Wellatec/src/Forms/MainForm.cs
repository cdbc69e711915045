/*
 * Main window of a 3D data viewer. The constructor builds the designer controls and places a
 * D3ViewerControl inside pnlD3View. It then binds each menu item and control-bar control to a
 * command invoker, and every command gets this form as its receiver. The loaded D3ViewerData on
 * that control is the shared state: UpdateInvokers enables commands and sets check marks from it.
 * Files reach D3ViewerApp.Instance.Load either at startup or by dropping a single .TDR file.
 * GetScreenShot copies the window's pixels into a bitmap through GDI.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MiraTo.D3Viewer.Wellatec.Resources;
using System.Runtime.InteropServices; 
using MiraTo.D3Viewer.Wellatec.Command;
using MiraTo.D3Viewer.Core;

namespace MiraTo.D3Viewer.Wellatec.Forms {
	/// <summary> 
	/// メインフォーム
	/// </summary>
	public class MainForm : System.Windows.Forms.Form{

		#region P/Invoke Windows API
		/// <summary>
		/// GetDC on a window handle returns a device context whose origin is the top-left of the
		/// client area, which is why GetScreenShot converts the source offset into client
		/// coordinates.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetDC")]
		private static extern IntPtr GetDC(IntPtr hWnd);

		/// <summary>
		/// Every DC obtained with GetDC has to be handed back with ReleaseDC on the same window
		/// handle, or the system DC is leaked.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);
        
		/// <summary>
		/// Copies a width-by-height pixel block from the source DC at (xSrc, ySrc) to the
		/// destination DC at (xDst, yDst), using the given raster operation.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "BitBlt")]
		private static extern bool BitBlt(IntPtr hdcDst, int xDst, int yDst, int width, int height,
			IntPtr hdcSrc, int xSrc, int ySrc, int rasterOp);
		/// <summary>
		/// The Win32 raster-operation code for a plain copy of source pixels onto the destination.
		/// </summary>
		private const int SRCCOPY = 0x00CC0020;
		#endregion

		#region フィールド
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem miFile;
		private System.Windows.Forms.MenuItem miEdit;
		private System.Windows.Forms.MenuItem miView;
		private System.Windows.Forms.MenuItem miHelp;
		private System.Windows.Forms.MenuItem miFileOpen;
		private System.Windows.Forms.MenuItem miFileQuit;
		private System.Windows.Forms.MenuItem miEditCopy;
		private System.Windows.Forms.MenuItem miViewViewMethod;
		private System.Windows.Forms.MenuItem miViewZAxis;
		private System.Windows.Forms.MenuItem miViewScale;
		private System.Windows.Forms.MenuItem miViewReset;
		private System.Windows.Forms.MenuItem miHelpAbout;
        private System.Windows.Forms.MenuItem miViewMethodNormal;
		/// <summary>
		/// Main menu holding the File, Edit, View and Help items; InitializeComponent assigns it to
		/// the form's Menu.
		/// </summary>
		private System.Windows.Forms.MainMenu mmMainForm;
		private System.Windows.Forms.MenuItem miViewControlbar;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem miViewMethodPseudoColor;
		/// <summary>
		/// Control bar whose buttons, radio buttons, check boxes and track bar are bound to the
		/// same invokers as the matching menu items.
		/// </summary>
		private OperateUserControl ucControlBar;
		private System.Windows.Forms.Panel pnlView;
		private System.Windows.Forms.MenuItem miFileClose;
		private System.Windows.Forms.HelpProvider helpProvider;

        /// <summary>
        /// 表示メソッド - ワイヤフレームメニュー
        /// </summary>
		private System.Windows.Forms.MenuItem miViewMethodWireframe;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem miFilePrintScreenShot;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem miViewZAxisAnyMag;
		private System.Windows.Forms.MenuItem miFilePreviewScreenShot;
		private System.Windows.Forms.MenuItem miViewInvertZ;
		private System.Windows.Forms.MenuItem miViewPerspective;
		private System.Windows.Forms.MenuItem miViewMesh;
		private System.Windows.Forms.MenuItem miViewMeshColor;
		private System.Windows.Forms.MenuItem miViewMeshDivideCount;
		private System.Windows.Forms.MenuItem miViewPseudoUser;
		private System.Windows.Forms.PrintPreviewDialog screenShotPreviewDialog;
        private System.Windows.Forms.Panel pnlD3View;
        /// <summary>
        /// Open dialog whose filter and title come from resources; commands reach it through
        /// OpenTdvFileDialog.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog ofdTdv;

        /// <summary>
        /// TDVファイル形式で表示するコントロールです。
        /// </summary>
        private D3ViewerControl ucD3View;

        /// <summary>
        /// Each invoker pairs one command object with the UI elements added to it, and enabling or
        /// checking the invoker applies to all of them; these stay null until the constructor
        /// creates them.
        /// </summary>
        private CommandInvoker ciFileOpen_ = null;
        private CommandInvoker ciFileClose_ = null;
        private CommandInvoker ciFilePrintScreenShot_ = null;
        private CommandInvoker ciFilePreviewScreenShot_ = null;
        private CommandInvoker ciEditCopy_ = null;
        /// <summary>
        /// Maps each registered menu item or radio button to a DisplayMethods value, so a single
        /// selection covers the menu and the control bar.
        /// </summary>
        private RadioCommandInvoker rciDispMethod_ = null;
        /// <summary>
        /// Track invokers carry an integer value, shown by a track bar or a menu with a range and
        /// step.
        /// </summary>
        private TrackCommandInvoker tciZAxis_ = null;
        private OnOffCommandInvoker ociAnyMagZAxis_ = null;
        private CommandInvoker ciZAxis1x_ = null;
        private OnOffCommandInvoker ociScale_ = null;
        private CommandInvoker ciReset_ = null;
        private OnOffCommandInvoker ociInvertZ_ = null;
        private OnOffCommandInvoker ociPerspective_ = null;
        private OnOffCommandInvoker ociMesh_ = null;
        private CommandInvoker ciMeshColor_ = null;
        private TrackCommandInvoker tciMeshDivideCount_ = null;
        private CommandInvoker ciPseudoUser_ = null;
        private System.ComponentModel.Container components = null;

        #endregion

        #region イニシャライザ

        /// <summary>
        /// メインフォームのコンストラクタです。
        /// </summary>
		public MainForm() {
			// InitializeComponent must run first: pnlD3View and the control bar's buttons have to
			// exist before they are wired up below.
			InitializeComponent();

            // 3D表示コントロールを作成
            ucD3View = new D3ViewerControl();
            ucD3View.Dock = DockStyle.Fill;
            // The viewer is docked to fill pnlD3View and, as a child control, is disposed with the
            // form.
            this.pnlD3View.Controls.Add(ucD3View);

            // コマンドインボーカを初期化
            ciFileOpen_ = new CommandInvoker(new FileOpenCommand());
            // Every command acts on this form as its receiver and reaches the view and invokers
            // through the public properties below.
            ciFileOpen_.Receiver = this;
            ciFileOpen_.Add(this.miFileOpen);

            // File close and both screenshot commands are menu-only; UpdateInvokers enables them
            // only while data is loaded.
            ciFileClose_ = new CommandInvoker(new FileCloseCommand());
            ciFileClose_.Receiver = this;
            ciFileClose_.Add(this.miFileClose);

            ciFilePrintScreenShot_ = new CommandInvoker(new FilePrintScreenShotCommand());
            ciFilePrintScreenShot_.Receiver = this;
            ciFilePrintScreenShot_.Add(this.miFilePrintScreenShot);

            ciFilePreviewScreenShot_ = new CommandInvoker(new FilePreviewScreenShotCommand());
            ciFilePreviewScreenShot_.Receiver = this;
            ciFilePreviewScreenShot_.Add(this.miFilePreviewScreenShot);

            ciEditCopy_= new CommandInvoker(new EditCopyCommand());
            ciEditCopy_.Receiver = this;
            ciEditCopy_.Add(this.miEditCopy);
            // The menu item and the control-bar button share one invoker, so enabling or disabling
            // it affects both.
            ciEditCopy_.Add(this.ucControlBar.CopyButton);

            // Three items and three radio buttons map onto three display methods.
            rciDispMethod_ = new RadioCommandInvoker(new ViewDispMethodCommand());
            rciDispMethod_.Receiver = this;
            // Each display method is registered twice, once for its menu item and once for its
            // radio button, under the same DisplayMethods value.
            rciDispMethod_.Add(this.miViewMethodNormal, MiraTo.D3Viewer.Core.DisplayMethods.Texture);
            rciDispMethod_.Add(this.miViewMethodPseudoColor, MiraTo.D3Viewer.Core.DisplayMethods.Surface);
            rciDispMethod_.Add(this.miViewMethodWireframe, MiraTo.D3Viewer.Core.DisplayMethods.WireFrame);
            rciDispMethod_.Add(this.ucControlBar.NormalRadioButton, MiraTo.D3Viewer.Core.DisplayMethods.Texture);
            rciDispMethod_.Add(this.ucControlBar.PseudoColorRadioButton, MiraTo.D3Viewer.Core.DisplayMethods.Surface);
            rciDispMethod_.Add(this.ucControlBar.WireframeRadioButton, MiraTo.D3Viewer.Core.DisplayMethods.WireFrame);
            // Texture is the initial selection, so the Normal menu item and radio button start
            // selected.
            rciDispMethod_.Selected = MiraTo.D3Viewer.Core.DisplayMethods.Texture;

            // The Z-axis track bar and the Z-axis menu share this invoker's value.
            tciZAxis_ = new TrackCommandInvoker(new ViewZAxisCommand());
            tciZAxis_.Receiver = this;
            tciZAxis_.Add(this.ucControlBar.ZAxisMagTrackBar);
            // The menu range runs from D3ViewerApp.MinZAxis to MaxZAxis in steps of 1; the track
            // bar is added without a range.
            tciZAxis_.Add(this.miViewZAxis, D3ViewerApp.MinZAxis, D3ViewerApp.MaxZAxis, 1);
            // The starting magnification is 1.
            tciZAxis_.Value = 1;

            // Any-magnification toggle is bound to a menu item and a check box, and starts
            // unchecked.
            ociAnyMagZAxis_ = new OnOffCommandInvoker(new ViewAnyZAxixMagCommand());
            ociAnyMagZAxis_.Receiver = this;
            ociAnyMagZAxis_.Add(this.miViewZAxisAnyMag);
            ociAnyMagZAxis_.Add(this.ucControlBar.ZAxisMagAnyCheckBox);
            ociAnyMagZAxis_.Checked = false;
            // The control bar raises this event when the typed magnification changes; the handler
            // writes it into the loaded data.
            ucControlBar.OnChangedZAxisMag += new EventHandler(this.ucControlBar_OnChangedZAxisMag);

            // The 1x button exists only on the control bar; no menu item is bound to it.
            ciZAxis1x_ = new CommandInvoker(new ViewZAxis1xCommand());
            ciZAxis1x_.Receiver = this;
            ciZAxis1x_.Add(this.ucControlBar.ZAxis1xButton);

            // The scale display starts checked on both the menu item and the check box.
            ociScale_ = new OnOffCommandInvoker(new ViewScaleOnOffCommand());
            ociScale_.Receiver = this;
            ociScale_.Add(this.miViewScale);
            ociScale_.Add(this.ucControlBar.ScaleCheckBox);
			ociScale_.Checked = true;

            // Reset is reachable from the menu and from a control-bar button.
            ciReset_ = new CommandInvoker(new ViewResetCommand());
            ciReset_.Receiver = this;
            ciReset_.Add(this.miViewReset);
            ciReset_.Add(this.ucControlBar.ResetButton);

            // Invert-Z, perspective and mesh are menu-only toggles; UpdateInvokers later
            // overwrites their check marks from the loaded data.
            ociInvertZ_ = new OnOffCommandInvoker(new ViewInvertZOnOffCommand());
            ociInvertZ_.Receiver = this;
            ociInvertZ_.Add(this.miViewInvertZ);

            ociPerspective_ = new OnOffCommandInvoker(new ViewPerspectiveOnOffCommand());
            ociPerspective_.Receiver = this;
            ociPerspective_.Add(this.miViewPerspective);

            ociMesh_ = new OnOffCommandInvoker(new ViewMeshOnOffCommand());
            ociMesh_.Receiver = this;
            ociMesh_.Add(this.miViewMesh);

            // Its Enabled state depends on the mesh toggle as well as on loaded data.
            ciMeshColor_ = new CommandInvoker(new ViewMeshColorCommand());
            ciMeshColor_.Receiver = this;
            ciMeshColor_.Add(this.miViewMeshColor);

            tciMeshDivideCount_ = new TrackCommandInvoker(new ViewMeshDivideCountCommand());
            tciMeshDivideCount_.Receiver = this;
            // The setter accepts 1..image width/height, so the menu stays small: 2, 4, ..., 20.
            tciMeshDivideCount_.Add(this.miViewMeshDivideCount, 2, 20, 2);

            // Pseudo-user is a menu-only command with no check state.
            ciPseudoUser_ = new CommandInvoker(new ViewPseudoUserCommand());
            ciPseudoUser_.Receiver = this;
            ciPseudoUser_.Add(this.miViewPseudoUser);

			// Replaces the title loaded from resources with the application name alone.
			SetTitle(null);
            // These override the icon and title that InitializeComponent loaded from resources.
            screenShotPreviewDialog.Icon = this.Icon;
            screenShotPreviewDialog.Text = Messages.TitlePrintPreview;

			// Runs last, so every command starts disabled until data is loaded.
			UpdateInvokers();
        }
        #endregion        

        #region プロパティ

        /// <summary>
        /// Commands reach the form's dialogs, viewer and invokers only through these read-only
        /// properties.
        /// </summary>
        public System.Windows.Forms.OpenFileDialog OpenTdvFileDialog {
            get { return ofdTdv; }
        }

        public System.Windows.Forms.PrintPreviewDialog ScreenShotPreviewDialog {
            get { return screenShotPreviewDialog; }
        }

        /// <summary>
        /// 3D表示コントロールを取得します。
        /// </summary>
        public D3ViewerControl D3ViewerControl {
            get { return ucD3View; }
        }

        public CommandInvoker CopyInvoker {
            get { return ciEditCopy_; }
        }

        /// <summary>
        /// Lets a command read or change the selected display method, which updates the menu and
        /// the radio buttons together.
        /// </summary>
        public RadioCommandInvoker DispMethodInvoker {
            get { return rciDispMethod_; }
        }

        public TrackCommandInvoker ZAxisInvoker {
            get { return tciZAxis_; }
        }

        /// <summary>
        /// Despite its name, this returns the any-magnification invoker.
        /// </summary>
        public OnOffCommandInvoker ZOptionInvoker {
            get { return ociAnyMagZAxis_; }
        }

        public OnOffCommandInvoker ScaleInvoker {
            get { return ociScale_; }
        }

        public CommandInvoker ResetInvoker {
            get { return ciReset_; }
        }

        /// <summary>
        /// Pass-through to the control bar; whether the magnification field accepts typed input is
        /// kept there, not here.
        /// </summary>
        public bool CanInputZAxixMag {
            get { return ucControlBar.CanInputZAxisMag; }
            set { ucControlBar.CanInputZAxisMag = value; }
        }

        /// <summary>
        /// Write-only; the value goes straight to the control bar.
        /// </summary>
        public int ZMag {
            set { ucControlBar.ZAxisMag = value; }
        }
        #endregion

        #region メソッド

        public void UpdateInvokers() {
            // Every command here is enabled only while data is loaded. File open and quit are not
            // in this list and are never disabled by it. Call this again after loading or closing.
            ciFileClose_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ciFilePrintScreenShot_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ciEditCopy_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            rciDispMethod_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            tciZAxis_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ciZAxis1x_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ociAnyMagZAxis_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
			ociScale_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ciReset_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ciFilePreviewScreenShot_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ciPseudoUser_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ociInvertZ_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ociPerspective_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            ociMesh_.Enabled = (this.D3ViewerControl.D3ViewerData != null);
            // ociMesh_.Checked is set here before it is read below, so the mesh sub-commands
            // follow the new data. For example, data with MeshEnable false leaves the mesh toggle
            // enabled but the colour and count commands disabled.
            if (this.D3ViewerControl.D3ViewerData != null) {
                // The check marks follow the loaded data, which starts with its own settings.
                D3ViewerApplicationData appData = this.D3ViewerControl.D3ViewerData.ApplicationData;
                ociInvertZ_.Checked = appData.InvertZ;
                ociPerspective_.Checked = appData.EnablePerspective;
                ociMesh_.Checked = appData.MeshEnable;
                // Only the X division count feeds the menu value; MeshDivideCountY is not read
                // here.
                tciMeshDivideCount_.Value = appData.MeshDivideCountX;
            }
            // The mesh colour and division count follow the mesh on/off toggle.
            ciMeshColor_.Enabled = (this.D3ViewerControl.D3ViewerData != null && ociMesh_.Checked);
            // With no data, the && makes both commands disabled whatever ociMesh_.Checked still
            // holds from earlier data.
            tciMeshDivideCount_.Enabled = (this.D3ViewerControl.D3ViewerData != null && ociMesh_.Checked);
        }

        /// <summary>
		/// Viewタイトルのセットを行う。
		/// </summary>
		/// <remarks>
		///		ファイル名がnullの時は使用中ファイルなしのタイトルをセットする。
		/// </remarks>
		public void SetTitle(string fn) {
			// With fn null the title is the application name alone; otherwise "AppName - fn", e.g.
			// "AppName - sample.tdr".
			string str = null;
			if ( fn == null) {
				//ファイルが指定されてない場合
				str = string.Format("{0}", D3ViewerApp.AppName);
			}
			else {
				//ファイルが指定されている場合
				str = string.Format("{0} - {1}", D3ViewerApp.AppName, fn);
            }
			this.Text = str;
		}

        /// <summary>
        /// 画面のスクリーンショットを撮ります。
        /// </summary>
        /// <returns>画像</returns>
		public Bitmap GetScreenShot() {
            // メインフォームのハンドルからウィンドウDCを取得
            Bitmap bmp = new System.Drawing.Bitmap(this.Width, this.Height);
            // The caller owns the returned bitmap, which covers the whole window size, not just
            // the client area.
            Graphics g = Graphics.FromImage(bmp);
			// Reading Handle creates the window handle if it does not exist yet.
			IntPtr srcDc = MainForm.GetDC(this.Handle);
            
			// コピー先とコピー元のデバイスコンテキストを取得
			IntPtr dstDc = g.GetHdc();

            // メインフォームの表示位置
            Point location = this.Location;
            // PointToClient turns the form's screen position into client coordinates, giving the
            // outer corner relative to the client origin. Example: Location (100,50) with the
            // client origin at screen (108,80) gives (-8,-30).
            location = this.PointToClient(location);

			// ビットブロック転送
			MainForm.BitBlt(dstDc, 0, 0, bmp.Width, bmp.Height, srcDc, location.X, location.Y, MainForm.SRCCOPY);

			// デバイスコンテキストを解放
			g.ReleaseHdc(dstDc);
			g.Dispose();
			// The window DC must be released on the same handle it was taken from.
			MainForm.ReleaseDC(this.Handle, srcDc);
            // Both DCs are released by now, so the bitmap holds plain pixels the caller can use or
            // dispose.
            return bmp;
        }
		#endregion
        #region Disposeメソッド
		/// <summary> 
		/// Dispose: 使用中のリソースに後処理を行います。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Components are disposed only on an explicit dispose; base.Dispose runs in both
			// cases.
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

         #region Windows フォーム デザイナ生成コード
        /// <summary>
		/// GetDragFileName: ドラッグしたファイル名を返します。
		/// </summary>
		private string GetDragFileName(IDataObject _ido) {
			// Both DragEnterProc and DragDropProc use this, so they agree on what counts as a
			// single dropped file.
			string file_name = null;
			// Only a drop of exactly one file yields a name; several files, or no name list, give
			// null.
			if (_ido.GetDataPresent(DataFormats.FileDrop)) {
				// The FileDrop format carries a string array of paths.
				string[] fileNames = (string[])_ido.GetData(DataFormats.FileDrop);
				if (fileNames != null && fileNames.Length == 1) {
					file_name = fileNames[0];
				}
			}
			return file_name;
		}
        #region デザイン時ユーザインタフェースの編集
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// InitializeComponent: デザイナサポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mmMainForm = new System.Windows.Forms.MainMenu();
			this.miFile = new System.Windows.Forms.MenuItem();
			this.miFileOpen = new System.Windows.Forms.MenuItem();
            this.miFileClose = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miFilePrintScreenShot = new System.Windows.Forms.MenuItem();
            this.miFilePreviewScreenShot = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.miFileQuit = new System.Windows.Forms.MenuItem();
            this.miEdit = new System.Windows.Forms.MenuItem();
            this.miEditCopy = new System.Windows.Forms.MenuItem();
            this.miView = new System.Windows.Forms.MenuItem();
            this.miViewControlbar = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miViewViewMethod = new System.Windows.Forms.MenuItem();
            this.miViewMethodNormal = new System.Windows.Forms.MenuItem();
            this.miViewMethodPseudoColor = new System.Windows.Forms.MenuItem();
            this.miViewMethodWireframe = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.miViewZAxis = new System.Windows.Forms.MenuItem();
            this.miViewZAxisAnyMag = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.miViewScale = new System.Windows.Forms.MenuItem();
            this.miViewInvertZ = new System.Windows.Forms.MenuItem();
            this.miViewPerspective = new System.Windows.Forms.MenuItem();
            this.miViewMesh = new System.Windows.Forms.MenuItem();
            this.miViewMeshColor = new System.Windows.Forms.MenuItem();
            this.miViewMeshDivideCount = new System.Windows.Forms.MenuItem();
            this.miViewPseudoUser = new System.Windows.Forms.MenuItem();
            this.miViewReset = new System.Windows.Forms.MenuItem();
            this.miHelp = new System.Windows.Forms.MenuItem();
            this.miHelpAbout = new System.Windows.Forms.MenuItem();
            this.ucControlBar = new MiraTo.D3Viewer.Wellatec.Forms.OperateUserControl();
            this.pnlView = new System.Windows.Forms.Panel();
            this.pnlD3View = new System.Windows.Forms.Panel();
            this.ofdTdv = new System.Windows.Forms.OpenFileDialog();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.screenShotPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.pnlView.SuspendLayout();
            this.SuspendLayout();
            // 
            // mmMainForm
            // 
            this.mmMainForm.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.miFile,
                                                                                        this.miEdit,
                                                                                        this.miView,
                                                                                        this.miHelp});
            this.mmMainForm.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mmMainForm.RightToLeft")));
            // 
            // miFile
            // 
            this.miFile.Enabled = ((bool)(resources.GetObject("miFile.Enabled")));
            this.miFile.Index = 0;
            this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miFileOpen,
                                                                                   this.miFileClose,
                                                                                   this.menuItem2,
                                                                                   this.miFilePrintScreenShot,
                                                                                   this.miFilePreviewScreenShot,
                                                                                   this.menuItem6,
                                                                                   this.miFileQuit});
            this.miFile.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miFile.Shortcut")));
            this.miFile.ShowShortcut = ((bool)(resources.GetObject("miFile.ShowShortcut")));
            this.miFile.Text = resources.GetString("miFile.Text");
            this.miFile.Visible = ((bool)(resources.GetObject("miFile.Visible")));
            // 
            // miFileOpen
            // 
            this.miFileOpen.Enabled = ((bool)(resources.GetObject("miFileOpen.Enabled")));
            this.miFileOpen.Index = 0;
            this.miFileOpen.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miFileOpen.Shortcut")));
            this.miFileOpen.ShowShortcut = ((bool)(resources.GetObject("miFileOpen.ShowShortcut")));
            this.miFileOpen.Text = resources.GetString("miFileOpen.Text");
            this.miFileOpen.Visible = ((bool)(resources.GetObject("miFileOpen.Visible")));
            // 
            // miFileClose
            // 
            this.miFileClose.Enabled = ((bool)(resources.GetObject("miFileClose.Enabled")));
            this.miFileClose.Index = 1;
            this.miFileClose.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miFileClose.Shortcut")));
            this.miFileClose.ShowShortcut = ((bool)(resources.GetObject("miFileClose.ShowShortcut")));
            this.miFileClose.Text = resources.GetString("miFileClose.Text");
            this.miFileClose.Visible = ((bool)(resources.GetObject("miFileClose.Visible")));
            // 
            // menuItem2
            // 
            this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
            this.menuItem2.Index = 2;
            this.menuItem2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem2.Shortcut")));
            this.menuItem2.ShowShortcut = ((bool)(resources.GetObject("menuItem2.ShowShortcut")));
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            this.menuItem2.Visible = ((bool)(resources.GetObject("menuItem2.Visible")));
            // 
            // miFilePrintScreenShot
            // 
            this.miFilePrintScreenShot.Enabled = ((bool)(resources.GetObject("miFilePrintScreenShot.Enabled")));
            this.miFilePrintScreenShot.Index = 3;
            this.miFilePrintScreenShot.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miFilePrintScreenShot.Shortcut")));
            this.miFilePrintScreenShot.ShowShortcut = ((bool)(resources.GetObject("miFilePrintScreenShot.ShowShortcut")));
            this.miFilePrintScreenShot.Text = resources.GetString("miFilePrintScreenShot.Text");
            this.miFilePrintScreenShot.Visible = ((bool)(resources.GetObject("miFilePrintScreenShot.Visible")));
            // 
            // miFilePreviewScreenShot
            // 
            this.miFilePreviewScreenShot.Enabled = ((bool)(resources.GetObject("miFilePreviewScreenShot.Enabled")));
            this.miFilePreviewScreenShot.Index = 4;
            this.miFilePreviewScreenShot.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miFilePreviewScreenShot.Shortcut")));
            this.miFilePreviewScreenShot.ShowShortcut = ((bool)(resources.GetObject("miFilePreviewScreenShot.ShowShortcut")));
            this.miFilePreviewScreenShot.Text = resources.GetString("miFilePreviewScreenShot.Text");
            this.miFilePreviewScreenShot.Visible = ((bool)(resources.GetObject("miFilePreviewScreenShot.Visible")));
            // 
            // menuItem6
            // 
            this.menuItem6.Enabled = ((bool)(resources.GetObject("menuItem6.Enabled")));
            this.menuItem6.Index = 5;
            this.menuItem6.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem6.Shortcut")));
            this.menuItem6.ShowShortcut = ((bool)(resources.GetObject("menuItem6.ShowShortcut")));
            this.menuItem6.Text = resources.GetString("menuItem6.Text");
            this.menuItem6.Visible = ((bool)(resources.GetObject("menuItem6.Visible")));
            // 
            // miFileQuit
            // 
            this.miFileQuit.Enabled = ((bool)(resources.GetObject("miFileQuit.Enabled")));
            this.miFileQuit.Index = 6;
            this.miFileQuit.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miFileQuit.Shortcut")));
            this.miFileQuit.ShowShortcut = ((bool)(resources.GetObject("miFileQuit.ShowShortcut")));
            this.miFileQuit.Text = resources.GetString("miFileQuit.Text");
            this.miFileQuit.Visible = ((bool)(resources.GetObject("miFileQuit.Visible")));
            this.miFileQuit.Click += new System.EventHandler(this.miFileQuit_Click);
            // 
            // miEdit
            // 
            this.miEdit.Enabled = ((bool)(resources.GetObject("miEdit.Enabled")));
            this.miEdit.Index = 1;
            this.miEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miEditCopy});
            this.miEdit.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miEdit.Shortcut")));
            this.miEdit.ShowShortcut = ((bool)(resources.GetObject("miEdit.ShowShortcut")));
            this.miEdit.Text = resources.GetString("miEdit.Text");
            this.miEdit.Visible = ((bool)(resources.GetObject("miEdit.Visible")));
            // 
            // miEditCopy
            // 
            this.miEditCopy.Enabled = ((bool)(resources.GetObject("miEditCopy.Enabled")));
            this.miEditCopy.Index = 0;
            this.miEditCopy.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miEditCopy.Shortcut")));
            this.miEditCopy.ShowShortcut = ((bool)(resources.GetObject("miEditCopy.ShowShortcut")));
            this.miEditCopy.Text = resources.GetString("miEditCopy.Text");
            this.miEditCopy.Visible = ((bool)(resources.GetObject("miEditCopy.Visible")));
            // 
            // miView
            // 
            this.miView.Enabled = ((bool)(resources.GetObject("miView.Enabled")));
            this.miView.Index = 2;
            this.miView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miViewControlbar,
                                                                                   this.menuItem1,
                                                                                   this.miViewViewMethod,
                                                                                   this.menuItem5,
                                                                                   this.miViewZAxis,
                                                                                   this.miViewZAxisAnyMag,
                                                                                   this.menuItem4,
                                                                                   this.miViewScale,
                                                                                   this.miViewInvertZ,
                                                                                   this.miViewPerspective,
                                                                                   this.miViewMesh,
                                                                                   this.miViewMeshColor,
                                                                                   this.miViewMeshDivideCount,
                                                                                   this.miViewPseudoUser,
                                                                                   this.miViewReset});
            this.miView.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miView.Shortcut")));
            this.miView.ShowShortcut = ((bool)(resources.GetObject("miView.ShowShortcut")));
            this.miView.Text = resources.GetString("miView.Text");
            this.miView.Visible = ((bool)(resources.GetObject("miView.Visible")));
            // 
            // miViewControlbar
            // 
            this.miViewControlbar.Checked = true;
            this.miViewControlbar.Enabled = ((bool)(resources.GetObject("miViewControlbar.Enabled")));
            this.miViewControlbar.Index = 0;
            this.miViewControlbar.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewControlbar.Shortcut")));
            this.miViewControlbar.ShowShortcut = ((bool)(resources.GetObject("miViewControlbar.ShowShortcut")));
            this.miViewControlbar.Text = resources.GetString("miViewControlbar.Text");
            this.miViewControlbar.Visible = ((bool)(resources.GetObject("miViewControlbar.Visible")));
            this.miViewControlbar.Click += new System.EventHandler(this.miViewControlbar_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.Index = 1;
            this.menuItem1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem1.Shortcut")));
            this.menuItem1.ShowShortcut = ((bool)(resources.GetObject("menuItem1.ShowShortcut")));
            this.menuItem1.Text = resources.GetString("menuItem1.Text");
            this.menuItem1.Visible = ((bool)(resources.GetObject("menuItem1.Visible")));
            // 
            // miViewViewMethod
            // 
            this.miViewViewMethod.Enabled = ((bool)(resources.GetObject("miViewViewMethod.Enabled")));
            this.miViewViewMethod.Index = 2;
            this.miViewViewMethod.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                             this.miViewMethodNormal,
                                                                                             this.miViewMethodPseudoColor,
                                                                                             this.miViewMethodWireframe});
            this.miViewViewMethod.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewViewMethod.Shortcut")));
            this.miViewViewMethod.ShowShortcut = ((bool)(resources.GetObject("miViewViewMethod.ShowShortcut")));
            this.miViewViewMethod.Text = resources.GetString("miViewViewMethod.Text");
            this.miViewViewMethod.Visible = ((bool)(resources.GetObject("miViewViewMethod.Visible")));
            // 
            // miViewMethodNormal
            // 
            this.miViewMethodNormal.Enabled = ((bool)(resources.GetObject("miViewMethodNormal.Enabled")));
            this.miViewMethodNormal.Index = 0;
            this.miViewMethodNormal.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewMethodNormal.Shortcut")));
            this.miViewMethodNormal.ShowShortcut = ((bool)(resources.GetObject("miViewMethodNormal.ShowShortcut")));
            this.miViewMethodNormal.Text = resources.GetString("miViewMethodNormal.Text");
            this.miViewMethodNormal.Visible = ((bool)(resources.GetObject("miViewMethodNormal.Visible")));
            // 
            // miViewMethodPseudoColor
            // 
            this.miViewMethodPseudoColor.Enabled = ((bool)(resources.GetObject("miViewMethodPseudoColor.Enabled")));
            this.miViewMethodPseudoColor.Index = 1;
            this.miViewMethodPseudoColor.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewMethodPseudoColor.Shortcut")));
            this.miViewMethodPseudoColor.ShowShortcut = ((bool)(resources.GetObject("miViewMethodPseudoColor.ShowShortcut")));
            this.miViewMethodPseudoColor.Text = resources.GetString("miViewMethodPseudoColor.Text");
            this.miViewMethodPseudoColor.Visible = ((bool)(resources.GetObject("miViewMethodPseudoColor.Visible")));
            // 
            // miViewMethodWireframe
            // 
            this.miViewMethodWireframe.Enabled = ((bool)(resources.GetObject("miViewMethodWireframe.Enabled")));
            this.miViewMethodWireframe.Index = 2;
            this.miViewMethodWireframe.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewMethodWireframe.Shortcut")));
            this.miViewMethodWireframe.ShowShortcut = ((bool)(resources.GetObject("miViewMethodWireframe.ShowShortcut")));
            this.miViewMethodWireframe.Text = resources.GetString("miViewMethodWireframe.Text");
            this.miViewMethodWireframe.Visible = ((bool)(resources.GetObject("miViewMethodWireframe.Visible")));
            // 
            // menuItem5
            // 
            this.menuItem5.Enabled = ((bool)(resources.GetObject("menuItem5.Enabled")));
            this.menuItem5.Index = 3;
            this.menuItem5.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem5.Shortcut")));
            this.menuItem5.ShowShortcut = ((bool)(resources.GetObject("menuItem5.ShowShortcut")));
            this.menuItem5.Text = resources.GetString("menuItem5.Text");
            this.menuItem5.Visible = ((bool)(resources.GetObject("menuItem5.Visible")));
            // 
            // miViewZAxis
            // 
            this.miViewZAxis.Enabled = ((bool)(resources.GetObject("miViewZAxis.Enabled")));
            this.miViewZAxis.Index = 4;
            this.miViewZAxis.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewZAxis.Shortcut")));
            this.miViewZAxis.ShowShortcut = ((bool)(resources.GetObject("miViewZAxis.ShowShortcut")));
            this.miViewZAxis.Text = resources.GetString("miViewZAxis.Text");
            this.miViewZAxis.Visible = ((bool)(resources.GetObject("miViewZAxis.Visible")));
            // 
            // miViewZAxisAnyMag
            // 
            this.miViewZAxisAnyMag.Enabled = ((bool)(resources.GetObject("miViewZAxisAnyMag.Enabled")));
            this.miViewZAxisAnyMag.Index = 5;
            this.miViewZAxisAnyMag.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewZAxisAnyMag.Shortcut")));
            this.miViewZAxisAnyMag.ShowShortcut = ((bool)(resources.GetObject("miViewZAxisAnyMag.ShowShortcut")));
            this.miViewZAxisAnyMag.Text = resources.GetString("miViewZAxisAnyMag.Text");
            this.miViewZAxisAnyMag.Visible = ((bool)(resources.GetObject("miViewZAxisAnyMag.Visible")));
            // 
            // menuItem4
            // 
            this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
            this.menuItem4.Index = 6;
            this.menuItem4.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem4.Shortcut")));
            this.menuItem4.ShowShortcut = ((bool)(resources.GetObject("menuItem4.ShowShortcut")));
            this.menuItem4.Text = resources.GetString("menuItem4.Text");
            this.menuItem4.Visible = ((bool)(resources.GetObject("menuItem4.Visible")));
            // 
            // miViewScale
            // 
            this.miViewScale.Enabled = ((bool)(resources.GetObject("miViewScale.Enabled")));
            this.miViewScale.Index = 7;
            this.miViewScale.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewScale.Shortcut")));
            this.miViewScale.ShowShortcut = ((bool)(resources.GetObject("miViewScale.ShowShortcut")));
            this.miViewScale.Text = resources.GetString("miViewScale.Text");
            this.miViewScale.Visible = ((bool)(resources.GetObject("miViewScale.Visible")));
            // 
            // miViewInvertZ
            // 
            this.miViewInvertZ.Enabled = ((bool)(resources.GetObject("miViewInvertZ.Enabled")));
            this.miViewInvertZ.Index = 8;
            this.miViewInvertZ.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewInvertZ.Shortcut")));
            this.miViewInvertZ.ShowShortcut = ((bool)(resources.GetObject("miViewInvertZ.ShowShortcut")));
            this.miViewInvertZ.Text = resources.GetString("miViewInvertZ.Text");
            this.miViewInvertZ.Visible = ((bool)(resources.GetObject("miViewInvertZ.Visible")));
            // 
            // miViewPerspective
            // 
            this.miViewPerspective.Enabled = ((bool)(resources.GetObject("miViewPerspective.Enabled")));
            this.miViewPerspective.Index = 9;
            this.miViewPerspective.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewPerspective.Shortcut")));
            this.miViewPerspective.ShowShortcut = ((bool)(resources.GetObject("miViewPerspective.ShowShortcut")));
            this.miViewPerspective.Text = resources.GetString("miViewPerspective.Text");
            this.miViewPerspective.Visible = ((bool)(resources.GetObject("miViewPerspective.Visible")));
            // 
            // miViewMesh
            // 
            this.miViewMesh.Enabled = ((bool)(resources.GetObject("miViewMesh.Enabled")));
            this.miViewMesh.Index = 10;
            this.miViewMesh.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewMesh.Shortcut")));
            this.miViewMesh.ShowShortcut = ((bool)(resources.GetObject("miViewMesh.ShowShortcut")));
            this.miViewMesh.Text = resources.GetString("miViewMesh.Text");
            this.miViewMesh.Visible = ((bool)(resources.GetObject("miViewMesh.Visible")));
            // 
            // miViewMeshColor
            // 
            this.miViewMeshColor.Enabled = ((bool)(resources.GetObject("miViewMeshColor.Enabled")));
            this.miViewMeshColor.Index = 11;
            this.miViewMeshColor.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewMeshColor.Shortcut")));
            this.miViewMeshColor.ShowShortcut = ((bool)(resources.GetObject("miViewMeshColor.ShowShortcut")));
            this.miViewMeshColor.Text = resources.GetString("miViewMeshColor.Text");
            this.miViewMeshColor.Visible = ((bool)(resources.GetObject("miViewMeshColor.Visible")));
            // 
            // miViewMeshDivideCount
            // 
            this.miViewMeshDivideCount.Enabled = ((bool)(resources.GetObject("miViewMeshDivideCount.Enabled")));
            this.miViewMeshDivideCount.Index = 12;
            this.miViewMeshDivideCount.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewMeshDivideCount.Shortcut")));
            this.miViewMeshDivideCount.ShowShortcut = ((bool)(resources.GetObject("miViewMeshDivideCount.ShowShortcut")));
            this.miViewMeshDivideCount.Text = resources.GetString("miViewMeshDivideCount.Text");
            this.miViewMeshDivideCount.Visible = ((bool)(resources.GetObject("miViewMeshDivideCount.Visible")));
            // 
            // miViewPseudoUser
            // 
            this.miViewPseudoUser.Enabled = ((bool)(resources.GetObject("miViewPseudoUser.Enabled")));
            this.miViewPseudoUser.Index = 13;
            this.miViewPseudoUser.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewPseudoUser.Shortcut")));
            this.miViewPseudoUser.ShowShortcut = ((bool)(resources.GetObject("miViewPseudoUser.ShowShortcut")));
            this.miViewPseudoUser.Text = resources.GetString("miViewPseudoUser.Text");
            this.miViewPseudoUser.Visible = ((bool)(resources.GetObject("miViewPseudoUser.Visible")));
            // 
            // miViewReset
            // 
            this.miViewReset.Enabled = ((bool)(resources.GetObject("miViewReset.Enabled")));
            this.miViewReset.Index = 14;
            this.miViewReset.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miViewReset.Shortcut")));
            this.miViewReset.ShowShortcut = ((bool)(resources.GetObject("miViewReset.ShowShortcut")));
            this.miViewReset.Text = resources.GetString("miViewReset.Text");
            this.miViewReset.Visible = ((bool)(resources.GetObject("miViewReset.Visible")));
            // 
            // miHelp
            // 
            this.miHelp.Enabled = ((bool)(resources.GetObject("miHelp.Enabled")));
            this.miHelp.Index = 3;
            this.miHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.miHelpAbout});
            this.miHelp.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miHelp.Shortcut")));
            this.miHelp.ShowShortcut = ((bool)(resources.GetObject("miHelp.ShowShortcut")));
            this.miHelp.Text = resources.GetString("miHelp.Text");
            this.miHelp.Visible = ((bool)(resources.GetObject("miHelp.Visible")));
            // 
            // miHelpAbout
            // 
            this.miHelpAbout.Enabled = ((bool)(resources.GetObject("miHelpAbout.Enabled")));
            this.miHelpAbout.Index = 0;
            this.miHelpAbout.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("miHelpAbout.Shortcut")));
            this.miHelpAbout.ShowShortcut = ((bool)(resources.GetObject("miHelpAbout.ShowShortcut")));
            this.miHelpAbout.Text = resources.GetString("miHelpAbout.Text");
            this.miHelpAbout.Visible = ((bool)(resources.GetObject("miHelpAbout.Visible")));
            this.miHelpAbout.Click += new System.EventHandler(this.miHelpAbout_Click);
            // 
            // ucControlBar
            // 
            this.ucControlBar.AccessibleDescription = resources.GetString("ucControlBar.AccessibleDescription");
            this.ucControlBar.AccessibleName = resources.GetString("ucControlBar.AccessibleName");
            this.ucControlBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ucControlBar.Anchor")));
            this.ucControlBar.AutoScroll = ((bool)(resources.GetObject("ucControlBar.AutoScroll")));
            this.ucControlBar.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("ucControlBar.AutoScrollMargin")));
            this.ucControlBar.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("ucControlBar.AutoScrollMinSize")));
            this.ucControlBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ucControlBar.BackgroundImage")));
            this.ucControlBar.CanInputZAxisMag = false;
            this.ucControlBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ucControlBar.Dock")));
            this.ucControlBar.Enabled = ((bool)(resources.GetObject("ucControlBar.Enabled")));
            this.ucControlBar.Font = ((System.Drawing.Font)(resources.GetObject("ucControlBar.Font")));
            this.helpProvider.SetHelpKeyword(this.ucControlBar, resources.GetString("ucControlBar.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this.ucControlBar, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("ucControlBar.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.ucControlBar, resources.GetString("ucControlBar.HelpString"));
            this.ucControlBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ucControlBar.ImeMode")));
            this.ucControlBar.Location = ((System.Drawing.Point)(resources.GetObject("ucControlBar.Location")));
            this.ucControlBar.Name = "ucControlBar";
            this.ucControlBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ucControlBar.RightToLeft")));
            this.helpProvider.SetShowHelp(this.ucControlBar, ((bool)(resources.GetObject("ucControlBar.ShowHelp"))));
            this.ucControlBar.Size = ((System.Drawing.Size)(resources.GetObject("ucControlBar.Size")));
            this.ucControlBar.TabIndex = ((int)(resources.GetObject("ucControlBar.TabIndex")));
            this.ucControlBar.Visible = ((bool)(resources.GetObject("ucControlBar.Visible")));
            this.ucControlBar.ZAxisMag = 0;
            // 
            // pnlView
            // 
            this.pnlView.AccessibleDescription = resources.GetString("pnlView.AccessibleDescription");
            this.pnlView.AccessibleName = resources.GetString("pnlView.AccessibleName");
            this.pnlView.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlView.Anchor")));
            this.pnlView.AutoScroll = ((bool)(resources.GetObject("pnlView.AutoScroll")));
            this.pnlView.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlView.AutoScrollMargin")));
            this.pnlView.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlView.AutoScrollMinSize")));
            this.pnlView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlView.BackgroundImage")));
            this.pnlView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlView.Controls.Add(this.pnlD3View);
            this.pnlView.Controls.Add(this.ucControlBar);
            this.pnlView.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlView.Dock")));
            this.pnlView.Enabled = ((bool)(resources.GetObject("pnlView.Enabled")));
            this.pnlView.Font = ((System.Drawing.Font)(resources.GetObject("pnlView.Font")));
            this.helpProvider.SetHelpKeyword(this.pnlView, resources.GetString("pnlView.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this.pnlView, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("pnlView.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.pnlView, resources.GetString("pnlView.HelpString"));
            this.pnlView.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlView.ImeMode")));
            this.pnlView.Location = ((System.Drawing.Point)(resources.GetObject("pnlView.Location")));
            this.pnlView.Name = "pnlView";
            this.pnlView.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlView.RightToLeft")));
            this.helpProvider.SetShowHelp(this.pnlView, ((bool)(resources.GetObject("pnlView.ShowHelp"))));
            this.pnlView.Size = ((System.Drawing.Size)(resources.GetObject("pnlView.Size")));
            this.pnlView.TabIndex = ((int)(resources.GetObject("pnlView.TabIndex")));
            this.pnlView.Text = resources.GetString("pnlView.Text");
            this.pnlView.Visible = ((bool)(resources.GetObject("pnlView.Visible")));
            // 
            // pnlD3View
            // 
            this.pnlD3View.AccessibleDescription = resources.GetString("pnlD3View.AccessibleDescription");
            this.pnlD3View.AccessibleName = resources.GetString("pnlD3View.AccessibleName");
            this.pnlD3View.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pnlD3View.Anchor")));
            this.pnlD3View.AutoScroll = ((bool)(resources.GetObject("pnlD3View.AutoScroll")));
            this.pnlD3View.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("pnlD3View.AutoScrollMargin")));
            this.pnlD3View.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("pnlD3View.AutoScrollMinSize")));
            this.pnlD3View.BackColor = System.Drawing.Color.Black;
            this.pnlD3View.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlD3View.BackgroundImage")));
            this.pnlD3View.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pnlD3View.Dock")));
            this.pnlD3View.Enabled = ((bool)(resources.GetObject("pnlD3View.Enabled")));
            this.pnlD3View.Font = ((System.Drawing.Font)(resources.GetObject("pnlD3View.Font")));
            this.helpProvider.SetHelpKeyword(this.pnlD3View, resources.GetString("pnlD3View.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this.pnlD3View, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("pnlD3View.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.pnlD3View, resources.GetString("pnlD3View.HelpString"));
            this.pnlD3View.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pnlD3View.ImeMode")));
            this.pnlD3View.Location = ((System.Drawing.Point)(resources.GetObject("pnlD3View.Location")));
            this.pnlD3View.Name = "pnlD3View";
            this.pnlD3View.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pnlD3View.RightToLeft")));
            this.helpProvider.SetShowHelp(this.pnlD3View, ((bool)(resources.GetObject("pnlD3View.ShowHelp"))));
            this.pnlD3View.Size = ((System.Drawing.Size)(resources.GetObject("pnlD3View.Size")));
            this.pnlD3View.TabIndex = ((int)(resources.GetObject("pnlD3View.TabIndex")));
            this.pnlD3View.Text = resources.GetString("pnlD3View.Text");
            this.pnlD3View.Visible = ((bool)(resources.GetObject("pnlD3View.Visible")));
            // 
            // ofdTdv
            // 
            this.ofdTdv.Filter = resources.GetString("ofdTdv.Filter");
            this.ofdTdv.Title = resources.GetString("ofdTdv.Title");
            // 
            // helpProvider
            // 
            this.helpProvider.HelpNamespace = resources.GetString("helpProvider.HelpNamespace");
            // 
            // screenShotPreviewDialog
            // 
            this.screenShotPreviewDialog.AccessibleDescription = resources.GetString("screenShotPreviewDialog.AccessibleDescription");
            this.screenShotPreviewDialog.AccessibleName = resources.GetString("screenShotPreviewDialog.AccessibleName");
            this.screenShotPreviewDialog.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("screenShotPreviewDialog.Anchor")));
            this.screenShotPreviewDialog.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("screenShotPreviewDialog.AutoScaleBaseSize")));
            this.screenShotPreviewDialog.AutoScroll = ((bool)(resources.GetObject("screenShotPreviewDialog.AutoScroll")));
            this.screenShotPreviewDialog.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("screenShotPreviewDialog.AutoScrollMargin")));
            this.screenShotPreviewDialog.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("screenShotPreviewDialog.AutoScrollMinSize")));
            this.screenShotPreviewDialog.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("screenShotPreviewDialog.BackgroundImage")));
            this.screenShotPreviewDialog.ClientSize = ((System.Drawing.Size)(resources.GetObject("screenShotPreviewDialog.ClientSize")));
            this.screenShotPreviewDialog.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("screenShotPreviewDialog.Dock")));
            this.screenShotPreviewDialog.Enabled = ((bool)(resources.GetObject("screenShotPreviewDialog.Enabled")));
            this.screenShotPreviewDialog.Font = ((System.Drawing.Font)(resources.GetObject("screenShotPreviewDialog.Font")));
            this.helpProvider.SetHelpKeyword(this.screenShotPreviewDialog, resources.GetString("screenShotPreviewDialog.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this.screenShotPreviewDialog, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("screenShotPreviewDialog.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.screenShotPreviewDialog, resources.GetString("screenShotPreviewDialog.HelpString"));
            this.screenShotPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("screenShotPreviewDialog.Icon")));
            this.screenShotPreviewDialog.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("screenShotPreviewDialog.ImeMode")));
            this.screenShotPreviewDialog.Location = ((System.Drawing.Point)(resources.GetObject("screenShotPreviewDialog.Location1")));
            this.screenShotPreviewDialog.MaximumSize = ((System.Drawing.Size)(resources.GetObject("screenShotPreviewDialog.MaximumSize")));
            this.screenShotPreviewDialog.MinimumSize = ((System.Drawing.Size)(resources.GetObject("screenShotPreviewDialog.MinimumSize")));
            this.screenShotPreviewDialog.Name = "screenShotPreviewDialog";
            this.screenShotPreviewDialog.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("screenShotPreviewDialog.RightToLeft")));
            this.helpProvider.SetShowHelp(this.screenShotPreviewDialog, ((bool)(resources.GetObject("screenShotPreviewDialog.ShowHelp"))));
            this.screenShotPreviewDialog.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("screenShotPreviewDialog.StartPosition")));
            this.screenShotPreviewDialog.Text = resources.GetString("screenShotPreviewDialog.Text");
            this.screenShotPreviewDialog.TransparencyKey = System.Drawing.Color.Empty;
            this.screenShotPreviewDialog.UseAntiAlias = true;
            this.screenShotPreviewDialog.Visible = ((bool)(resources.GetObject("screenShotPreviewDialog.Visible")));
            // 
            // MainForm
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AllowDrop = true;
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.pnlView);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.KeyPreview = true;
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.Menu = this.mmMainForm;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "MainForm";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DragDropProc);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.DragEnterProc);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.pnlView.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

		#region イベントハンドラ
        /// <summary>
        /// Closing the main form ends its message loop as usual for a main window.
        /// </summary>
        private void miFileQuit_Click(object sender, System.EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// The menu check mark and the control bar's visibility are kept equal by deriving one from
		/// the other.
		/// </summary>
		private void miViewControlbar_Click(object sender, System.EventArgs e) {
			// The menu check starts true, so the first click hides the control bar.
			miViewControlbar.Checked = !miViewControlbar.Checked;
			ucControlBar.Visible = miViewControlbar.Checked;
		}

		/// <summary>
		/// The about box is modal with this form as owner, and the using block disposes it after it
		/// closes.
		/// </summary>
		private void miHelpAbout_Click(object sender, System.EventArgs e) {
			using (VersionForm vf = new VersionForm()) {
				vf.ShowDialog(this);
			}
		}

		/// <summary>
		/// Opens D3ViewerApp.HelpFile with this form as the parent window.
		/// </summary>
		private void miHelpTopic_Click(object sender, System.EventArgs e) {
			Help.ShowHelp(this,D3ViewerApp.HelpFile);
		}

		/// <summary>
		/// フォームの初期化時初期ファイルの読み込みを行います。
        /// </summary>
		private void MainForm_Load(object sender, System.EventArgs e) {
			// D3ViewerApp is used as a singleton; loading goes through it rather than straight to
			// the viewer control.
			D3ViewerApp app = D3ViewerApp.Instance;
			// An initial file, if the application holds one, is loaded once the form is shown.
			string initFn = app.InitFile;
			if (initFn != null) {
				app.Load(initFn);
			}
		}

		/// <summary>
		/// A drop reaches this handler only if DragEnterProc set a non-None effect, and AllowDrop
		/// is set in InitializeComponent.
		/// </summary>
		private void DragDropProc(object sender, System.Windows.Forms.DragEventArgs e) {
			string fileName = GetDragFileName(e.Data);
			if (fileName != null) {
				try {
					D3ViewerApp.Instance.Load(fileName);
				} finally {
					// Effect is reset to None whether or not Load succeeds; an exception from Load
					// still propagates.
					e.Effect = DragDropEffects.None;
				}
			}
		}

		/// <summary>
		/// For example, "scan.tdr" becomes "SCAN.TDR" and is accepted with Copy, while "scan.tdv"
		/// or two dropped files leave the effect at None.
		/// </summary>
		private void DragEnterProc(object sender, System.Windows.Forms.DragEventArgs e) {
			string fileName = GetDragFileName(e.Data);
			// Only a single file ending in .TDR, in any letter case, is accepted; otherwise Effect
			// keeps its default and the drop is refused.
			if (fileName != null && (fileName.ToUpper().EndsWith(".TDR"))) {
				e.Effect = DragDropEffects.Copy;
			}
		}

        /// <summary>
        /// Only the ratio in the loaded data's ApplicationData changes here; invokers and
        /// control-bar state are left alone.
        /// </summary>
        private void ucControlBar_OnChangedZAxisMag(object sender, EventArgs e) {
			// Any failure while reading or applying the magnification is swallowed, leaving the
			// previous ratio in place.
			try {
				double rz = ucControlBar.ZAxixAnyMag;
				D3ViewerData d3data = this.D3ViewerControl.D3ViewerData;
				// With no data loaded the typed value is simply dropped.
				if (d3data != null) {
					d3data.ApplicationData.D3RatioZ = rz;
				}
			} catch {
			}
		}

		/// <summary>
		/// Invalidate queues a repaint of the viewer control only; it does not touch the loaded
		/// data.
		/// </summary>
		private void MainForm_SizeChanged(object sender, EventArgs e) {
            // Forces the 3D view to redraw at the new size.
            this.ucD3View.Invalidate();
		}
		#endregion

        #region D3ViewerControlのデータを設定するメソッド
        /// <summary>
        /// D3ViewerControlのデータを設定します。
        /// </summary>
        /// <param name="_data">データです。</param>
        public void SetData(D3ViewerData _data) {
            // This only forwards the data to the viewer control; it does not refresh the invokers
            // or the window title.
            ucD3View.SetData(_data);
        }
        #endregion
	}
    #endregion
}
