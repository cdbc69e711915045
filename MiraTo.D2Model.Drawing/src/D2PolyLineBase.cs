/*
 * Base for polylines. Draw checks Color and CanDraw, then either strokes with a pen or fills with
 * BackColor by calling the subclass overrides. The overrides here draw nothing and report that
 * they cannot draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MiraTo.D2Model.Drawing
{
	public class D2PolyLineBase :ID2Model
	{		
		public D2PolyLineBase()
		{}

		bool enabled = true;
		Color color = Color.White;
		Color backColor = Color.Transparent;
		float width = 1.0F;
		DashStyle dashStyle = DashStyle.Solid;
		#region プロパティ

		public bool Enabled
		{
			set{ this.enabled = value;}
			get{ return this.enabled;}
		}

		public Color Color
		{
			set{ this.color = value;}
			get{ return this.color;}
		}

		public Color BackColor
		{
			set{ this.backColor = value;}
			get{ return this.backColor;}
		}

		public float Width
		{
			set{ this.width = value;}
			get{ return this.width;}
		}

		public DashStyle DashStyle
		{
			set{ this.dashStyle = value;}
			get{ return this.dashStyle;}
		}
		#endregion

		#region 描画
		public void Draw( Graphics g, System.Drawing.Rectangle clipRect)
		{
			try
			{
				if( color == Color.Empty || !CanDraw()) return;

				System.Drawing.Drawing2D.Matrix mtx = g.Transform;
				// Elements[0] and [3] are the x and y scale of the transform, so the pen keeps
				// about Width device pixels: at scale 2, mtxSize is 0.5 and Width 1 becomes a
				// 0.5-unit pen.
				float mtxSize = Math.Max( 1.0F / mtx.Elements[0], 1.0F / mtx.Elements[3]);
				mtx.Dispose();

				// Any BackColor other than Transparent switches to filling only, and no outline is
				// drawn then.
				if( this.backColor == Color.Transparent)
				{
					using( Pen pen = new Pen( this.Color, this.Width * mtxSize))
					{
						pen.DashStyle = this.dashStyle;
						DrawLines( g, pen);
					}
				}
				else
				{
					using( Brush brush = new SolidBrush( this.backColor))
					{
						FillLines( g, brush);
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region 描画サポート

		protected virtual bool CanDraw()
		{
			return false;
		}

		protected virtual void DrawLines( Graphics g, Pen pen)
		{
		}

		protected virtual void FillLines( Graphics g, Brush brush)
		{
		}
		#endregion
	}
}
