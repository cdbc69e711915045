using System.Drawing.Imaging;

namespace MiraTo.D2Model.Drawing
{
	/// <summary>
	/// Utility class for the BitmapData.
	/// </summary>
	public sealed class BitmapDataUtil
	{
		/// <summary>
		/// Returns a typed pointer of byte to a pixel.
		/// </summary>
		unsafe public static byte* GetPixelBytePointer(BitmapData data, int x, int y, int iPlaneCount)
		{
			byte* pPixel = (byte*)data.Scan0;
			// Stride is the row length in bytes, including any padding, so rows are stepped by
			// Stride rather than by width times planes.
			pPixel += data.Stride * y + x * iPlaneCount;

			return pPixel;
		}

		/// <summary>
		/// Returns a typed pointer of ushort to a pixel.
		/// </summary>
		unsafe public static ushort* GetPixelUshortPointer(BitmapData data, int x, int y, int iPlaneCount)
		{
			// Stride counts bytes, so the row is stepped on a byte pointer; x steps ushort planes.
			ushort* pPixel = (ushort*)((byte*)data.Scan0 + data.Stride * y);
			pPixel += x * iPlaneCount;

			return pPixel;
		}

		private BitmapDataUtil()
		{
		}
	}
}
