/*
 * Holds per-axis clipping for X, Y and Z: one flag per axis and two ends per axis, stored in the
 * order given, with MinX through MaxZ returning the ordered bounds. Each setter writes its field
 * and raises Change at once, even when the value is unchanged. SetXYClipping and ResetXYClipping
 * write several fields but raise Change only once, so a caller setting or clearing a whole
 * rectangle sends one notification instead of several. Clone copies all nine fields into a new
 * object with no Change subscribers.
 */
using System;
using System.Drawing;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// D3ViewerClippingData の概要の説明です。
	/// </summary>
	public class D3ViewerClippingData : ICloneable
	{
		public D3ViewerClippingData()
		{
		}

		#region フィールド
		private bool	m_clipX;
		private bool	m_clipY;
		private bool	m_clipZ;
		/// <summary>
		/// All ends start at 0 and all flags at false, so a new instance clips nothing and every
		/// Min and Max is 0.
		/// </summary>
		private int		m_x1;
		private int		m_x2;
		private int		m_y1;
		private int		m_y2;
		private int		m_z1;
		private int		m_z2;
		#endregion

		#region プロパティ
		public bool
		ClipX {
			get {
				return m_clipX;
			}
			set {
				m_clipX = value;
				// Change is raised both when a flag turns on and when it turns off, so listeners
				// should read the flags again rather than assume clipping is now active.
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public bool
		ClipY {
			get {
				return m_clipY;
			}
			set {
				m_clipY = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public bool
		ClipZ {
			get {
				return m_clipZ;
			}
			set {
				m_clipZ = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		X1 {
			get { return m_x1; }
			set {
				m_x1 = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		X2 {
			get { return m_x2; }
			set {
				m_x2 = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		Y1 {
			get { return m_y1; }
			set {
				m_y1 = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		Y2 {
			get { return m_y2; }
			set {
				m_y2 = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		Z1 {
			get { return m_z1; }
			set {
				m_z1 = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		public int
		Z2 {
			get { return m_z2; }
			set {
				m_z2 = value;
				if (Change != null) Change(this, new EventArgs());
			}
		}

		/// <summary>
		/// The ends may be given in either order; Min/Max normalise them, e.g. X1=30 and X2=10 give
		/// 10..30.
		/// </summary>
		public int
		MinX {
			get { return Math.Min(X1, X2); }
		}

		public int
		MaxX {
			get { return Math.Max(X1, X2); }
		}

		public int
		MinY {
			get { return Math.Min(Y1, Y2); }
		}

		public int
		MaxY {
			get { return Math.Max(Y1, Y2); }
		}

		public int
		MinZ {
			get { return Math.Min(Z1, Z2); }
		}

		public int
		MaxZ {
			get { return Math.Max(Z1, Z2); }
		}
		#endregion

		public virtual object Clone() {
			D3ViewerClippingData cloned = new D3ViewerClippingData();

			cloned.m_clipX = m_clipX;
			cloned.m_clipY = m_clipY;
			cloned.m_clipZ = m_clipZ;
			cloned.m_x1 = m_x1;
			cloned.m_x2 = m_x2;
			cloned.m_y1 = m_y1;
			cloned.m_y2 = m_y2;
			cloned.m_z1 = m_z1;
			cloned.m_z2 = m_z2;

			return cloned;
		}

		#region publicメソッド
		/// <summary>
		/// Sets both corners and turns on X and Y clipping, then raises one Change. Z clipping is
		/// left as it was.
		/// </summary>
		public void
		SetXYClipping( Point point1, Point point2 )
		{
			// The two points may be any opposite corners, e.g. point1 (50,10) and point2 (20,40)
			// give MinX 20, MaxX 50, MinY 10 and MaxY 40.
			m_x1 = point1.X;
			m_y1 = point1.Y;
			m_x2 = point2.X;
			m_y2 = point2.Y;
			m_clipX = true;
			m_clipY = true;
			if (Change != null) Change(this, new EventArgs());
		}

		/// <summary>
		/// Only the flags are cleared; the stored corners stay for reuse.
		/// </summary>
		public void
		ResetXYClipping()
		{
			m_clipX = false;
			m_clipY = false;
			if (Change != null) Change(this, new EventArgs());
		}
		#endregion

		#region protectedメソッド
		protected void OnChange(object o, EventArgs e)
		{
			// The delegate is copied to a local before the null test, so a subscriber removed
			// between the test and the call cannot lead to a call on null.
			EventHandler handler = Change;
			if (handler != null) handler(o, e);
		}
		#endregion

		#region イベント
		public event EventHandler Change;
		#endregion
	}
}
