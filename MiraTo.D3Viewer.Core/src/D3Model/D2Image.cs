/*
 * Draws the current 2D image as a textured quad pinned to a rectangle in control pixels, on top of
 * other models. The constructor loads the texture and subscribes to three change sources. Each
 * handler reloads the texture from Current2DDib and renders and swaps a full frame at once. Render
 * projects the rectangle's corners through the renderer and then emits a four-vertex quad. The
 * position and size properties only store values; they start no redraw, so a caller must render
 * afterwards to see a move.
 */
using System;
using System.Drawing;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// 平面上の指定した位置に常に画像を描画するモデル
	/// </summary>
	public class D2Image : D3ModelBase
	{
		private D3ViewerData m_data;
		private IRenderer m_renderer;
		private int m_left;
		private int m_top;
		private int m_width;
		private int m_height;
		private TextureOpenGL m_texture;

		public D2Image( D3ViewerData data, IRenderer renderer )
		{
			// data must be non-null and already have ModelData; the starting size is the image
			// size in pixels at position (0,0).
			m_data = data;
			m_renderer = renderer;

			m_left = 0;
			m_top = 0;
			m_width = m_data.ModelData.ImageWidth;
			m_height = m_data.ModelData.ImageHeight;

			//使用テクスチャの確保
			m_texture = new TextureOpenGL( m_data.ModelData.ImageSize );
			// The texture is filled here so that Render has an image before any change event
			// arrives.
			m_texture.SetImage( m_data.Current2DDib );

			//データ監視
			m_data.Change += new EventHandler( Data_Change );
			m_data.ModelData.Change += new D3ViewerModelDataChangedEventHandler( ModelData_Change );
			m_data.ApplicationData.Change += new D3ViewerApplicationDataChangedEventHandler( ApplicationData_Change );
		}

		#region Content Changed Event Handler
		/// <summary>
		/// Any change to the data reloads the texture from Current2DDib and redraws at once with
		/// the renderer's current view.
		/// </summary>
		private void Data_Change( object sender, EventArgs e )
		{
			m_texture.SetImage( m_data.Current2DDib );

			// Redrawing inside the handler means every accepted change costs a full frame, drawn
			// with whatever model view the renderer currently holds.
			m_renderer.Render( m_renderer.CurrentModelView );
			m_renderer.SwapBuffers();
		}

		private void ModelData_Change( object sender, D3ViewerModelDataChangedEventArgs e )
		{
			// Only changes that can alter the 2D image reload the texture; all others are ignored.
			switch( e.ChangedData )
			{
				case D3ViewerModelChangedData.DibTexture:
				case D3ViewerModelChangedData.DibBrightness:
				case D3ViewerModelChangedData.HeightData:
				case D3ViewerModelChangedData.Update:
					m_texture.SetImage( m_data.Current2DDib );

					m_renderer.Render( m_renderer.CurrentModelView );
					m_renderer.SwapBuffers();
					break;
			
				default:
					break;
			}
		}

		/// <summary>
		/// Only Update and these 2D-image settings reload the texture. Other kinds, such as
		/// LightData or Zoom, fall to default and are ignored here.
		/// </summary>
		private void ApplicationData_Change( object sender, D3ViewerApplicationDataChangedEventArgs e )
		{
			switch( e.ChangedData )
			{
				case D3ViewerApplicationChangedData.Update:
				case D3ViewerApplicationChangedData.D2DispMode:
				case D3ViewerApplicationChangedData.D2PseudoColor:
				case D3ViewerApplicationChangedData.D2PseudoPalette:
				case D3ViewerApplicationChangedData.ClippingData:
				case D3ViewerApplicationChangedData.BrightnessClippingData:
				case D3ViewerApplicationChangedData.ExpandHeightRange:
					m_texture.SetImage( m_data.Current2DDib );

					m_renderer.Render( m_renderer.CurrentModelView );
					m_renderer.SwapBuffers();
					break;
			
				default:
					break;
			}
		}
		#endregion

		/// <summary>
		/// 2次元画像を画面上の矩形 (コントロールのピクセル) に、他のモデルより手前に描画します。
		/// </summary>
		public override void Render()
		{
			m_renderer.EnableStrictColorLight( true );
			m_renderer.SetMaterialColor( Color.White );
			m_texture.Activate();
			// With depth testing off, the quad paints over whatever is already in the frame,
			// whatever its depth.
			Module.glDisable( Gl.GL_DEPTH_TEST );
			Module.glPolygonMode( Gl.GL_FRONT_AND_BACK, Gl.GL_FILL );
			// 左上、右上、右下、左下の順に画像の角の画素を矩形の角へ対応させる
			// (GetD3Position は glBegin の中では呼べない)
			Point[] corners = { new Point( 0, 0 ), new Point( 1, 0 ), new Point( 1, 1 ), new Point( 0, 1 ) };
			Point3D[] vertices = new Point3D[4];
			for( int i = 0; i < 4; i++ )
			{
				// For example, Left=10, Top=20, Width=300 and Height=200 give (10,20), (310,20),
				// (310,220) and (10,220).
				vertices[i] = m_renderer.GetD3Position( new Point( m_left + corners[i].X * m_width, m_top + corners[i].Y * m_height ) );
			}
			Module.glBegin( Gl.GL_QUADS );
			for( int i = 0; i < 4; i++ )
			{
				// Texture points span the whole image by pixel index, from 0 to ImageWidth-1 and
				// ImageHeight-1, independent of Width and Height. A changed Size stretches the
				// image rather than cropping it. For a 512×256 image, the corners are (0,0),
				// (511,0), (511,255) and (0,255).
				m_texture.SetPoint( new Point( corners[i].X * ( m_data.ModelData.ImageWidth - 1 ), corners[i].Y * ( m_data.ModelData.ImageHeight - 1 ) ) );
				m_renderer.SetVertex( vertices[i] );
			}
			Module.glEnd();
			// Depth testing is restored after glEnd, and texturing and strict colour lighting are
			// turned back off, so models drawn later are unaffected.
			Module.glEnable( Gl.GL_DEPTH_TEST );
			Module.glDisable( Gl.GL_TEXTURE_2D );
			m_renderer.EnableStrictColorLight( false );
		}

		#region Properties

		public int Left
		{
			get{ return m_left; }
			set{ m_left = value; }
		}

		public int Top
		{
			get{ return m_top; }
			set{ m_top = value; }
		}

		/// <summary>
		/// Right and Bottom are exclusive edges derived from Left+Width and Top+Height; they have
		/// no setters.
		/// </summary>
		public int Right
		{
			get{ return this.Width + this.Left; }
		}

		public int Bottom
		{
			get{ return this.Height + this.Top; }
		}

		public int Width
		{
			get{ return m_width; }
			set{ m_width = value; }
		}

		public int Height
		{
			get{ return m_height; }
			set{ m_height = value; }
		}

		public System.Drawing.Point Location
		{
			get{ return new Point( m_left, m_top ); }
			set
			{ 
				m_left = value.X;
				m_top = value.Y;
			}
		}

		public System.Drawing.Size Size
		{
			get{ return new Size( m_width, m_height ); }
			set
			{ 
				m_width = value.Width;
				m_height = value.Height;
			}
		}

		#endregion
	}
}
