/*
 * Asks for a file with the form's open dialog and loads it through the application singleton only
 * on OK, restoring the form's previous cursor even when loading throws.
 */
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	using Forms;

	/// <summary>
	/// FileOpenCommand の概要の説明です。
	/// </summary>
	public class FileOpenCommand : ICommand {
		public FileOpenCommand() {
		}

		public void Execute(object invoker, object receiver) {
			var form = (MainForm)receiver;
			if (form.OpenTdvFileDialog.ShowDialog(form) != DialogResult.OK) {
				return;
			}

			var oriCursor = form.Cursor;
			form.Cursor = Cursors.WaitCursor;

			try {
				D3ViewerApp.Instance.Load(form.OpenTdvFileDialog.FileName);
			} finally {
				form.Cursor = oriCursor;
			}
		}
	}
}
