/*
 * Holds seven analysis results, a short contour line value and six doubles, as a plain container
 * marked obsolete. The properties read and write the backing fields directly, with no validation
 * and no change notification, and Clone gives an independent copy.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// D3ViewerAnalyzedData の概要の説明です。
	/// </summary>
	[Obsolete()]
	public class D3ViewerAnalyzedData : ICloneable
	{
		private short m_sContourLine = 0;
		private double m_dAreaSize = 0.0;
		private double m_dCircumferenceSize = 0.0;
		private double m_dAnalyzedHeight = 0.0;
		private double m_dAnalyzedWidth = 0.0;
		private double m_dAnalyzedArea = 0.0;
		private double m_dAnalyzedAngle = 0.0;

		public D3ViewerAnalyzedData()
		{
		}

		/// <summary>
		/// Builds a new instance and copies every field one by one. All of them are value types, so
		/// later changes to either object never affect the other.
		/// </summary>
		public virtual object Clone() {
			D3ViewerAnalyzedData cloned = new D3ViewerAnalyzedData();

			cloned.m_sContourLine = m_sContourLine;
			cloned.m_dAreaSize = m_dAreaSize;
			cloned.m_dCircumferenceSize = m_dCircumferenceSize;
			cloned.m_dAnalyzedHeight = m_dAnalyzedHeight;
			cloned.m_dAnalyzedWidth = m_dAnalyzedWidth;
			cloned.m_dAnalyzedArea = m_dAnalyzedArea;
			cloned.m_dAnalyzedAngle = m_dAnalyzedAngle;

			return cloned;
		}

		#region プロパティ

		/// <summary>
		/// This setter and the ones below store the value as given, so zero, negative or NaN values
		/// are kept unchanged.
		/// </summary>
		public short ContourLine
		{
			get{ return m_sContourLine; }
			set {
				m_sContourLine = value;
			}
		}

		public double AreaSize
		{
			get{ return m_dAreaSize; }
			set {
				m_dAreaSize = value;
			}
		}

		public double CircumferenceSize
		{
			get{ return m_dCircumferenceSize; }
			set {
				m_dCircumferenceSize = value;
			}
		}

		public double AnalyzedHeight
		{
			get{ return m_dAnalyzedHeight; }
			set {
				m_dAnalyzedHeight = value;
			}
		}

		public double AnalyzedWidth
		{
			get{ return m_dAnalyzedWidth; }
			set {
				m_dAnalyzedWidth = value;
			}
		}

		public double AnalyzedArea
		{
			get{ return m_dAnalyzedArea; }
			set {
				m_dAnalyzedArea = value;
			}
		}

		public double AnalyzedAngle
		{
			get{ return m_dAnalyzedAngle; }
			set {
				m_dAnalyzedAngle = value;
			}
		}
		#endregion
	}
}
