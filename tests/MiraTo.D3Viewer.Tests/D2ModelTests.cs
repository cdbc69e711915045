/*
 * Draws each 2D model on its own through a new D2ModelManager onto a white 100x60 bitmap,
 * optionally scaled by a zoom factor. The tests then check single pixels, counts of pixels of one
 * colour, or counts of dark pixels inside rectangles. Cells turns rows of text into point lists
 * for the region and outline tests.
 */
using System.Drawing;
using MiraTo.D2Model;
using MiraTo.D2Model.Drawing;
using MiraTo.D2Model.Roi;
using Xunit;

namespace MiraTo.D3Viewer.Tests
{
	/// <summary>
	/// 002 の二次元モデルを D2ModelManager 経由でビットマップに描いて、画素を調べます。
	/// </summary>
	public class D2ModelTests
	{
		static Bitmap Draw( ID2Model model, float zoom = 1 )
		{
			D2ModelManager manager = new D2ModelManager();
			manager.Add( model );
			Bitmap bitmap = new Bitmap( 100, 60 );
			using( Graphics g = Graphics.FromImage( bitmap ) )
			{
				g.Clear( Color.White );
				// The scale is set before drawing, so at zoom 2 model point (40, 25) lands on
				// bitmap pixel (80, 50).
				g.ScaleTransform( zoom, zoom );
				manager.Draw( g, new Rectangle( 0, 0, 100, 60 ) );
			}
			return bitmap;
		}

		static int CountPixels( Bitmap bitmap, Color color )
		{
			int count = 0;
			for( int y = 0; y < bitmap.Height; y++ )
				for( int x = 0; x < bitmap.Width; x++ )
					if( bitmap.GetPixel( x, y ).ToArgb() == color.ToArgb() ) count++;
			return count;
		}

		/// <summary>'X' の画素を走査順に並べた領域 (left, top はずらし量)</summary>
		static PointS[] Cells( int left, int top, params string[] rows )
		{
			System.Collections.Generic.List<PointS> points = new System.Collections.Generic.List<PointS>();
			for( int y = 0; y < rows.Length; y++ )
				for( int x = 0; x < rows[y].Length; x++ )
					if( rows[y][x] == 'X' ) points.Add( new PointS( left + x, top + y ) );
			return points.ToArray();
		}

		static int CountDark( Bitmap bitmap, Rectangle area )
		{
			int count = 0;
			for( int y = area.Top; y < area.Bottom; y++ )
				for( int x = area.Left; x < area.Right; x++ )
					if( bitmap.GetPixel( x, y ).GetBrightness() < 0.5f ) count++;
			return count;
		}

		[Fact]
		public void LineIsDrawnBetweenItsEnds()
		{
			D2Line line = new D2Line();
			line.Roi = new LineRoi( 10, 30, 90, 30 );
			line.Color = Color.Red;
			using( Bitmap bitmap = Draw( line ) )
			{
				Assert.Equal( Color.Red.ToArgb(), bitmap.GetPixel( 50, 30 ).ToArgb() );
				Assert.Equal( Color.White.ToArgb(), bitmap.GetPixel( 50, 10 ).ToArgb() );
			}
		}

		[Fact]
		public void RectangleIsFilledAndOutlined()
		{
			D2Rectangle rectangle = new D2Rectangle();
			rectangle.Roi = new RectangleRoi( new Rectangle( 20, 10, 40, 30 ) );
			rectangle.BackColor = Color.Blue;
			rectangle.Color = Color.Red;
			using( Bitmap bitmap = Draw( rectangle ) )
			{
				Assert.Equal( Color.Blue.ToArgb(), bitmap.GetPixel( 40, 25 ).ToArgb() );
				Assert.Equal( Color.Red.ToArgb(), bitmap.GetPixel( 20, 25 ).ToArgb() );
				Assert.Equal( Color.White.ToArgb(), bitmap.GetPixel( 80, 50 ).ToArgb() );
			}
		}

		[Fact]
		public void TextIsDrawnAtItsLocation()
		{
			D2Text text = new D2Text();
			text.Text = "MMM";
			text.Color = Color.Black;
			text.Location = new Point( 50, 5 );
			using( Bitmap bitmap = Draw( text ) )
			{
				Assert.True( CountDark( bitmap, new Rectangle( 50, 0, 50, 30 ) ) > 0 );
				Assert.Equal( 0, CountDark( bitmap, new Rectangle( 0, 0, 45, 60 ) ) );
			}
		}

