/*
 * Draws a colour scale over the 3D view: a vertical gradient bar, a frame around it, and labels
 * for the top and bottom heights. The bar's rectangle starts at the origin with the image's width
 * and height, and can be moved or resized through its properties. Render switches to a pixel
 * projection and draws through the private fill, line and text helpers. It then restores the
 * matrices and depth test it changed. It draws only in the Surface, WireFrame and
 * TextureSurfaceBlend display modes.
 */
using System.Drawing;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// 3D表示時のカラーガイド表示データモデルを表します。
	/// </summary>
    public class D3ColorGuide : D3ModelBase
    {
        /// <summary>
        /// Supplies the display mode, colour mapping, scale colour and height unit, which are read
        /// on every Render.
        /// </summary>
        private D3ViewerData m_data;
        private IRenderer m_renderer;

        private int m_left;
        private int m_top;
        private int m_width;
        private int m_height;

        /// <summary>
        /// D3ColorGuide クラスの新しいインスタンスを初期化します。
        /// </summary>
        public D3ColorGuide(D3ViewerData data, IRenderer renderer)
        {
            m_data = data;
            m_renderer = renderer;

            m_left = 0;
            m_top = 0;
            // The rectangle is in screen pixels when rendered, though it starts from the image's
            // pixel size.
            m_width = m_data.ModelData.ImageWidth;
            m_height = m_data.ModelData.ImageHeight;
        }

        /// <summary>
        /// 矩形の左端のＸ座標を取得、設定します。
        /// </summary>
        public int Left
        {
            get
            {
                return m_left;
            }
            set
            {
                m_left = value;
            }
        }

        /// <summary>
        /// 矩形の上端のＹ座標を取得、設定します。
        /// </summary>
        public int Top
        {
            get
            {
                return m_top;
            }
            set
            {
                m_top = value;
            }
        }

        /// <summary>
        /// 矩形の右端のＸ座標を取得します。
        /// </summary>
        public int Right
        {
            get
            {
                return Width + Left;
            }
        }

        /// <summary>
        /// 矩形の下端のＹ座標を取得します。
        /// </summary>
        public int Bottom
        {
            get
            {
                return Height + Top;
            }
        }

        /// <summary>
        /// 矩形の幅を取得、設定します。
        /// </summary>
        public int Width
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
        /// 矩形の高さを取得、設定します。
        /// </summary>
        public int Height
        {
            get
            {
                return m_height;
            }
            set
            {
                m_height = value;
            }
        }

        /// <summary>
        /// 矩形の位置を取得、設定します。
        /// </summary>
        public Point Location
        {
            get
            {
                return new Point(m_left, m_top);
            }
            set
            {
                m_left = value.X;
                m_top = value.Y;
            }
        }

        /// <summary>
        /// 矩形の大きさを取得、設定します。
        /// </summary>
        public Size Size
        {
            get
            {
                return new Size(m_width, m_height);
            }
            set
            {
                m_width = value.Width;
                m_height = value.Height;
            }
        }

        /// <summary>
        /// 擬似カラーで描く表示方法のとき、画面の画素座標で、上ほど高い色のグラデーションの帯と枠、高さの範囲の値を、ほかのモデルの前に描きます。
        /// </summary>
        public override unsafe void Render()
        {
            if (m_data.ApplicationData.D3DispMode == DisplayMethods.Surface || m_data.ApplicationData.D3DispMode == DisplayMethods.WireFrame || m_data.ApplicationData.D3DispMode == DisplayMethods.TextureSurfaceBlend)
            {
                // The projection maps (0, 0) to the viewport's top-left and (width, height) to its
                // bottom-right, so Y grows downward as it does for the properties. Both matrices
                // are pushed here and popped at the end. The depth test is turned off so the guide
                // draws over the model.
                int* viewport = stackalloc int[4];
                Module.glGetIntegerv(Gl.GL_VIEWPORT, viewport);
                Module.glMatrixMode(Gl.GL_PROJECTION);
                Module.glPushMatrix();
                Module.glLoadIdentity();
                Module.glOrtho(0, viewport[2], viewport[3], 0, -1, 1);
                Module.glMatrixMode(Gl.GL_MODELVIEW);
                Module.glPushMatrix();
                Module.glLoadIdentity();
                Module.glDisable(Gl.GL_DEPTH_TEST);
                m_renderer.EnableStrictColorLight(true);

                // Draws one one-pixel row for each Y. The top row asks GetColor for 1.0 and the
                // bottom row for 0.0; with a height of 101, row 50 asks for 0.5.
                for (int y = 0; y < m_height; y++)
                {
                    FillRectangle(m_data.GetColor(1.0 - (double)y / (m_height - 1)), m_left, m_top + y, m_width, 1);
                }

                Color color = m_data.ApplicationData.ScaleColor;
                // Right and Bottom are Left + Width and Top + Height, so the frame sits on the
                // outer edge of the filled rows.
                DrawLine(color, Left, Top, Right, Top);
                DrawLine(color, Right, Top, Right, Bottom);
                DrawLine(color, Right, Bottom, Left, Bottom);
                DrawLine(color, Left, Bottom, Left, Top);
                // The text grows up from its base line, so the upper value is put about one glyph
                // height (10 pixels) below the top.
                DrawString(Axes.GetLength(m_data, 2).ToString(D3ViewerConstants.ValueFormat) + m_data.ModelData.GCalibrationUnit, color, Right + 2, Top + 10);
                DrawString("0", color, Right + 2, Bottom);

                // Restores state in reverse order: light mode, depth test, model-view matrix, then
                // projection matrix. Model-view is left as the current mode.
                m_renderer.EnableStrictColorLight(false);
                Module.glEnable(Gl.GL_DEPTH_TEST);
                Module.glPopMatrix();
                Module.glMatrixMode(Gl.GL_PROJECTION);
                Module.glPopMatrix();
                Module.glMatrixMode(Gl.GL_MODELVIEW);
            }
        }

        /// <summary>
        /// Render が画素座標の平行投影にしているので、画面の点はそのまま Z = 0 の点になります。
        /// </summary>
        private Point3D GetD3Point(Point point)
        {
            return new Point3D(point.X, point.Y, 0);
        }

        /// <summary>
        /// レンダラを利用し、矩形を描画します。
        /// </summary>
        private void FillRectangle(Color color, int x, int y, int width, int height)
        {
            // Each rectangle is a single quad at Z = 0, with its corners in clockwise screen
            // order.
            m_renderer.SetMaterialColor(color);
            Point p1 = new Point(x, y);
            Point p2 = new Point(width + x, y);
            Point p3 = new Point(width + x, height + y);
            Point p4 = new Point(x, height + y);
            Point3D p1D3 = GetD3Point(p1);
            Point3D p2D3 = GetD3Point(p2);
            Point3D p3D3 = GetD3Point(p3);
            Point3D p4D3 = GetD3Point(p4);

            Module.glBegin(Gl.GL_QUADS);
            Module.glVertex3d(p1D3.X, p1D3.Y, p1D3.Z);
            Module.glVertex3d(p2D3.X, p2D3.Y, p2D3.Z);
            Module.glVertex3d(p3D3.X, p3D3.Y, p3D3.Z);
            Module.glVertex3d(p4D3.X, p4D3.Y, p4D3.Z);
            Module.glEnd();
        }

        /// <summary>
        /// レンダラを利用し、線分を描画します。
        /// </summary>
        private void DrawLine(Color color, int x1, int y1, int x2, int y2)
        {
            m_renderer.SetMaterialColor(color);
            Point p1 = new Point(x1, y1);
            Point p2 = new Point(x2, y2);
            Point3D p1D3 = GetD3Point(p1);
            Point3D p2D3 = GetD3Point(p2);

            Module.glBegin(Gl.GL_LINES);
            Module.glVertex3d(p1D3.X, p1D3.Y, p1D3.Z);
            Module.glVertex3d(p2D3.X, p2D3.Y, p2D3.Z);
            Module.glEnd();
        }

        /// <summary>
        /// レンダラを利用し、文字列を描画します。
        /// </summary>
        private void DrawString(string text, Color color, int x, int y)
        {
            // Sets the raster position through the current matrices, then draws each character by
            // calling the display list whose number is its character code. Those lists must
            // already exist.
            m_renderer.SetMaterialColor(color);
            Point p1 = new Point(x, y);
            Point3D p1D3 = GetD3Point(p1);

            Module.glRasterPos3d(p1D3.X, p1D3.Y, p1D3.Z);

            for (int i = 0; i < text.Length; i++)
            {
                Module.glCallList(text[i]);
            }
        }
    }
}
