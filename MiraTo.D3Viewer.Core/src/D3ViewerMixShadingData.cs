/*
 * Holds a mix-shading switch and a ratio that splits lighting between ambient and diffuse parts.
 * DiffusePower returns the ratio and AmbientPower returns one minus the ratio. Both setters report
 * through OnChange.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// MixShadingData の概要の説明です。
	/// </summary>
	public class D3ViewerMixShadingData : ICloneable
	{
		public D3ViewerMixShadingData()
		{
		}

		#region フィールド
		private bool	m_enabled = false;
		private float	m_ratio = 0;
		#endregion

		public virtual object Clone() {
			D3ViewerMixShadingData cloned = new D3ViewerMixShadingData();

			cloned.m_enabled = m_enabled;
			cloned.m_ratio = m_ratio;

			return cloned;
		}

		#region プロパティ
		public bool
		Enabled {
			get { return m_enabled; }
			set {
				m_enabled = value;
				OnChange(this, new EventArgs());
			}
		}

		public float
		Ratio {
			get { return m_ratio; }
			set {
				m_ratio = value;
				OnChange(this, new EventArgs());
			}
		}

		public float
		AmbientPower {
			// Ratio is stored without a range check, e.g. 0.3 gives 0.7 here, while 1.5 would give
			// -0.5.
			get { return 1.0f-m_ratio; }
		}

		public float
		DiffusePower {
			get { return m_ratio; }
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