		[Fact]
		public void FixedSizeTextIsAlignedToItsLocationWhenZoomed()
		{
			// 2 倍表示でも右下揃えの文字列は位置 (40, 25)、画面の (80, 50) の左上に収まる
			D2Text text = new D2Text();
			text.Text = "MMM";
			text.Font = new Font( FontFamily.GenericSansSerif, 10 );
			text.Color = Color.Black;
			text.Location = new Point( 40, 25 );
			text.TextAlign = ContentAlignment.BottomRight;
			text.DispSizeFixed = true;
			using( Bitmap bitmap = Draw( text, 2 ) )
			{
				// Bottom-right alignment puts the text above and left of pixel (80, 50). Dark
				// pixels are expected within x 40 to 81 and y 30 to 51, and none from x 83 or from
				// y 53.
				Assert.True( CountDark( bitmap, new Rectangle( 40, 30, 42, 22 ) ) > 0 );
				Assert.Equal( 0, CountDark( bitmap, new Rectangle( 83, 0, 17, 60 ) ) );
				Assert.Equal( 0, CountDark( bitmap, new Rectangle( 0, 53, 100, 7 ) ) );
			}
		}

		[Fact]
		public void EmptyTextWithBackColorDrawsNothing()
		{
			D2Text text = new D2Text();
			text.BackColor = Color.Yellow;
			using( Bitmap bitmap = Draw( text ) )
			{
				// All 6000 pixels must stay white, so an empty text must not paint its background
				// either.
				Assert.Equal( 100 * 60, CountPixels( bitmap, Color.White ) );
			}
		}

		[Fact]
		public void AnnotationDrawsFrameBackAndText()
		{
			D2Annotation annotation = new D2Annotation( new Point( 10, 10 ), "MMM", new Font( FontFamily.GenericSansSerif, 10 ) );
			annotation.BackColor = Color.Yellow;
			using( Bitmap bitmap = Draw( annotation ) )
			{
				Assert.True( CountPixels( bitmap, Color.Yellow ) > 50 );
				Assert.True( CountDark( bitmap, new Rectangle( 12, 12, 30, 10 ) ) > 0 );
				Assert.Equal( Color.White.ToArgb(), bitmap.GetPixel( 5, 5 ).ToArgb() );
			}
		}

		[Fact]
		public void BalloonIsOffsetAndAdjustedIntoTheClip()
		{
			D2Balloon balloon = new D2Balloon( new Point( 10, 50 ), new Point( 20, -40 ), 12.5, new Font( FontFamily.GenericSansSerif, 10 ) );
			balloon.BackColor = Color.Yellow;
			using( Bitmap bitmap = Draw( balloon ) )
			{
				// Location (10, 50) plus offset (20, -40) gives the top-left corner (30, 10).
				Assert.Equal( new PointF( 30, 10 ), balloon.BalloonRectangle.Location );
				Assert.Equal( Color.Yellow.ToArgb(), bitmap.GetPixel( 32, 12 ).ToArgb() );
				// 吹き出しの尾は位置まで届く
				Assert.NotEqual( Color.White.ToArgb(), bitmap.GetPixel( 12, 48 ).ToArgb() );
			}

			balloon.BalloonOffset = new Point( 90, -40 );
			balloon.AdjustInMonitor = true;
			// The check follows a draw because the rectangle is read after drawing. With offset
			// (90, -40) the balloon would start at x 100, so its right edge must end up on the
			// clip edge, 100.
			using( Draw( balloon ) )
			{
				Assert.Equal( 100f, balloon.BalloonRectangle.Right );
			}
		}

		[Fact]
		public void TintedRegionAndMaskAreSeenAtTheDefaultTransparency()
		{
			// A 5x2 block covering (10, 10) to (14, 11); pixel (12, 11) lies inside it and must
			// come out fully red.
			D2PointsRegion region = new D2PointsRegion( 100, 60, Cells( 10, 10, "XXXXX", "XXXXX" ), Color.Red );
			using( Bitmap bitmap = Draw( region ) )
			{
				Assert.Equal( Color.Red.ToArgb(), bitmap.GetPixel( 12, 11 ).ToArgb() );
			}

			D2MaskImage mask = new D2MaskImage();
			using( Bitmap white = new Bitmap( 10, 10 ) )
			{
				using( Graphics g = Graphics.FromImage( white ) ) g.Clear( Color.White );
				mask.MaskBitmap = white;
			}
			mask.Color = Color.Red;
			using( Bitmap bitmap = Draw( mask ) )
			{
				Assert.Equal( Color.Red.ToArgb(), bitmap.GetPixel( 5, 5 ).ToArgb() );
			}
		}

