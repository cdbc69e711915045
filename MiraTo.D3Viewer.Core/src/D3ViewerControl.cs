/*
 * Hosts a 3D view on a child RenderControl that a D3ViewOpenGL renderer draws into through the
 * child's device context, and paints 2D models from D2ModelManager over it with GDI+. SetData is
 * the entry point: it detaches the previous data, tears the child down through Active, builds a
 * new ModelView and renderer, then re-creates the child, subscribes to the data and view change
 * events and marks the control ready. Change events, resizes and child repaints all funnel into
 * Render, which draws the 3D frame, swaps buffers and overlays the 2D models; the idle handler
 * keeps repainting that overlay for a short time after each render. GetImage and GetImageNoItems
 * render the same view into an offscreen GDI bitmap instead of the window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using MiraTo.D2Model.Drawing;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// 3次元ビューワを表示するコントロールです。
	/// </summary>
	public class D3ViewerControl : System.Windows.Forms.UserControl , ID3ViewerControl
	{
		#region field ---------------------------------------------

		//移動量などのminmax
		static private readonly double TranslateMin = -30.0;
		/// <summary>
		/// Limits on the eye distance, used negated in AdjustEyeDistance so that translateZ is
		/// clamped to between 0.12 and 30.
		/// </summary>
		static private readonly double TranslateMax = -0.12; 

		//ピクセルフォーマットのフラグ
		private const uint WindowPixelFormatFlags = 0x25;
		/// <summary>
		/// The window flags are used whenever a renderer draws to the child window, and the bitmap
		/// flags when it draws into a memory DC for GetImage and GetImageNoItems.
		/// </summary>
		private const uint BitmapPixelFormatFlags = 0x38;

		private Control m_picD3 = null;
		private D3ViewerData m_data = null;
		/// <summary>
		/// Device context of the child window, obtained when Active becomes true and released when
		/// it becomes false; the window renderer draws through it.
		/// </summary>
		unsafe private HDC__* m_hDC = null;
		private IRenderer m_renderer = null;
		private D2ModelManager m_d2ModelManager = null;
		/// <summary>
		/// Environment.TickCount of the last completed Render, read by the idle handler to decide
		/// whether to redraw the overlay.
		/// </summary>
		private int m_renderTime = 0;
		private ModelView m_modelView = null;
		/// <summary>
		/// Set only at the end of a SetData with non-null data and cleared by a SetData with null;
		/// guards the child's Paint handler.
		/// </summary>
		private bool m_ready = false;
		/// <summary>
		/// While set, Render does nothing; ResumeRender clears it and renders once.
		/// </summary>
		private bool m_renderSuspending = false;
		private ControlOperationManager m_operationManager = null;
		private Core.D3Model.D3ColorGuide m_d3ColorGuide;
		private System.ComponentModel.IContainer components = null;
		#endregion ------------------------------------------------

		#region constructor ---------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public unsafe D3ViewerControl()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();

			m_ready = false;
			m_renderSuspending = false;
			m_hDC = null;
			m_d2ModelManager = new D2ModelManager();
			// The operation manager starts without a control; Active hands it the child window
			// when the child is created and null when it is removed, and the default mouse
			// operation stays installed until SetOperation replaces it.
			m_operationManager = new ControlOperationManager( null );
			m_operationManager.SetOperation( new DefaultD3ViewerControlOperation(this) );

			m_renderTime = 0;
			// Application.Idle is a static event, so this subscription keeps the control reachable
			// until Dispose removes it.
			Application.Idle += new EventHandler(application_Idle);
		}

		#endregion ------------------------------------------------

		#region  properties ---------------------------------------
		/// <summary>
		/// D3ビューワのデータをを取得します。
		/// </summary>
		public virtual D3ViewerData D3ViewerData
		{
			get { return m_data; }
		}

		/// <summary>
		/// モデル ビューを取得します。
		/// </summary>
		public virtual ModelView ModelView
		{
			get { return m_modelView; }
		}

		/// <summary>
		/// レンダラを取得します。
		/// </summary>
		public virtual IRenderer Renderer
		{
			get { return m_renderer; }
		}

		/// <summary>
		/// 準備完了かどうかを取得します。
		/// </summary>
		public virtual bool Ready
		{
			get { return m_ready; }
		}

		/// <summary>
		/// アクティブかどうかを取得または設定します。
		/// </summary>
		public unsafe bool Active
		{
			// Active simply means the child render window currently exists.
			get { return m_picD3 != null; }
			set
			{
				if( value )
				{
					// Creating the child needs m_renderer already set, because it is cast to
					// D3ViewOpenGL and reset onto the new DC; SetData builds the renderer before
					// setting Active to true.
					if( m_picD3 == null )
					{
						// 表示用コントロールを生成＆設定
						m_picD3 = new RenderControl();
						m_picD3.Location = new Point( 0, 0 );
						// The child fills the control, and its anchors keep it that size when the
						// control is resized.
						m_picD3.Size = this.Size;
						m_picD3.Anchor = 
							AnchorStyles.Left | 
							AnchorStyles.Top | 
							AnchorStyles.Right | 
							AnchorStyles.Bottom;
						this.Controls.Add( m_picD3 );
						m_picD3.SendToBack();
						m_picD3.Paint += new PaintEventHandler( picD3_Paint );

						HWND__* hWnd = (HWND__*)m_picD3.Handle.ToPointer();
						m_hDC = Win32.GetDC( hWnd );
						((D3ViewOpenGL)m_renderer).Reset( new Size( this.Width, this.Height ), m_hDC );
						m_operationManager.SetControl( m_picD3 );
	
						// FrontEndControlChange is raised only when a child is created, not when
						// one is removed.
						if( this.FrontEndControlChange != null )
						{
							this.FrontEndControlChange( this, EventArgs.Empty );
						}
					}
				}
				else
				{
					// Teardown releases the DC while the child handle is still valid, detaches the
					// operation manager and disposes the renderer before removing and disposing
					// the child.
					if( m_picD3 != null )
					{
						Win32.ReleaseDC( (HWND__*)m_picD3.Handle.ToPointer(), m_hDC );
						m_operationManager.SetControl( null );
						m_renderer.Dispose();
						m_picD3.Paint -= new PaintEventHandler( picD3_Paint );
						this.Controls.Remove( m_picD3 );
						m_picD3.Dispose();
						m_picD3 = null;
					}
				}
			}
		}

		/// <summary>
		/// 互換性のためのメソッドです。
		/// </summary>
		[Obsolete]
		public virtual System.Windows.Forms.Control D2ViewerControl
		{
			// Always throws.
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// D2モデルマネージャのインスタンスを取得します。
		/// </summary>
		public virtual D2ModelManager D2ModelManager
		{
			get { return m_d2ModelManager; }
		}
		/// <summary>
		/// The child render window, or null while the control is inactive.
		/// </summary>
		public Control FrontEndControl
		{
			get { return m_picD3; }
		}

		#endregion ------------------------------------------------

		#region public method -------------------------------------

		/// <summary>
		/// D3ViewerDataを設定を行います。
		/// </summary>
		/// <param name="data">D3ViewerData</param>
		public virtual unsafe void SetData(D3ViewerData data)
		{
			// The check runs before any state is touched, so if it throws, the previous data and
			// view remain as they were.
			HaspChecker hasp = new HaspChecker();
			hasp.Check();

			//以前にデータがセットされていた場合の処理
			if (m_data != null)
			{
				// Handlers are detached from the old data and view so they no longer trigger
				// Render on this control.
				m_data.Change -= new EventHandler(data_Change);
				m_data.ModelData.Change -= 
					new D3ViewerModelDataChangedEventHandler(modelData_Change);
				m_data.ApplicationData.Change -= 
					new D3ViewerApplicationDataChangedEventHandler(
					applicationData_Change);
			}
			if (m_modelView != null)
			{
				m_modelView.Change -= new EventHandler(modelView_Change);
			}	

			//データをセットする
			m_data = data;
			// Clearing 2D models, uninitializing the operation and deactivating happen for null
			// and non-null data alike, so each call starts from an empty, inactive control.
			D2ModelManager.Clear();
			m_operationManager.Uninitialize();
			this.Active = false;
			if (m_data != null)
			{
				// Each new data set gets a fresh ModelView, so the previous view position is not
				// carried over.
				m_modelView = new ModelView();
				if (m_renderer != null)
				{
					m_renderer.Dispose();
					m_renderer = null;
				}
				// The renderer is created before Active is set to true, since the Active setter
				// resets it onto the child's newly obtained DC.
				m_renderer = new D3ViewOpenGL(m_data, m_hDC, WindowPixelFormatFlags);
				this.Active = true;

				m_data.Change += new EventHandler(data_Change);
				m_data.ModelData.Change += 
					new D3ViewerModelDataChangedEventHandler(modelData_Change);
				m_data.ApplicationData.Change += 
					new D3ViewerApplicationDataChangedEventHandler(
					applicationData_Change);
				m_modelView.Change += new EventHandler(modelView_Change);
				m_operationManager.Initialize();

				// The color guide starts disabled; Render enables it on each frame only when
				// ColorGuideStyle is D2.
				m_d3ColorGuide = 
					new MiraTo.D3Viewer.Core.D3Model.D3ColorGuide(m_data, this.Renderer);
				m_d3ColorGuide.Enabled = false;
				this.Renderer.FrontModels.Add(m_d3ColorGuide);

				m_ready = true;
				// Invalidating the child raises its Paint event, which now passes the m_ready
				// check and renders.
				if (m_picD3 != null)
				{
					m_picD3.Invalidate();
				}
			}
			else
			{
				// Without data the control stays inactive, and only its own background is
				// invalidated.
				m_ready = false;
				m_modelView = null;
				if (m_renderer != null)
				{
					m_renderer.Dispose();
					m_renderer = null;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// マウス操作を設定します。
		/// </summary>
		/// <param name="operation">マウス操作</param>
		public virtual void SetOperation( ID3ViewerControlOperation operation )
		{
			m_operationManager.SetOperation( operation );
			this.Render();
		}

		/// <summary>
		/// 画像を再描画を行います。
		/// </summary>
		public virtual void Render()
		{
			//画像が見えている場合に実行する
			if( this.Visible && m_data != null && this.Active && !m_renderSuspending )
			{
				//前面オブジェクトの位置を調整する
				m_picD3.SendToBack();

				//画像を描画する
				m_d3ColorGuide.Enabled = m_data.ApplicationData.ColorGuideStyle == ColorGuideStyle.D2;
				// The guide's size and location are copied from the application data on every
				// frame, so changes to them appear on the next Render.
				Size size = m_data.ApplicationData.D2ColorGuideSize;
				Point point = m_data.ApplicationData.D2ColorGuideLocation;
				m_d3ColorGuide.Location = point;
				m_d3ColorGuide.Size = size;
				// The 3D frame is swapped to the window before the 2D models are drawn with GDI+,
				// so the overlay lands on the frame that is now displayed.
				m_renderer.Render( m_modelView );
				m_renderer.SwapBuffers();

				//D2Modelを描画する
				this.DrawD2Model();

				//描画時刻を保持しておく
				m_renderTime = Environment.TickCount;
			}
		}

		/// <summary>
		/// この D3ビューワ コントロールの画面描画を一時停止します。
		/// </summary>
		public virtual void SuspendRender()
		{
			m_renderSuspending = true;
		}

		/// <summary>
		/// この D3ビューワ コントロールの画面描画を再開します。
		/// </summary>
		public virtual void ResumeRender()
		{
			m_renderSuspending = false;
			this.Render();
		}

		/// <summary>
		/// 指定したサイズの画像を取得します。
		/// </summary>
		/// <param name="size">サイズ</param>
		/// <returns>画像</returns>
		public unsafe Image GetImage( Size size )
		{
			// Requires data; the shared window renderer is borrowed and pointed at a memory bitmap
			// of the requested size.
			if( m_data == null ) { throw new InvalidOperationException(); }

			#region 描画用に設定する
			HWND__* hWnd = this.GetD3Handle();
			HDC__* dc = Win32.GetDC( hWnd );
			HDC__* memDC = Win32.CreateCompatibleDC( dc );
			// The bitmap is made compatible with the window DC rather than the memory DC, so it
			// takes the window's color format; it is selected into memDC, and the previous object
			// is kept for restoring.
			HBITMAP__* memBitmap = Win32.CreateCompatibleBitmap( dc, size.Width, size.Height );
			HBITMAP__* beforeBitmap = (HBITMAP__*)Win32.SelectObject( memDC, memBitmap );
			D3ViewOpenGL render = (D3ViewOpenGL)m_renderer;
			// Resetting the shared renderer onto memDC with the bitmap flags redirects its drawing
			// into memBitmap.
			render.Reset( size, memDC, BitmapPixelFormatFlags );
			#endregion 

			#region 描画して、Imageを作成する
			Image image = null;
			try
			{
				render.Render( m_modelView );
				render.Render( m_modelView );

				IntPtr hBitmap = new IntPtr( memBitmap );
				// The 2D models are then drawn onto the resulting Image over the full requested
				// rectangle.
				image = Image.FromHbitmap( hBitmap );
				Graphics gra = Graphics.FromImage( image );
				try
				{
					Rectangle rectangle = new Rectangle( new Point( 0, 0 ), size );
					this.D2ModelManager.Draw( gra, rectangle );
					gra.Flush();
				}
				finally
				{
					gra.Dispose();
				}
			}
			finally
			{
				// Runs even if drawing throws, pointing the renderer back at the window DC with
				// the control's current size and the window flags.
				render.Reset( base.Size, m_hDC, WindowPixelFormatFlags );
			}
			#endregion

			#region 後始末
			// The original bitmap is selected back before memBitmap is deleted, because GDI does
			// not delete an object still selected into a DC; cleanup undoes the setup in reverse
			// order.
			Win32.SelectObject( memDC, beforeBitmap );
			Win32.DeleteObject( memBitmap );
			Win32.DeleteDC( memDC );
			Win32.ReleaseDC( hWnd, dc );
			#endregion

			return image;
		}

		/// <summary>
		/// 現在のサイズの画像を取得します。
		/// </summary>
		/// <returns>画像</returns>
		public virtual Image GetImage()
		{
			return GetImage( base.Size );
		}

		/// <summary>
		/// 寸法線を描画しない、指定したサイズの画像を取得します。
		/// </summary>
		/// <param name="size">サイズ</param>
		/// <returns>画像</returns>
		public unsafe Image GetImageNoItems( Size size )
		{
			if( m_data == null ) { throw new InvalidOperationException(); }

			#region 描画用に設定する
			// Unlike GetImage, this uses the control's own window handle and a separate renderer
			// built on memDC, so the window renderer is not redirected; it only gets Setup called
			// afterwards.
			HWND__* hWnd = (HWND__*)this.Handle.ToPointer();
			HDC__* dc = Win32.GetDC( hWnd );
			HDC__* memDC = Win32.CreateCompatibleDC( dc );
			HBITMAP__* memBitmap = Win32.CreateCompatibleBitmap( dc, size.Width, size.Height );
			HBITMAP__* beforeBitmap = (HBITMAP__*)Win32.SelectObject( memDC, memBitmap );
			// The temporary renderer is built from m_data alone, so it is not the renderer that
			// m_d3ColorGuide was added to in SetData.
			D3ViewOpenGL render = new D3ViewOpenGL( m_data, memDC, BitmapPixelFormatFlags );
			#endregion

			#region 描画して、Imageを作成する
			Image image = null;
			try
			{
				render.Setup( size );
				render.Render( m_modelView );
				render.Render( m_modelView );

				IntPtr hBitmap = new IntPtr( memBitmap );
				image = Image.FromHbitmap( hBitmap );
				Graphics gra = Graphics.FromImage( image );
				try
				{
					Rectangle rectangle = new Rectangle( new Point( 0, 0 ), size );
					this.D2ModelManager.Draw( gra, rectangle );
					gra.Flush();
				}
				finally
				{
					gra.Dispose();
				}
			}
			finally
			{
				// Disposed even if drawing throws.
				render.Dispose();
			}
			#endregion

			#region 後始末
			m_renderer.Setup( base.Size );
			Win32.SelectObject( memDC, beforeBitmap );
			Win32.DeleteObject( memBitmap );
			Win32.DeleteDC( memDC );
			Win32.ReleaseDC( hWnd, dc );
			#endregion

			return image;
		}

		/// <summary>
		/// 寸法線を描画しない、現在のサイズの画像を取得します。
		/// </summary>
		/// <returns>画像</returns>
		public Image GetImageNoItems()
		{
			return this.GetImageNoItems( base.Size );
		}

		/// <summary>
		/// リセットを行います。
		/// </summary>
		public virtual void Reset()
		{
			// Without data there is no ModelView to reset.
			if( m_data == null ) { throw new InvalidOperationException(); }

			m_modelView.Reset();
		}

		/// <summary>
		/// 今現在のモデル ビューでのモデルのサイズと垂直方向のサイズの比率を取得します。
		/// </summary>
		/// <param name="height">垂直方向のサイズ(0-65535)</param>
		/// <returns>ScreenHeightSize / ViewHeightSize</returns>
		public double GetShapeRatio( int height )
		{
			if( height < 0 || 65535 < height ) { throw new ArgumentOutOfRangeException(); }

			// modelSize is the largest of the three model extents, never below 0; each extent is
			// divided by it, so the largest becomes 1.
			double modelSize = Math.Max( 0.0, m_data.ModelData.XSizeNM );
			modelSize = Math.Max( modelSize, m_data.ModelData.YSizeNM );
			modelSize = Math.Max( modelSize, m_data.ModelData.ZSizeNM );
			double modelSizeInv = 1.0 / modelSize;

			double yHalfSizeInModel = m_data.ModelData.YSizeNM * modelSizeInv;
			// height maps linearly onto -1 to almost 1: 0 gives -1, 32768 gives 0 and 65535 gives
			// about 0.99997, which scales ZSizeNM into a depth offset.
			double zHalfSizeInModel = 
				m_data.ModelData.ZSizeNM * ( height / 32768.0 - 1.0 ) * modelSizeInv ;

			// The current eye distance is the magnitude of the z translation in the view matrix;
			// the return value is the same relation that AdjustEyeDistance uses, solved for the
			// ratio.
			double distance = Math.Abs( this.ModelView.TranslateMatrix[2, 3] );
			return yHalfSizeInModel / ( distance - zHalfSizeInModel ) /
				Math.Tan( m_data.ApplicationData.PerspectiveAngle * 0.5 );
		}

		/// <summary>
		/// ジョブの四角形で画面全体が埋まるように視線方向の移動量を調節します。
		/// </summary>
		/// <param name="ratio">望む比率(ScreenHeightSize / ViewHeightSize)</param>
		/// <param name="height">ビュー領域の垂直方向のサイズ</param>
		public void AdjustEyeDistance( double ratio , int height )
		{
			// 範囲の確認
			if( ratio <= 0.0 ) { throw new ArgumentOutOfRangeException(); }
			if( height < 0 || 65535 < height ) { throw new ArgumentOutOfRangeException(); }

			// モデルサイズ計算
			double modelSize = Math.Max( 0.0, m_data.ModelData.XSizeNM );
			modelSize = Math.Max( modelSize, m_data.ModelData.YSizeNM );
			modelSize = Math.Max( modelSize, m_data.ModelData.ZSizeNM );
			double modelSizeInv = 1.0 / modelSize;

			double yHalfSizeInModel = m_data.ModelData.YSizeNM * modelSizeInv;
			double zHalfSizeInModel = 
				m_data.ModelData.ZSizeNM * ( height / 32768.0 - 1.0 ) * modelSizeInv ;

			// 移動量を計算
			double translateZ = yHalfSizeInModel / ratio / 
				Math.Tan( m_data.ApplicationData.PerspectiveAngle * 0.5 ) + zHalfSizeInModel;
			// translateZ solves ratio = yHalfSizeInModel / (translateZ - zHalfSizeInModel) /
			// tan(PerspectiveAngle / 2). For example, with YSizeNM the largest extent and height
			// 32768, yHalfSizeInModel is 1 and zHalfSizeInModel 0, so ratio 2 and a tangent of 0.5
			// give translateZ 1 before clamping.
			translateZ = Math.Min( -TranslateMin, translateZ );
			translateZ = Math.Max( -TranslateMax, translateZ );

			// 移動量を入力
			this.ModelView.TranslateAbsolute( 
				0.0, 0.0, -( D3ViewerConstants.DefaultZ + translateZ ) );
		}
		/// <summary>
		/// ジョブの四角形で画面全体が埋まるように視線方向の移動量を調節します。
		/// </summary>
		/// <param name="ratio">望む比率(ScreenHeightSize / ViewHeightSize)</param>
		[Obsolete]
		public void AdjustEyeDistance( double ratio )
		{
			// Passes the top of the height range, where the depth factor is about 1.
			this.AdjustEyeDistance( ratio, 65535 );
		}
		/// <summary>
		/// D3のハンドルを取得します。
		/// </summary>
		/// <returns>HWND</returns>
		unsafe private HWND__* GetD3Handle()
		{
			// Returns null while inactive.
			if( m_picD3 != null )
			{
				return (HWND__*)m_picD3.Handle.ToPointer();
			}
			else
			{
				return null;
			}
		}
		#endregion ------------------------------------------------

		#region private method ------------------------------------

		#region for change event

		/// <summary>
		/// D3ViewerDataが変更された際に実行される
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">イベント引数</param>
		private void data_Change(object sender, EventArgs e)
		{
			// Data changes redraw only while the child window exists.
			if( Active)
			{
				this.Render();
			}
		}

		/// <summary>
		/// モデルデータが変更された際に実行される
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">イベント引数</param>
		private void modelData_Change(object sender, D3ViewerModelDataChangedEventArgs e)
		{
			if( Active)
			{
				this.Render();
			}
		}

		/// <summary>
		/// アプリケーションデータが変更された際に実行される
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">イベント引数</param>
		private void applicationData_Change(
			object sender, D3ViewerApplicationDataChangedEventArgs e)
		{
			if (Active)
			{
				this.Render();
			}
		}

		/// <summary>
		/// ModelViewが変更された際に実行される
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">イベント引数</param>
		private void modelView_Change(object sender, EventArgs e)
		{
			if( Active )
			{
				this.Render();
				this.Render();
			}
		}

		#endregion for change event

		#region for idle

		/// <summary>
		/// アプリケーションがアイドル状態になった時に呼ばれる。
		/// </summary>
		private void application_Idle(object sender, EventArgs e)
		{
			//前回の描画から0.5秒後以内にD2Modelなどを描画する
			if( Environment.TickCount < m_renderTime + D3ViewerConstants.D2ModelDrawingTime )
			{
				// Application.Idle fires whenever the message queue empties, so the overlay is
				// redrawn repeatedly until D2ModelDrawingTime milliseconds after the last Render.
				DrawD2Model();
			}
		}

		#endregion 

		#region other

		/// <summary>
		/// D2モデルを描画する
		/// DrawD2Modelだと、ModelViewやFrontModelsの内容にかかわらず二次元を描画する
		/// </summary>
		private unsafe void DrawD2Model()
		{
			if( m_data != null )
			{
				// Draws on the child window's surface, using this control's client rectangle as
				// bounds, which matches the child because the child fills the control.
				Graphics g = Graphics.FromHwnd( new IntPtr( this.GetD3Handle() ) );
				try
				{
					Rectangle rect = this.ClientRectangle;
					m_d2ModelManager.Draw( g, rect );
					g.Flush();
				}
				finally
				{
					g.Dispose();
				}
			}
		}

		/// <summary>
		/// re-paint.
		/// </summary>
		private void picD3_Paint(object sender, PaintEventArgs e)
		{
			//m_d3RenderのpaintイベントでSwapBufferすると、
			//コントロールのサイズが0の状態でxSectionなどを行うことがあるので、回避する
			if( Active && m_ready )
			{
				this.Render();
				this.Render();
			}
		}

		#endregion

		#endregion ------------------------------------------------

		#region from framework ------------------------------------
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Deactivating releases the DC and renderer while the child still exists, and any
			// exception during teardown, including from base.Dispose, is swallowed.
			try
			{
				//Idleイベント削除
				Application.Idle -= new EventHandler(application_Idle);

				//D3コントロールのハンドルを削除する
				this.Active = false;
				m_data = null;

				if( disposing && components != null )
				{
					components.Dispose();
				}
				base.Dispose( disposing );
			}
			catch(Exception)
			{
				//何もしない
			}
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで
		/// 変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// D3ViewerControl
			// 
			this.BackColor = Color.Black;
			this.Name = "D3ViewerControl";
			this.Size = new Size(416, 472);
			this.Resize += new System.EventHandler(this.D3ViewerControl_Resize);
			this.ResumeLayout(false);
		}
		#endregion ------------------------------------------------

		/// <summary>
		/// コントロールリサイズ
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">イベント引数</param>
		private void D3ViewerControl_Resize(object sender, System.EventArgs e)
		{
			// Before the first SetData there is no renderer, so resizes are ignored; after that
			// the renderer is resized and the frame redrawn.
			if (m_renderer != null)
			{
				m_renderer.SetSize(this.Size);
				this.Render();
			}
		}

		/// <summary>
		/// FrontEndControlの変更通知
		/// </summary>
		public event System.EventHandler FrontEndControlChange;
	}

	/// <summary>
	/// 描画用の子ウィンドウです。
	/// </summary>
	internal class RenderControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RenderControl()
		{
		}

		#region コンポーネントデザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで
		/// 変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RenderControl
			// 
			this.BackColor = Color.Black;
			this.Name = "RenderControl";
			this.Size = new Size(200, 168);
			this.ResumeLayout(false);
		}
		#endregion
	}

	/// <summary>
	/// Win32 API の呼び出しです。
	/// </summary>
	internal static unsafe class Win32
	{
		/// <summary>
		/// Handle-level user32 and gdi32 calls; the code pairs GetDC with ReleaseDC,
		/// CreateCompatibleDC with DeleteDC, and CreateCompatibleBitmap with DeleteObject.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern HDC__* GetDC( HWND__* hWnd );

		[DllImport("user32.dll")]
		public static extern int ReleaseDC( HWND__* hWnd, HDC__* hDC );

		[DllImport("gdi32.dll")]
		public static extern HDC__* CreateCompatibleDC( HDC__* hDC );

		[DllImport("gdi32.dll")]
		public static extern HBITMAP__* CreateCompatibleBitmap( HDC__* hDC, int width, int height );

		[DllImport("gdi32.dll")]
		public static extern void* SelectObject( HDC__* hDC, void* hObject );

		[DllImport("gdi32.dll")]
		public static extern int DeleteObject( void* hObject );

		[DllImport("gdi32.dll")]
		public static extern int DeleteDC( HDC__* hDC );
	}
}
