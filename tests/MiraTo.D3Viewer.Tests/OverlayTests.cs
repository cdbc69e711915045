/*
 * Each test builds a flat 32x32 grey surface directly through the D3ViewerData constructor and
 * shows it in a 200x200 control. Most overlay tests use Changes: it renders the picture with and
 * without one model in Renderer.FrontModels and returns the bounding box and count of the pixels
 * that differ. It removes the model again, so later renders are unaffected. Mouse operations are
 * driven by calling their MouseDown, MouseMove, MouseUp and MouseWheel methods directly with
 * synthetic MouseEventArgs. Heights reach the data through D3ViewerThreadsafeFacade from a
 * separate thread, and the LUT test writes raw plane files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core;
using MiraTo.D3Viewer.Core.D3Model;
using Xunit;

namespace MiraTo.D3Viewer.Tests
{
	/// <summary>
	/// コアの公開機能: 3D 上の重ね描きモデル、マウス操作、スレッドセーフな画像の受け渡し、LUT ファイル。
	/// </summary>
	public class OverlayTests : IDisposable
	{
		const int Side = 32;
		readonly Form m_form = new Form();
		readonly D3ViewerControl m_control = new D3ViewerControl();
		readonly D3ViewerData m_data;

		// 32x32 の灰色の平らな面 (1 画素 1 um) を 200x200 のコントロールに表示する
		public OverlayTests()
		{
			using( Bitmap texture = new Bitmap( Side, Side ) )
			{
				using( Graphics g = Graphics.FromImage( texture ) ) g.Clear( Color.Gray );
				m_data = new D3ViewerData( new Size( Side, Side ), Dib.FromImage( texture ), null );
			}
			// One pixel is 1 um across, and one height step is 0.0001 um.
			m_data.ModelData.CalibrationUnit = "um";
			m_data.ModelData.Calibration = 1.0;
			m_data.ModelData.GCalibrationUnit = "um";
			m_data.ModelData.GCalibration = 0.0001;
			m_data.ApplicationData.D3DispMode = DisplayMethods.Texture;
			m_form.ClientSize = new Size( 200, 200 );
			m_control.Dock = DockStyle.Fill;
			m_form.Controls.Add( m_control );
			m_form.Show();
			m_control.SetData( m_data );
			Application.DoEvents();
		}

		public void Dispose()
		{
			m_form.Dispose();
		}

		Bitmap Picture()
		{
			// Always 200x200, matching the loops in Changes and the pixel positions used by the
			// tests.
			return (Bitmap)m_control.GetImage( new Size( 200, 200 ) );
		}

		// model を加える前と後の画像で違う画素を囲む矩形と、その画素数 (model は外しておく)
		Rectangle Changes( ID3Model model, out int count )
		{
			using( Bitmap before = Picture() )
			{
				m_control.Renderer.FrontModels.Add( model );
				using( Bitmap after = Picture() )
				{
					// The model is removed before the scan, so the renderer is back to its
					// starting state whatever the caller does with the result.
					m_control.Renderer.FrontModels.Remove( model );
					Rectangle area = Rectangle.Empty;
					count = 0;
					for( int y = 0; y < 200; y++ )
						for( int x = 0; x < 200; x++ )
							if( before.GetPixel( x, y ) != after.GetPixel( x, y ) )
							{
								count++;
								// The box grows to cover every differing pixel; count tallies
								// them.
								area = area.IsEmpty ? new Rectangle( x, y, 1, 1 ) : Rectangle.Union( area, new Rectangle( x, y, 1, 1 ) );
							}
					return area;
				}
			}
		}

		D3Line Line( bool dotted )
		{
			D3Line line = new D3Line( m_control.Renderer, m_data );
			// A vertical ROI at x 8, running from y 2 to y 29; 8 of 32 is a quarter of the way
			// across, so it should stay in the left half of the 200-pixel picture.
			line.Roi = new LineRoi( 8, 2, 8, Side - 3 );
			line.Color = Color.Yellow;
			line.Width = 3;
			line.Dotted = dotted;
			return line;
		}

		[Fact]
		public void LineRunsOverTheSurfaceAlongItsRoiAndDottedLeavesGaps()
		{
			int solid, dotted;
			Rectangle area = Changes( Line( false ), out solid );
			// 左から 1/4 の位置の縦線
			Assert.True( area.Right < 100 && area.Height > 4 * area.Width, area.ToString() );
			Assert.True( area.Contains( Changes( Line( true ), out dotted ) ) );
			// A dotted line must fall inside the solid line's box and change a quarter to three
			// quarters as many pixels.
			Assert.InRange( dotted, solid / 4, solid * 3 / 4 );
		}

		[Fact]
		public void TextIsDrawnAtItsScreenPositionWithoutBackground()
		{
			D3Text text = new D3Text( m_data, m_control.Renderer );
			text.Text = "HELLO";
			text.Location = new Point( 40, 60 );
			text.Color = Color.Red;
			int count;
			Rectangle area = Changes( text, out count );
			// 背景を塗らないので、文字の左上の余白 (40, 60) は変わらない
			Assert.True( new Rectangle( 41, 61, 80, 30 ).Contains( area ) && area.Width > 15, area.ToString() );
		}

		[Fact]
		public void CommentShowsTheDataCommentOnItsBackColour()
		{
			m_data.ModelData.Comment = "comment";
			D3Comment comment = new D3Comment( m_data, m_control.Renderer );
			comment.Location = new Point( 30, 120 );
			comment.BackColor = Color.Blue;
			comment.Color = Color.White;
			int count;
			Rectangle area = Changes( comment, out count );
			// GetString returns the data's Comment.
			Assert.Equal( "comment", comment.GetString() );
			// Changes are limited to the comment's size plus a 2-pixel margin.
			Assert.True( new Rectangle( 30, 120, comment.Size.Width + 2, comment.Size.Height + 2 ).Contains( area ) && area.Width >= comment.Size.Width, area.ToString() );
			m_control.Renderer.FrontModels.Add( comment );
			using( Bitmap picture = Picture() )
				Assert.Equal( Color.Blue.ToArgb(), picture.GetPixel( 31, 121 ).ToArgb() );
		}

		[Fact]
		public void OlsInfoShowsTheAcquisitionSettings()
		{
			OlsFormatDependentData ols = new OlsFormatDependentData();
			ols.Magnification = 50;
			ols.ZoomSize = 2;
			ols.ScanMode = "FINE";
			m_data.FormatDependentData = ols;
			D3OlsInfo info = new D3OlsInfo( m_data, m_control.Renderer );
			info.Location = new Point( 10, 10 );
			int count;
			Rectangle area = Changes( info, out count );
			// Magnification, ZoomSize and ScanMode appear in that order at the start of the text.
			Assert.StartsWith( "x50 Zoom x2 FINE", info.GetString() );
			Assert.True( new Rectangle( 10, 10, info.Size.Width + 2, info.Size.Height + 2 ).Contains( area ) && count > 0, area.ToString() );
		}

		[Fact]
		public void D2ImageCoversItsScreenRectangle()
		{
			D2Image image = new D2Image( m_data, m_control.Renderer );
			image.Location = new Point( 50, 70 );
			image.Size = new Size( 60, 40 );
			int count;
			Rectangle area = Changes( image, out count );
			// Everything stays within the 60x40 rectangle plus one pixel on each side, and more
			// than 1500 pixels change.
			Assert.True( new Rectangle( 49, 69, 62, 42 ).Contains( area ) && count > 50 * 30, area.ToString() );
			// 左半分が赤、右半分が青の画像を背景と面にまたがる矩形に置く: 下に描かれたものによらず歪まず、
			// コンテキストを作り直す次の GetImage でも白い箱にならない
			using( Bitmap halves = new Bitmap( Side, Side ) )
			{
				using( Graphics g = Graphics.FromImage( halves ) ) { g.Clear( Color.Blue ); g.FillRectangle( Brushes.Red, 0, 0, Side / 2, Side ); }
				m_data.ModelData.DibTexture = Dib.FromImage( halves );
			}
			m_data.ApplicationData.D2DispMode = DisplayMethods.Texture;
			// The image now spans x 10 to 70 and y 20 to 60, so its colour boundary is at x 40.
			// The sampled points at x 12 and 32 must be red, and those at x 48 and 67 blue.
			image.Location = new Point( 10, 20 );
			m_control.Renderer.FrontModels.Add( image );
			// The check runs twice because the second GetImage is the one the comment above refers
			// to.
			for( int i = 0; i < 2; i++ )
				using( Bitmap picture = Picture() )
					foreach( Point p in new[] { new Point( 12, 22 ), new Point( 32, 40 ), new Point( 12, 57 ), new Point( 48, 40 ), new Point( 67, 22 ), new Point( 67, 57 ) } )
					{
						Color got = picture.GetPixel( p.X, p.Y );
						Assert.True( p.X < 40 ? got.R > 200 && got.B < 50 : got.B > 200 && got.R < 50, i + " " + p + " " + got );
					}
		}

		static MouseEventArgs Mouse( MouseButtons button, int x, int y )
		{
			return new MouseEventArgs( button, 1, x, y, 0 );
		}

		[Fact]
		public void LightControlDragMovesTheLightOnItsSphereOnlyWhileTheLeftButtonIsDown()
		{
			D3ViewerLightData light = m_data.ApplicationData.LightData;
			double x = light.X, y = light.Y, z = light.Z;
			LightControlOperation operation = new LightControlOperation( m_control );
			operation.Initialize();
			operation.MouseDown( m_control, Mouse( MouseButtons.Left, 100, 100 ) );
			operation.MouseMove( m_control, Mouse( MouseButtons.Left, 140, 80 ) );
			Assert.NotEqual( new[] { x, y, z }, new[] { light.X, light.Y, light.Z } );
			// The squared distance from the origin stays the same, so the light only moves on its
			// sphere.
			Assert.Equal( x * x + y * y + z * z, light.X * light.X + light.Y * light.Y + light.Z * light.Z, 6 );
			operation.MouseUp( m_control, Mouse( MouseButtons.Left, 140, 80 ) );
			x = light.X;
			// Once the button is released, a move with no button held must leave the light where
			// it is.
			operation.MouseMove( m_control, Mouse( MouseButtons.None, 180, 20 ) );
			Assert.Equal( x, light.X );
		}

		[Fact]
		public void AutoRotateTurnsTheViewOnItsTimer()
		{
			AutoRotateOperation operation = new AutoRotateOperation( m_control );
			operation.SpeedY = 1.0;
			int changes = 0;
			m_control.ModelView.Change += delegate { changes++; };
			operation.Initialize();
			DateTime end = DateTime.Now.AddSeconds( 2 );
			while( changes < 2 && DateTime.Now < end ) Application.DoEvents();
			operation.Uninitialize();
			Assert.True( changes >= 2 );
			// A turn about Y changes [0, 0] from 1.
			Assert.NotEqual( 1.0, m_control.ModelView.Matrix[0, 0] );
		}

		[Fact]
		public void V2OperationRotatesPansAndZoomsTheView()
		{
			ModelView view = m_control.ModelView;
			V2D3ViewerControlOperation operation = new V2D3ViewerControlOperation( m_control );
			operation.Initialize();
			operation.MouseDown( m_control, Mouse( MouseButtons.Left, 100, 100 ) );
			operation.MouseMove( m_control, Mouse( MouseButtons.Left, 100, 150 ) );
			operation.MouseUp( m_control, Mouse( MouseButtons.Left, 100, 150 ) );
			// 縦のドラッグは画面の X 軸まわりの回転
			Assert.Equal( 1.0, view.Matrix[0, 0], 9 );
			// The drag rotated the view, because [1, 1] has moved away from 1.
			Assert.NotEqual( 1.0, view.Matrix[1, 1] );
			operation.MouseDown( m_control, Mouse( MouseButtons.Right, 100, 100 ) );
			operation.MouseMove( m_control, Mouse( MouseButtons.Right, 150, 100 ) );
			operation.MouseUp( m_control, Mouse( MouseButtons.Right, 150, 100 ) );
			// A 50-pixel right drag moves X by 50 * 2 / width; at a width of 200 that is 0.5.
			Assert.Equal( 50 * 2.0 / m_control.Width, view.TranslateMatrix[0, 3], 9 );
			double z = view.TranslateMatrix[2, 3];
			operation.MouseWheel( m_control, new MouseEventArgs( MouseButtons.None, 0, 0, 0, 120 ) );
			// One wheel notch (delta 120) moves Z by -0.12, i.e. 0.001 per unit of delta.
			Assert.Equal( z - 0.12, view.TranslateMatrix[2, 3], 9 );
			operation.Uninitialize();
		}

		[Fact]
		public void ControlMoveDragsTheInsideAndResizesFromTheEdges()
		{
			Panel panel = new Panel();
			panel.Bounds = new Rectangle( 50, 50, 100, 100 );
			ControlMoveOperation operation = new ControlMoveOperation( panel );
			operation.MouseDown( panel, Mouse( MouseButtons.Left, 50, 50 ) );
			operation.MouseMove( panel, Mouse( MouseButtons.Left, 60, 45 ) );
			// A press at (50, 50) is inside the panel, so the drag of (+10, -5) moves it.
			Assert.Equal( new Rectangle( 60, 45, 100, 100 ), panel.Bounds );
			operation.MouseDown( panel, Mouse( MouseButtons.Left, 98, 50 ) );
			operation.MouseMove( panel, Mouse( MouseButtons.Left, 118, 50 ) );
			// A press at x 98 is near the right edge of the 100-wide panel, so the same drag
			// widens it by 20 instead.
			Assert.Equal( new Rectangle( 60, 45, 120, 100 ), panel.Bounds );
			operation.AllowResize = false;
			operation.MouseDown( panel, Mouse( MouseButtons.Left, 118, 50 ) );
			operation.MouseMove( panel, Mouse( MouseButtons.Left, 128, 50 ) );
			// With resizing off, the same edge press at 118 moves the panel by 10.
			Assert.Equal( new Rectangle( 70, 45, 120, 100 ), panel.Bounds );
			// 移動も許さなければ、前のドラッグの動きは残らない
			operation.AllowMove = false;
			operation.MouseDown( panel, Mouse( MouseButtons.Left, 50, 50 ) );
			operation.MouseMove( panel, Mouse( MouseButtons.Left, 60, 60 ) );
			Assert.Equal( new Rectangle( 70, 45, 120, 100 ), panel.Bounds );
		}

		[Fact]
		public void D2ImageMoveDragsTheImageAndResizesFromItsEdges()
		{
			D2Image image = new D2Image( m_data, m_control.Renderer );
			image.Location = new Point( 10, 10 );
			image.Size = new Size( 100, 100 );
			D2ImageMoveOperation operation = new D2ImageMoveOperation( m_control, image );
			operation.MouseDown( m_control, Mouse( MouseButtons.Left, 50, 50 ) );
			operation.MouseMove( m_control, Mouse( MouseButtons.Left, 60, 70 ) );
			operation.MouseUp( m_control, Mouse( MouseButtons.Left, 60, 70 ) );
			// A press inside the image followed by a (+10, +20) drag moves it to (20, 30).
			Assert.Equal( new Rectangle( 20, 30, 100, 100 ), new Rectangle( image.Location, image.Size ) );
			operation.MouseDown( m_control, Mouse( MouseButtons.Left, 22, 30 + 50 ) );
			operation.MouseMove( m_control, Mouse( MouseButtons.Left, 12, 30 + 50 ) );
			// x 22 is 2 pixels inside the left edge at 20, so dragging 10 to the left moves that
			// edge out and widens the image to 110.
			Assert.Equal( new Rectangle( 10, 30, 110, 100 ), new Rectangle( image.Location, image.Size ) );
			// 画像の外で押しても動かない
			operation.MouseUp( m_control, Mouse( MouseButtons.Left, 12, 80 ) );
			operation.MouseDown( m_control, Mouse( MouseButtons.Left, 190, 190 ) );
			operation.MouseMove( m_control, Mouse( MouseButtons.Left, 150, 150 ) );
			// The image spans 10 to 120 and 30 to 130, so (190, 190) is outside it.
			Assert.Equal( new Rectangle( 10, 30, 110, 100 ), new Rectangle( image.Location, image.Size ) );
		}

		// 上の行から並べた高さ (x + 100 * y) を渡す
		void Feed( D3ViewerThreadsafeFacade facade, bool invert )
		{
			ushort[] heights = new ushort[Side * Side];
			// Index i is column i % 32 on row i / 32; e.g. row 31, column 5 holds 3105.
			for( int i = 0; i < heights.Length; i++ ) heights[i] = (ushort)( i % Side + 100 * ( i / Side ) );
			// The array is pinned so its address stays valid while the feeder thread reads it, and
			// it is freed only after Join.
			GCHandle pinned = GCHandle.Alloc( heights, GCHandleType.Pinned );
			System.Threading.Thread feeder = new System.Threading.Thread( delegate() {
				// Only the fifth argument carries data; the last argument is the invert flag.
				facade.Set( IntPtr.Zero, false, IntPtr.Zero, false, pinned.AddrOfPinnedObject(), invert ); } );
			feeder.Start();
			feeder.Join();
			pinned.Free();
			// After the feeder ends, messages are pumped on the test thread.
			Application.DoEvents();
		}

		[Fact]
		public void MachibariStandsOnTheSurfaceAsDrawnAtEachZRatio()
		{
			Feed( new D3ViewerThreadsafeFacade( m_control ), false );
			// 面の (16, 16) のまわりを緑に塗り、斜め上から平行投影で見る
			using( Bitmap texture = new Bitmap( Side, Side ) )
			{
				using( Graphics g = Graphics.FromImage( texture ) ) { g.Clear( Color.Gray ); g.FillRectangle( Brushes.Lime, 15, 15, 3, 3 ); }
				m_data.ModelData.DibTexture = Dib.FromImage( texture );
			}
			m_data.ApplicationData.EnablePerspective = false;
			// A parallel view tilted by -1 rad about X, so the pin's height shows as a vertical
			// distance on screen.
			m_control.ModelView.Rotate( -1.0, 0 );
			D3Machibari pin = new D3Machibari( m_data, m_control.Renderer );
			pin.X = 16;
			pin.Y = 16;
			foreach( double ratio in new[] { 1.0, 0.3 } )
			{
				m_data.ApplicationData.D3RatioZ = ratio;
				float x = 0, y = 0, n = 0;
				using( Bitmap picture = Picture() )
					for( int j = 0; j < 200; j++ )
						for( int i = 0; i < 200; i++ )
						{
							Color c = picture.GetPixel( i, j );
							// Picks the lime patch (15..17, 15..17) and skips the grey surface;
							// its centroid is the patch's screen position.
							if( c.G > c.R + 60 && c.G > c.B + 60 ) { x += i; y += j; n++; }
						}
				int count;
				Rectangle area = Changes( pin, out count );
				// 頭は緑の点の真上、針の長さ (約 10 画素) だけ上にある
				Assert.True( area.Left <= x / n && x / n <= area.Right && y / n - area.Top > 7 && y / n - area.Top < 14, ratio + " " + area + " " + x / n + "," + y / n );
			}
			// 切り取った面では、切り取りの右下の端の針も切り取った格子の上に立つ
			m_data.ApplicationData.ClippingData.SetXYClipping( new Point( 5, 5 ), new Point( 20, 20 ) );
			pin.X = 19;
			pin.Y = 19;
			int drawn;
			Changes( pin, out drawn );
			Assert.True( drawn > 0 );
		}

		[Fact]
		public void FacadeHandsImagesFromAnotherThreadToTheData()
		{
			D3ViewerThreadsafeFacade facade = new D3ViewerThreadsafeFacade( m_control );
			Feed( facade, false );
			// DIB は下の行から並ぶので、渡した最初の行が画像の一番下
			Assert.Equal( 5 + 100 * ( Side - 1 ), m_data.GetHeight( 5, 0 ) );
			Feed( facade, true );
			// With inversion, row 0 is the first row fed, so its height is 5.
			Assert.Equal( 5, m_data.GetHeight( 5, 0 ) );
		}

		[Fact]
		public void LutFileGivesItsPlanesAs256ColoursAndAShortFileFails()
		{
			string file = Path.GetTempFileName();
			try
			{
				byte[] lut = new byte[768];
				// Three 256-byte planes in R, G, B order; entry 200 is (200, 7, 255 - 200 = 55).
				for( int i = 0; i < 256; i++ ) { lut[i] = (byte)i; lut[256 + i] = 7; lut[512 + i] = (byte)( 255 - i ); }
				File.WriteAllBytes( file, lut );
				Color[] colours = new LutFilePersister().Load( file );
				Assert.Equal( 256, colours.Length );
				Assert.Equal( Color.FromArgb( 200, 7, 55 ), colours[200] );
				// 300 bytes is less than the three planes need, so Load must throw.
				File.WriteAllBytes( file, new byte[300] );
				Assert.ThrowsAny<Exception>( () => new LutFilePersister().Load( file ) );
			}
			finally
			{
				File.Delete( file );
			}
		}
	}
}
