/*
 * Turns the 3D scale lines on or off to match the invoker's checked state when data is loaded;
 * otherwise it does nothing.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewScaleOnOffCommand の概要の説明です。
	/// </summary>
	public class ViewScaleOnOffCommand : ICommand {
        public ViewScaleOnOffCommand() {
        }
        
        public void Execute(object invoker, object receiver) {
			var om = (OnOffCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;
			if (data != null) {
				data.ApplicationData.D3DispScaleLine = om.Checked;
			}
		}
	}
}
