/*
 * Holds a brightness clipping setting: an on/off flag and two range ends, kept in the order they
 * were set, with Min and Max giving the ordered bounds. Each property setter and SetClipping store
 * the value and then raise Change at once, even if the value did not change. Clone copies the
 * three fields into a new object that has no Change subscribers.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// D3ViewerBrightnessClippingData の概要の説明です。
	/// </summary>
	public class D3ViewerBrightnessClippingData : ICloneable
	{
		public D3ViewerBrightnessClippingData()
		{

		}

		#region フィールド
		private bool	m_clip;
		private int		m_value1;
		/// <summary>
		/// A new instance starts with the range 0..65535 and clipping off.
		/// </summary>
		private int		m_value2 = 65535;
		#endregion

		#region プロパティ
		public bool
		Clip {
			get { return m_clip; }
			set {
				m_clip = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		Value1 {
			get { return m_value1; }
			set {
				m_value1 = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		Value2 {
			get { return m_value2; }
			set {
				m_value2 = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		Min {
			// The ends may be given in either order, e.g. Value1=40000 and Value2=100 give Min 100
			// and Max 40000.
			get { return Math.Min(m_value1, m_value2); }
		}

		public int
		Max {
			get { return Math.Max(m_value1, m_value2); }
		}
		#endregion

		public virtual object Clone() {
			D3ViewerBrightnessClippingData cloned = new D3ViewerBrightnessClippingData();

			cloned.m_clip = m_clip;
			cloned.m_value1 = m_value1;
			cloned.m_value2 = m_value2;

			return cloned;
		}

		#region publicメソッド
		/// <summary>
		/// Stores both ends and turns clipping on with a single Change event.
		/// </summary>
		public void
		SetClipping( int value1, int value2 )
		{
			m_value1 = value1;
			m_value2 = value2;
			m_clip = true;
			if (Change != null) Change(this, new EventArgs());
		}
		#endregion

		#region protectedメソッド
		protected void OnChange(object o, EventArgs e)
		{
			EventHandler handler = Change;
			if (handler != null) handler(o, e);
		}
		#endregion

		#region イベント
		public event EventHandler Change;
		#endregion
	}
}
