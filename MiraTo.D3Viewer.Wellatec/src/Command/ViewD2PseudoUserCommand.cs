/*
 * Loads a chosen image and uses its top row as a 256-color palette for 2D pseudo-color display,
 * then switches the 2D mode to Surface. Unreadable files or images narrower than 256 pixels only
 * show a message and change nothing.
 */
using System.Drawing;
using System.Windows.Forms;

using MiraTo.D3Viewer.Core;
using MiraTo.D3Viewer.Wellatec.Forms;
using MiraTo.D3Viewer.Wellatec.Resources;

namespace MiraTo.D3Viewer.Wellatec.Command {
	/// <summary>
	/// ViewD2PseudoUserCommand の概要の説明です。
	/// </summary>
	public class ViewD2PseudoUserCommand : ICommand {
		public ViewD2PseudoUserCommand() {
		}

		public void Execute(object invoker, object receiver) {
			var ofd = new OpenFileDialog();
			ofd.Filter = "画像ファイル|*.jpg;*.png;*.gif;*.bmp";


			DialogResult ret = ofd.ShowDialog();
			if (ret == DialogResult.OK) {
				Bitmap bitmap = null;
				try {
					// Any exception, including a failed cast to Bitmap, ends the command with the
					// load-error message.
					bitmap = (Bitmap)Image.FromFile(ofd.FileName);
				} catch {
					MessageBox.Show(MessageResource.GetMessage("ErrLoadFile"));
					return;
				}
				if (bitmap.Width < 256) {
					bitmap.Dispose();
					MessageBox.Show(MessageResource.GetMessage("ImageWidthTooSmall"));
					return;
				}
				var palette = new System.Drawing.Color[256];
				// Only row 0, columns 0 to 255, is read; a 400-pixel-wide image leaves columns 256
				// to 399 unused.
				for (var i = 0; i < 256; i++)
					palette[i] = bitmap.GetPixel(i, 0);
				bitmap.Dispose();

				var form = (MainForm)receiver;
				var data = form.D3ViewerControl.D3ViewerData;
				if (data != null) {
					/* ユーザー擬似階調を設定する */
					data.ApplicationData.D2PseudoPalette = palette;

					/* ユーザー擬似階調データを投影する */
					data.ApplicationData.D2PseudoColor = PseudoColors.User;

					/* 擬似カラー表示にする */
					data.ApplicationData.D2DispMode = DisplayMethods.Surface;
				}
			}
		}
	}
}
