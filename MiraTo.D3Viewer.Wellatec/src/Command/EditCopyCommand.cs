/*
 * Copies the 3D view's current image to the clipboard under a wait cursor, showing the copy-bitmap
 * error message if an InvalidOperationException is raised.
 */
using System;
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	using Forms;

	public class EditCopyCommand : ICommand {
		public EditCopyCommand() {
		}

		public void Execute(object invoker, object receiver) {
			Cursor.Current = Cursors.WaitCursor;
			
			try {
				var form = (MainForm) receiver;
				var image = form.D3ViewerControl.GetImage();
				Clipboard.SetDataObject(image);
			} catch (InvalidOperationException) {
				D3ViewerMB.ShowError(Resources.Messages.ErrCopyBitmap);
			}
			Cursor.Current = Cursors.Default;
		}
	}
}
