/*
 * Holds data specific to one source format alongside the common viewer data: where the 3D data
 * came from, whether noise reduction is allowed, and the source height image with its Z
 * calibration. It also keeps a focus-power byte array. Clone copies the height image and the byte
 * array rather than sharing them, and Dispose releases only the height image.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	public class TdrFormatDependentData : IFormatDependentData
	{
		#region enumD3Status

		/// <summary>
		/// D3ƒf[ƒ^‚Ì“ü—ÍŒ³‚ðŽ¦‚·B
		/// </summary>
		public enum D3DataStatus
		{
			/// <summary>
			/// ƒnƒ“ƒhƒ@ƒCƒ“M’èƒf[ƒ^
			/// </summary>
			HandyMeasureOK = 2,
			/// <summary>
			/// ƒnƒ“ƒhƒ@ƒCƒ“M’èƒf[ƒ^(ƒmƒCƒYœ‹Ž‚Í—LŒøj
			/// </summary>
			HandyMeasureNG = 1,
			/// <summary>
			/// ‘¼‚Æ‚P‡–Ú‚Ìˆ—
			/// </summary>
			Multi = 0
		}

		#endregion

		#region MemberVariable

		/// <summary>
		/// Defaults to Multi (value 0); the other statuses use the explicit values 1 and 2.
		/// </summary>
		private D3DataStatus m_enmD3Status;
		private bool m_bCanReduceNoise;
		/// <summary>
		/// Dispose disposes this image, so whatever is assigned here becomes this object's to
		/// release.
		/// </summary>
		private Dib m_srcHeightData;
		private double m_dSrcZCalib;
		private byte[] m_focusPower;

		#endregion

		#region Constructor

		public TdrFormatDependentData()
		{
			m_enmD3Status = D3DataStatus.Multi;
			m_bCanReduceNoise = false;
			m_srcHeightData = null;
			m_dSrcZCalib = 0.0;
			m_focusPower = null;
		}

		#endregion

		#region ValueProperty

		/// <summary>
		/// ‚S‚c‚P–‡–ÚƒŒƒCƒ„Dibæ“¾E¶¬
		/// </summary>
		public D3DataStatus DataStatus
		{
			get
			{
				return m_enmD3Status;
			}
			set
			{
				m_enmD3Status = value;
			}
		}

		/// <summary>
		/// ƒmƒCƒY—Ž‹Ž‰Â”\‰»‚Ìæ“¾E¶¬
		/// </summary>
		public bool CanReduceNoise
		{
			get
			{
				return m_bCanReduceNoise;
			}
			set
			{
				m_bCanReduceNoise = value;
			}
		}

		/// <summary>
		/// ƒ\[ƒX‚‚‚c‚PDibæ“¾E¶¬
		/// </summary>
		public Dib SourceHeightData
		{
			get
			{
				return m_srcHeightData;
			}
			set
			{
				m_srcHeightData = value;
			}
		}

		/// <summary>
		/// ƒ\[ƒX‚ÌZŽ²ƒLƒƒƒŠƒuƒŒ[ƒVƒƒƒ“’læ“¾E¶¬
		/// </summary>
		public double SourceZCalibration
		{
			get
			{
				return m_dSrcZCalib;
			}
			set
			{
				m_dSrcZCalib = value;
			}
		}

		/// <summary>
		/// “à•”ƒhƒŒŽÀs¶¬‚³‚ê‚éƒmƒCƒYŒ¸”ÀÀƒf[ƒ^iÚW‹­“x‚Å•¡ŽG‚É‚È‚é‚½‚ß•s—v‚ÆŽv‚í‚ê‚‚‚à•K—v‚ÆŽv‚í‚ê‚é j
		/// </summary>
		public byte[] FocusPower
		{
			get
			{
				return m_focusPower;
			}
			set
			{
				m_focusPower = value;
			}
		}

		#endregion

		#region IFormatDependentData ƒƒ“ƒo

		/// <summary>
		/// ‚±‚ÌƒCƒ“ƒXƒ^ƒ“ƒX‚Ì•¡»‚ð“Š‚°•Ô‚·
		/// </summary>
		/// <returns>ƒ‹[‚±</returns>
		public object Clone()
		{
			TdrFormatDependentData data = new TdrFormatDependentData();
			data.m_enmD3Status = m_enmD3Status;
			data.m_bCanReduceNoise = m_bCanReduceNoise;
			if (null != m_srcHeightData)
			{
				// Uses Dib.Clone rather than copying the reference, so the copy's Dispose acts on
				// its own image. A null image stays null.
				data.m_srcHeightData = (Dib)m_srcHeightData.Clone();
			}
			data.m_dSrcZCalib = m_dSrcZCalib;
			if (null != m_focusPower)
			{
				// A fresh array of the same length, so writes to one object's focus bytes do not
				// show in the other.
				byte[] bytes = new byte[m_focusPower.Length];
				data.m_focusPower = bytes;
				System.Array.Copy(m_focusPower, data.m_focusPower, data.m_focusPower.Length);
			}
			return data;
		}

		#endregion

		#region IDisposable ƒƒ“ƒo

		/// <summary>
		/// ‚‚‚c‚PƒŒƒCƒ„‰ð•t‚·‚é
		/// </summary>
		public void Dispose()
		{
			// Nothing else is released; the byte array and scalar fields are left to garbage
			// collection.
			if (null != m_srcHeightData)
			{
				m_srcHeightData.Dispose();
			}
		}

		#endregion
	}
}
