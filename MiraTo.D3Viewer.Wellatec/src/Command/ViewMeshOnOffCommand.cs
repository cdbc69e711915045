/*
 * Sets mesh display from the checked state when data exists, then refreshes the form's invokers in
 * either case, even without loaded data.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewMeshOnOffCommand の概要の説明です。
	/// </summary>
	public class ViewMeshOnOffCommand : ICommand {
        public ViewMeshOnOffCommand() {
        }
        
        public void Execute(object invoker, object receiver) {
			var om = (OnOffCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;
			if (data != null) {
				data.ApplicationData.MeshEnable = om.Checked;
			}

			form.UpdateInvokers();
		}
	}
}
