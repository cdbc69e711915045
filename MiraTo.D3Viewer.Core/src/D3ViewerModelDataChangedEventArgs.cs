/*
 * Carries the D3ViewerModelChangedData tag that D3ViewerModelData.FireChange passes to Change
 * handlers. It is set once in the constructor and read through ChangedData.
 */
using System;

using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
	public class D3ViewerModelDataChangedEventArgs : EventArgs
	{
		private D3ViewerModelChangedData m_changedData;

		public D3ViewerModelDataChangedEventArgs(D3ViewerModelChangedData changedData)
		{
			m_changedData = changedData;
		}

		public D3ViewerModelChangedData ChangedData
		{
			get{ return m_changedData; }
		}
	}
}
