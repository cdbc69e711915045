/*
 * Opens a color dialog owned by the main form and stores the chosen color as the mesh color; with
 * no data loaded, no dialog opens.
 */
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	using Forms;

	/// <summary>
	/// メッシュカラーの設定
	/// </summary>
	public class ViewMeshColorCommand : ICommand {
		public ViewMeshColorCommand() {
		}
		public void Execute(object invoker, object receiver) {
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;
			if (data != null) {
				ColorDialog cd = new ColorDialog();
				DialogResult ret = cd.ShowDialog(form);
				if (ret == DialogResult.OK) {
					data.ApplicationData.MeshColor = cd.Color;
				}
			}
		}
	}
}
