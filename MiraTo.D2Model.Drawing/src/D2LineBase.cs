using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace MiraTo.D2Model.Drawing
{
	/// <summary>
	/// Draws lines like D2Line and D2Polyline only with different point arrays.  
	/// Uses the protected member to store in its subclasses.
	/// </summary>
	public class D2LineBase : ID2Model
	{
		#region Field Variables
		bool enabled = true;
		Color color = Color.White;
		float width = 1.0f;

		DashStyle dashStyle = DashStyle.Solid;
		float[] dashPattern = null;
		#endregion

		#region Public Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public D2LineBase()
		{
		}

		/// <summary>
		/// Draws the line, using data from the subclass.
		/// </summary>
		/// <param name="g">The Graphics object in which to draw.</param>
		/// <param name="clipRect">The clipping rectangle in which to draw.</param>
		public void Draw(Graphics g, Rectangle clipRect)
		{
			// Color.Empty switches drawing off; the default colour is White.
			if (Color == Color.Empty)
			{
				return;
			}

			Matrix mtxTransform = g.Transform;
			// With X zoom 2 and Y zoom 0.5, Max(0.5, 2) is 2, so Width 1 becomes 2 world units,
			// which is one device pixel on the Y axis.
			float fScale = Math.Max(1.0f / mtxTransform.Elements[0], 1.0f / mtxTransform.Elements[3]);
			mtxTransform.Dispose();
			using (Pen pen = new Pen(Color, Width * fScale))
			{
				pen.DashStyle = dashStyle;
				// DashPattern is applied only for DashStyle.Custom; with any other style the
				// stored pattern is ignored.
				if (dashStyle == DashStyle.Custom)
				{
					pen.DashPattern = dashPattern;
				}

				// The pen is disposed as soon as this call returns, so overrides must not keep a
				// reference to it.
				DrawLines(g, pen);
			}
		}

		/// <summary>
		/// Called by Draw to draw the lines with the prepared pen.
		/// Must be overridden by subclasses.
		/// </summary>
		/// <param name="g">The Graphics object to paint in.</param>
		/// <param name="pen">The pen to use for drawing.</param>
		protected virtual void DrawLines(Graphics g, Pen pen)
		{
			// To be overridden
		}
		#endregion

		#region Properties
		/// <summary>
		/// Option whether to enable object.
		/// </summary>
		public bool Enabled
		{
			get {return enabled;}
			set {enabled = value;}
		}

		/// <summary>
		/// The Color of this line.
		/// </summary>
		public Color Color
		{
			get {return color;}
			set {color = value;}
		}

		/// <summary>
		/// The width of this line.
		/// </summary>
		public float Width
		{
			get {return width;}
			set {width = value;}
		}

		/// <summary>
		/// Method used to dash draw line.
		/// </summary>
		public DashStyle DashStyle
		{
			get {return dashStyle;}
			set {dashStyle = value;}
		}

		/// <summary>
		/// Dash pattern.
		/// </summary>
		public float[] DashPattern
		{
			get {return dashPattern;}
			set {dashPattern = value;}
		}
		#endregion
	}
}
