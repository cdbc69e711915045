/*
 * Draws a height colour legend beside the 3D view, but only when the display mode is Surface,
 * WireFrame or TextureSurfaceBlend; in every other mode Draw paints nothing. It puts six height
 * labels down the left, then a vertical gradient bar from the data's colour mapping, tick marks on
 * the bar's left edge and a frame. The bar's left edge is placed after the widest label plus a
 * 10-pixel gap, so the labels must be measured before the bar is drawn. Font must be set before
 * Draw, since it both measures and draws the labels.
 */
using System;

using MiraTo.D2Model.Drawing;

namespace MiraTo.D3Viewer.Core.D2Model
{
	/// <summary>
	/// カラー・ガイドを表す <see cref="ID2Model" /> の実装です。
	/// </summary>
	/// <remarks>
	/// メニューから呼ばれるバー表示とは異なります。<br />
	/// Not thread-safe.
	/// </remarks>
	class D2ColorGuide : ID2Model
	{
		/// <summary>
		/// Supplies the display mode, clipping range, calibration, model height, scale colour and
		/// the height-to-colour mapping that Draw reads on every call.
		/// </summary>
		private D3ViewerData      m_data     ;

		private bool              m_enabled  ;
		private System.Drawing.Point  m_location ;
		private System.Drawing.Size   m_size     ;
		private System.Drawing.Font   m_font     ;

		/// <summary>
		/// 指定したデータのカラー・ガイドを表す D2ColorGuide クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="data">高さと表示色を持つデータ。</param>
		public D2ColorGuide(D3ViewerData data)
		{
			m_data = data;
		}

		/// <summary>
		/// 有効または無効を示す値を取得または設定します。
		/// </summary>
		public virtual bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>
		/// 図形の位置を取得または設定します。
		/// </summary>
		public System.Drawing.Point Location
		{
			get { return m_location; }
			set { m_location = value; }
		}

		/// <summary>
		/// 図形の大きさを取得または設定します。
		/// </summary>
		public System.Drawing.Size Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		/// <summary>
		/// テキストのフォントを取得または設定します。
		/// </summary>
		public System.Drawing.Font Font
		{
			get { return m_font; }
			set { m_font = value; }
		}

		/// <summary>
		/// 中身を描画します。
		/// </summary>
		/// <param name="g">描画の基になる <see cref="System.Drawing.Graphics" />。</param>
		/// <param name="clipRect">描画操作のクリッピング領域を定義する <see cref="System.Drawing.Rectangle" />。</param>
		public virtual void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect)
		{
			if (
				(m_data.ApplicationData.D3DispMode == DisplayMethods.Surface)
				|| (m_data.ApplicationData.D3DispMode == DisplayMethods.WireFrame)
				|| (m_data.ApplicationData.D3DispMode == DisplayMethods.TextureSurfaceBlend)
				)
			{
				// Width of the widest label drawn so far, which sets the bar's left edge.
				int textWidth = 0;
				// i counts rows from the top while j counts down from 5, so the top row gets the
				// highest value and the bottom row gets 0.
				for (int i = 0, j = 5; j > -1; ++i, --j)
				{
					double zValue;
					// With Z clipping on, the top label is the clip maximum times GCalibration;
					// otherwise it is the model's full Z size.
					if (m_data.ApplicationData.ClippingData.ClipZ)
					{
						zValue = m_data.ApplicationData.ClippingData.MaxZ * m_data.ModelData.GCalibration;
					}
					else
					{
						zValue = m_data.ModelData.ZSize;
					}
					// Each step is one fifth of the top value: with zValue 10 the labels read 10,
					// 8, 6, 4, 2 and 0 from top to bottom.
					double hight = j * zValue * 0.2;
					string text = hight.ToString(D3ViewerConstants.ValueFormat);

					System.Drawing.SizeF sizeText = g.MeasureString(text, this.Font);
					System.Drawing.Brush brush = new System.Drawing.SolidBrush(m_data.ApplicationData.ScaleColor);
					// Row i sits at Size.Height * i / 5 (integer division), shifted up by half the
					// text height so the label is centred on its tick; with Height 100 the rows
					// are 0, 20, ..., 100.
					g.DrawString(text, this.Font, brush, Location.X, Size.Height * i / 5 + this.Location.Y - sizeText.Height * 0.5f);
					brush.Dispose();
					textWidth = Math.Max(textWidth, (int)sizeText.Width);
				}

				// Leaves a 10-pixel gap between the labels and the bar.
				textWidth += 10;
				// Fills one-pixel rows from 1 to Height - 2, leaving the frame's top and bottom
				// rows untouched.
				for (int i = 1; i < Size.Height - 1; ++i)
				{
					// Maps row i to 1 - i / Height, so the top is near 1 and the bottom near 0;
					// with Height 100, row 1 gets 0.99.
					System.Drawing.Color color = m_data.GetColor(1.0 - (double)i / (double)Size.Height);
					System.Drawing.Brush brush2 = new System.Drawing.SolidBrush(color);
					g.FillRectangle(brush2, textWidth + Location.X + 1, this.Location.Y + i, Size.Width - 1, 1);
					brush2.Dispose();
				}

				System.Drawing.Pen pen = new System.Drawing.Pen(m_data.ApplicationData.ScaleColor);
				try
				{
					for (int i = 0; i < 5; ++i)
					{
						// Major ticks are 8 pixels wide, centred on the bar's left edge; with
						// Height 100 and i = 1 the y offset is 200 / 5 / 2 = 20.
						g.DrawLine(pen, textWidth + Location.X + 4, (Size.Height * i << 1) / 5 / 2 + Location.Y, textWidth + Location.X - 4, (Size.Height * i << 1) / 5 / 2 + Location.Y);

						// Odd j places a 4-pixel minor tick halfway between majors: with Height
						// 100, j = 1 gives 10 and j = 3 gives 30.
						int j = i * 2 + 1;
						g.DrawLine(pen, textWidth + Location.X + 2, Size.Height * j / 5 / 2 + Location.Y, textWidth + Location.X - 2, Size.Height * j / 5 / 2 + Location.Y);
					}

					// The loop stops at i = 4, so the major tick at the very bottom is drawn here.
					g.DrawLine(pen, textWidth + Location.X + 4, Location.Y + Size.Height, textWidth + Location.X - 4, Location.Y + Size.Height);

					// The frame starts at the bar's left edge and uses Size unchanged, enclosing
					// the gradient rows drawn above.
					g.DrawRectangle(pen, new System.Drawing.Rectangle(Location + new System.Drawing.Size(textWidth, 0), Size));
				}
				finally
				{
					pen.Dispose();
				}
			}
		}

	}
}
