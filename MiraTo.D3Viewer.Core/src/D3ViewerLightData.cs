/*
 * Describes one light: an on/off flag, a position and a brightness, starting enabled at (5, -5,
 * -10) with brightness 1. Every setter and SetPosition stores the new value and then raises Change
 * with the light as sender, so listeners hear of each write even when the value is unchanged.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// D3ViewerLightData の概要の説明です。
	/// </summary>
	public class D3ViewerLightData : ICloneable
	{
		public D3ViewerLightData()
		{
		}

		#region フィールド
		private bool	m_enabled = true;
		private double	m_x = 5;
		private double	m_y = -5;
		private double	m_z = -10;
		private double	m_brightness = 1;
		#endregion

		/// <summary>
		/// The clone starts from the empty constructor and receives only the five field values, so
		/// Change subscribers are not carried over.
		/// </summary>
		public virtual object Clone() {
			D3ViewerLightData cloned = new D3ViewerLightData();

			cloned.m_enabled = m_enabled;
			cloned.m_x = m_x;
			cloned.m_y = m_y;
			cloned.m_z = m_z;
			cloned.m_brightness = m_brightness;

			return cloned;
		}

		#region プロパティ
		public bool
		Enabled {
			get { return m_enabled; }
			set {
				m_enabled = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public double
		X {
			get { return m_x; }
			set {
				m_x = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public double
		Y {
			get { return m_y; }
			set {
				m_y = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public double
		Z {
			get { return m_z; }
			set {
				m_z = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public double
		Brightness {
			get { return m_brightness; }
			set {
				// The accepted range is 0 to 1 inclusive. An out-of-range value throws before the
				// field is written, so no Change fires.
				if (value < 0 || value > 1) throw new ArgumentOutOfRangeException();
				m_brightness = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}
		#endregion

		#region publicメソッド
		/// <summary>
		/// Setting all three coordinates here raises Change once, where the X, Y and Z setters
		/// would raise it three times.
		/// </summary>
		public void
		SetPosition( double x, double y, double z )
		{
			m_x = x;
			m_y = y;
			m_z = z;
			if (Change != null) Change(this, new EventArgs());
		}
		#endregion

		#region protectedメソッド
		protected void OnChange(object o, EventArgs e)
		{
			// Copying the delegate to a local before the null check keeps a handler removed in
			// between from leaving a null to invoke.
			EventHandler handler = Change;
			if (handler != null) handler(o, e);
		}
		#endregion

		#region イベント
		public event EventHandler Change;
		#endregion
	}
}
