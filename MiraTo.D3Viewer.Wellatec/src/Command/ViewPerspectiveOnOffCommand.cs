/*
 * Sets EnablePerspective on the data to match the on/off invoker's checked state, only when data
 * is loaded.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewPerspectiveOnOffCommand の概要の説明です。
	/// </summary>
	public class ViewPerspectiveOnOffCommand : ICommand {
        public ViewPerspectiveOnOffCommand() {
        }
        
        public void Execute(object invoker, object receiver) {
			var om = (OnOffCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;
			if (data != null) {
				data.ApplicationData.EnablePerspective = om.Checked;
			}
		}
	}
}
