using System;

using MiraTo.D2Model.Drawing;

namespace MiraTo.D3Viewer.Core.D2Model
{
	/// <summary>
	/// コメントを表す <see cref="ID2Model" /> の実装です。
	/// </summary>
	/// <remarks>
	/// Not thread-safe.
	/// </remarks>
	[Obsolete]
	public partial class D2Comment : ID2Model
	{
		private D2Text              m_text    ;
		private D3ViewerData m_data;

		/// <summary>
		/// 指定したデータのコメントを表す D2Comment クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="data">コメントを持つデータ。</param>
		public D2Comment(D3ViewerData data)
		{
			m_data = data;
			m_text = new D2Text();
		}

		/// <summary>
		/// 有効または無効を示す値を取得または設定します。
		/// </summary>
		public virtual bool Enabled
		{
			get { return m_text.Enabled; }
			set { m_text.Enabled = value; }
		}

		/// <summary>
		/// 図形の位置を取得または設定します。
		/// </summary>
		public System.Drawing.Point Location
		{
			get { return m_text.Location; }
			set { m_text.Location = value; }
		}

		/// <summary>
		/// 図形の大きさを取得します。
		/// </summary>
		public System.Drawing.Size Size
		{
			get
			{
				// Reading Size overwrites the text of m_text with the current string so the
				// measured size matches what Draw will produce.
				m_text.Text = GetString();
				return m_text.Size;
			}
		}

		/// <summary>
		/// テキストのサイズ (ポイント) を取得または設定します。
		/// </summary>
		public float FontSize
		{
			get { return m_text.Font.Size; } set
			{
				// Each set creates a new Font and never disposes the old one.
				m_text.Font = new System.Drawing.Font(m_text.Font.FontFamily, value, m_text.Font.Style);
			}
		}

		/// <summary>
		/// テキストの色を取得または設定します。
		/// </summary>
		public System.Drawing.Color Color
		{
			get { return m_text.Color; }
			set { m_text.Color = value; }
		}

		/// <summary>
		/// テキストの背景色を取得または設定します。
		/// </summary>
		public System.Drawing.Color BackColor
		{
			get { return m_text.BackColor; }
			set { m_text.BackColor = value; }
		}

		/// <summary>
		/// 中身を描画します。
		/// </summary>
		/// <param name="g">描画の基になる <see cref="System.Drawing.Graphics" />。</param>
		/// <param name="clipRect">描画操作のクリッピング領域を定義する <see cref="System.Drawing.Rectangle" />。</param>
		public virtual void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect)
		{
			// Elements[0] and [3] are taken as the X and Y scale of the current transform, which
			// holds only when there is no rotation or shear.
			float scaleX, scaleY;
			using (System.Drawing.Drawing2D.Matrix transform = g.Transform)
			{
				scaleX = transform.Elements[0];
				scaleY = transform.Elements[3];
			}
			// Cancelling the scale draws the text at its native pixel size, whatever the zoom
			// level.
			g.ScaleTransform(1.0f / scaleX, 1.0f / scaleY);
			m_text.Text = GetString();
			m_text.Draw(g, clipRect);
			// The scale is restored afterwards; this is skipped if m_text.Draw throws.
			g.ScaleTransform(scaleX, scaleY);
		}

		/// <summary>
		/// 表示する文字列を取得します。
		/// </summary>
		/// <returns>データのコメント。</returns>
		public string GetString()
		{
			return m_data.ModelData.Comment;
		}
	}
}
