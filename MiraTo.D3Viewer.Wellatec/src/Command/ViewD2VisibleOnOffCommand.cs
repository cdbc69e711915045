/*
 * Sets the 2D view's visibility from the on/off invoker's checked state, doing nothing when no
 * data is loaded.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewD2VisibleOnOffCommand の概要の説明です。
	/// </summary>
	public class ViewD2VisibleOnOffCommand : ICommand {
        public ViewD2VisibleOnOffCommand() {
        }
        
        public void Execute(object invoker, object receiver) {
			var om = (OnOffCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;
			if (data != null) {
				data.ApplicationData.D2Visible = om.Checked;
			}
		}
	}
}
