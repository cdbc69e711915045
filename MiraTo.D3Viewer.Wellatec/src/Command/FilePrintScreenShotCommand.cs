/*
 * Prints a snapshot of the 3D view only after the user confirms a PrintDialog, while cancelling
 * prints nothing; any exception is shown as an error message, and AfterExecute disposes the
 * captured image in every case.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// FilePrintScreenShotCommand の概要の説明です。
	/// </summary>
	public class FilePrintScreenShotCommand : ScreenShotBaseCommand {
		public FilePrintScreenShotCommand() {
		}

		public override void Execute(object invoker, object receiver) {
			try {
				try {
					var form = (MainForm)receiver;
					PrevExecute(form);

					PrintDocument pd = new PrintDocument();
					pd.PrintPage += pd_PrintPage;

					PrintDialog printDlg = new PrintDialog();
					printDlg.Document = pd;
					if (printDlg.ShowDialog() == DialogResult.OK) {
						pd.Print();
					}
				} catch (System.Exception ee) {
					D3ViewerMB.ShowError(ee.Message);
				}
			} finally {
				AfterExecute();
			}
		}
	}
}
