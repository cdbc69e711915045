/*
 * Sets the 3D display method from the radio invoker's selection cast to DisplayMethods; without
 * loaded data nothing happens, and no validity check is made.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewDispMethodCommand の概要の説明です。
	/// </summary>
	public class ViewDispMethodCommand : ICommand {
        public ViewDispMethodCommand() {
        }



        public void Execute(object invoker, object receiver) {
			var rc = (RadioCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;

			if (data != null) {
				var dm = (Core.DisplayMethods)rc.Selected;
				data.ApplicationData.D3DispMode = dm;
			}
		}
	}
}
