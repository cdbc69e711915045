using System.Drawing;

using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core.D3Model
{
    /// <summary>
    /// Line drawn over the 3D surface along a 2D ROI, lifted slightly above the surface.
    /// </summary>
    public class D3Line : D3ModelBase
    {
        #region Õ“Ë”»’è—p—Ìˆæ‚©‚ç‚Ì–@ü•ûŒü‚ÌƒIƒtƒZƒbƒg‹——£(0.02)

        /// <summary>
        /// Height added to each line vertex so the line sits above the surface and is not hidden by
        /// depth testing.
        /// </summary>
        private static readonly double LineOffset = 0.02;

        #endregion

        #region ƒ‰ƒCƒ“‚Ì•ªŠ„”(200)

        /// <summary>
        /// Number of segments the ROI is split into so the line follows the surface's shape.
        /// </summary>
        private const int LineDivideCount = 200;

        #endregion

        #region •Ï”éŒ¾

        private IRenderer m_renderer;               // ƒŒƒ“ƒ_ƒ‰[
        private D3ViewerData m_data;                // D3ƒrƒ…[ƒ” ÅCƒ‹å¬ƒNƒ‰ƒXæ“¾EÝ’è
        private LineRoi m_roi;                      // •`‰æˆÊ’u
        private Color m_color;                      // •`‰æF
        private float m_width;                      // •`‰æ•
        private bool m_dotted;                      // “_ü•`‰æƒtƒ‰ƒO

        #endregion

        #region ƒRƒ“ƒXƒgƒ‰ƒNƒ^

        /// <summary>
        /// ‰Šú‰»ˆ—
        /// </summary>
        /// <param name="renderer">ƒŒƒ“ƒ_ƒ‰[</param>
        /// <param name="data">D3ƒrƒ…[ƒ” ÅCƒ‹å¬ƒNƒ‰ƒX</param>
        public D3Line(IRenderer renderer, D3ViewerData data)
        {
            m_renderer = renderer;
            m_data = data;
            this.Color = Color.White;
            this.Width = 1.0f;
            this.m_dotted = false;
        }

        #endregion

        #region ƒvƒƒp[ƒeƒBŠÖ˜A

        /// <summary>
        /// •`‰æˆÊ’uƒNƒ‰ƒX‚ÌŽæ“¾E•ÏX
        /// </summary>
        public LineRoi Roi
        {
            get
            {
                return m_roi;
            }
            set
            {
                m_roi = value;
            }
        }

        /// <summary>
        /// •`‰æ‚³‚ê‚él‚¨‚æ‚ÑæŽæ“¾E•ÏX
        /// </summary>
        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
            }
        }

        /// <summary>
        /// •`‰æ‚³‚ê‚ü®•‚ÌŽæ“¾E•ÏX
        /// </summary>
        public float Width
        {
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        /// <summary>
        /// “_ü•`‰æƒtƒ‰ƒO
        /// </summary>
        public bool Dotted
        {
            get
            {
                return m_dotted;
            }
            set
            {
                m_dotted = value;
            }
        }

        #endregion

        /// <summary>
        /// Draws the ROI split into LineDivideCount segments that follow the surface; a dotted
        /// line draws every other segment.
        /// </summary>
        public override void Render()
        {
            m_renderer.EnableStrictColorLight(true);
            Module.glDisable(Gl.GL_TEXTURE_2D);
            Module.glPushMatrix();
            // The interpolated vertices are not scaled by D3RatioZ or flipped by InvertZ, so the
            // matrix does both as for the surface.
            Module.glScaled(1.0, 1.0, m_data.ApplicationData.D3ScaleZ);
            Module.glLineWidth(m_width);
            m_renderer.SetMaterialColor(m_color);
            Module.glBegin(Gl.GL_LINES);
            for (int i = 0; i < LineDivideCount; i += m_dotted ? 2 : 1)
            {
                SetLineVertex(GetDividedPoint(i), LineOffset);
                SetLineVertex(GetDividedPoint(i + 1), LineOffset);
            }
            Module.glEnd();
            Module.glLineWidth(1.0f);
            Module.glPopMatrix();
            m_renderer.EnableStrictColorLight(false);
        }

        #region ƒvƒ‰ƒCƒx[ƒgƒƒ\ƒbƒh

        /// <summary>
        /// Image point at index / LineDivideCount of the way from the ROI start to its end.
        /// </summary>
        private Point GetDividedPoint(int index)
        {
            return new Point(
                m_roi.Start.X + (m_roi.End.X - m_roi.Start.X) * index / LineDivideCount,
                m_roi.Start.Y + (m_roi.End.Y - m_roi.Start.Y) * index / LineDivideCount);
        }


        /// <summary>
        /// Puts one line vertex at the surface height interpolated at the given image point, raised
        /// by lineOffset in Z.
        /// </summary>
        private void SetLineVertex(Point point, double lineOffset)
        {
            // —Ž•“–‚½‚è”»’è‚ª2‚^1\`—¼‚“ü‚é‚É‚Ì‚ðŒö•½‚É•‰’S‚·‚é‚½‚ßAŽÀÛ‚ÌÀ•W‚Æ—¼‚É•‰’Sæ‚ðì¬‚µA
            // —¼‚É•‰’Sæ‚ÌÀ•W‚É•`‰æ‚·‚éBŽÀÛ‚ÌÀ•W‚Éú“K‚ÈˆÊ’u‚É\“y‚ÌˆÊ’u‚ªo—ˆ‚é‚æ‚¤Œ‹‰‰æ‚·‚éBD

            // \“y•\–Ê‚¢‚Á‚¿‚ç‚Ü‚Åã‰„‚µ‚½‚Æ‚«‚É‚Á‚³‚è“–‚½‚é‚悤‚É–@ü•ûŒü‚É‚­‚¢‚±‚Ü‚¹‚é‚½‚ßA
            // ¶‰E‚ÉŽ–‘O‚ÉŒvŽZ‚µ‚½–@ü‚É“®‚©‚·‚æ‚¤‚È¬‚³‚ÈƒIƒtƒZƒbƒg‚ðì¬
            Point3D lineVertex = ((D3ViewOpenGL)m_renderer).Vertices.GetInterpolatedVertex(point.X, point.Y);
            lineVertex.Z += lineOffset;

            m_renderer.SetVertex(lineVertex);
        }

        #endregion
    }
}
