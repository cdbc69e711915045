/*
 * Base class for drawable models. Each subclass supplies Render, every new instance starts
 * enabled, and Enabled is marshalled as a one-byte bool.
 */
using System.Runtime.InteropServices;

namespace MiraTo.D3Viewer.Core.D3Model
{
	public abstract class D3ModelBase : ID3Model
	{
		private bool m_enabled;

		public D3ModelBase()
		{
			m_enabled = true;
		}

		#region ID3Model メンバ

		public abstract void Render();

		public virtual bool Enabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_enabled; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_enabled = value; }
		}

		#endregion
	}
}
