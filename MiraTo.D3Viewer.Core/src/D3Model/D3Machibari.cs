/*
 * Draws a pin marker on the 3D surface at an image pixel: a straight stem rising from the surface
 * point, topped by a small faceted ball. Render looks up the surface point through the OpenGL
 * renderer's interpolated vertices and scales its Z to match the surface. It then draws the stem
 * in LineColor and the ball in HeadColor. The pixel comes from X and Y, and a position outside the
 * image width or height draws nothing.
 */
using System;
using System.Drawing;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core.D3Model
{
    /// <summary>
    /// ‚Ü‚¿‚Î‚èƒNƒ‰ƒX
    /// </summary>
    public class D3Machibari : D3ModelBase
    {
        #region •Ï”éŒ¾

        private D3ViewerData m_data;            // D3ƒrƒ…[ƒŒ[ƒOƒNƒ‰ƒXŒÅ—LƒNƒ‰ƒX
        private IRenderer m_renderer;           // ƒŒƒ“ƒ_ƒ‰[
        /// <summary>
        /// Image pixel coordinates. The default (0, 0) lies inside any non-empty image, so a new
        /// marker is drawn at the first pixel until it is moved.
        /// </summary>
        private int m_x;                        // ‚Ü‚¿‚ÎXÀ•W
        private int m_y;                        // ‚Ü‚¿‚ÎYÀ•W
        private Color m_headColor;              // ’›‚ÌFiÔFj
        private Color m_lineColor;              // üi•Fj
        /// <summary>
        /// Radius of the ball, in the same coordinate space as the surface vertices it is placed
        /// among.
        /// </summary>
        private double m_headRadius = 0.03;     // ’›‚Ì‚•SiŽOŽŸŒ³ó‹µj
        /// <summary>
        /// Height of the stem added to the surface Z; it also sets where the ball is centred.
        /// </summary>
        private double m_lineLength = 0.2;      // üi•SŒ‹ŒüÀ•Wj

        #endregion

        #region ƒRƒ“ƒXƒgƒ‰ƒNƒ^

        /// <summary>
        /// ‰Šú‰»ˆ—
        /// </summary>
        /// <param name="data">D3ƒrƒ…[ƒŒ[ƒOƒNƒ‰ƒXŒÅ—LƒNƒ‰ƒX</param>
        /// <param name="renderer">ƒŒƒ“ƒ_ƒ‰[</param>
        public D3Machibari(D3ViewerData data, IRenderer renderer)
        {
            this.m_data = data;
            this.m_renderer = renderer;
            this.m_x = 0;
            this.m_y = 0;
            this.m_headColor = Color.Red;
            this.m_lineColor = Color.Black;
        }

        #endregion

        #region ƒvƒƒp[ƒeƒB

        /// <summary>
        /// ‚Ü‚¿‚ÎXÀ•Wæ“¾EÝ’è
        /// </summary>
        public int X
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
            }
        }

        /// <summary>
        /// ‚Ü‚¿‚ÎYÀ•Wæ“¾EÝ’è
        /// </summary>
        public int Y
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
            }
        }

        /// <summary>
        /// ’›‚ÌF¦ŽÀè‚Å‚æ‚µ¨ˆêF—p˜gİŒv‚Ìj
        /// </summary>
        public Color HeadColor
        {
            get
            {
                return m_headColor;
            }
            set
            {
                m_headColor = value;
            }
        }

        /// <summary>
        /// üº•ûŒüj‚ÌF¦ŽÀè‚Å‚æ‚·¨ˆêF—p˜gİŒv‚Ìj
        /// </summary>
        public Color LineColor
        {
            get
            {
                return m_lineColor;
            }
            set
            {
                m_lineColor = value;
            }
        }

        /// <summary>
        /// ’›‚Ì‚•æ“¾EÝ’è
        /// </summary>
        public double HeadRadius
        {
            get
            {
                return m_headRadius;
            }
            set
            {
                m_headRadius = value;
            }
        }

        /// <summary>
        /// üE–@ü•ûŒü‚ð‚``‚¸‚ç‚·É‘‚«Š·‚¦‚½‚ß‚Ì‚y•ût‚ÌŽ®iÏ‚ÅAyÀ•W "+" (*_*);j
        /// </summary>
        public double LineLength
        {
            get
            {
                return m_lineLength;
            }
            set
            {
            }
        }

        #endregion

        #region ƒƒ\ƒbƒh ˆ—i3DViewer‚ÌÄ•`‰æ‚ÉŽg—p‚³‚êjB”h¶ƒNƒ‰ƒX‚¾‚¯‚Å‚È‚­ƒ‹[ƒgƒNƒ‰ƒX‚ÉŒp³‚·‚é‚Æ“¯‚¶ˆ—

        public override void Render()
        {
            // Upper bounds are exclusive: for a 640-pixel-wide image, X = 639 draws and X = 640
            // does not.
            if (X >= 0 && X < m_data.ModelData.ImageWidth && Y >= 0 && Y < m_data.ModelData.ImageHeight)
            {
                m_renderer.EnableStrictColorLight(true);

                // 1 "‚Ü‚¿‚Î‚è"‚ÌÀ•W‚ð¦EÝ’è
                Point3D loc = ((D3ViewOpenGL)m_renderer).Vertices.GetInterpolatedVertex(X, Y);
                // The surface scales Z by D3RatioZ and flips it for InvertZ, so the base does too.
                loc.Z *= m_data.ApplicationData.D3ScaleZ;

                // Top of the stem and centre of the ball.
                Point3D end = new Point3D(loc.X, loc.Y, loc.Z + LineLength);

                // 2 ‚Ü‚¿‚Î‚è"ü"‚ð•`‰æ
                Gl.glDisable(Gl.GL_TEXTURE_2D);
                Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);

                m_renderer.SetMaterialColor(this.LineColor);

                Gl.glBegin(Gl.GL_LINES);
                // glEnd sits in finally so the begin/end pair is closed even if a vertex call
                // throws, which keeps later GL calls valid.
                try
                {
                    Gl.glVertex3d(loc.X, loc.Y, loc.Z);
                    Gl.glVertex3d(loc.X, loc.Y, loc.Z + LineLength);
                }
                finally
                {
                    Gl.glEnd();
                }

                // 3 ‚Ü‚¿‚Î‚è"’›"‚ð•`‰æ
                m_renderer.SetMaterialColor(this.HeadColor);

                Gl.glBegin(Gl.GL_QUADS);
                try
                {
                    // This is a 10 × 10 grid of quads. i steps xTheta through a full turn in steps
                    // of 0.2π, and j steps yTheta from −π/2 to +π/2 in steps of 0.1π. For example,
                    // i = 3, j = 0 gives xTheta = 0.6π and yTheta = −π/2.
                    for (int i = 0; i < 10; i++)
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            int j_p_1 = j + 1;

                            double xTheta = i * 0.1 * 2 * Math.PI;
                            double xTheta_p_1 = (i + 1) * 0.1 * 2 * Math.PI;
                            double yTheta = j * 0.1 * Math.PI - Math.PI / 2;
                            double yTheta_p_1 = j_p_1 * 0.1 * Math.PI - Math.PI / 2;

                            // The four corners are emitted in the order (j, i), (j+1, i), (j+1,
                            // i+1), (j, i+1). Each angle pair is turned into an offset by
                            // D3Utility.AngleToPosition and added to end, so neighbouring quads
                            // share corner values.
                            Point3D point = D3Utility.AngleToPosition(yTheta, xTheta, this.HeadRadius);
                            Gl.glVertex3d(end.X + point.X, end.Y + point.Y, end.Z + point.Z);


                            Point3D point_1 = D3Utility.AngleToPosition(yTheta_p_1, xTheta, this.HeadRadius);
                            Gl.glVertex3d(point_1.X + end.X, point_1.Y + end.Y, point_1.Z + end.Z);


                            Point3D point_2 = D3Utility.AngleToPosition(yTheta_p_1, xTheta_p_1, this.HeadRadius);
                            Gl.glVertex3d(point_2.X + end.X, point_2.Y + end.Y, point_2.Z + end.Z);


                            Point3D point_3 = D3Utility.AngleToPosition(yTheta, xTheta_p_1, this.HeadRadius);
                            Gl.glVertex3d(point_3.X + end.X, point_3.Y + end.Y, point_3.Z + end.Z);
                        }
                    }
                }
                finally
                {
                    Gl.glEnd();
                }
            }
        }

        #endregion
    }
}
