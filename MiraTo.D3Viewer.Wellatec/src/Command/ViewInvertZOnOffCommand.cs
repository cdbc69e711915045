/*
 * Copies the on/off invoker's checked state into the data's InvertZ flag, doing nothing when no
 * data is loaded.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewInvertZOnOffCommand の概要の説明です。
	/// </summary>
	public class ViewInvertZOnOffCommand : ICommand {
        public ViewInvertZOnOffCommand() {
        }
        
        public void Execute(object invoker, object receiver) {
			var om = (OnOffCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;

			if (data != null) {
				data.ApplicationData.InvertZ = om.Checked;
			}
		}
	}
}
