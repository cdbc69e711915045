using MiraTo.D2Model.Drawing;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// テキストを表すクラスです。
	/// </summary>
	public class D3Text : D3ModelBase
	{
		/// <summary>
		/// Not read by any member of this class; any depth offset for the text is applied
		/// elsewhere.
		/// </summary>
		private static readonly double ZOffset = 0.05;

		private D3ViewerData         m_data     ;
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
			// The cast throws InvalidCastException unless the renderer is a D3ViewOpenGL, so other
			// IRenderer implementations cannot be passed in.
			m_renderer = (D3ViewOpenGL)renderer;

			// Text defaults to white; Left and Top start at 0, the top-left corner of the screen.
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
	}
}
