/*
 * Carries one D3ViewerApplicationChangedData value to application data change handlers. It is set
 * once in the constructor and exposed read-only through ChangedData.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// D3ViewerApplicationDataChangedEventArgs の概要の説明です。
	/// </summary>
	public class D3ViewerApplicationDataChangedEventArgs : EventArgs
	{
		private D3ViewerApplicationChangedData m_changedData;

		public D3ViewerApplicationDataChangedEventArgs(D3ViewerApplicationChangedData changedData)
		{
			m_changedData = changedData;
		}

		public D3ViewerApplicationChangedData ChangedData
		{
			get{ return m_changedData; }
		}
	}
}
