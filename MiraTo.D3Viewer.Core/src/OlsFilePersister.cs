/*
 * Loads OLS files, which are TIFFs, into D3ViewerData; saving is not supported. Load checks the
 * TIFF header, opens the file through libtiff, parses the ImageDescription text, reads the first
 * page as an RGB24 texture and the next page, if any, as heights. ReadPage turns the current TIFF
 * page into a bottom-up Dib, and OptimizeDib stretches the heights to the full 16-bit range while
 * reporting the raw minimum and maximum that Load uses to scale GCalibration.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using MiraTo.D2Model;

namespace MiraTo.D3Viewer.Core
{
	internal class OlsFilePersister : IFilePersister
	{
		public OlsFilePersister()
		{
		}

		/// <summary>
		/// OLS ファイル（TIFF）を読み込みます。1 ページ目がカラー画像、2 ページ目があれば 16 ビットの高さです。
		/// 1 ページ目の ImageDescription の [Data 2 Info] にある XY Convert Value（1 画素の um）と
		/// Z Convert Value（高さ 1 段の um）で実寸にします。高さが無いときは画像の明るさを高さの代わりにします。
		/// </summary>
		public virtual unsafe D3ViewerData Load (string strFileName)
		{
			using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
			{
				// A TIFF starts with II*\0 (little-endian) or MM\0* (big-endian); anything else is
				// rejected with the four bytes as the version, and the stream closes before
				// libtiff reopens the file.
				string id = Encoding.ASCII.GetString(new BinaryReader(fs).ReadBytes(4));
				if (id != "II*\0" && id != "MM\0*")
				{
					throw new UnsupportedFileException(null, strFileName, id);
				}
			}

			tiff* tif;
			// The name is passed as a null-terminated byte string in the system default code page,
			// and the buffers stay pinned only for the TIFFOpen call.
			fixed (byte* pName = Encoding.Default.GetBytes(strFileName + "\0"), pMode = Encoding.ASCII.GetBytes("r\0"))
			{
				tif = Module.TIFFOpen((sbyte*)pName, (sbyte*)pMode);
			}
			if (tif == null)
			{
				throw new IOException(strFileName);
			}
			try
			{
				sbyte* pDescription = null;
				Module.TIFFGetField(tif, 270, &pDescription);	// ImageDescription
				OlsImageDescription description = new OlsImageDescription(Marshal.PtrToStringAnsi((IntPtr)pDescription));
				Dib page = ReadPage(tif);
				// When the page is already RGB24 it becomes the texture itself and must not be
				// disposed; only when a converted copy was made is the original released.
				Dib dibTexture = page.ImageType == ImageTypes.RGB24 ? page : page.ToRGB24();
				if (dibTexture != page)
				{
					page.Dispose();
				}

				OlsFormatDependentData fdd = new OlsFormatDependentData();
				// TIFFReadDirectory moves to the next page and returns nonzero if there is one, so
				// the following ReadPage reads the second page; with no second page the texture's
				// gray version stands in for height.
				fdd.HeightExists = Module.TIFFReadDirectory(tif) != 0;
				Dib dibHeight = fdd.HeightExists ? ReadPage(tif) : dibTexture.ToGRAY16();
				int min, max;
				Dib dibOptimized = OptimizeDib(dibHeight, &min, &max);
				dibHeight.Dispose();

				fdd.Magnification = description.GetInt(OlsImageDescription.Section_AcquisitionParameters, OlsImageDescription.Key_Magnification);
				fdd.ZoomSize = description.GetDouble(OlsImageDescription.Section_AcquisitionParameters, OlsImageDescription.Key_ZoomSize);
				fdd.ScanMode = description.GetString(OlsImageDescription.Section_AcquisitionParameters, OlsImageDescription.Key_ScanMode);
				fdd.Confcal = description.GetString(OlsImageDescription.Section_AcquisitionParameters, OlsImageDescription.Key_Confcal);

				D3ViewerData data = new D3ViewerData(dibTexture.Size, dibTexture, null, new Size(0, 0), true);
				data.FileName = strFileName;
				data.FormatDependentData = fdd;
				data.ModelData.Comment = description.Comment;
				data.ModelData.Calibration = description.GetDouble(OlsImageDescription.Section_Data2Info, OlsImageDescription.Key_XYConvertValue);
				data.ModelData.CalibrationUnit = OlsConstants.CalibrationUnit;
				// After stretching, 65535 steps span max - min raw steps: ZConvertValue 0.01 with
				// min 1000 and max 2000 gives 0.01 × 1000 / 65535 ≈ 0.000153 per stretched step.
				data.ModelData.GCalibration = description.GetDouble(OlsImageDescription.Section_Data2Info, OlsImageDescription.Key_ZConvertValue) * (max - min) / 65535.0;
				data.ModelData.GCalibrationUnit = OlsConstants.CalibrationUnit;
				data.ModelData.HeightData = new HeightData(dibOptimized);
				data.ApplicationData.BackgroundColor = OlsConstants.BackgroundColor;
				data.EndUpdate();
				return data;
			}
			finally
			{
				Module.TIFFClose(tif);
			}
		}

		public virtual void Save (string strFileName, D3ViewerData data)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// 今のページを Dib に読み込みます。TIFF は上の行から並ぶので、最後に上下を反転します。
		/// </summary>
		private unsafe Dib ReadPage (tiff* tif)
		{
			uint width = 0;
			uint height = 0;
			ushort bitsPerSample = 8;
			ushort samplesPerPixel = 1;
			Module.TIFFGetField(tif, 256, &width);	// ImageWidth
			Module.TIFFGetField(tif, 257, &height);	// ImageLength
			Module.TIFFGetField(tif, 258, &bitsPerSample);	// BitsPerSample
			Module.TIFFGetField(tif, 277, &samplesPerPixel);	// SamplesPerPixel
			ImageTypes type;
			// Three samples mean RGB and anything else gray; 16 bits selects the wide type and any
			// other depth the 8-bit one, so four samples read as Gray8 or Gray16.
			if (samplesPerPixel == 3)
			{
				type = bitsPerSample == 16 ? ImageTypes.RGB48 : ImageTypes.RGB24;
			}
			else
			{
				type = bitsPerSample == 16 ? ImageTypes.Gray16 : ImageTypes.Gray8;
			}
			Dib dib = new Dib((int)width, (int)height, type);
			byte* pBits = (byte*)dib.DibBits.ToPointer();
			int offset = 0;
			// Strips are decoded in order, each given only the space left, until the strips run
			// out or the Dib is full; a negative count is a decode error.
			for (uint strip = 0; strip < Module.TIFFNumberOfStrips(tif) && offset < dib.DibSize; strip++)
			{
				int read = Module.TIFFReadEncodedStrip(tif, strip, pBits + offset, dib.DibSize - offset);
				if (read < 0)
				{
					throw new IOException();
				}
				offset += read;
			}
			dib.InvertScanDirection();
			return dib;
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
			int width = srcDib.Size.Width;
			int height = srcDib.Size.Height;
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
			
			// If every pixel holds the same value, max equals min and every pixel becomes 0; an
			// empty image gives a negative scale.
			double scale = (maxValue == minValue) ? 1.0 : 65535.0 / (double)(maxValue - minValue);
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
