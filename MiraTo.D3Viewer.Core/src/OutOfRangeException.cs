/*
 * Exception that records an integer value together with the minimum and maximum of the range it
 * fell outside, readable through Value, Min and Max.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	public class OutOfRangeException : Exception
	{
		private int m_iVal;
		private int m_iMin;
		private int m_iMax;

		#region public field
		/// <summary>
		/// 範囲の最大値を返す
		/// </summary>
		public int Max
		{
			get{return m_iMax;}
		}

		/// <summary>
		/// 範囲の最小値を返す  
		/// </summary>
		public int Min
		{
			get{return m_iMin;}
		}

		/// <summary>
		/// 指定した値を返す
		/// </summary>
		public int Value
		{
			get{return m_iVal;}
		}
		#endregion

		#region noname initialize
		public OutOfRangeException(int iVal, int iMin, int iMax)
		{
			m_iVal = iVal;
			m_iMin = iMin;
			m_iMax = iMax;
		}

		/// <summary>
		/// Leaves Value, Min and Max at 0.
		/// </summary>
		public OutOfRangeException()
		{
		}
		#endregion
	}
}
