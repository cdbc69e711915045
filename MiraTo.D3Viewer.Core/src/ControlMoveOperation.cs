/*
 * Lets the user drag a control to move it, or drag its edges and corners to resize it. MouseDown
 * records the press point and the control's size, then picks a drag mode from how near the press
 * is to each edge. MouseMove applies that mode while the left button stays down. SetCursor shows a
 * matching resize or move cursor from both handlers. The edge band is
 * D2ViewerConstants.ResizeWidth pixels wide, and AllowResize and AllowMove decide which modes can
 * be chosen.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// ドラッグ操作によってコントロールを移動する機能を提供します。
	/// </summary>
	public class ControlMoveOperation : ID3ViewerControlOperation
	{
		private Control m_control;
		private bool m_allowMove = true;
		private bool m_allowResize = true;

		/// <summary>
		/// Set on each left press and kept until the next one; MouseMove acts on it only while the
		/// left button is held.
		/// </summary>
		private DragMode m_dragMode = DragMode.None;
		/// <summary>
		/// The press point in the control's own coordinates, and the control's size at that moment.
		/// </summary>
		private Point m_startLocation;
		private Size m_startSize;

		/// <summary>
		/// 指定したコントロールをドラッグ＆ドロップによって移動する機能を提供するインスタンスを初期化します。
		/// </summary>
		/// <param name="control">移動操作を可能にするコントロール。</param>
		public ControlMoveOperation(Control control)
		{
			m_control = control;
		}

		/// <summary>
		/// コントロールの移動を許可するかどうかの値を取得、設定します。
		/// </summary>
		public bool AllowMove
		{
			get
			{
				return m_allowMove;
			}
			set
			{
				m_allowMove = value;
			}
		}

		/// <summary>
		/// コントロールのサイズ変更を許可するかどうかの値を取得、設定します。
		/// </summary>
		public bool AllowResize
		{
			get
			{
				return m_allowResize;
			}
			set
			{
				m_allowResize = value;
			}
		}

		#region ID3ViewerControlOperation メンバ

		/// <summary>
		/// 操作の初期化処理を行います。
		/// </summary>
		public virtual void Initialize()
		{
		}

		/// <summary>
		/// 操作の終了処理を行います。
		/// </summary>
		public virtual void Uninitialize()
		{
		}

		/// <summary>
		/// 3Dビュー上でマウスがクリックされたときの処理を行います。
		/// </summary>
		public virtual void MouseDown(object sender, MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				m_startLocation = new Point(e.X, e.Y);
				m_startSize = new Size(m_control.Width, m_control.Height);

				int left = e.X;
				int top = e.Y;
				int right = m_control.Width - e.X;
				int bottom = m_control.Height - e.Y;

				// Corners are tested before single edges, so a press near two edges resizes both
				// ways. On a 200 x 150 control with a band of 5, a press at (3, 148) gives left 3
				// and bottom 2 and picks SizeBottomLeft, while a press at (100, 2) picks SizeTop.
				// With AllowResize off, every press falls through to Move or None.
				if (left <= D2ViewerConstants.ResizeWidth && top <= D2ViewerConstants.ResizeWidth && AllowResize)
				{
					m_dragMode = DragMode.SizeTopLeft;
				}
				else if (left <= D2ViewerConstants.ResizeWidth && bottom <= D2ViewerConstants.ResizeWidth && AllowResize)
				{
					m_dragMode = DragMode.SizeBottomLeft;
				}
				else if (right <= D2ViewerConstants.ResizeWidth && top <= D2ViewerConstants.ResizeWidth && AllowResize)
				{
					m_dragMode = DragMode.SizeTopRight;
				}
				else if (right <= D2ViewerConstants.ResizeWidth && bottom <= D2ViewerConstants.ResizeWidth && AllowResize)
				{
					m_dragMode = DragMode.SizeBottomRight;
				}
				else if (left <= D2ViewerConstants.ResizeWidth && AllowResize)
				{
					m_dragMode = DragMode.SizeLeft;
				}
				else if (right <= D2ViewerConstants.ResizeWidth && AllowResize)
				{
					m_dragMode = DragMode.SizeRight;
				}
				else if (top <= D2ViewerConstants.ResizeWidth && AllowResize)
				{
					m_dragMode = DragMode.SizeTop;
				}
				else if (bottom <= D2ViewerConstants.ResizeWidth && AllowResize)
				{
					m_dragMode = DragMode.SizeBottom;
				}
				else if (AllowMove)
				{
					m_dragMode = DragMode.Move;
				}
				else
				{
					m_dragMode = DragMode.None;
				}
				SetCursor(new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// 3Dビュー上でマウスボタンが離されたときの処理を行います。
		/// </summary>
		public virtual void MouseUp(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// 3Dビュー上でマウスが移動したときの処理を行います。
		/// </summary>
		public virtual void MouseMove(object sender, MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				switch (m_dragMode)
				{
					case DragMode.Move:
						// Mouse coordinates are relative to the control, and the control moves
						// with the pointer. Adding e.X minus the press X to the current Left
						// therefore shifts the control by the pointer's travel since the last
						// event.
						m_control.Left = m_control.Left - m_startLocation.X + e.X;
						m_control.Top = m_control.Top - m_startLocation.Y + e.Y;
						break;
					case(DragMode.SizeTopLeft):
						// Resizing from the left or top moves the origin, so the offset is applied
						// to the current Left and Width on each event, and Width grows by as much
						// as Left moves back.
						m_control.Left = m_control.Left - m_startLocation.X + e.X;
						m_control.Width = m_control.Width - e.X + m_startLocation.X;
						m_control.Top = m_control.Top - m_startLocation.Y + e.Y;
						m_control.Height = m_control.Height - e.Y + m_startLocation.Y;
						break;
					case (DragMode.SizeTopRight):
						// Resizing from the right or bottom keeps the origin, so the new size
						// comes from the starting size. With a start width of 200 and a press at x
						// 198, a pointer at x 230 gives width 232.
						m_control.Width = m_startSize.Width - m_startLocation.X + e.X;
						m_control.Top = m_control.Top - m_startLocation.Y + e.Y;
						m_control.Height = m_control.Height - e.Y + m_startLocation.Y;
						break;
					case (DragMode.SizeBottomLeft):
						m_control.Left = m_control.Left - m_startLocation.X + e.X;
						m_control.Width = m_control.Width - e.X + m_startLocation.X;
						m_control.Height = m_startSize.Height - m_startLocation.Y + e.Y;
						break;
					case (DragMode.SizeBottomRight):
						m_control.Width = m_startSize.Width - m_startLocation.X + e.X;
						m_control.Height = m_startSize.Height - m_startLocation.Y + e.Y;
						break;
					case (DragMode.SizeLeft):
						m_control.Left = m_control.Left - m_startLocation.X + e.X;
						m_control.Width = m_control.Width - e.X + m_startLocation.X;
						break;
					case (DragMode.SizeRight):
						m_control.Width = m_startSize.Width - m_startLocation.X + e.X;
						break;
					case (DragMode.SizeTop):
						m_control.Top = m_control.Top - m_startLocation.Y + e.Y;
						m_control.Height = m_control.Height - e.Y + m_startLocation.Y;
						break;
					case (DragMode.SizeBottom):
						m_control.Height = m_startSize.Height - m_startLocation.Y + e.Y;
						break;
				}
			}
			// Runs whether or not a button is held, so hovering also updates the cursor.
			SetCursor(new Point(e.X, e.Y));
		}

		/// <summary>
		/// 3Dビュー上でマウスホイールが回転したときの処理を行います。
		/// </summary>
		public virtual void MouseWheel(object sender, MouseEventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// Uses the same band and test order as MouseDown. Top-left and bottom-right corners get
		/// NW-SE, the other corners NE-SW, single edges WE or NS, and the inside SizeAll. When
		/// neither moving nor resizing applies, the cursor is left as it is.
		/// </summary>
		private void SetCursor(Point mouse)
		{
			int left = mouse.X;
			int top = mouse.Y;
			int right = m_control.Width - mouse.X;
			int bottom = m_control.Height - mouse.Y;

			if (left <= D2ViewerConstants.ResizeWidth && top <= D2ViewerConstants.ResizeWidth && AllowResize)
			{
				Cursor.Current = Cursors.SizeNWSE;
			}
			else if (left <= D2ViewerConstants.ResizeWidth && bottom <= D2ViewerConstants.ResizeWidth && AllowResize)
			{
				Cursor.Current = Cursors.SizeNESW;
			}
			else if (right <= D2ViewerConstants.ResizeWidth && top <= D2ViewerConstants.ResizeWidth && AllowResize)
			{
				Cursor.Current = Cursors.SizeNESW;
			}
			else if (right <= D2ViewerConstants.ResizeWidth && bottom <= D2ViewerConstants.ResizeWidth && AllowResize)
			{
				Cursor.Current = Cursors.SizeNWSE;
			}
			else if ((left <= D2ViewerConstants.ResizeWidth || right <= D2ViewerConstants.ResizeWidth) && AllowResize)
			{
				Cursor.Current = Cursors.SizeWE;
			}
			else if ((top <= D2ViewerConstants.ResizeWidth || bottom <= D2ViewerConstants.ResizeWidth) && AllowResize)
			{
				Cursor.Current = Cursors.SizeNS;
			}
			else if (AllowMove)
			{
				Cursor.Current = Cursors.SizeAll;
			}
		}
	}
}
