/*
 * Toggles free entry of the Z magnification: while checked the Z trackbar is disabled, and when
 * unchecked the trackbar's command runs again and ZMag is set back to the trackbar value.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// 任意Z軸倍率入力
	/// </summary>
	public class ViewAnyZAxixMagCommand : ICommand {
        public ViewAnyZAxixMagCommand() {
        }
        
        public void Execute(object invoker, object receiver) {
			var om = (OnOffCommandInvoker)invoker;
			var form = (MainForm)receiver;

			form.CanInputZAxixMag = om.Checked;
            form.ZAxisInvoker.Enabled = !om.Checked;
            if (!om.Checked) {
                // トラックバーの倍率に戻して表示を更新する
                form.ZAxisInvoker.Value = form.ZAxisInvoker.Value;
                form.ZAxisInvoker.Command.Execute(form.ZAxisInvoker, form);
                form.ZMag = form.ZAxisInvoker.Value;
            }
		}
	}
}
