/*
 * Draws a string anchored at Location, with TextAlign choosing which point of the measured text
 * box sits on Location. Text is drawn directly when BackColor is Transparent; otherwise it goes
 * through an offscreen bitmap filled with BackColor. With DispSizeFixed the font is scaled against
 * the graphics transform so the text keeps its screen size.
 */
using System;
using System.Drawing;

namespace MiraTo.D2Model.Drawing
{
	public class D2Text : ID2Model
	{
		public D2Text()
		{}

		Point location;
		/// <summary>
		/// No initializer, so this starts as Color.Empty until set.
		/// </summary>
		Color color;

		bool enabled = true;
		string text = "";
		Font font = new Font("MSゴシック", 10.0F);
		Color backColor = Color.Transparent;
		ContentAlignment textAlign = ContentAlignment.TopLeft;
		bool bDispSizeFixed = false;

		#region プロパティ
		public bool Enabled
		{
			set{ this.enabled = value;}
			get{ return this.enabled;}
		}

		public string Text
		{
			set{ this.text = value;}
			get{ return this.text;}
		}

		public Point Location
		{
			set{ this.location = value;}
			get{ return this.location;}
		}

		public Font Font
		{
			set{ this.font = value;}
			get{ return this.font;}
		}

		public Color Color
		{
			set{ this.color = value;}
			get{ return this.color;}
		}

		public Color BackColor
		{
			set{ this.backColor = value;}
			get{ return this.backColor;}
		}

		public Size Size
		{
			get
			{
				// 表示先に依存しない値を求める
				using( Image img = new Bitmap( 1,1))
				{
					using( Graphics g = Graphics.FromImage( img))
					{
						SizeF sizef = g.MeasureString( this.Text, this.Font);
						// Fractional sizes are truncated, so this can be up to one pixel smaller
						// than the measured text.
						return new Size( (int)sizef.Width, (int)sizef.Height);
					}
				}
			}
		}

		public ContentAlignment TextAlign
		{
			set{ this.textAlign = value;}
			get{ return this.textAlign;}
		}

		/// <summary>
		/// 指定座標がフォントの表示サイズに依存しない 
		/// </summary>
		public bool DispSizeFixed
		{
			set{ this.bDispSizeFixed = value;}
			get{ return bDispSizeFixed;}
		}

		#endregion

		#region 描画
		public void Draw( Graphics g, Rectangle clipRect)
		{
			// 表示する文字列のサイズ算出

			Font fnt = null;
			// mtxSize stays 1 when the size is not fixed. The alignment offsets below are measured
			// with fnt, which is already scaled, so they are not rescaled.
			float mtxSize = 1.0F;
			if( !this.bDispSizeFixed)
				fnt = (Font)font.Clone();
			else
			{
				System.Drawing.Drawing2D.Matrix mtx = g.Transform;
				mtxSize = Math.Max( 1.0F / mtx.Elements[0], 1.0F / mtx.Elements[3]);
				mtx.Dispose();
				// Example: a 10-point font at scale 2 gives mtxSize 0.5 and a 5-point font, which
				// the transform draws back at 10-point size.
				fnt = new Font( font.FontFamily, font.Size * mtxSize);
			}

			using( fnt)
			{
				SizeF textSize = g.MeasureString( this.text, fnt);


				// 文字列の座標
				float textPointX = 0.0F;
				// The horizontal offset moves the anchor: Center subtracts half the width, Right
				// the full width, and Left nothing.
				switch( this.textAlign)
				{
					case ContentAlignment.TopCenter:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.BottomCenter:
						textPointX = textSize.Width / 2;
						break;
					case ContentAlignment.TopRight:
					case ContentAlignment.MiddleRight:
					case ContentAlignment.BottomRight:
						textPointX = textSize.Width;
						break;
				}
				float x = this.location.X - textPointX;

				float textPointY = 0.0F;
				switch( this.textAlign)
				{
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.MiddleRight:
						textPointY = textSize.Height / 2;
						break;
					case ContentAlignment.BottomLeft:
					case ContentAlignment.BottomCenter:
					case ContentAlignment.BottomRight:
						textPointY = textSize.Height;
						break;
				}
				// Example: MiddleCenter with text measured 40 by 12 at Location (100, 50) gives x
				// = 80 and y = 44, so the centre of the text sits on Location.
				float y = this.location.Y - textPointY;



				// 文字列を表示
				if( this.BackColor == Color.Transparent)
				{
					using( Brush textBrush = new SolidBrush( this.Color))
					{
						g.DrawString( this.Text, fnt, textBrush, x, y);
					}
				}
				else if( textSize.Width > 0 && textSize.Height > 0)
				{
					// With a background colour, the text is rendered into an offscreen bitmap
					// cleared to that colour, sized from the measured size rounded up, and then
					// drawn at x, y. An empty text measures 0 and draws nothing.
					using( Bitmap textBitmap = new Bitmap( (int)Math.Ceiling( textSize.Width), (int)Math.Ceiling( textSize.Height)))
					{
						using( Graphics textGraphics = System.Drawing.Graphics.FromImage( textBitmap))
						{
							textGraphics.Clear( this.backColor);
							using( Brush textBrush = new SolidBrush( this.Color))
							{
								textGraphics.DrawString( this.Text, fnt, textBrush, 0, 0);
							}
						}
						g.DrawImage( textBitmap, x, y);
					}
				}	
			}
		}
		#endregion
	}
}
