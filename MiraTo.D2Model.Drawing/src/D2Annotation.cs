using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

namespace MiraTo.D2Model.Drawing
{
	/// <summary>
	/// Draws an annotation.
	/// The annotation is specified as a string to draw at a designated location with a given font.
	/// </summary>
	public partial class D2Annotation : ID2Model
	{
		#region Field Variables
		private Point		ptLocation;
		private bool		bEnabled = true;

		/// <summary>
		/// Starts empty rather than null, but the setter accepts null as well.
		/// </summary>
		private string	strAnnotation = string.Empty;
		private Font		font = null;
		private Color		backColor = Color.White;
		private Color		foreColor = Color.Black;
		private Color		frameColor = Color.Black;

		private float	fFrameWidth = 1.0f;
		
		private float	fLeftMargin = 2.0f;
		private float	fTopMargin = 1.0f;
		private float	fRightMargin = 2.0f;
		private float	fBottomMargin = 1.0f;
		#endregion


		#region Public Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ptLocation">The starting position for beginning to draw the annotation.</param>
		/// <param name="strAnnotation">The String to be drawn as annotation.</param>
		/// <param name="font">The font to be used when drawing the annotation.</param>
		public D2Annotation(Point ptLocation, string strAnnotation, Font font)
		{
			// Assigning through the properties puts the constructor's font argument through the
			// same null assertion as later assignments.
			Location = ptLocation;
			Annotation = strAnnotation;
			Font = font;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Option whether to enable the annotation.
		/// </summary>
		public bool Enabled
		{
			get {return bEnabled;}
			set {bEnabled = value;}
		}

		/// <summary>
		/// The starting position for beginning to draw the annotation.
		/// </summary>
		public Point Location
		{
			get {return this.ptLocation;}
			set {this.ptLocation = value;}
		}
		
		/// <summary>
		/// The String to be drawn as annotation.
		/// </summary>
		public string Annotation
		{
			get {return this.strAnnotation;}
			set {this.strAnnotation = value;}
		}

		/// <summary>
		/// The font to be used when drawing the annotation.
		/// </summary>
		public Font Font
		{
			get {return font;}
			set
			{
                // The assertion runs only in debug builds; a release build stores a null font
                // unchecked.
                Debug.Assert(value != null, "Font is null");
				font = value;
			}
		}

		/// <summary>
		/// The color to be drawn as background of the annotation.
		/// </summary>
		public Color BackColor
		{
			get {return backColor;}
			set {backColor = value;}
		}

		/// <summary>
		/// The color to be drawn as foreground of the annotation.
		/// </summary>
		public Color ForeColor
		{
			get {return foreColor;}
			set {foreColor = value;}
		}

		/// <summary>
		/// The color to be drawn as Frame of the annotation.
		/// </summary>
		public Color FrameColor
		{
			get {return frameColor;}
			set {frameColor = value;}
		}

		/// <summary>
		/// The offsets default to 5 and -5. With the downward Y axis of GDI+, adding them to a
		/// cursor position puts the base point to the right of the cursor and above it.
		/// </summary>
		private float fCursorOffsetX = 5.0f;
		/// <summary>
		/// X offset value from the corsor position to the base point of the annotation.
		/// </summary>
		public float CursorOffsetX
		{
			get {return fCursorOffsetX;}
			set {fCursorOffsetX = value;}
		}

		private float fCursorOffsetY = -5.0f;
		/// <summary>
		/// Y offset value from the corsor position to the base point of the annotation.
		/// </summary>
		public float CursorOffsetY
		{
			get {return fCursorOffsetY;}
			set {fCursorOffsetY = value;}
		}
		#endregion

		#region Draw
		/// <summary>
		/// Draws the annotation: a frame filled with the back color, and the text inside the margins.
		/// </summary>
		public void Draw(Graphics g, Rectangle clipRect)
		{
			string text = (strAnnotation == null) ? string.Empty : strAnnotation;
			SizeF textSize = g.MeasureString(text, font);
			RectangleF rectBox = new RectangleF(ptLocation.X, ptLocation.Y,
				fLeftMargin + textSize.Width + fRightMargin, fTopMargin + textSize.Height + fBottomMargin);

			using (Brush backBrush = new SolidBrush(backColor))
			{
				g.FillRectangle(backBrush, rectBox);
			}
			using (Pen framePen = new Pen(frameColor, fFrameWidth))
			{
				g.DrawRectangle(framePen, rectBox.X, rectBox.Y, rectBox.Width, rectBox.Height);
			}
			using (Brush textBrush = new SolidBrush(foreColor))
			{
				g.DrawString(text, font, textBrush, rectBox.X + fLeftMargin, rectBox.Y + fTopMargin);
			}
		}
		#endregion
	}
}
