using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewResetCommand の概要の説明です。
	/// </summary>
	public class ViewResetCommand : ICommand {
        public ViewResetCommand() {
        }
        
        /// <summary>
        /// Restores the default display mode, height magnification, Z-range and scale-line options,
        /// then resets the viewer control.
        /// </summary>
        public void Execute(object invoker, object receiver) {
			var form = (MainForm)receiver;

			// 陰影表示
			form.DispMethodInvoker.Selected = Core.DisplayMethods.Texture;
			// Selected and the other invokers' values only move the check marks, so each command runs
			// here.
			form.DispMethodInvoker.Command.Execute(form.DispMethodInvoker, form);

			// 高さ倍率
			form.ZAxisInvoker.Value = 1;
			// ZMag is set as well as the trackbar value so both stay at 1.
			form.ZMag = 1;

			// Z軸表示範囲自動
			form.ZOptionInvoker.Checked = false;
			// With the option off, its command applies the trackbar's ratio (1) to the data.
			form.ZOptionInvoker.Command.Execute(form.ZOptionInvoker, form);

			// スケールライン表示
			form.ScaleInvoker.Checked = true;
			form.ScaleInvoker.Command.Execute(form.ScaleInvoker, form);
			form.D3ViewerControl.Reset();
		}
	}
}
