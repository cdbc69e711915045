/*
 * Builds a D2ViewerControl over a 10x10 red texture whose height rises from left to right, shown
 * at 200x200. It checks painting, conversions through the scroll position, and the effect of
 * display mode and palettes. Pixels are read back by drawing the view's first child into a bitmap.
 */
using System.Drawing;
using System.Windows.Forms;
using MiraTo.D2Model.Drawing;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core;
using Xunit;

namespace MiraTo.D3Viewer.Tests
{
	/// <summary>
	/// D2ViewerControl: データの 2D 映像とその上のモデルの描画、座標変換、2D 表示方法とパレット。
	/// </summary>
	public class D2ViewTests
	{
		// 10x10 の赤いテクスチャ、高さは左から右へ増える。2D 映像は 20 倍の 200x200。
		static D2ViewerControl MakeView()
		{
			using( Bitmap texture = new Bitmap( 10, 10 ) )
			using( Bitmap height = new Bitmap( 10, 10 ) )
			{
				for( int y = 0; y < 10; y++ )
					for( int x = 0; x < 10; x++ )
					{
						texture.SetPixel( x, y, Color.Red );
						// Grey level x * 25 gives heights 0, 25, ..., 225 across the ten columns.
						height.SetPixel( x, y, Color.FromArgb( x * 25, x * 25, x * 25 ) );
					}
				D3ViewerData data = new D3ViewerData( new Size( 10, 10 ), Dib.FromImage( texture ), null, new Size( 200, 200 ) );
				data.ModelData.HeightData = new HeightData( Dib.FromImage( height ) );
				data.ApplicationData.D2DispMode = DisplayMethods.Texture;
				D2ViewerControl view = new D2ViewerControl();
				view.SetData( data );
				return view;
			}
		}

		// Mono の DrawToBitmap は子コントロールを描かないので、映像を表示する子を描く。
		static Bitmap Paint( D2ViewerControl view )
		{
			Control picture = view.Controls[0];
			Bitmap bitmap = new Bitmap( picture.Width, picture.Height );
			picture.DrawToBitmap( bitmap, new Rectangle( Point.Empty, picture.Size ) );
			return bitmap;
		}

		[Fact]
		public void PaintsTheImageOfTheDataWithItsModelsOver()
		{
			D2ViewerControl view = MakeView();
			D2Line line = new D2Line();
			line.Roi = new LineRoi( 0, 5, 10, 5 );
			line.Color = Color.Blue;
			line.Width = 3;
			view.D2ModelManager.Add( line );
			Assert.Equal( new Size( 200, 200 ), view.ImageViewSize );
			using( Bitmap bitmap = Paint( view ) )
			{
				Assert.Equal( Color.Red.ToArgb(), bitmap.GetPixel( 100, 50 ).ToArgb() );
				// モデルの y=5 は 20 倍の表示で y=100
				Assert.Equal( Color.Blue.ToArgb(), bitmap.GetPixel( 100, 100 ).ToArgb() );
			}
			view.IsStopPainting = true;
			using( Bitmap bitmap = Paint( view ) )
				Assert.Equal( 0, bitmap.GetPixel( 100, 50 ).ToArgb() );
		}

		[Fact]
		public void ModelAndScreenPointsConvertBothWaysThroughTheScroll()
		{
			D2ViewerControl view = MakeView();
			using( Form form = new Form() )
			{
				view.Size = new Size( 100, 100 );
				form.Controls.Add( view );
				form.Show();
				view.AutoScrollPosition = new Point( 40, 30 );
				Point screen = view.ModelToScreen( new Point( 3, 7 ) );
				// Example: model (3, 7) at scale 20 is (60, 140) in the image, and subtracting the
				// scroll (40, 30) gives (20, 110).
				Assert.Equal( new Point( 3 * 20 - 40, 7 * 20 - 30 ), screen );
				LineRoi roi = view.ScreenToModel( new LineRoi( screen.X, screen.Y, 0, 0 ) );
				Assert.Equal( new Point( 3, 7 ), roi.Start );
				// Screen (0, 0) maps back to the scroll offset over 20, which is (2, 1) after
				// integer division of 40 and 30.
				Assert.Equal( new Point( 40 / 20, 30 / 20 ), roi.End );
			}
		}

		[Fact]
		public void DisplayModeAndPaletteChangeWhatIsPainted()
		{
			D2ViewerControl view = MakeView();
			view.D3ViewerData.ApplicationData.D2DispMode = DisplayMethods.Surface;
			using( Bitmap surface = Paint( view ) )
			{
				view.D3ViewerData.ApplicationData.D2PseudoColor = PseudoColors.Mono;
				using( Bitmap mono = Paint( view ) )
				{
					// Image column 190 is model x 9, the highest column, and column 10 is x 0, the
					// lowest.
					Color high = mono.GetPixel( 190, 100 );
					Assert.NotEqual( Color.Red.ToArgb(), surface.GetPixel( 190, 100 ).ToArgb() );
					Assert.NotEqual( surface.GetPixel( 10, 100 ), surface.GetPixel( 190, 100 ) );
					Assert.NotEqual( surface.GetPixel( 190, 100 ), high );
					// Mono colouring must give a grey, with equal R, G and B.
					Assert.True( high.R == high.G && high.G == high.B );
				}
			}
			// 2D の着色が User の間は 2D のパレットを外せない
			D3ViewerApplicationData a = view.D3ViewerData.ApplicationData;
			a.SetD2PseudoPalette( new Color[] { Color.Black, Color.White } );
			Assert.Throws<System.InvalidOperationException>( () => a.D2PseudoPalette = null );
		}
	}
}
