/*
 * Applies the radio selection as the 2D display method when data is loaded; a mode the data
 * rejects is undone by putting the radio back on the data's current mode.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewD2DispMethodCommand の概要の説明です。
	/// </summary>
	public class ViewD2DispMethodCommand : ICommand {
        public ViewD2DispMethodCommand() {
        }

        public void Execute(object invoker, object receiver) {
			var rc = (RadioCommandInvoker)invoker;
			var form = (MainForm)receiver;
			var data = form.D3ViewerControl.D3ViewerData;

			if (data != null) {
				var dm = (Core.DisplayMethods)rc.Selected;

				if (data.ApplicationData.IsValidD2DispMode(dm))
					data.ApplicationData.D2DispMode = dm;
				else
					rc.Selected = data.ApplicationData.D2DispMode;
			}
		}
	}
}
