/*
 * Lets the user drag a D2Image on a D3ViewerControl with the left mouse button, either moving it
 * or resizing it from an edge or corner. MouseDown tests where the press lands against the image's
 * edges, picks a DragMode and stores the point in m_oldLocation. Each MouseMove with the left
 * button held applies the offset since the last point to the image's Left, Top, Width or Height
 * according to that mode, stores the new point and asks the control to Render. MouseUp returns the
 * mode to None, and SetCursor uses the same edge test so the cursor shape matches the mode a press
 * would pick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MiraTo.D3Viewer.Core.D3Model;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// 2次元画像の移動操作を規定するクラスです。
	/// </summary>
	public class D2ImageMoveOperation :
		ID3ViewerControlOperation
	{
		#region private fields -----------------------------------
		private D3ViewerControl m_control = null;
		private MiraTo.D3Viewer.Core.D3Model.D2Image m_d2Image = null;
		/// <summary>
		/// Chosen by MouseDown, applied by MouseMove and reset to None by MouseUp; a press outside
		/// the image leaves it unchanged.
		/// </summary>
		private DragMode m_dragMode = DragMode.None;
		/// <summary>
		/// Last pointer position; MouseMove applies only the offset from it, so each step changes
		/// the image by a small amount rather than recomputing from the press point.
		/// </summary>
		private Point m_oldLocation;
		#endregion -----------------------------------------------

		#region constructor --------------------------------------
		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public D2ImageMoveOperation( 
			D3ViewerControl control, MiraTo.D3Viewer.Core.D3Model.D2Image d2Image )
		{
			// Both arguments are required because the handlers dereference them without further
			// checks.
			if( control != null && d2Image != null )
			{
				m_control = control;
				m_d2Image = d2Image;
				m_dragMode = DragMode.None;
			}
			else
			{
				throw new NullReferenceException();
			}

		}
		#endregion -----------------------------------------------
	
		#region ID3ViewerControlOperation members ----------------

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		virtual public void Initialize() {}

		/// <summary>
		/// 初期化を解除します。
		/// </summary>
		virtual public void Uninitialize() {}

		/// <summary>
		/// マウスのボタンが押されたときに実行されるメソッド
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">マウスイベントパラメータ</param>
		virtual public void MouseDown( object sender, MouseEventArgs e )
		{
			// Other buttons are ignored, and the cursor is not updated for them either.
			if( e.Button == MouseButtons.Left )
			{
				//現在のポイントを保持しておく
				if( m_d2Image.Left < e.X && e.X < m_d2Image.Right &&
					m_d2Image.Top < e.Y && e.Y < m_d2Image.Bottom )
				{
					// The hit test above is strict, so a press exactly on an edge line counts as
					// outside and starts no drag.
					m_oldLocation = new Point( e.X, e.Y );

					//状態を設定する
					int leftDelta = e.X - m_d2Image.Left;
					// Distances from the press to each edge, all positive inside the image: with
					// Left 100 and Right 300, a press at X 105 gives leftDelta 5 and rightDelta
					// 195.
					int topDelta = e.Y - m_d2Image.Top;
					int rightDelta = m_d2Image.Right - e.X;
					int bottomDelta = m_d2Image.Bottom - e.Y;
					// Side bands are tested before top and bottom, so corners get combined modes,
					// and the left band wins when the image is narrow enough for both side bands
					// to overlap.
					if( leftDelta <= D2ViewerConstants.ResizeWidth )
					{
						if( topDelta <= D2ViewerConstants.ResizeWidth ) { m_dragMode = DragMode.SizeTopLeft; }
						else if( bottomDelta <= D2ViewerConstants.ResizeWidth ) { m_dragMode = DragMode.SizeBottomLeft; }
						else{ m_dragMode = DragMode.SizeLeft; }
					}
					else if( rightDelta <= D2ViewerConstants.ResizeWidth )
					{
						if( topDelta <= D2ViewerConstants.ResizeWidth ) { m_dragMode = DragMode.SizeTopRight; }
						else if( bottomDelta <= D2ViewerConstants.ResizeWidth ) { m_dragMode = DragMode.SizeBottomRight; }
						else{ m_dragMode = DragMode.SizeRight; }
					}
					else if( topDelta <= D2ViewerConstants.ResizeWidth )
					{
						m_dragMode = DragMode.SizeTop;
					}
					else if( bottomDelta <= D2ViewerConstants.ResizeWidth )
					{
						m_dragMode = DragMode.SizeBottom;
					}
					else
					{
						m_dragMode = DragMode.Move;
					}
				}

				//カーソルを変更する
				this.SetCursor( new Point( e.X, e.Y) );
			}
		}

		/// <summary>
		/// マウスのボタンのクリックを解除したときに実行されるメソッド。
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">マウスイベントパラメータ</param>
		virtual public void MouseUp( object sender, MouseEventArgs e )
		{
			m_dragMode = DragMode.None;
		}

		/// <summary>
		/// マウスが移動された時に実行されるメソッド
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">マウスイベントパラメータ</param>
		virtual public void MouseMove( object sender, MouseEventArgs e )
		{
			// Without the left button only the cursor changes; with it held and mode None, the
			// image is untouched but the point is still stored and the control re-rendered.
			if( e.Button == MouseButtons.Left )
			{
				//画像位置を調整する
				switch( m_dragMode )
				{
					// Dragging Left or Top also shrinks Width or Height by the same offset so the
					// opposite edge stays fixed: in SizeLeft, Left 100 and Width 200 with old X 50
					// and new X 53 give Left 103 and Width 197, so Left plus Width stays 300.
					case DragMode.Move:
						m_d2Image.Left = m_d2Image.Left - m_oldLocation.X + e.X;
						m_d2Image.Top = m_d2Image.Top - m_oldLocation.Y + e.Y;
						break;
					case DragMode.SizeLeft:
						m_d2Image.Left = m_d2Image.Left - m_oldLocation.X + e.X;
						m_d2Image.Width = m_d2Image.Width - e.X + m_oldLocation.X;
						break;
					case DragMode.SizeRight:
						m_d2Image.Width = m_d2Image.Width - m_oldLocation.X + e.X;
						break;
					case DragMode.SizeTop:
						m_d2Image.Top = m_d2Image.Top - m_oldLocation.Y + e.Y;
						m_d2Image.Height = m_d2Image.Height - e.Y + m_oldLocation.Y;
						break;
					case DragMode.SizeBottom:
						m_d2Image.Height = m_d2Image.Height - m_oldLocation.Y + e.Y;
						break;
					// Corner modes apply the horizontal and vertical edge updates together.
					case DragMode.SizeTopLeft:
						m_d2Image.Left = m_d2Image.Left - m_oldLocation.X + e.X;
						m_d2Image.Width = m_d2Image.Width - e.X + m_oldLocation.X;
						m_d2Image.Top = m_d2Image.Top - m_oldLocation.Y + e.Y;
						m_d2Image.Height = m_d2Image.Height - e.Y + m_oldLocation.Y;
						break;
					case DragMode.SizeBottomLeft:
						m_d2Image.Left = m_d2Image.Left - m_oldLocation.X + e.X;
						m_d2Image.Width = m_d2Image.Width - e.X + m_oldLocation.X;
						m_d2Image.Height = m_d2Image.Height - m_oldLocation.Y + e.Y;
						break;
					case DragMode.SizeTopRight:
						m_d2Image.Width = m_d2Image.Width - m_oldLocation.X + e.X;
						m_d2Image.Top = m_d2Image.Top - m_oldLocation.Y + e.Y;
						m_d2Image.Height = m_d2Image.Height - e.Y + m_oldLocation.Y;
						break;
					case DragMode.SizeBottomRight:
						m_d2Image.Width = m_d2Image.Width - m_oldLocation.X + e.X;
						m_d2Image.Height = m_d2Image.Height - m_oldLocation.Y + e.Y;
						break;
				}

				//マウスの現在のポイントを取得しておく
				m_oldLocation = new Point( e.X, e.Y);

				//描画する
				m_control.Render();
			}

			//カーソルを変更する
			this.SetCursor( new Point( e.X, e.Y) );
		}

		/// <summary>
		/// マウスのホイールを回転したときに実行されるメソッド
		/// </summary>
		/// <param name="sender">イベント送出元</param>
		/// <param name="e">マウスイベントパラメータ</param>
		public virtual void MouseWheel( object sender , MouseEventArgs e)
		{
			//何もしない
		}

		#endregion

		#region private methods --------------------------------------

		/// <summary>
		/// カーソルの形状を設定する
		/// </summary>
		/// <param name="mouse">マウスポインタの座標</param>
		private void SetCursor( System.Drawing.Point mouse )
		{
			// Uses the same bands as MouseDown; outside the image the cursor is left as it was,
			// the top-left and bottom-right corners show NWSE, and the other two corners show
			// NESW.
			if( m_d2Image.Left < mouse.X && mouse.X < m_d2Image.Right &&
				m_d2Image.Top < mouse.Y && mouse.Y < m_d2Image.Bottom )
			{
				//矩形の近辺であれば、カーソルを矢印に変更
				int leftDelta = mouse.X - m_d2Image.Left;
				int topDelta = mouse.Y - m_d2Image.Top;
				int rightDelta = m_d2Image.Right - mouse.X;
				int bottomDelta = m_d2Image.Bottom - mouse.Y;
				if( leftDelta <= D2ViewerConstants.ResizeWidth )
				{
					if( topDelta <= D2ViewerConstants.ResizeWidth ) { Cursor.Current = Cursors.SizeNWSE; }
					else if( bottomDelta <= D2ViewerConstants.ResizeWidth ) { Cursor.Current = Cursors.SizeNESW; }
					else { Cursor.Current = Cursors.SizeWE; }
				}
				else if( rightDelta <= D2ViewerConstants.ResizeWidth )
				{
					if( topDelta <= D2ViewerConstants.ResizeWidth ) { Cursor.Current = Cursors.SizeNESW; }
					else if( bottomDelta <= D2ViewerConstants.ResizeWidth ) { Cursor.Current = Cursors.SizeNWSE; }
					else { Cursor.Current = Cursors.SizeWE; }
				}
				else
				{
					if( topDelta > D2ViewerConstants.ResizeWidth && bottomDelta > D2ViewerConstants.ResizeWidth ) { Cursor.Current = Cursors.SizeAll; }
					else { Cursor.Current = Cursors.SizeNS; }
				}
			}
		}
		#endregion
	}
}
