/*
 * Draws the bounds of a RectangleRoi. It adds an optional fill in BackColor, then an outline in
 * Color whose pen width is scaled against the transform so it keeps its screen width.
 */
using System;
using System.Drawing;

namespace MiraTo.D2Model.Drawing
{
	public class D2Rectangle : ID2Model
	{
		public D2Rectangle()
		{}
		MiraTo.D2Model.Roi.RectangleRoi roi;

		bool enabled = true;
		Color color = Color.White;
		Color backColor = Color.Transparent;
		float width = 1.0F;

		#region プロパティ
		public bool Enabled
		{
			set{ this.enabled = value;}
			get{ return this.enabled;}
		}

		public MiraTo.D2Model.Roi.RectangleRoi Roi
		{
			set{ this.roi = value;}
			get{ return this.roi;}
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
		#endregion

		#region 描画
		public void Draw( Graphics g, System.Drawing.Rectangle clipRect)
		{
			// 塗る
			if( this.Roi != null && this.backColor != Color.Transparent)
			{
				using( Brush brush = new SolidBrush( this.backColor))
				{
					// The fill is drawn whenever Roi is set, independent of the check below, so a
					// rectangle whose Color equals BackColor shows as a plain filled box.
					g.FillRectangle( brush, this.Roi.Bounds);
				}
			}

			// 描画色 == 背景色なら以降をスキップする
			if( this.color == this.backColor) return;

			// 座標変換行列を反映
			System.Drawing.Drawing2D.Matrix mtx = g.Transform;
			// With x scale 4 and y scale 2, mtxSize is max(0.25, 0.5) = 0.5, so Width 1 gives at
			// least one device pixel on each axis.
			float mtxSize = Math.Max( 1.0F / mtx.Elements[0], 1.0F / mtx.Elements[3]);
			mtx.Dispose();

			// 線を引く
			if( this.Roi != null)
			{
				using( Pen pen = new Pen( this.Color, this.Width * mtxSize))
				{
					g.DrawRectangle( pen, this.Roi.Bounds);
				}
			}
			
		}
		#endregion
	}
}
