/*
 * Static helpers behind D2PointsRegion. GetBounds and GetLineList turn a point array into a
 * bounding box and horizontal runs. CreateBitmapFromLineList paints the runs into a bitmap local
 * to that box, and IsIncluded tests a pixel against the runs. DrawOutline separately marks the
 * edge pixels of a 4-byte-per-pixel bitmap in place.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;

namespace MiraTo.D2Model.Drawing
{
	internal sealed class D2Utility
	{
		private D2Utility()
		{}

		#region 外周の矩形を求める
		
		/// <summary>
		/// points 配列が指し示す領域を内包する矩形の領域を算出
		/// </summary>
		/// <param name="points">点データが格納された配列へのポインタ</param>
		/// <param name="iWidth">点が存在する屋台の中で、points配列の初期化に使った幅の最大値</param>
		/// <param name="iHeight">点が存在する屋台の中で、points配列の初期化に使った高さの最大値</param>
		public static Rectangle GetBounds( PointS[] points, int iWidth, int iHeight)
		{
			Rectangle bounds = new Rectangle();
			if( points != null)
			{
				// The search starts from the caller's size and from zero, so a single point at (7,
				// 3) gives X 7, Y 3 and a size of 1 by 1.
				int minX = iWidth;
				int minY = iHeight;
				int maxX = 0;
				int maxY = 0;
				
				foreach( PointS p in points)
				{
					if( minX > p.X) minX = p.X;
					if( minY > p.Y) minY = p.Y;
					if( maxX < p.X) maxX = p.X;
					if( maxY < p.Y) maxY = p.Y;
				}
			
				bounds.X = minX;
				bounds.Y = minY;
				// The +1 counts both end pixels, so X from 2 to 5 gives width 4.
				bounds.Width = Math.Abs( maxX - minX) + 1;
				bounds.Height = Math.Abs( maxY - minY) + 1;
			}

			return bounds;
		}
		#endregion

		#region 線の作成

		/// <summary>
		/// A new run starts whenever the next point changes row or does not continue at X + 1.
		/// Example: (3,5),(4,5),(5,5),(9,5),(2,6) gives (3,5)-(5,5), (9,5)-(9,5) and (2,6)-(2,6),
		/// so points must come in ascending X along a row to merge.
		/// </summary>
		public static ArrayList GetLineList( PointS[] points)
		{
			ArrayList lineList = new ArrayList();
			if( points != null && points.Length > 0)
			{
				PointS startPt = points[0];
				PointS ptPre = points[0];
				if( points.Length > 1)
				{
					for( int i = 1; i < points.Length; i ++)
					{
						PointS ptTmp = points[i];

						bool bOutput = false;
						if( ptPre.Y == ptTmp.Y)
						{
							if( ptPre.X + 1 != ptTmp.X)
								bOutput = true;
						}
						else
							bOutput = true;

						if( bOutput)
						{
							lineList.Add( new LineS( startPt, ptPre));
							startPt = ptTmp;
						}

						ptPre = ptTmp;
					}
				}

				// The last open run is only closed here, after the loop.
				lineList.Add( new LineS( startPt, ptPre));
			}
			return lineList;
		}

		#endregion
		
		#region 外周の作成
		
		public static Bitmap CreateBitmapFromLineList( ArrayList lineList,
			int iWidth, int iHeight, Color backColor, Color lineColor, Rectangle rectBounds)
		{
			Bitmap bmp = new Bitmap( iWidth, iHeight);
			
			using( Graphics g = Graphics.FromImage( bmp))
			{
				using( Brush backBrush = new SolidBrush( backColor))
				{
					g.FillRectangle( backBrush, 0, 0, bmp.Width, bmp.Height);
				}

				if( lineList.Count > 0)
				{
					using( Pen linePen = new Pen( lineColor, 1.0F))
					{
						foreach( LineS line in lineList)
							g.DrawLine( linePen, 
								line.pt1.X - rectBounds.Left, line.pt1.Y - rectBounds.Top, 
								line.pt2.X - rectBounds.Left + 1, line.pt2.Y - rectBounds.Top);
					}
				}
			}

			return bmp;
		}

		/// <summary>
		/// Locks the whole bitmap in its own pixel format and unlocks it in finally, even if the
		/// scan throws.
		/// </summary>
		public static int DrawOutline( System.Drawing.Bitmap bmp, Color backColor, Color outlineColor)
		{
			System.Drawing.Imaging.BitmapData bmpData = null;
			try
			{
				bmpData = bmp.LockBits( new Rectangle( 0, 0, bmp.Width, bmp.Height),
					ImageLockMode.ReadWrite,
					bmp.PixelFormat);

				return D2Utility.DrawOutline( bmpData, backColor, outlineColor);
			}
			finally
			{
				if( bmpData != null)
					bmp.UnlockBits( bmpData);
			}
		}

		/// <summary>
		/// 指定色の矩形領域に外周線を描画する
		/// </summary>
		/// <returns>描画したピクセル数</returns>
		public static unsafe int DrawOutline( System.Drawing.Imaging.BitmapData bmpData, 
			Color backColor, Color outlineColor)
		{
			// Every pixel whose BGR differs from backColor is a candidate. Those on the image
			// border are always painted; inner ones are painted only when one of their eight
			// neighbours is background. Painting happens during the scan, so later neighbour tests
			// see outlineColor where earlier pixels were painted.
			int drawPixelCount = 0;
			
			for( int y = 0; y < bmpData.Height; y ++)
			{
				for( int x = 0; x < bmpData.Width; x ++)
				{
					byte* ptr = BitmapDataUtil.GetPixelBytePointer( bmpData, x, y, 4);
					byte b = *ptr;
					byte g = *( ptr + 1);
					byte r = *( ptr + 2);

					if( b != backColor.B || g != backColor.G || r != backColor.R)
					{
						bool bDraw = true;
						if( x > 0 && x < bmpData.Width - 1 && y > 0 && y < bmpData.Height -1)
						{
							bDraw = false;

							if( IsColor( bmpData, x - 1, y - 1, backColor) ||
								IsColor( bmpData, x, y - 1, backColor) ||
								IsColor( bmpData, x + 1, y - 1, backColor) ||
								IsColor( bmpData, x - 1, y, backColor) ||
								IsColor( bmpData, x + 1, y, backColor) ||
								IsColor( bmpData, x - 1, y + 1, backColor) ||
								IsColor( bmpData, x, y + 1, backColor) ||
								IsColor( bmpData, x + 1, y + 1, backColor))
								bDraw = true;
						}


						if( bDraw)
						{
							SetColor( ptr, outlineColor);
							drawPixelCount ++;
						}
					}
				}
			}
			return drawPixelCount;
		}
		#endregion

		#region ピクセル判定、及び変更メソッド
		public static bool IsColor( System.Drawing.Imaging.BitmapData bmpData, Point pt, Color c)
		{
			return IsColor( bmpData, pt.X, pt.Y, c);
		}
		
		public static unsafe bool IsColor( 
			System.Drawing.Imaging.BitmapData bmpData, int x, int y, Color c)
		{
			// Coordinates past the right or bottom edge count as not matching.
			if( x >= bmpData.Width) return false;
			if( y >= bmpData.Height) return false;
			
			byte* ptr = BitmapDataUtil.GetPixelBytePointer( bmpData, x, y, 4);
			// Alpha is ignored in the comparison.
			return ( *ptr == c.B && *( ptr + 1) == c.G && *( ptr + 2) == c.R);
		}


		/// <summary>
		/// Writes in BGRA byte order, including the alpha of c.
		/// </summary>
		public static unsafe void SetColor( byte* p, Color c)
		{
			*p = c.B;
			*( p + 1) = c.G;
			*( p + 2) = c.R;
			*( p + 3) = c.A;
		}

		#endregion


		#region 内包チェック
		/// <summary>
		/// True as soon as any run contains the point; a null list gives false.
		/// </summary>
		public static bool IsIncluded( Point point, ArrayList lineList)
		{
			bool retVal = false;
			if( lineList != null)
			{
				foreach( LineS line in lineList)
				{
					if( line.IsIncluded( point))
					{
						retVal = true;
						break;
					}
				}
			}
			return retVal;
		}
		#endregion

		#region サブクラス
		public class LineS
		{
			public PointS pt1;
			public PointS pt2;

			public LineS( PointS pt1, PointS pt2)
			{
				this.pt1 = pt1;
				this.pt2 = pt2;
			}

			public override string ToString()
			{
				return string.Format( "({0}, {1}) - ({2}, {3})",
					this.pt1.X.ToString(), this.pt1.Y.ToString(), 
					this.pt2.X.ToString(), this.pt2.Y.ToString());
			}

			public override int GetHashCode()
			{
				return base.GetHashCode ();
			}
		

			public bool IsIncluded( Point pt)
			{
				// Runs lie on one row, so only pt1.Y is compared, and the X range is inclusive at
				// both ends.
				return ( this.pt1.Y == pt.Y && this.pt1.X <= pt.X && this.pt2.X >= pt.X);
			}
		}
		#endregion
	}
}
