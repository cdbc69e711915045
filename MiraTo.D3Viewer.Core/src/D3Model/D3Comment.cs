/*
 * Draws the model's comment string as a 2D caption over the 3D view. The text is read from the
 * shared viewer data on every call, so Size and Render follow the current comment. Position, font
 * and colours live only in this object and are passed to D3Text.DrawText together with the
 * renderer.
 */
using System.Drawing;
using MiraTo.D2Model.Drawing;

namespace MiraTo.D3Viewer.Core.D3Model
{
    /// <summary>
    /// RˆÓƒNƒ‰ƒX
    /// </summary>
    public partial class D3Comment : D3ModelBase
    {
        #region •Ï”éŒ¾

        /// <summary>
        /// Shared viewer data. GetString reads ModelData.Comment from it, so it must be non-null
        /// before Size or Render is used.
        /// </summary>
        private D3ViewerData m_data;                    // D3ƒrƒ…[ƒŒ[ƒOƒNƒ‰ƒXŒÅ—LƒNƒ‰ƒX
        private IRenderer m_renderer;                   // ƒŒƒ“ƒ_ƒ‰[
        /// <summary>
        /// Not set in the constructor, so it stays at (0, 0) until Location is assigned.
        /// </summary>
        private Point m_location;                       // •\Ž¦ˆÊ’u
        private Font m_font;                            // •¶Žš—p½ÎÝÄ
        private Color m_color;                          // •¶Žš—p‚Ì‰æ‘f
        private Color m_backColor;                      // •¶Žš—p‚ÌƒoƒbƒNƒJƒ‰[
        #endregion

        /// <summary>
        /// Comment caption over the 3D view: until set, white text with no background in the default
        /// font at the top-left corner.
        /// </summary>
        public D3Comment(D3ViewerData data, IRenderer renderer)
        {
            this.m_data = data;
            this.m_renderer = renderer;
            this.m_font = SystemFonts.DefaultFont;
            this.m_color = Color.White;
            this.m_backColor = Color.Transparent;
        }

        #region ƒvƒƒpƒeƒB
        /// <summary>
        /// RˆÓ‚Ì•\Ž¦ˆÊ’u
        /// </summary>
        public Point Location
        {
            get
            {
                return this.m_location;
            }
            set
            {
                this.m_location = value;
            }
        }

        /// <summary>
        /// RˆÓ‚Ì•\Ž¦ƒTƒCƒY
        /// </summary>
        public Size Size
        {
            get
            {
                // The 1×1 bitmap exists only to get a Graphics for MeasureString; nothing is drawn
                // on it.
                Image img = new Bitmap(1, 1);
                Graphics gra;

                gra = Graphics.FromImage(img);

                SizeF csize = gra.MeasureString(GetString(), this.Font);
                // Casting truncates, so a measured 52.7 × 13.8 becomes 52 × 13.
                Size dsize = new Size((int)csize.Width, (int)csize.Height);

                gra.Dispose();
                img.Dispose();
                return dsize;
            }
        }

        /// <summary>
        /// RˆÓ‚Ì•¶ŽšƒtƒHƒ“ƒg
        /// </summary>
        public Font Font
        {
            get
            {
                return m_font;
            }
            set
            {
                m_font = value;
            }
        }

        /// <summary>
        /// RˆÓ‚Ì•¶ŽšFæ“¾Ý’è
        /// </summary>
        public Color Color
        {
            get
            {
                return this.m_color;
            }
            set
            {
                this.m_color = value;
            }
        }

        /// <summary>
        /// RˆÓ‚Ì•¶ŽšƒoƒbƒNƒJƒ‰[Fæ“¾Ý’è
        /// </summary>
        public Color BackColor
        {
            get
            {
                return m_backColor;
            }
            set
            {
                m_backColor = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns the data's comment.
        /// </summary>
        public string GetString()
        {
            // Read again on each call; no copy of the text is kept here.
            return m_data.ModelData.Comment;
        }

        public override void Render()
        {
            // Each frame draws with the current field values, so property changes show on the next
            // render without any other call.
            D3Text.DrawText(m_renderer, GetString(), m_font, m_color, m_backColor, m_location);
        }
    }
}
