/*
 * Writes a small TDR file holding a 32x24 hill with a one-colour texture, loads it through
 * FilePersisterFactory and shows it on a D3ViewerControl docked in a 200x160 form. xUnit builds a
 * new instance for each test, so every test starts from a freshly loaded surface and the default
 * view. Tests change ApplicationData or ModelView and then read the rendered frame back with
 * GetImage, comparing single pixels or whole images. Mouse tests raise the protected Control
 * handlers on FrontEndControl by reflection. Dispose releases the form after each test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core;
using Xunit;

namespace MiraTo.D3Viewer.Tests
{
	/// <summary>
	/// 3D ビュー: 読み込んだ面を D3ViewerControl に表示して GetImage の画像を調べ、表示設定、視点、マウス操作を確かめます。
	/// </summary>
	public class D3ViewTests : IDisposable
	{
		/// <summary>
		/// Grid size in pixels; D3ToModel clamps X to W - 1, which the clamping tests rely on.
		/// </summary>
		const int W = 32, H = 24;
		/// <summary>
		/// The form gives the control a window and a client size to render into.
		/// </summary>
		readonly Form m_form = new Form();
		readonly D3ViewerControl m_control = new D3ViewerControl();
		/// <summary>
		/// Kept so tests can change display settings on the loaded data after it is shown.
		/// </summary>
		readonly D3ViewerData m_data;

		// 中央が山になった 32x24 の面 (テクスチャは一色 R200 G60 B40) の TDR を読み込み、光源なしで 200x160 のコントロールに表示する
		public D3ViewTests()
		{
			// Every instance reuses this one temp path, and File.Create overwrites the previous
			// file.
			string name = Path.Combine( Path.GetTempPath(), "d3view.tdr" );
			using( BinaryWriter w = new BinaryWriter( File.Create( name ) ) )
			{
				// Layout in write order: 4-byte ASCII magic, width and height as int32, XY
				// calibration as a double with a 64-byte unit field, Z calibration the same way,
				// texture pixels, then heights.
				w.Write( Encoding.ASCII.GetBytes( "TDR1" ) );
				w.Write( W ); w.Write( H );
				w.Write( 1.0 ); w.Write( Unit( "um" ) );
				w.Write( 0.0005 ); w.Write( Unit( "um" ) );
				// Each pixel is written as B, G, R, so 40, 60, 200 gives the red 200, green 60,
				// blue 40 colour the tests expect.
				for( int i = 0; i < W * H; i++ ) w.Write( new byte[] { 40, 60, 200 } );
				// Height rows go bottom row first, as in a DIB, with value 65535 * exp(-d² / 40)
				// where d is the distance from (16, 12); e.g. (20, 12) has d² = 16, giving 65535 *
				// 0.6703 ≈ 43929 after the cast truncates.
				for( int y = H - 1; y >= 0; y-- )
					for( int x = 0; x < W; x++ )
						w.Write( (ushort)( 65535 * Math.Exp( -( ( x - 16 ) * ( x - 16 ) + ( y - 12 ) * ( y - 12 ) ) / 40.0 ) ) );
				w.Write( 2 );
			}
			m_data = FilePersisterFactory.GetInstance( name ).Load( name );
			// Lighting stays off in every test unless a test turns it on, as the Light case of
			// EachViewSettingChangesThePicture does.
			m_data.ApplicationData.LightData.Enabled = false;
			m_form.ClientSize = new Size( 200, 160 );
			m_control.Dock = DockStyle.Fill;
			m_form.Controls.Add( m_control );
			// The form is shown before SetData, and DoEvents then lets it handle its pending
			// messages before any test reads an image.
			m_form.Show();
			m_control.SetData( m_data );
			Application.DoEvents();
		}

		public void Dispose()
		{
			// Disposing the form also disposes the control it contains.
			m_form.Dispose();
		}

		/// <summary>
		/// Encodes the unit name as UTF-16 into a zero-padded 64-byte field; "um" fills 4 bytes and
		/// leaves 60 zeros, and a name longer than 32 characters makes CopyTo throw.
		/// </summary>
		static byte[] Unit( string unit )
		{
			byte[] bytes = new byte[64];
			Encoding.Unicode.GetBytes( unit ).CopyTo( bytes, 0 );
			return bytes;
		}

		/// <summary>
		/// Renders at the control's own size, 200x160 here; the caller owns and disposes the
		/// bitmap.
		/// </summary>
		Bitmap Picture()
		{
			return (Bitmap)m_control.GetImage();
		}

		/// <summary>
		/// Pixel-exact comparison that stops at the first difference; b must be at least as large
		/// as a, or GetPixel throws.
		/// </summary>
		static bool Same( Bitmap a, Bitmap b )
		{
			for( int y = 0; y < a.Height; y++ )
				for( int x = 0; x < a.Width; x++ )
					if( a.GetPixel( x, y ) != b.GetPixel( x, y ) ) return false;
			return true;
		}

		static void AssertColor( Color expected, Color actual )
		{
			// Each channel may differ by at most 3; e.g. expected R 200 accepts 197 to 203 and
			// rejects 204.
			Assert.True( Math.Abs( expected.R - actual.R ) < 4 && Math.Abs( expected.G - actual.G ) < 4 && Math.Abs( expected.B - actual.B ) < 4, actual.ToString() );
		}

		[Fact]
		public void LoadedSurfaceIsDrawnWithItsTextureOverTheBackground()
		{
			using( Bitmap picture = Picture() )
			{
				// With no size argument the image takes the control's client size.
				Assert.Equal( new Size( 200, 160 ), picture.Size );
				// 初期の視点は真上から: 中央は山の頂上のテクスチャ、左上の隅は背景
				AssertColor( Color.FromArgb( 200, 60, 40 ), picture.GetPixel( 100, 80 ) );
				// The top-left corner lies outside the surface, so it shows only the background.
				AssertColor( Color.Black, picture.GetPixel( 2, 2 ) );
				// 面の材質色は白 (255) なので、テクスチャの色がそのまま出る
				Assert.Equal( Color.FromArgb( 200, 60, 40 ).ToArgb(), picture.GetPixel( 100, 80 ).ToArgb() );
			}
			// The picture rendered without overlay items still shows the texture at the centre.
			using( Bitmap picture = (Bitmap)m_control.GetImageNoItems( new Size( 200, 160 ) ) )
			{
				AssertColor( Color.FromArgb( 200, 60, 40 ), picture.GetPixel( 100, 80 ) );
			}
			// 擬似カラー (虹) では頂上 (最大の高さ) のあたりが赤になる
			m_data.ApplicationData.D3DispMode = DisplayMethods.Surface;
			using( Bitmap picture = Picture() )
			{
				Color top = picture.GetPixel( 100, 80 );
				// The hill top should map to the red end of the palette: high red, little green
				// and blue.
				Assert.True( top.R > 240 && top.G < 60 && top.B < 20, top.ToString() );
			}
		}

		[Theory]
		[InlineData( "DispMode" )]
		[InlineData( "RatioZ" )]
		[InlineData( "Rotate" )]
		[InlineData( "Perspective" )]
		[InlineData( "InvertZ" )]
		[InlineData( "Axes" )]
		[InlineData( "ScaleLine" )]
		[InlineData( "Mesh" )]
		[InlineData( "PseudoColor" )]
		[InlineData( "UserPalette" )]
		[InlineData( "Background" )]
		[InlineData( "Clipping" )]
		[InlineData( "Light" )]
		[InlineData( "ColorGuide2D" )]
		public void EachViewSettingChangesThePicture( string setting )
		{
			D3ViewerApplicationData a = m_data.ApplicationData;
			a.D3DispMode = DisplayMethods.Surface;
			m_control.ModelView.Rotate( -0.8, 0.0, 0.4 );
			using( Bitmap before = Picture() )
			{
				switch( setting )
				{
					case "DispMode": a.D3DispMode = DisplayMethods.Texture; break;
					case "RatioZ": a.D3RatioZ = 0.5; break;
					case "Rotate": m_control.ModelView.Rotate( 0.2, 0.3 ); break;
					case "Perspective": a.EnablePerspective = false; break;
					case "InvertZ": a.InvertZ = true; break;
					case "Axes": a.D3DispAxes = false; break;
					case "ScaleLine": a.D3DispScaleLine = false; break;
					case "Mesh": a.MeshEnable = true; break;
					case "PseudoColor": a.PseudoColor = PseudoColors.Mono; break;
					case "UserPalette": a.SetPseudoPalette( new Color[] { Color.Black, Color.Yellow } ); break;
					case "Background": a.BackgroundColor = Color.Navy; break;
					// Restricts the drawn surface to the region from (4, 4) to (20, 16).
					case "Clipping": a.ClippingData.SetXYClipping( new Point( 4, 4 ), new Point( 20, 16 ) ); break;
					case "Light": a.LightData.Enabled = true; break;
					case "ColorGuide2D": a.ColorGuideStyle = ColorGuideStyle.D2; break;
				}
				using( Bitmap after = Picture() )
				{
					// Passes as soon as any single pixel differs.
					Assert.False( Same( before, after ) );
				}
			}
		}

		[Fact]
		public void ResetBringsTheFirstPictureBack()
		{
			using( Bitmap first = Picture() )
			{
				// Both rotation and translation are applied so that Reset has to undo each of
				// them.
				m_control.ModelView.Rotate( 0.4, 0.2, 0.1 );
				m_control.ModelView.Translate( 0.3, 0.0, -1.0 );
				using( Bitmap moved = Picture() ) Assert.False( Same( first, moved ) );
				m_control.Reset();
				// Reset must bring back the first picture pixel for pixel, not just approximately.
				using( Bitmap reset = Picture() ) Assert.True( Same( first, reset ) );
			}
		}

		static void Raise( Control c, string handler, MouseButtons button, int x, int y )
		{
			// Calls Control's non-public instance handler named by handler with a single-click
			// MouseEventArgs and zero wheel delta; a wrong name makes GetMethod return null and
			// Invoke fail.
			typeof( Control ).GetMethod( handler, BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( c, new object[] { new MouseEventArgs( button, 1, x, y, 0 ) } );
		}

		[Fact]
		public void OmronLeftDragRotatesAboutTheScreenAxesAndRightDragPans()
		{
			// Installs the operation this test drives; its handlers are reached through
			// FrontEndControl.
			m_control.SetOperation( new OmronD3Operation( m_control ) );
			Control c = m_control.FrontEndControl;
			// 左ドラッグ 40 px 右へ: 画面の Y 軸まわりに 40 * 2.4 / 幅 だけ回る
			Raise( c, "OnMouseDown", MouseButtons.Left, 50, 50 );
			Raise( c, "OnMouseMove", MouseButtons.Left, 90, 50 );
			Raise( c, "OnMouseUp", MouseButtons.Left, 90, 50 );
			// Rotation per pixel is 2.4 divided by the width; for a 200-pixel-wide front end, 40
			// px gives 0.48 rad.
			double angle = 40 * 2.4 / c.Width;
			ViewMatrix m = m_control.ModelView.Matrix;
			// A pure rotation about Y puts sin on [0, 2] and -sin on [2, 0] and leaves [1, 1] at
			// 1.
			Assert.Equal( Math.Sin( angle ), m[0, 2], 9 );
			Assert.Equal( -Math.Sin( angle ), m[2, 0], 9 );
			Assert.Equal( 1.0, m[1, 1], 9 );
			// 回転はモデルの中心まわりなので、中心は視点の前 (0, 0, DefaultZ) に残る
			Point3D centre = m.Transform( new Point3D( 0, 0, 0 ) );
			Assert.Equal( -5.0, centre.Z, 9 );

			// 右ドラッグ 20 px 下へ: 視点からの距離に比例して下へ移動する
			Raise( c, "OnMouseDown", MouseButtons.Right, 50, 50 );
			Raise( c, "OnMouseMove", MouseButtons.Right, 50, 70 );
			// Pan scales with tan of the perspective angle and the eye distance 5 over the height;
			// dragging down gives a negative Y move.
			double pan = -20 * Math.Tan( m_data.ApplicationData.PerspectiveAngle ) * 5.0 / c.Height;
			Assert.Equal( pan, m_control.ModelView.TranslateMatrix[1, 3], 9 );
		}

		[Fact]
		public void AxesAreDrawnOnTheLowestOutlineEdges()
		{
			// 画面の中で 45 度ほど回すと、X 軸と Y 軸は面の下側の 2 辺に描かれ、上の方には軸の色がない
			m_data.ApplicationData.ScaleColor = Color.Lime;
			// With text and scale lines hidden and the scale colour set to lime, any lime pixel
			// left in the picture comes from the axes.
			m_data.ApplicationData.D3AxesHideText = true;
			m_data.ApplicationData.D3DispScaleLine = false;
			m_control.ModelView.Rotate( 0, 0, 0.8 );
			using( Bitmap picture = Picture() )
				for( int y = 0; y < 40; y++ )
					for( int x = 0; x < picture.Width; x++ )
					{
						Color c = picture.GetPixel( x, y );
						// Lime has G 255 and R 0, while the red-heavy surface and black background
						// both fail this test.
						Assert.False( c.G > 200 && c.R < 100, x + "," + y );
					}
		}

		[Fact]
		public void EyeDistanceAdjustedToARatioGivesThatRatioBack()
		{
			// Sets the eye distance for a shape ratio of 0.5 at height 32768; GetShapeRatio at
			// that height must return the same ratio.
			m_control.AdjustEyeDistance( 0.5, 32768 );
			Assert.Equal( 0.5, m_control.GetShapeRatio( 32768 ), 9 );
		}

		[Fact]
		public void D3ToModelInvertsModelToD3AndClampsToTheImage()
		{
			IRenderer renderer = m_control.Renderer;
			Point3 point = new Point3( 10, 20, 30000 );
			// A model point must survive the round trip through D3 coordinates unchanged.
			Assert.Equal( point, renderer.D3ToModel( renderer.ModelToD3( point ) ) );
			// A D3 point far outside the model clamps to the last column, row 0 and the largest
			// height.
			Assert.Equal( new Point3( W - 1, 0, 65535 ), renderer.D3ToModel( new Point3D( 9, -9, 9 ) ) );
		}

		[Fact]
		public void NewDataOfAnotherSizeSpansTheWholeModel()
		{
			// 半分の大きさのデータを同じ D3ViewerData に入れ直す
			D3ViewerModelData model = m_data.ModelData;
			// Size and height data are changed between BeginUpdate and EndUpdate, and the renderer
			// is read again only after EndUpdate.
			model.BeginUpdate();
			model.ImageWidth = W / 2;
			model.ImageHeight = H / 2;
			model.HeightData = new HeightData( new Dib( W / 2, H / 2, ImageTypes.Gray16 ) );
			model.EndUpdate();
			IRenderer renderer = m_control.Renderer;
			// The clamp now stops at the new last column, 15.
			Assert.Equal( new Point3( W / 2 - 1, 0, 65535 ), renderer.D3ToModel( new Point3D( 9, -9, 9 ) ) );
			// Column 0 and the last column sit at equal distances on either side of the centre, so
			// the smaller model is centred as well.
			Assert.Equal( -renderer.ModelToD3( new Point3( 0, 0, 0 ) ).X, renderer.ModelToD3( new Point3( W / 2 - 1, 0, 0 ) ).X, 9 );
		}
	}
}
