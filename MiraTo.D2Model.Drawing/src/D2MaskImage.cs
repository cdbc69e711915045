using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace MiraTo.D2Model.Drawing
{
    /// <summary>
    /// Draws a lookup table for mask.
    /// </summary>
    public class D2MaskImage : ID2Model, IDisposable
    {
        #region Private Fields
        private bool enabled = true;
        private Bitmap bmpMask = null;
        private Color color = Color.Empty;
        /// <summary>
        /// Transparency is a percentage where 100 is fully see-through, so with this default the
        /// mask is drawn opaque once a colour is set.
        /// </summary>
        private int iTransparency = 0;
        private ImageAttributes imageAttr = new ImageAttributes();
        private Color transColor = Color.Black;
        private bool bUpdate = false;
        #endregion


        #region Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public D2MaskImage()
        {
        }
        #endregion


        #region Properties
        /// <summary>
        /// Option whether to enable object.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Mask bitmap.
        /// </summary>
        public Bitmap MaskBitmap
        {
            get { return bmpMask; }
            set
            {
                // Releases the previous clone first; assigning null just clears the mask.
                DisposeMaskBitmap();
                if (value != null)
                {
                    // The bitmap is cloned, so the caller keeps ownership of its own bitmap and
                    // MakeTransparent alters only the clone. The getter returns this internal
                    // clone, which is disposed on the next assignment or on Dispose.
                    bmpMask = (Bitmap)value.Clone();
                    // While an update is open, colour keying is deferred to EndUpdate.
                    if (!bUpdate && bmpMask != null)
                        bmpMask.MakeTransparent(transColor);
                }
            }
        }

        /// <summary>
        /// The Color of mask.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                if (!bUpdate)
                    SetImageAttr();
            }
        }

        /// <summary>
        /// The transparency of mask.
        /// </summary>
        public int Transparency
        {
            get { return iTransparency; }
            set
            {
                Debug.Assert(value >= 0 && value <= 100);
                iTransparency = value;
                if (!bUpdate)
                    SetImageAttr();
            }
        }

        /// <summary>
        /// The transparency color.
        /// </summary>
        public Color TransparencyColor
        {
            get { return transColor; }
            set
            {
                transColor = value;
                // MakeTransparent only adds transparency, so pixels keyed by an earlier colour
                // stay transparent after the key changes.
                if (!bUpdate && bmpMask != null)
                    bmpMask.MakeTransparent(transColor);
            }
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Draws the mask bitmap using the specified Graphics and Rectangle.
        /// </summary>
        /// <param name="g">The Graphics object in which to draw.</param>
        /// <param name="clipRect">The clipping rectangle in which to draw.
        /// Not used in this method.</param>
        public void Draw(Graphics g, Rectangle clipRect)
        {
            if (bmpMask == null)
                return;

            // Color.Empty is the default, so nothing is drawn until a colour is set.
            if (color == Color.Empty)
                return;

            // Drawn at the world origin at one world unit per mask pixel, so the current transform
            // scales and places it.
            g.DrawImage(bmpMask,
                new Rectangle(0, 0, bmpMask.Width, bmpMask.Height),
                0,
                0,
                bmpMask.Width,
                bmpMask.Height,
                GraphicsUnit.Pixel,
                imageAttr);
        }

        /// <summary>
        /// Releases all resources used by an instance of this object.
        /// </summary>
        public void Dispose()
        {
            DisposeMaskBitmap();
            DisposeImageAttr();
        }

        /// <summary>
        /// Begin update
        /// </summary>
        public void BeginUpdate()
        {
            bUpdate = true;
        }

        /// <summary>
        /// Terminate update
        /// </summary>
        public void EndUpdate()
        {
            // Reapplies both the colour key and the colour matrix, whatever changed during the
            // update.
            bUpdate = false;
            if (bmpMask != null)
                bmpMask.MakeTransparent(transColor);

            SetImageAttr();
        }
        #endregion


        #region Private Methods
        private void SetImageAttr()
        {
            DisposeImageAttr();
            imageAttr = new ImageAttributes();

            // The matrix multiplies each channel by the mask colour, so white mask pixels take on
            // that colour. A colour of (255, 128, 0) gives factors of 1, about 0.5 and 0.
            float r = color.R / 255.0f;
            float g = color.G / 255.0f;
            float b = color.B / 255.0f;
            // The integer subtraction happens before the float division, so Transparency 25 gives
            // 75 / 100 = 0.75 alpha.
            float a = (100 - iTransparency) / 100.0f;
            ColorMatrix colorMatrix = new ColorMatrix();
            colorMatrix.Matrix00 = r;
            colorMatrix.Matrix11 = g;
            colorMatrix.Matrix22 = b;
            colorMatrix.Matrix33 = a;
            colorMatrix.Matrix44 = 1.0f;

            imageAttr.SetColorMatrix(colorMatrix);
        }

        private void DisposeMaskBitmap()
        {
            if (bmpMask != null)
            {
                bmpMask.Dispose();
                bmpMask = null;
            }
        }

        private void DisposeImageAttr()
        {
            if (imageAttr != null)
            {
                imageAttr.Dispose();
                imageAttr = null;
            }
        }
        #endregion
    }
}
