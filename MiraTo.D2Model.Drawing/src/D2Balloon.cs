using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

namespace MiraTo.D2Model.Drawing
{
    /// <summary>
    /// Draws a balloon.
    /// The balloon shows the specified data at a designated location with a given font.
    /// </summary>
    public partial class D2Balloon : ID2Model
    {
        #region Constant Values
        /// <summary>
        /// Each constant ending in 2 is half of its counterpart: 32 / 2 is 16 and 8 / 2 is 4.
        /// </summary>
        private const float DivWidth = 32.0f;
        private const float DivHeight = 8.0f;
        private const float DivWidth2 = 16.0f;
        private const float DivHeight2 = 4.0f;
        #endregion

        #region Field Variables
        private Point ptLocation;
        private Point ptBalloonOffset;
        /// <summary>
        /// Held as object, so a value of any type, or null, can be stored.
        /// </summary>
        private object data;
        private bool bEnabled = true;

        private Font font = null;
        private Color backColor = Color.White;
        private Color foreColor = Color.Black;
        private Color frameColor = Color.Black;

        private float fFrameWidth = 1.0f;

        private float fLeftMargin = 2.0f;
        private float fTopMargin = 1.0f;
        private float fRightMargin = 2.0f;
        private float fBottomMargin = 1.0f;

        /// <summary>
        /// Stays RectangleF.Empty until something assigns it, so BalloonRectangle reads as empty
        /// before that.
        /// </summary>
        private RectangleF prevRectBox = RectangleF.Empty;

        private bool bAdjustInMonitor = false;
        #endregion

        #region Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ptLocation">The starting position for beginning to draw the balloon.</param>
        /// <param name="ptBalloonOffset">The offset of the balloon from the location.</param>
        /// <param name="data">The data to be shown in the balloon.</param>
        /// <param name="font">The font to be used when drawing the balloon.</param>
        public D2Balloon(Point ptLocation, Point ptBalloonOffset, object data, Font font)
        {
            // Going through the properties applies the Font setter's null assertion to the
            // constructor argument as well.
            Location = ptLocation;
            BalloonOffset = ptBalloonOffset;
            Data = data;
            Font = font;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Option whether to enable the balloon.
        /// </summary>
        public bool Enabled
        {
            get {return bEnabled;}
            set {bEnabled = value;}
        }

        /// <summary>
        /// The starting position for beginning to draw the balloon.
        /// </summary>
        public Point Location
        {
            get {return this.ptLocation;}
            set {this.ptLocation = value;}
        }

        /// <summary>
        /// The offset of the balloon from the location.
        /// </summary>
        public Point BalloonOffset
        {
            get {return this.ptBalloonOffset;}
            set {this.ptBalloonOffset = value;}
        }
		
        /// <summary>
        /// The data to be shown in the balloon.
        /// </summary>
        public object Data
        {
            get {return this.data;}
            set {this.data = value;}
        }

        /// <summary>
        /// The font to be used when drawing the balloon.
        /// </summary>
        public Font Font
        {
            get {return font;}
            set
            {
                Debug.Assert(value != null, "Font is null");
                font = value;
            }
        }

        /// <summary>
        /// The color to be drawn as background of the balloon.
        /// </summary>
        public Color BackColor
        {
            get {return backColor;}
            set {backColor = value;}
        }

        /// <summary>
        /// The color to be drawn as foreground of the balloon.
        /// </summary>
        public Color ForeColor
        {
            get {return foreColor;}
            set {foreColor = value;}
        }

        /// <summary>
        /// The color to be drawn as Frame of the balloon.
        /// </summary>
        public Color FrameColor
        {
            get {return frameColor;}
            set {frameColor = value;}
        }

        /// <summary>
        /// The width of Frame of the balloon.
        /// </summary>
        public float FrameWidth
        {
            get {return fFrameWidth;}
            set
            {
                // The assertion is reached only when the width actually changes, and only in debug
                // builds, so release builds accept widths below 1.
                if (fFrameWidth != value)
                {
                    Debug.Assert((value >= 1.0f));
                    fFrameWidth = value;
                }
            }
        }

        /// <summary>
        /// The Balloon rectangle.
        /// </summary>
        public RectangleF BalloonRectangle
        {
            get {return this.prevRectBox;}
        }

        /// <summary>
        /// The flag if balloon position is adjusted to inside monitor or not.
        /// </summary>
        public bool AdjustInMonitor
        {
            // Write-only: there is no getter, and the flag defaults to false.
            set { bAdjustInMonitor = value; }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the balloon: a frame filled with the back color at the location plus the offset,
        /// the data's text inside the margins, and a tail from the frame to the location.
        /// </summary>
        public void Draw(Graphics g, Rectangle clipRect)
        {
            string text = (data == null) ? string.Empty : data.ToString();
            SizeF textSize = g.MeasureString(text, font);
            RectangleF rectBox = new RectangleF(ptLocation.X + ptBalloonOffset.X, ptLocation.Y + ptBalloonOffset.Y,
                fLeftMargin + textSize.Width + fRightMargin, fTopMargin + textSize.Height + fBottomMargin);

            // 表示範囲の内側に収める
            if (bAdjustInMonitor)
            {
                rectBox.X = System.Math.Max(clipRect.Left, System.Math.Min(rectBox.X, clipRect.Right - rectBox.Width));
                rectBox.Y = System.Math.Max(clipRect.Top, System.Math.Min(rectBox.Y, clipRect.Bottom - rectBox.Height));
            }
            prevRectBox = rectBox;

            // The tail leaves the side that faces the location: DivWidth wide on the top and bottom
            // sides, DivHeight wide on the left and right sides.
            float centerX = rectBox.X + rectBox.Width / 2;
            float centerY = rectBox.Y + rectBox.Height / 2;
            float halfWidth = System.Math.Min(DivWidth2, rectBox.Width / 2);
            float halfHeight = System.Math.Min(DivHeight2, rectBox.Height / 2);
            PointF[] tail = null;
            if (ptLocation.X < rectBox.Left)
                tail = new PointF[] { new PointF(rectBox.Left, centerY - halfHeight), ptLocation, new PointF(rectBox.Left, centerY + halfHeight) };
            else if (ptLocation.X > rectBox.Right)
                tail = new PointF[] { new PointF(rectBox.Right, centerY - halfHeight), ptLocation, new PointF(rectBox.Right, centerY + halfHeight) };
            else if (ptLocation.Y < rectBox.Top)
                tail = new PointF[] { new PointF(centerX - halfWidth, rectBox.Top), ptLocation, new PointF(centerX + halfWidth, rectBox.Top) };
            else if (ptLocation.Y > rectBox.Bottom)
                tail = new PointF[] { new PointF(centerX - halfWidth, rectBox.Bottom), ptLocation, new PointF(centerX + halfWidth, rectBox.Bottom) };

            using (Brush backBrush = new SolidBrush(backColor))
            using (Pen framePen = new Pen(frameColor, fFrameWidth))
            {
                g.FillRectangle(backBrush, rectBox);
                g.DrawRectangle(framePen, rectBox.X, rectBox.Y, rectBox.Width, rectBox.Height);
                if (tail != null)
                {
                    g.FillPolygon(backBrush, tail);
                    g.DrawLines(framePen, tail);
                }
            }
            using (Brush textBrush = new SolidBrush(foreColor))
            {
                g.DrawString(text, font, textBrush, rectBox.X + fLeftMargin, rectBox.Y + fTopMargin);
            }
        }
        #endregion
    }
}
