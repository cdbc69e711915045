/*
 * Draws a single segment from Roi.Start to Roi.End with the supplied Pen; the object keeps no
 * geometry of its own beyond the assigned LineRoi.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MiraTo.D2Model.Roi;

namespace MiraTo.D2Model.Drawing {
	/// <summary>
	/// LineRoiに処理委譲して線を描くオブジェクト（二次元平面）
	/// </summary>
	public class D2Line : D2LineBase {
		LineRoi roi;

		public D2Line() {}

		public LineRoi Roi {
			get { return roi; }
			set { roi = value; }
		}

		protected override void DrawLines(Graphics g, Pen pen) {
			g.DrawLine(pen, Roi.Start, Roi.End);
		}

	}	// end class D2Line
}	// end namespace MiraTo.D2Model.Drawing
