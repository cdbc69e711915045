/*
 * Turns the 3D view's model on its own. Initialize starts a 50 ms Windows Forms timer, and each
 * tick rotates the model view by the three speed values scaled by 0.05, but only while the control
 * reports Ready. The mouse handlers do nothing. Uninitialize detaches the handler and stops the
 * timer, so Initialize must have run before it.
 */
using System;
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// 3Dコントロールを自動で回転させます。
	/// </summary>
	public class AutoRotateOperation : ID3ViewerControlOperation
	{
		private ID3ViewerControl m_control;
		private double m_speedX = 0;
		private double m_speedY = 0;
		private double m_speedZ = 0;
		private double m_cameraZ;
		private Timer m_timer;

		public AutoRotateOperation(ID3ViewerControl control)
		{
			m_control = control;
		}

		/// <summary>
		/// 回転速度（Ｘ軸）を取得、設定します。
		/// </summary>
		public double SpeedX
		{
			get
			{
				return m_speedX;
			}
			set
			{
				m_speedX = value;
			}
		}

		/// <summary>
		/// 回転速度（Ｙ軸）を取得、設定します。
		/// </summary>
		public double SpeedY
		{
			get
			{
				return m_speedY;
			}
			set
			{
				m_speedY = value;
			}
		}

		/// <summary>
		/// 回転速度（Ｚ軸）を取得、設定します。
		/// </summary>
		public double SpeedZ
		{
			get
			{
				return m_speedZ;
			}
			set
			{
				m_speedZ = value;
			}
		}

		#region ID3ViewerControlOperation メンバ

		/// <summary>
		/// 操作の初期化処理を行います。
		/// </summary>
		public virtual void Initialize()
		{
			m_timer = new Timer();
			m_timer.Interval = 50;
			m_timer.Enabled = true;
			m_timer.Tick += new EventHandler(timer_Tick);
		}

		/// <summary>
		/// 操作の終了処理を行います。
		/// </summary>
		public virtual void Uninitialize()
		{
			m_timer.Tick -= new EventHandler(timer_Tick);
			m_timer.Enabled = false;
		}

		/// <summary>
		/// 3Dビュー上でマウスがクリックされたときの処理を行います。
		/// </summary>
		public virtual void MouseDown(object sender, MouseEventArgs e)
		{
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
		}

		/// <summary>
		/// 3Dビュー上でマウスホイールが回転したときの処理を行います。
		/// </summary>
		public virtual void MouseWheel(object sender, MouseEventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// This runs on the UI thread as a Windows Forms timer event. With SpeedX = 10, each tick
		/// passes 0.5 to Rotate, which is 10 per second at 20 ticks per second. Ticks that arrive
		/// while the control is not ready are skipped, not queued.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			if (m_control.Ready)
			{
				m_control.ModelView.Rotate(
					m_speedX * 0.05,
					m_speedY * 0.05,
					m_speedZ * 0.05);
			}
		}
	}
}
