/*
 * Starts the viewer as a single instance, holding a named mutex for as long as the main form runs,
 * and remembers a file path passed on the command line. The help file path is built from the
 * executable path. Load reads a file through a persister picked for that path and pushes the data
 * into the main form. It then resets display settings and the operation, and reports any failure
 * in a message box instead of throwing.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using MiraTo.D3Viewer.Core;
using MiraTo.D3Viewer.Wellatec.Forms;
using MiraTo.D3Viewer.Wellatec.Resources;

namespace MiraTo.D3Viewer.Wellatec
{
	public class D3ViewerApp
	{
		public const int MaxZAxis = 10;
		public const int MinZAxis = 0;

		public const double MaxZAxisAny = 10000;
		public const double MinZAxisAny = 0;

		private static D3ViewerApp app_;
		private static string helpFileName_;

		private MainForm frm_;

		private string strInitFile_;

		[STAThread]
		private static void Main()
		{
			// The mutex is named after the product name, so a second launch fails WaitOne(0) and
			// only shows an error.
			Mutex mutex = new Mutex( false, Application.ProductName );
			try
			{
				app_ = new D3ViewerApp();

				if ( !mutex.WaitOne( 0, false ) )
				{
					D3ViewerMB.ShowError( Messages.ErrMultiBoot );
				}
				else
				{
					try
					{
						string[] cmds = Environment.GetCommandLineArgs();
						helpFileName_ = cmds[ 0 ];
						// Drops the last three characters, the executable's extension, so
						// "C:\Viewer.exe" becomes "C:\Viewer.CHM".
						helpFileName_ = helpFileName_.Substring( 0, helpFileName_.Length - 3 );
						helpFileName_ += "CHM";

						if ( cmds != null && cmds.Length > 1 )
						{
							string strFile = cmds[ 1 ];

							if ( !File.Exists( strFile ) )
							{
								D3ViewerMB.ShowError( Messages.ErrNotSupportedFile );
							}
							else
							{
								app_.strInitFile_ = strFile;
							}
						}

						app_.frm_ = new MainForm();
						Application.Run( app_.frm_ );
						// Keeps the mutex reachable until the form closes, so the garbage
						// collector cannot release it while the app runs.
						GC.KeepAlive( mutex );
					}
					catch ( Exception e )
					{
						throw e;
					}
				}
			}
			catch ( System.Exception e )
			{
				ErrorMessageDialog dlg = new ErrorMessageDialog();
				dlg.Text = D3ViewerApp.AppName;
				dlg.Exception = e;
				dlg.ShowDialog();
			}
			finally
			{
				mutex.Close();
			}
		}

		public static D3ViewerApp Instance
		{
			get { return app_; }
		}

		public static String AppName
		{
			get { return Application.ProductName; }
		}

		public static String HelpFile
		{
			get { return helpFileName_; }
		}

		public static int DefaultLanguegeLCID
		{
			get { return 1033; }
		}

		private D3ViewerApp()
		{
		}

		public string InitFile
		{
			get { return strInitFile_; }
		}

		public MainForm Form
		{
			get { return frm_; }
		}

		public void Load( string strFileName )
		{
			Cursor oriCursor = frm_.Cursor;

			try
			{
				frm_.Cursor = Cursors.WaitCursor;

				IFilePersister persister = FilePersisterFactory.GetInstance( strFileName );
				D3ViewerData data = persister.Load( strFileName );

				// When the persister returns null the form keeps its old data, but the settings
				// reset, operation change and title update below still run.
				if ( data != null )
				{
					frm_.SetData( data );
				}

				frm_.D3ViewerControl.D3ViewerData.ApplicationData.D3DispArrow = false;
				frm_.D3ViewerControl.D3ViewerData.ApplicationData.D3AxesHideText = false;
				frm_.D3ViewerControl.D3ViewerData.ApplicationData.LightData.Enabled = false;

				frm_.D3ViewerControl.SetOperation( new OmronD3Operation( frm_.D3ViewerControl ) );
				frm_.ResetInvoker.PerformClick();

				FileInfo info = new FileInfo( strFileName );
				frm_.SetTitle( info.Name );
				frm_.UpdateInvokers();
			}
			catch ( UnsupportedFileException )
			{
				D3ViewerMB.ShowError( Messages.ErrNotSupportedFile );
			}
			catch ( FileNotFoundException )
			{
				D3ViewerMB.ShowError( Messages.ErrNotFoundFile );
			}
			catch ( Exception )
			{
				D3ViewerMB.ShowError( Messages.ErrLoadFile );
			}
			finally
			{
				// The wait cursor is undone even when loading fails.
				frm_.Cursor = oriCursor;
			}
		}
	}
}
