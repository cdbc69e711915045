/*
 * Shows a print preview of a snapshot of the 3D view: the base class captures the image, its
 * PrintPage handler draws it, and AfterExecute disposes the image whether or not an error was
 * shown.
 */
using System.Drawing.Printing;
using System.Windows.Forms;

using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// FilePreviewScreenShotCommand の概要の説明です。
	/// </summary>
	public class FilePreviewScreenShotCommand : ScreenShotBaseCommand {
		public FilePreviewScreenShotCommand() {
		}

		public override void Execute(object invoker, object receiver) {
			try {
				try {
					var form = (MainForm)receiver;
					PrevExecute(form);

					PrintDocument pd = new PrintDocument();
					pd.PrintPage += pd_PrintPage;

					PrintPreviewDialog previewDlg = form.ScreenShotPreviewDialog;
					previewDlg.Document = pd;
					previewDlg.ShowDialog();
					previewDlg.Document = null;

				} catch (System.Exception ee) {
					D3ViewerMB.ShowError(ee.Message);
				}
			} finally {
				AfterExecute();
			}
		}
	}
}
