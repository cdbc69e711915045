using System;
using System.Linq;
using MiraTo.D2Model;
using MiraTo.D2Model.RawFile;
using MiraTo.Foundation;
using MiraTo.Garvevo.Utility;

namespace MiraTo.D3Viewer.Core
{
	internal class OlsFilePersister : IFilePersister
	{
		public OlsFilePersister()
		{
		}

		public virtual void Save (string strFileName, D3ViewerData data)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// 16 ビット Dib の最小値と最大値を 0 ～ 65535 に線形に伸長した新しい Dib を返します。
		/// </summary>
		/// <param name="srcDib">元の Dib。</param>
		/// <param name="pMin">最小値の格納先。null の場合は格納しません。</param>
		/// <param name="pMax">最大値の格納先。null の場合は格納しません。</param>
		/// <returns>伸長後の Dib。</returns>
		private unsafe Dib OptimizeDib (Dib srcDib, int* pMin, int* pMax)
		{
			int index = 0;
			// These start at the opposite extremes, so the first pixel sets both.
			int minValue = 65535;
			int maxValue = 0;
			int width = (int)srcDib.Size.Width;
			int height = (int)srcDib.Size.Height;
			ushort* srcBits = (ushort*)srcDib.DibBits.ToPointer();
			int pixelCount = height * width;
			if (0 < pixelCount)
			{
				do
				{
					minValue = Math.Min(minValue, (int)srcBits[index]);
					maxValue = Math.Max(maxValue, (int)srcBits[index]);
					++index;
				}
				while (index < pixelCount);
			}
			
			// If every pixel holds the same value, max equals min and the scale becomes infinity;
			// an empty image gives a negative scale.
			double scale = 65535.0 / (double)(maxValue - minValue);
			Dib dib = new Dib(width, height, ImageTypes.Gray16);
			ushort* dstBits = (ushort*)dib.DibBits.ToPointer();
			if (0 < pixelCount)
			{
				ushort* dst = dstBits;
				// The source is read as dst[offset], so both buffers advance in step through one
				// pointer.
				long offset = srcBits - dstBits; //ポインタの引き算は要素数（バイト数ではない）。
				uint remaining = (uint)pixelCount;
				do
				{
					*(short*)dst = (short)((int)(uint) (((double) ((int) dst[offset] - minValue)) * scale) & 65535);
					dst++;
					remaining--;
				}
				while (remaining > 0U);
			}

			// Null pointers let callers skip receiving the range.
			if (pMin != null)
			{
				*pMin = minValue;
			}
			if (pMax != null)
			{
				*pMax = maxValue;
			}
			return dib;
		}
	}
}
