/*
 * Holds OLS acquisition settings carried with loaded data through IFormatDependentData. Load fills
 * Magnification, ZoomSize, ScanMode, Confcal and HeightExists from the file, and the remaining
 * properties are plain fields. Clone copies every field into a new instance, and GetInfoString
 * joins four of them into one display line.
 */
namespace MiraTo.D3Viewer.Core
{
	public class OlsFormatDependentData : IFormatDependentData
	{
		private int m_lMagnification ;
		private double m_dZoomSize ;
		private bool m_bDigitalZoom ;
		private string m_scanMode ;
		private bool m_bColor ;
		private bool m_bChangedBright ;
		private string m_strConfcal ;
		private bool m_bHeightExists ;
		private string m_strAmp ;

		/// <summary>
		/// These are marker strings compared against file metadata values.
		/// </summary>
		private static string ACQ_COLOR
		{
			get
			{
				return "-C";
			}
		}

		private static string ACQ_MULTI_LEVEL_GAIN
		{
			get
			{
				return "*";
			}
		}

		private static string CONFCAL_IN
		{
			get
			{
				return "IN";
			}
		}

		private static string CONFCAL_OUT
		{
			get
			{
				return "OUT";
			}
		}

		private static string INFO_CONFCAL_IN_H
		{
			get
			{
				return "CF-H";
			}
		}

		private static string INFO_CONFCAL_OUT_H
		{
			get
			{
				return "NCF-H";
			}
		}

		private static string INFO_CONFCAL_IN_I
		{
			get
			{
				return "CF-I";
			}
		}

		private static string INFO_CONFCAL_OUT_I
		{
			get
			{
				return "NCF-I";
			}
		}

		/// <summary>
		/// A missing Magnification key in the file loads as 0.
		/// </summary>
		public int Magnification
		{
			get
			{
				return m_lMagnification;
			}
			set
			{
				m_lMagnification = value;
			}
		}

		public double ZoomSize
		{
			get
			{
				return m_dZoomSize;
			}
			set
			{
				m_dZoomSize = value;
			}
		}

		public bool DigitalZoom
		{
			get
			{
				return m_bDigitalZoom;
			}
			set
			{
				m_bDigitalZoom = value;
			}
		}

		public string ScanMode
		{
			get
			{
				return m_scanMode;
			}
			set
			{
				m_scanMode = value;
			}
		}

		public bool Color
		{
			get
			{
				return m_bColor;
			}
			set
			{
				m_bColor = value;
			}
		}

		public bool ChangedBright
		{
			get
			{
				return m_bChangedBright;
			}
			set
			{
				m_bChangedBright = value;
			}
		}

		public string Confcal
		{
			get
			{
				return m_strConfcal;
			}
			set
			{
				m_strConfcal = value;
			}
		}

		/// <summary>
		/// False when the file has no second page, in which case heights come from the image
		/// brightness.
		/// </summary>
		public bool HeightExists
		{
			get
			{
				return m_bHeightExists;
			}
			set
			{
				m_bHeightExists = value;
			}
		}

		public string Amp
		{
			get
			{
				return m_strAmp;
			}
			set
			{
				m_strAmp = value;
			}
		}

		/// <summary>
		/// Every setting, Amp included, is copied.
		/// </summary>
		public virtual object Clone()
		{
			OlsFormatDependentData dependentData = new OlsFormatDependentData();
			dependentData.m_lMagnification = m_lMagnification;
			dependentData.m_dZoomSize = m_dZoomSize;
			dependentData.m_bDigitalZoom = m_bDigitalZoom;
			// A null ScanMode or Confcal stays null in the copy.
			if (m_scanMode != null)
			{
				// String.Clone returns the same instance, so the copy shares these immutable
				// strings rather than duplicating them.
				dependentData.m_scanMode = (string)m_scanMode.Clone();
			}
			dependentData.m_bColor = m_bColor;
			dependentData.m_bChangedBright = m_bChangedBright;
			if (m_strConfcal != null)
			{
				dependentData.m_strConfcal = (string)m_strConfcal.Clone();
			}
			dependentData.m_bHeightExists = m_bHeightExists;
			dependentData.m_strAmp = m_strAmp;
			return dependentData;
		}

		/// <summary>
		/// Only primitive and string fields are held, so there is nothing to release.
		/// </summary>
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// 表示用の文字列: 対物倍率、ズーム、スキャンモード、コンフォーカル。
		/// </summary>
		internal string GetInfoString()
		{
			// Null strings append as empty text, and ZoomSize uses the current culture's number
			// format; Magnification 20, ZoomSize 1.5, ScanMode A and Confcal B give x20 Zoom x1.5
			// A B.
			return "x" + m_lMagnification + " Zoom x" + m_dZoomSize + " " + m_scanMode + " " + m_strConfcal;
		}
	}
}
