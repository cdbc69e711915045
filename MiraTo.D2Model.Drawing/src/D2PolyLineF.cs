/*
 * Same as D2PolyLine, but with floating-point points.
 */
using System.Drawing;

namespace MiraTo.D2Model.Drawing
{
	public class D2PolyLineF : D2PolyLineBase
	{
		public D2PolyLineF()
		{}

		PointF[] points;

		#region プロパティ
		public PointF[] Points
		{
			set{ this.points = value;}
			get{ return this.points;}
		}
		#endregion
		
		protected override bool CanDraw()
		{
			// At least three points are needed before anything is drawn.
			return (this.points != null && this.points.Length > 2);
		}

		protected override void DrawLines( Graphics g, Pen pen)
		{
			if( this.points[0] == this.points[ this.points.Length - 1])
				g.DrawPolygon( pen, this.points); // 始点と終点が同じだったら自動的に直線を引いてくれないので
			else
				g.DrawLines( pen, this.points);
		}

		protected override void FillLines( Graphics g, Brush brush)
		{
			g.FillPolygon( brush, this.points);
		}
	}
}