		static Bitmap Outline( float zoom, int left, int top, params string[] rows )
		{
			D2Outline outline = new D2Outline( 100, 60 );
			outline.CreateOutline( Cells( left, top, rows ) );
			return Draw( outline, zoom );
		}

		[Fact]
		public void OutlineFollowsTheRegionAndIsClosedOnlyNextToItsStart()
		{
			// 下向きに進んで左が広がるところで左へ曲がり、穴の縁まで縦に突き抜けない (8 倍で描く)
			using( Bitmap bitmap = Outline( 8, 0, 0, "..XXXXX", "XXXXXXX", "XXXXXXX", "XXX.XXX", "XXXXXXX", "XXXXXXX" ) )
			{
				// At zoom 8 one model pixel spans 8 bitmap pixels, so (10, 7, 4, 3) lies around
				// model point (1.5, 1) and (15, 10, 3, 4) around (2, 1.5).
				Assert.True( CountDark( bitmap, new Rectangle( 10, 7, 4, 3 ) ) > 0 );
				Assert.Equal( 0, CountDark( bitmap, new Rectangle( 15, 10, 3, 4 ) ) );
			}
			// 始点から二本の腕が出ていても作れる
			using( Bitmap bitmap = Outline( 8, 1, 1, "XXXXX", "X....", "X....", "X...." ) )
			{
				// x 6 to 8 and y 12 to 23 lie along model x 1 between y 1.5 and 2.9, on the
				// vertical arm.
				Assert.True( CountDark( bitmap, new Rectangle( 6, 12, 3, 12 ) ) > 0 );
			}
			// 原点から離れた領域も、終点 (3,1) から始点 (2,1) へ閉じる
			using( Bitmap bitmap = Outline( 8, 2, 1, "XXXXX", "XXXXX", "XXXXX", "XXXXX" ) )
			{
				// The rectangle covers model x 2.25 to 2.6 near y 1, the middle of the closing
				// segment.
				Assert.True( CountDark( bitmap, new Rectangle( 18, 7, 4, 3 ) ) > 0 );
			}
			// 穴の縁で終わる線を、同じ列にある上の始点へ結ばない
			using( Bitmap bitmap = Outline( 6, 0, 0, "...XXX...", "XXXXXXXXX", "XXXXXXXXX", "XXXXXXXXX", "XXXXXXXXX", "XXXX.XXXX", "XXXXXXXXX", "XXXXXXXXX" ) )
			{
				// At zoom 6 the rectangle spans model x about 3.2 to 3.8 and y 2 to 3.5, between
				// the top row and the hole, and must stay free of dark pixels.
				Assert.Equal( 0, CountDark( bitmap, new Rectangle( 19, 12, 5, 10 ) ) );
			}
		}

		[Fact]
		public void DisabledModelDrawsNothing()
		{
			D2Line line = new D2Line();
			line.Roi = new LineRoi( 10, 30, 90, 30 );
			line.Color = Color.Red;
			line.Enabled = false;
			using( Bitmap bitmap = Draw( line ) )
			{
				Assert.Equal( 100 * 60, CountPixels( bitmap, Color.White ) );
			}
		}

		[Fact]
		public unsafe void UshortPixelPointerReachesThePixel()
		{
			// 32 ビットの画素 (1, 2) の先頭 ushort は G と B
			using( Bitmap bitmap = new Bitmap( 4, 6, System.Drawing.Imaging.PixelFormat.Format32bppArgb ) )
			{
				bitmap.SetPixel( 1, 2, Color.FromArgb( 255, 0x12, 0x34, 0x56 ) );
				System.Drawing.Imaging.BitmapData data = bitmap.LockBits( new Rectangle( 0, 0, 4, 6 ),
					System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat );
				// In a 4-wide 32-bit bitmap the stride is 16, so pixel (1, 2) starts at byte 36.
				// Memory holds B, G, R, A, so the little-endian first ushort is G << 8 | B =
				// 0x3456.
				ushort value = *BitmapDataUtil.GetPixelUshortPointer( data, 1, 2, 2 );
				bitmap.UnlockBits( data );
				Assert.Equal( 0x3456, value );
			}
		}
	}
}
