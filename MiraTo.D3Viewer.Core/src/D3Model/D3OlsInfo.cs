using System.Drawing;
using MiraTo.D2Model.Drawing;

namespace MiraTo.D3Viewer.Core.D3Model
{
    /// <summary>
    /// ROLS€KÏİŒv¥¾CÀ•WWƒNƒ‰ƒX
    /// </summary>
    public partial class D3OlsInfo : D3ModelBase
    {
        #region •Ï”éŒ¾

        private D3ViewerData m_data;                    // D3ƒrƒ…[ƒ” ÅCƒ‹å¬ƒNƒ‰ƒXŒÅ—LƒNƒ‰ƒX
        private IRenderer m_renderer;                   // ƒŒƒ“ƒ_ƒ‰[
        /// <summary>
        /// Screen position of the info text.
        /// </summary>
        private Point m_location;                       // •\¦ˆÊ’u
        private Font m_font;                            // •¶š—p½ÎÝÄ
        private Color m_color;                          // •¶š—p‚Ì‰æ‘f
        private Color m_backColor;                      // •¶š—p‚ÌƒoƒbƒNƒJƒ‰[

        #endregion

        /// <summary>
        /// OLS info caption over the 3D view: until set, white text with no background in the default
        /// font at the top-left corner.
        /// </summary>
        public D3OlsInfo(D3ViewerData data, IRenderer renderer)
        {
            this.m_data = data;
            this.m_renderer = renderer;
            this.m_font = SystemFonts.DefaultFont;
            this.m_color = Color.White;
            this.m_backColor = Color.Transparent;
        }

        #region ƒvƒƒp[ƒeƒB
        /// <summary>
        /// RˆÓ‚Ì•\¦ˆÊ’u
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
        /// RˆÓ‚Ì•\¦ƒTƒCƒYæ“¾
        /// </summary>
        public Size Size
        {
            // Same measuring as the comment caption: a temporary 1x1 bitmap supplies a Graphics,
            // and the size is truncated to whole pixels.
            get
            {
                Image img = new Bitmap(1, 1);
                Graphics gra;

                gra = Graphics.FromImage(img);

                SizeF csize = gra.MeasureString(GetString(), this.Font);

                Size dsize = new Size((int)csize.Width, (int)csize.Height);

                gra.Dispose();
                img.Dispose();
                return dsize;
            }
        }

        /// <summary>
        /// RˆÓ‚Ì•¶š—p½ÎÝÄ
        /// </summary>
        public Font Font
        {
            get
            {
                return this.m_font;
            }
            set
            {
                this.m_font = value;
            }
        }

        /// <summary>
        /// RˆÓ‚Ì•¶š—p‚Ì‰æ‘fæ“¾E‰æ‘f•ÏX
        /// </summary>
        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                this.m_color = value;
            }
        }

        /// <summary>
        /// RˆÓ‚Ì•¶š—p‚ÌƒoƒbƒNƒJƒ‰[‚Ì‰æ‘fæ“¾E‰æ‘f•ÏX
        /// </summary>
        public Color BackColor
        {
            get
            {
                return this.m_backColor;
            }
            set
            {
                this.m_backColor = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns the OLS acquisition info: objective magnification, zoom, scan mode and confocal
        /// setting.
        /// </summary>
        public string GetString()
        {
            return ((OlsFormatDependentData)m_data.FormatDependentData).GetInfoString();
        }

        public override void Render()
        {
            D3Text.DrawText(m_renderer, GetString(), m_font, m_color, m_backColor, m_location);
        }
    }
}
