/*
 * Holds the XVisible and YVisible wireframe flags, which are both true by default. Each setter
 * raises Change at once, and Clone copies both flags into a new object that has no subscribers.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// D3ViewerWireframeData の概要の説明です。
	/// </summary>
	public class D3ViewerWireframeData : ICloneable
	{
		public D3ViewerWireframeData()
		{
		}

		#region フィールド
		private bool	m_xVisible = true;
		private bool	m_yVisible = true;
		#endregion

		public virtual object Clone() {
			D3ViewerWireframeData cloned = new D3ViewerWireframeData();

			cloned.m_xVisible = m_xVisible;
			cloned.m_yVisible = m_yVisible;

			return cloned;
		}

		#region プロパティ
		public bool
		XVisible {
			get { return m_xVisible; }
			set {
				m_xVisible = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public bool
		YVisible {
			get { return m_yVisible; }
			set {
				m_yVisible = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}
		#endregion

		#region protectedメソッド
		protected void OnChange(object o, EventArgs e)
		{
			// Copying Change to a local before the null test stops a handler removed in between
			// from causing a call on null.
			EventHandler handler = Change;
			if (handler != null) handler(o, e);
		}
		#endregion

		#region イベント
		public event EventHandler Change;
		#endregion
	}
}
