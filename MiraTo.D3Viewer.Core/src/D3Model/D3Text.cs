/*
 * Draws a text string into the OpenGL scene at a screen position, in front of everything already
 * drawn. Render passes the stored text, its colour, a transparent background and the application
 * font, falling back to the system default font, to the static DrawText, which other code in the
 * assembly can also call. DrawText rasterises the string with GDI+ into a 32-bit ARGB bitmap
 * flipped upside down. It then copies the pixels with glDrawPixels at the 3D point under the
 * text's lower-left screen corner.
 */
using System.Drawing;
using System.Drawing.Imaging;
using MiraTo.D2Model.Drawing;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// テキストを表すクラスです。
	/// </summary>
	public class D3Text : D3ModelBase
	{
		private static readonly double ZOffset = 0.05;

		private D3ViewerData         m_data     ;
		/// <summary>
		/// The constructor casts the given IRenderer to D3ViewOpenGL, so any other renderer type
		/// fails with InvalidCastException at construction.
		/// </summary>
		private D3ViewOpenGL         m_renderer ;

		private string               m_text     ;
		private int                  m_left     ;
		private int                  m_top      ;
		private System.Drawing.Color m_color    ;

		/// <summary>
		/// <see cref="D3Text" /> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="data">データが保管された <see cref="D3ViewerData" />。</param>
		/// <param name="renderer">レンダラーとなる <see cref="D3ViewOpenGL" />。</param>
		public D3Text(D3ViewerData data, IRenderer renderer)
		{
			m_data = data;
			m_renderer = (D3ViewOpenGL)renderer;

			m_color = System.Drawing.Color.White;
		}

		/// <summary>
		/// テキストの文字列を取得または設定します。
		/// </summary>
		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		/// <summary>
		/// テキストの画面左端からの距離を取得または設定します。
		/// </summary>
		public int Left
		{
			get { return m_left; }
			set { m_left = value; }
		}

		/// <summary>
		/// テキストの画面上端からの距離を取得または設定します。
		/// </summary>
		public int Top
		{
			get { return m_top; }
			set { m_top = value; }
		}

		/// <summary>
		/// テキストの位置を取得または設定します。
		/// </summary>
		public System.Drawing.Point Location
		{
			get
			{
				return new System.Drawing.Point(m_left, m_top);
			}
			set
			{
				m_left = value.X;
				m_top = value.Y;
			}
		}

		/// <summary>
		/// テキストの色を取得または設定します。
		/// </summary>
		public System.Drawing.Color Color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		/// <summary>
		/// テキストを描画します。フォントは軸の数字と同じくアプリケーションのフォントです。
		/// </summary>
		public override void Render()
		{
			DrawText(m_renderer, m_text, m_data.ApplicationData.Font ?? SystemFonts.DefaultFont, m_color, Color.Transparent, Location);
		}

		/// <summary>
		/// GDI+ で描いた文字列の画像を、左上が画面上の location になるよう、それまでに描いたものの手前に
		/// 描画します。背景色が透明なら文字だけが残ります。
		/// </summary>
		internal static unsafe void DrawText(IRenderer renderer, string text, Font font, Color color, Color backColor, Point location)
		{
			// Null or empty text draws nothing; this also avoids creating a zero-size bitmap,
			// which would throw.
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			Size size;
			// A 1x1 bitmap exists only to get a Graphics for measuring; Size.Ceiling rounds up, so
			// 40.3 x 13.1 becomes 41 x 14.
			using (Bitmap measure = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(measure))
			{
				size = Size.Ceiling(g.MeasureString(text, font));
			}
			using (Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				using (Brush brush = new SolidBrush(color))
				{
					// A transparent background leaves alpha 0 around the glyphs, so blending below
					// shows only the text.
					g.Clear(backColor);
					// OpenGL の画素は下の行から並ぶので、上下を反転して描く
					g.TranslateTransform(0, size.Height);
					g.ScaleTransform(1, -1);
					g.DrawString(text, font, brush, 0, 0);
				}
				BitmapData bits = bitmap.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				// The raster position anchors the lower-left pixel of the block, so the screen
				// point is moved down by the bitmap height; location (10, 20) with height 14 maps
				// (10, 34).
				Point3D origin = renderer.GetD3Position(new Point(location.X, location.Y + size.Height));

				// Texturing is turned off so the pixel block is not combined with a bound texture;
				// depth testing is off so the text is never hidden by earlier geometry.
				Module.glDisable(Gl.GL_TEXTURE_2D);
				Module.glDisable(Gl.GL_DEPTH_TEST);
				// Standard alpha blending lets the transparent background pixels drop out.
				Module.glEnable(Gl.GL_BLEND);
				Module.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
				Module.glRasterPos3d(origin.X, origin.Y, origin.Z);
				// GL_BGRA_EXT with unsigned bytes matches the in-memory byte order of
				// Format32bppArgb, and the method is unsafe only to pass Scan0 as a raw pointer.
				Module.glDrawPixels(size.Width, size.Height, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, bits.Scan0.ToPointer());
				// Blending is turned off and depth testing back on afterwards; texturing is left
				// disabled.
				Module.glDisable(Gl.GL_BLEND);
				Module.glEnable(Gl.GL_DEPTH_TEST);
				// The bits stay locked until glDrawPixels has read them from Scan0.
				bitmap.UnlockBits(bits);
			}
		}
	}
}
