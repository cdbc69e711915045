/*
 * Holds the snapshot shared by the screenshot preview and print commands and draws it onto a
 * printed page. Subclasses call PrevExecute to capture the 3D view's image, hook pd_PrintPage to a
 * PrintDocument, and call AfterExecute in a finally block to dispose it, so image_ is only valid
 * between those two calls.
 */
using System.Drawing;
using System.Drawing.Printing;

using MiraTo.D3Viewer.Wellatec.Forms;


namespace MiraTo.D3Viewer.Wellatec.Command {
  /// <summary>
  /// ScreenShotBaseCommand の概要の説明です。
  /// </summary>
  public abstract class ScreenShotBaseCommand : ICommand {
    protected Image image_ = null;                //スクリーンショットの保管用


    public ScreenShotBaseCommand() {
    }

    public abstract void Execute(object invoker, object receiver);


    /// <summary>
    /// 処理実行前の処理
    /// </summary>
    protected void PrevExecute(MainForm f) {
      image_ = f.D3ViewerControl.GetImage();
    }

    /// <summary>
    /// 処理実行後の処理
    /// </summary>
    protected void AfterExecute() {
      if (image_ != null) {
        image_.Dispose();
        image_ = null;
      }
    }

    /// <summary>
    /// プレビュー、印刷の時に、このメソッドを登録
    /// </summary>
    protected void pd_PrintPage(object sender, PrintPageEventArgs e) {
      Rectangle marginBounds = e.MarginBounds;

      // An image larger than the margin box in either direction is shrunk by the smaller ratio to
      // keep its aspect: margins 600x800 and image 1200x900 give 0.5 and about 0.89, so 0.5 yields
      // 600x450; the copy replaces image_, so later pages reuse it unscaled.
      if ((marginBounds.Width < image_.Width) || (marginBounds.Height < image_.Height)) {
        double dRatioW = ((double)marginBounds.Width) / image_.Width;
        double dRatioH = ((double)marginBounds.Height) / image_.Height;
        double dRatio = (dRatioW < dRatioH) ? dRatioW : dRatioH;

        Image newImage = StretchImage(image_, dRatio);
        image_.Dispose();
        image_ = null;
        image_ = newImage;
      }

      marginBounds.Width = image_.Width;
      marginBounds.Height = image_.Height;

      e.Graphics.DrawImage(image_, marginBounds);
      e.HasMorePages = false;
    }

    private Image StretchImage(Image orgImage, double dRatio) {
      // Sizes are truncated by the int casts, so 1201 x 0.5 gives 600.
      var newSize = new Size((int)(orgImage.Size.Width * dRatio), (int)(orgImage.Size.Height * dRatio));
      Image newImage = new Bitmap(newSize.Width, newSize.Height);
      using (Graphics g = Graphics.FromImage(newImage))
        g.DrawImage(orgImage, 0, 0, newImage.Width, newImage.Height);
      return newImage;
    }
  }
}
