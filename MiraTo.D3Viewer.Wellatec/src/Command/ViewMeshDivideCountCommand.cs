/*
 * Applies the trackbar value as the mesh division count for both X and Y, so both counts are
 * always equal; nothing happens when no data is loaded.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewMeshDivideCountCommand の概要の説明です。
	/// </summary>
	public class ViewMeshDivideCountCommand : ICommand {
        public ViewMeshDivideCountCommand() {
        }
        
        public void Execute(object invoker, object receiver) {
			var tc = (TrackCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;

			if (data != null) {
				data.ApplicationData.MeshDivideCountX = tc.Value;
				data.ApplicationData.MeshDivideCountY = tc.Value;
			}
		}
	}
}
