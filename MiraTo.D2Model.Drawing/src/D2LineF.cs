/*
 * Works like D2Line but holds a LineRoiF; DrawLines draws one segment from its Start to its End
 * with the supplied Pen.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MiraTo.D2Model.Roi;

namespace MiraTo.D2Model.Drawing {
	/// <summary>
	/// LineRoiFに処理委譲して線を描くオブジェクト
	/// </summary>
	public class D2LineF : D2LineBase {
		LineRoiF roi;

		public D2LineF() {}

		public LineRoiF Roi {
			get { return roi; }
			set { roi = value; }
		}

		protected override void DrawLines(Graphics g, Pen pen) {
			g.DrawLine(pen, Roi.Start, Roi.End);
		}

	}	// end class D2LineF
}	// end namespace
