/*
 * Resets Z magnification to 1: through the trackbar and its command when free entry is off,
 * otherwise by setting the form's ZMag directly.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// Z軸倍率1倍コマンド
	/// </summary>
	public class ViewZAxis1xCommand : ICommand {
		public ViewZAxis1xCommand() {
		}

        public void Execute(object invoker, object receiver) {
            var form = (MainForm)receiver;

            if (!form.CanInputZAxixMag) {
                form.ZAxisInvoker.Value = 1;
                form.ZAxisInvoker.Command.Execute(form.ZAxisInvoker, form);
            } else
                form.ZMag = 1;
        }
	}
}
