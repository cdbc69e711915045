using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MiraTo.D2Model.Drawing
{
	/// <summary>
	/// Draws an ellipse.
	/// </summary>
	public class D2Ellipse : ID2Model
	{
		#region Field Variables
		Roi.RectangleRoi roi;
		bool enabled = true;
		Color color = Color.White;
		Color backColor = Color.Transparent;
		float width = 1.0f;
		#endregion

		#region Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public D2Ellipse()
		{
		}

		/// <summary>
		/// Draws the ellipse using the specified Graphics and Rectangle.
		/// </summary>
		/// <param name="g">The Graphics object in which to draw.</param>
		/// <param name="clipRect">The clipping rectangle in which to draw.
		/// Not used in this method.</param>
		public void Draw(Graphics g, Rectangle clipRect)
		{
			if (backColor != Color.Transparent && Roi != null)
			{
				using (Brush brush = new SolidBrush(backColor))
				{
					g.FillEllipse(brush, Roi.Bounds);
				}
			}

			// An outline in the fill colour would not show against the fill, so it is skipped. Two
			// Transparent colours also skip it.
			if (color != backColor)
			{
				Matrix mtxTransform = g.Transform;
				// Dividing by the transform's X and Y scale keeps the pen about Width device
				// pixels wide at any zoom. At 4x zoom, 1 / 4 gives 0.25 world units. Max picks the
				// less magnified axis.
				float fScale = Math.Max(1.0f / mtxTransform.Elements[0], 1.0f / mtxTransform.Elements[3]);
				mtxTransform.Dispose();
				if (Roi != null)
				{
					using (Pen pen = new Pen(Color, Width * fScale))
					{
						g.DrawEllipse(pen, Roi.Bounds);
					}
				}
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Option whether to enable the ellipse.
		/// </summary>
		public bool Enabled
		{
			get {return enabled;}
			set {enabled = value;}
		}

		/// <summary>
		/// A RectangleRoi object representing this roi.
		/// </summary>
		public Roi.RectangleRoi Roi
		{
			get {return roi;}
			set {roi = value;}
		}

		/// <summary>
		/// The Color of this Ellipse.
		/// </summary>
		public Color Color
		{
			get {return color;}
			set {color = value;}
		}

		/// <summary>
		/// The background Color of this Ellipse.
		/// </summary>
		public Color BackColor
		{
			get {return backColor;}
			set {backColor = value;}
		}

		/// <summary>
		/// The width of this Ellipse Line.
		/// </summary>
		public float Width
		{
			get {return width;}
			set {width = value;}
		}
		#endregion
	}
}
