/*
 * Applies the trackbar value as the data's Z ratio, showing a wait cursor around that assignment;
 * without loaded data it does nothing and the cursor is untouched.
 */
using System.Windows.Forms;
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewZAxisCommand の概要の説明です。
	/// </summary>
	public class ViewZAxisCommand : ICommand {
        public ViewZAxisCommand() {
        }

        public void Execute(object invoker, object receiver) {
			var tc = (TrackCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;

			if (data != null) {
				Cursor.Current = Cursors.WaitCursor;
				data.ApplicationData.D3RatioZ = tc.Value;
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
