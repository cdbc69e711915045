/*
 * Wraps a native device-independent bitmap handle created by Module.NewDIB and exposes its pixel
 * memory for reading, writing and conversion. Alloc fixes the layout once per instance: plane
 * count, bit count and bytes per sample come from GetImageBitInfo, and the pixel accessors treat
 * rows as packed Width × planes samples stored last row first, so a y counted from the top maps to
 * row Height−1−y. Most access locks the handle with Module.GlobalLock, finds the pixel start with
 * FindDIBBits, works on it, then unlocks. The conversions return a new Dib that the caller owns
 * and must Dispose. Edits made through SetPixel raise Change only once EndUpdate is called.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace MiraTo.D3Viewer.Core
{
	public partial class Dib : ICloneable, IDisposable
	{
		/// <summary>
		/// Sample offset inside one pixel that GetPixel and SetPixel add to the pixel index; R and
		/// Glay both pick the first sample, and single-plane images ignore it.
		/// </summary>
		public enum Plane
		{
			B = 2,
			G = 1,
			Glay = 0,
			R = 0,
		}

		/// <summary>
		/// Raised only through OnChange, which EndUpdate calls.
		/// </summary>
		public event EventHandler Change;
		private ImageTypes m_enmImageType;
		private Size m_size;
		/// <summary>
		/// Samples per pixel: 1 for gray and index types, 3 for RGB types.
		/// </summary>
		private int m_iRGBPlane;
		/// <summary>
		/// Bits per pixel (8, 16, 24 or 48); ToRGB24 and ToGRAY16 switch on it.
		/// </summary>
		private int m_iBitCount;
		/// <summary>
		/// Bytes per sample, 1 or 2; SetPixel and DibSize scale by it.
		/// </summary>
		private int m_iBytes;

		/// <summary>
		/// Native handle owned by this instance; null after Dispose.
		/// </summary>
		private unsafe HDIB__* m_hDib;

		private unsafe Dib()
		{
			this.m_hDib = null;
			this.Change = null;
		}

		/// <summary>
		/// Alloc throws NotSupportedException for any type other than Gray8, Index8, RGB24, Gray16,
		/// Index16 and RGB48.
		/// </summary>
		public Dib(Size szImage, ImageTypes enmType) : this()
		{
			this.Alloc(szImage, enmType);
		}

		public Dib(int iWidth, int iHeight, ImageTypes enmType) : this()
		{
			Size szImage = new Size(iWidth, iHeight);
			this.Alloc(szImage, enmType);
		}

		/// <summary>
		/// Nulls the handle after freeing it, so a second call does nothing.
		/// </summary>
		public unsafe virtual void Dispose()
		{
			if (this.m_hDib != null)
			{
				Module.GlobalFree(this.m_hDib);
				this.m_hDib = null;
			}
		}

		/// <summary>
		/// Copies DibSize bytes of pixels into a freshly allocated Dib of the same size and type;
		/// Change subscribers are not carried over.
		/// </summary>
		public unsafe virtual object Clone()
		{
			Dib dib = new Dib(this.m_size, this.m_enmImageType);
			Buffer.MemoryCopy(this.DibBits.ToPointer(), dib.DibBits.ToPointer(), this.DibSize, this.DibSize);
			return dib;
		}

		public ImageTypes ImageType
		{
			get { return this.m_enmImageType; }
		}

		public Size Size
		{
			get { return this.m_size; }
		}

		public int Width
		{
			get { return this.m_size.Width; }
		}

		public int Height
		{
			get { return this.m_size.Height; }
		}

		public int RBGPlane
		{
			get { return this.m_iRGBPlane; }
		}

		public int BitCount
		{
			get { return this.m_iBitCount; }
		}

		public unsafe IntPtr DibHandle
		{
			get
			{
				return (IntPtr)(this.m_hDib);
			}
		}

		/// <summary>
		/// Locks the handle only long enough for FindDIBBits to find the pixel start, and returns
		/// that address after unlocking; returns IntPtr.Zero once disposed.
		/// </summary>
		public unsafe IntPtr DibBits
		{
			get
			{
				sbyte* lpDIB;
				IntPtr hBits = IntPtr.Zero;
				if (this.m_hDib != null)
				{
					lpDIB = (sbyte*)(Module.GlobalLock(this.m_hDib));
					hBits = (IntPtr)Module.FindDIBBits(lpDIB);
					Module.GlobalUnlock(lpDIB);
				}
				return hBits;
			}
		}

		/// <summary>
		/// Bytes of packed pixel data, e.g. a 100 × 50 RGB48 image gives 50 × 100 × 2 × 3 = 30000.
		/// </summary>
		public int DibSize
		{
			get
			{
				return (this.m_size.Height * this.m_size.Width * this.m_iBytes) * this.m_iRGBPlane;
			}
		}

		/// <summary>
		/// Works on a temporary RGB24 copy and fills a new 24bpp Bitmap from its top row while
		/// reading the Dib from its last row upward, so the image comes out upright.
		/// </summary>
		public unsafe Bitmap CreateBitmap()
		{
			Bitmap bitmap = new Bitmap(this.Width, this.Height);
			int i;
			byte* pDib;
			byte* pBits;
			int offset;
			byte* pDibScan;
			byte* pBitsScan;
			int y;
			BitmapData bmpdata;
			Dib dib = this.ToRGB24();
			int iScanSize;
			IntPtr hScan;
			IntPtr hBits;
			Rectangle rcLock;
			rcLock = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			bmpdata = bitmap.LockBits(rcLock, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			try
			{
				hBits = dib.DibBits;
				// Starts at the last packed row: (Height−1) × Width × 3 bytes in, e.g. 2 × 4 × 3 =
				// 24 for a 4 × 3 image.
				pBits = (byte*)((bitmap.Height - 1) * bitmap.Width * 3 + (long)hBits.ToPointer());
				hScan = bmpdata.Scan0;
				pDib = (byte*)(hScan.ToPointer());
				iScanSize = GetScanSize(bitmap.Width);
				y = 0;
				while(y < bitmap.Height)
				{
					i = 0;
					while (i < bitmap.Width)
					{
						// The three bytes of each pixel are written in reverse order.
						offset = i * 3;
						pBitsScan = ((byte*)((long)pBits + offset));
						pDibScan = ((byte*)((long)pDib + offset));
						*pDibScan = *(byte*)((long)pBitsScan + 2);
						*(sbyte*)((long)pDibScan + 1) = *(sbyte*)((long)pBitsScan + 1);
						*(sbyte*)((long)pDibScan + 2) = *(sbyte*)pBitsScan;
						i += 1;
					}
					// The source steps back one packed row of Width × 3 bytes while the
					// destination steps forward one padded row of GetScanSize bytes.
					pBits = ((byte*)(bitmap.Width * (-3) + (long)pBits));
					pDib = ((byte*)(iScanSize + (long)pDib));
					y += 1;
				}
			}
			finally
			{
				bitmap.UnlockBits(bmpdata);
				// The temporary RGB24 copy is freed even when copying throws.
				dib.Dispose();
			}

			return bitmap;
		}

		/// <summary>
		/// Inverse of CreateBitmap: GDI+ LockBits presents the image as 24bpp, whose top row is
		/// written into the Dib's last row with each pixel's byte order reversed.
		/// </summary>
		public unsafe static Dib FromImage(Bitmap image)
		{
			int i;
			byte* pDib;
			byte* pBitmap;
			int offset;
			byte* pDibScan;
			byte* pBitmapScan;
			int y;
			BitmapData bmpdata;
			Dib dib = new Dib(image.Width, image.Height, ImageTypes.RGB24);
			int iScanSize;
			IntPtr hBits;
			IntPtr hScan;
			Rectangle rcLock;
			rcLock = new Rectangle(0, 0, image.Width, image.Height);
			bmpdata = image.LockBits(rcLock, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			try
			{
				hScan = bmpdata.Scan0;
				pDib = (byte*)(hScan.ToPointer());
				hBits = dib.DibBits;
				pBitmap = (byte*)((image.Height - 1) * image.Width * 3 + (long)hBits.ToPointer());
				iScanSize = GetScanSize(image.Width);
				y = 0;
				while(y < image.Height)
				{
					i = 0;
					while (i < image.Width)
					{
						offset = i * 3;
						pDibScan = ((byte*)((long)pDib + offset));
						pBitmapScan = ((byte*)((long)pBitmap + offset));
						*pBitmapScan = *(byte*)((long)pDibScan + 2);
						*(sbyte*)((long)pBitmapScan + 1) = *(sbyte*)((long)pDibScan + 1);
						*(sbyte*)((long)pBitmapScan + 2) = *(sbyte*)pDibScan;
						i += 1;
					}
					// The bitmap side advances by the padded row size and the Dib side steps back
					// one packed row.
					pDib = ((byte*)(iScanSize + (long)pDib));
					pBitmap = ((byte*)(image.Width * (-3) + (long)pBitmap));
					y += 1;
				}
			}
			finally
			{
				image.UnlockBits(bmpdata);
			}
			return dib;
		}

		/// <summary>
		/// ストリームから行の詰め物のない画像を 1 枚分読み込む。
		/// 10, 12 ビットは 16 ビット、30, 36 ビットは 48 ビットの Dib に入れ、各値を 0 ～ existMax に収める。
		/// </summary>
		public unsafe static Dib GetDIBFromStream(BinaryReader br, ImageTypes enmType, Size size, int existMax)
		{
			// Alloc accepts only 8-, 16-, 24- and 48-bit types, so 10-, 12-, 30- and 36-bit data
			// is held in the matching 16-bit-per-sample type; GetImageBitInfo gives the original
			// type the same bytes per sample.
			ImageTypes enmAllocType = enmType;
			switch (enmType)
			{
				case ImageTypes.Gray10:
				case ImageTypes.Gray12:
					enmAllocType = ImageTypes.Gray16;
					break;
				case ImageTypes.Index10:
				case ImageTypes.Index12:
					enmAllocType = ImageTypes.Index16;
					break;
				case ImageTypes.RGB30:
				case ImageTypes.RGB36:
					enmAllocType = ImageTypes.RGB48;
					break;
			}
			Dib dib = new Dib(size, enmAllocType);
			ImageBitInfo iib = GetImageBitInfo(enmType);
			// Dividing by bytes per sample makes the loop run once per sample.
			int count = iib.GetImageSize(size) / iib.iBytes;
			byte* pBits = (byte*)dib.DibBits.ToPointer();
			for (int i = 0; i < count; i++)
			{
				// BinaryReader reads each 16-bit sample little-endian; e.g. 5000 read with
				// existMax 4095 is stored as 4095.
				if (iib.iBytes == 2)
				{
					((ushort*)pBits)[i] = (ushort)GetValidExist(br.ReadUInt16(), existMax);
				}
				else
				{
					pBits[i] = (byte)GetValidExist(br.ReadByte(), existMax);
				}
			}
			return dib;
		}

		/// <summary>
		/// Produces a new RGB24 Dib: each 8-bit sample is copied to all three planes, 16- and
		/// 48-bit samples are scaled to 8 bits by a lookup table, and 24-bit data is copied
		/// unchanged; other bit counts throw NotSupportedException.
		/// </summary>
		public unsafe Dib ToRGB24()
		{
			Dib r = new Dib(this.m_size, ImageTypes.RGB24);
			sbyte* lpUnlock = null;
			try
			{
				// The destination stays locked through the whole switch and the finally unlocks it
				// even when a case throws.
				lpUnlock = (sbyte*)Module.GlobalLock(r.m_hDib);
				sbyte* pDst = Module.FindDIBBits(lpUnlock);
				switch (this.m_iBitCount)
				{
					case 8:
					{
						sbyte* lpSrc = (sbyte*)Module.GlobalLock(this.m_hDib);
						sbyte* pSrc = Module.FindDIBBits(lpSrc);
						for (int y = 0; y < this.m_size.Height; y++)
						{
							int iLine = this.m_size.Width * this.m_iRGBPlane * y;
							for (int x = 0; x < this.m_size.Width; x++)
							{
								int iSrc = this.m_iRGBPlane * x + iLine;
								// The source has one sample per pixel, so the destination index is
								// three times it, e.g. pixel (2, 1) at width 4 gives iSrc 6 and
								// iDst 18.
								int iDst = r.m_iRGBPlane * iSrc;
								sbyte value = pSrc[iSrc];
								for (int plane = 0; plane < r.m_iRGBPlane; plane++)
								{
									pDst[iDst + plane] = value;
								}
							}
						}
						Module.GlobalUnlock(lpSrc);
						break;
					}
					case 16:
					{
						int iMin = 0;
						int iMax = 65535;
						// The step is 65536 / 256 = 256, so table[level] = level / 256, e.g. 1000
						// maps to 3 and 65280 to 255.
						double dStep = Math.Abs((double)(iMax - iMin + 1)) / 256.0;
						if (dStep <= 0.0)
						{
							dStep = 1.0;
						}
						byte[] table = new byte[65536];
						for (int level = iMin; level < iMax; level++)
						{
							table[level] = (byte)((uint)((level - iMin) / dStep) & 255u);
						}
						// Only level 65535 is left for this loop, and it is set to 255.
						for (int level = iMax; level < 65536; level++)
						{
							table[level] = 255;
						}
						sbyte* lpSrc = (sbyte*)Module.GlobalLock(this.m_hDib);
						ushort* pSrc = (ushort*)Module.FindDIBBits(lpSrc);
						for (int y = 0; y < this.m_size.Height; y++)
						{
							int iLine = this.m_size.Width * this.m_iRGBPlane * y;
							for (int x = 0; x < this.m_size.Width; x++)
							{
								int iSrc = this.m_iRGBPlane * x + iLine;
								int iDst = r.m_iRGBPlane * iSrc;
								byte value = table[pSrc[iSrc]];
								for (int plane = 0; plane < r.m_iRGBPlane; plane++)
								{
									pDst[iDst + plane] = (sbyte)value;
								}
							}
						}
						Module.GlobalUnlock(lpSrc);
						break;
					}
					case 24:
					{
						sbyte* lpSrc = (sbyte*)Module.GlobalLock(this.m_hDib);
						sbyte* pSrc = Module.FindDIBBits(lpSrc);
						for (int y = 0; y < this.m_size.Height; y++)
						{
							int iLine = this.m_size.Width * this.m_iRGBPlane * y;
							for (int x = 0; x < this.m_size.Width; x++)
							{
								// Source and destination both hold three 8-bit samples per pixel,
								// so one index serves both.
								int iPixel = this.m_iRGBPlane * x + iLine;
								for (int plane = 0; plane < this.m_iRGBPlane; plane++)
								{
									pDst[iPixel + plane] = pSrc[iPixel + plane];
								}
							}
						}
						Module.GlobalUnlock(lpSrc);
						break;
					}
					case 48:
					{
						int iMin = 0;
						int iMax = 65535;
						double dStep = Math.Abs((double)(iMax - iMin + 1)) / 256.0;
						if (dStep <= 0.0)
						{
							dStep = 1.0;
						}
						byte[] table = new byte[65536];
						for (int level = iMin; level < iMax; level++)
						{
							table[level] = (byte)((uint)((level - iMin) / dStep) & 255u);
						}
						for (int level = iMax; level < 65536; level++)
						{
							table[level] = 255;
						}
						sbyte* lpSrc = (sbyte*)Module.GlobalLock(this.m_hDib);
						ushort* pSrc = (ushort*)Module.FindDIBBits(lpSrc);
						for (int y = 0; y < this.m_size.Height; y++)
						{
							int iLine = this.m_size.Width * this.m_iRGBPlane * y;
							for (int x = 0; x < this.m_size.Width; x++)
							{
								int iPixel = this.m_iRGBPlane * x + iLine;
								for (int plane = 0; plane < this.m_iRGBPlane; plane++)
								{
									// Each plane is scaled on its own through the same table.
									pDst[iPixel + plane] = (sbyte)table[pSrc[iPixel + plane]];
								}
							}
						}
						Module.GlobalUnlock(lpSrc);
						break;
					}
					default:
						throw new System.NotSupportedException();
				}
			}
			finally
			{
				Module.GlobalUnlock(lpUnlock);
			}
			return r;
		}

		/// <summary>
		/// Produces a new Gray16 Dib from 8- or 24-bit data, with the 8-bit result in the high byte
		/// and zero in the low byte; other bit counts throw NotSupportedException.
		/// </summary>
		public unsafe Dib ToGRAY16()
		{
			Dib r = new Dib(m_size, ImageTypes.Gray16);
			sbyte* lpUnlock = null;
			try
			{
				lpUnlock = (sbyte*)Module.GlobalLock(r.m_hDib);
				sbyte* pDst = Module.FindDIBBits(lpUnlock);
				switch (this.m_iBitCount)
				{
					case 8:
					{
						sbyte* lpSrc = (sbyte*)Module.GlobalLock(this.m_hDib);
						sbyte* pSrc = Module.FindDIBBits(lpSrc);
						for (int y = 0; y < this.m_size.Height; y++)
						{
							int iLine = this.m_size.Width * this.m_iRGBPlane * y;
							for (int x = 0; x < this.m_size.Width; x++)
							{
								int iSrc = this.m_iRGBPlane * x + iLine;
								// Two destination bytes per sample; in little-endian memory the
								// stored value is the sample × 256, e.g. 200 becomes 51200.
								int iDst = iSrc << 1;
								pDst[iDst] = 0;
								pDst[iDst + 1] = pSrc[iSrc];
							}
						}
						Module.GlobalUnlock(lpSrc);
						break;
					}
					case 24:
					{
						sbyte* lpSrc = (sbyte*)Module.GlobalLock(this.m_hDib);
						sbyte* pSrc = Module.FindDIBBits(lpSrc);
						for (int y = 0; y < this.m_size.Height; y++)
						{
							int iLine = this.m_size.Width * this.m_iRGBPlane * y;
							int iDstLine = (this.m_size.Width * y) << 1;
							for (int x = 0; x < this.m_size.Width; x++)
							{
								int iSrc = this.m_iRGBPlane * x + iLine;
								int iDst = x * 2 + iDstLine;
								byte blue = (byte)pSrc[iSrc];
								byte green = (byte)pSrc[iSrc + 1];
								byte red = (byte)pSrc[iSrc + 2];
								pDst[iDst] = 0;
								// Plain average of the three bytes, e.g. (30 + 60 + 90) / 3 = 60,
								// stored as 15360.
								pDst[iDst + 1] = (sbyte)((red + green + blue) / 3);
							}
						}
						Module.GlobalUnlock(lpSrc);
						break;
					}
					default:
						throw new NotSupportedException();
				}
			}
			finally
			{
				Module.GlobalUnlock(lpUnlock);
			}
			return r;
		}

		/// <summary>
		/// Row size of a 24bpp bitmap rounded up to a multiple of 4 bytes, e.g. width 5 gives (6 ×
		/// 3) / 4 = 4, then 16 bytes for 15 bytes of pixels, and width 4 gives exactly 12.
		/// </summary>
		public static int GetScanSize(int width)
		{
			return (((width + 1) * 3) / 4) << 2;
		}

		/// <summary>
		/// Swaps the first and third byte of every 24-bit pixel in place, over packed rows, so
		/// calling it twice restores the data; other bit counts throw NotSupportedException.
		/// </summary>
		public unsafe void SwapEndian()
		{
			if (this.m_iBitCount != 24)
			{
				throw new System.NotSupportedException();
			}
			else
			{
				int i;
				byte* pBits;
				sbyte* lpDIB;

				lpDIB = (sbyte*)(Module.GlobalLock(this.m_hDib));
				pBits = (byte*)Module.FindDIBBits(lpDIB);
				for (int y = 0; y < this.Height; ++y)
				{
					for (int x = 0; x < this.Width; ++x)
					{
						i = (this.Width * y + x) * 3;
						byte tmp = *(pBits + i);
						*(pBits + i) = *(pBits + i + 2);
						*(pBits + i + 2) = tmp;
					}
				}
				Module.GlobalUnlock(lpDIB);
			}
		}

		/// <summary>
		/// 行の並びを上下反転する。
		/// </summary>
		public unsafe void InvertScanDirection()
		{
			// Row length in bytes.
			int lineSize = this.m_size.Width * this.m_iBytes * this.m_iRGBPlane;
			byte* pBits = (byte*)this.DibBits.ToPointer();
			// Only half the rows are visited, and an odd middle row stays put, e.g. Height 5 swaps
			// rows 0↔4 and 1↔3.
			for (int y = 0; y < this.m_size.Height / 2; y++)
			{
				byte* pTop = pBits + (long)y * lineSize;
				byte* pBottom = pBits + (long)(this.m_size.Height - 1 - y) * lineSize;
				for (int i = 0; i < lineSize; i++)
				{
					byte tmp = pTop[i];
					pTop[i] = pBottom[i];
					pBottom[i] = tmp;
				}
			}
		}

		/// <summary>
		/// y counts from the top; the raw sample comes back, 0–255 for 8-bit and 0–65535 for 16-bit
		/// samples.
		/// </summary>
		public unsafe int GetPixel(int x, int y, Plane p)
		{
			sbyte* lpDIB = (sbyte*)Module.GlobalLock(this.m_hDib);
			int value = PeepPixel(Module.FindDIBBits(lpDIB), x, y, (int)p);
			Module.GlobalUnlock(lpDIB);
			return value;
		}

		/// <summary>
		/// PeepPixel と同じく y を上から数え（行は下から並ぶ）、1 プレーンの画像では p を無視する。
		/// </summary>
		public unsafe void SetPixel(int x, int y, Plane p, int value)
		{
			sbyte* lpDIB = (sbyte*)Module.GlobalLock(this.m_hDib);
			sbyte* lpDIBBits = Module.FindDIBBits(lpDIB);
			// The index is in samples; for 2-byte samples the ushort pointer arithmetic doubles it
			// into bytes.
			int index = (this.m_size.Height - y - 1) * this.m_size.Width * this.m_iRGBPlane + this.m_iRGBPlane * x;
			if (this.m_iRGBPlane != 1)
			{
				index += (int)p;
			}
			// The cast truncates, e.g. 70000 is stored as 4464 in a 16-bit sample and 300 as 44 in
			// an 8-bit one.
			if (this.m_iBytes == 2)
			{
				*((ushort*)lpDIBBits + index) = (ushort)value;
			}
			else
			{
				*((byte*)lpDIBBits + index) = (byte)value;
			}
			Module.GlobalUnlock(lpDIB);
		}

		/// <summary>
		/// Call after a batch of SetPixel edits, which raise nothing themselves.
		/// </summary>
		public void EndUpdate()
		{
			OnChange(this, System.EventArgs.Empty);
		}

		internal SectionData GetSectionData(Point ptStart, System.Drawing.Point ptEnd)
		{
			return this.GetSectionData(ptStart.X, ptStart.Y, ptEnd.X, ptEnd.Y);
		}

		/// <summary>
		/// 2 点を結ぶ線上の値を Bresenham 法で拾う。長い方の軸で 1 画素ずつ進み、その軸の昇順に並べる。
		/// </summary>
		internal SectionData GetSectionData(int x1, int y1, int x2, int y2)
		{
			// Math.Max(dx, dy) + 1 samples include both endpoints; when dx equals dy the x axis
			// leads.
			int dx = Math.Abs(x2 - x1);
			int dy = Math.Abs(y2 - y1);
			int sx = Sign(x2 - x1);
			int sy = Sign(y2 - y1);
			bool bXTarget = dx >= dy;
			SectionData data = new SectionData(Math.Max(dx, dy) + 1, bXTarget);
			int x = x1;
			int y = y1;
			int err = 0;
			for (int i = 0; i < data.Count; i++)
			{
				data.SetData(i, this.GetPixel(x, y, Plane.R), x, y);
				// err gathers the short-axis distance and the short axis steps once twice err
				// reaches the long one, e.g. (0,0)→(4,2) visits (0,0), (1,1), (2,1), (3,2), (4,2).
				if (bXTarget)
				{
					x += sx;
					err += dy;
					if (2 * err >= dx)
					{
						y += sy;
						err -= dx;
					}
				}
				else
				{
					y += sy;
					err += dx;
					if (2 * err >= dy)
					{
						x += sx;
						err -= dy;
					}
				}
			}
			// A line drawn toward decreasing coordinates is reversed so the samples run in
			// ascending order.
			if ((bXTarget ? sx : sy) < 0)
			{
				data.Reverse();
			}
			return data;
		}

		/// <summary>
		/// Layout of each type: samples per pixel, bits per pixel, bytes per sample and the DIB
		/// type code, which matches the codes Alloc passes to NewDIB; unlisted types throw
		/// System.Exception.
		/// </summary>
		private static ImageBitInfo GetImageBitInfo(ImageTypes enmImageType)
		{
			ImageBitInfo info = default(ImageBitInfo);
			switch (enmImageType)
			{
				case ImageTypes.Gray8:
					info.iRGBPlane = 1;
					info.iBitCount = 0x08;
					info.iBytes = 0x01;
					info.iDIBType = 0;
					break;
				case ImageTypes.Index8:
					info.iRGBPlane = 1;
					info.iBitCount = 0x08;
					info.iBytes = 0x01;
					info.iDIBType = 0;
					break;
				case ImageTypes.RGB24:
					info.iRGBPlane = 3;
					info.iBitCount = 0x18;
					info.iBytes = 0x01;
					info.iDIBType = 1;
					break;
				case ImageTypes.Gray10:
				case ImageTypes.Gray12:
				case ImageTypes.Gray16:
					info.iRGBPlane = 1;
					info.iBitCount = 0x10;
					info.iBytes = 0x02;
					info.iDIBType = 3;
					break;
				case ImageTypes.RGB30:
				case ImageTypes.RGB36:
				case ImageTypes.RGB48:
					info.iRGBPlane = 3;
					info.iBitCount = 0x30;
					info.iBytes = 0x02;
					info.iDIBType = 4;
					break;
				case ImageTypes.Index16:
				case ImageTypes.Index10:
				case ImageTypes.Index12:
					info.iRGBPlane = 0x01;
					info.iBitCount = 0x10;
					info.iBytes = 0x02;
					info.iDIBType = 3;
					break;
				case ImageTypes.Complex:
					info.iRGBPlane = 1;
					info.iBitCount = 0x08;
					info.iBytes = 0x08;
					info.iDIBType = 0;
					break;
				default:
					throw new System.Exception();
			}
			return info;
		}

		/// <summary>
		/// Clamps to 0..iMax, e.g. 5000 with iMax 4095 returns 4095.
		/// </summary>
		private static int GetValidExist(int iVal, int iMax)
		{
			int result = iVal;
			if (iVal < 0)
			{
				result = 0;
			}
			if (iVal > iMax)
			{
				result = iMax;
			}
			return result;
		}

		private static int Sign(int x)
		{
			int result;
			if (x < 0)
			{
				result = -1;
			}
			else
			{
				int sign;
				if (x > 0)
				{
					sign = 1;
				}
				else
				{
					sign = 0;
				}
				result = sign;
			}
			return result;
		}

		/// <summary>
		/// The switch picks the DIB type code and rejects the types NewDIB is not asked to build.
		/// </summary>
		private unsafe void Alloc(Size szImage, ImageTypes enmType)
		{
			int iDIBType;
			switch (enmType)
			{
				case ImageTypes.Gray8:
				case ImageTypes.Index8:
					iDIBType = 0;
					break;
				case ImageTypes.RGB24:
					iDIBType = 1;
					break;
				case ImageTypes.Gray16:
				case ImageTypes.Index16:
					iDIBType = 3;
					break;
				case ImageTypes.RGB48:
					iDIBType = 4;
					break;
				default:
					throw (new System.NotSupportedException());
			}

			this.m_hDib = Module.NewDIB(szImage.Width, szImage.Height, iDIBType);
			this.m_size = szImage;
			this.m_enmImageType = enmType;
			ImageBitInfo iib = GetImageBitInfo(enmType);
			this.m_iRGBPlane = iib.iRGBPlane;
			this.m_iBitCount = iib.iBitCount;
			this.m_iBytes = iib.iBytes;

			// The fields are filled before this check, and a null handle throws
			// OutOfMemoryException.
			if (this.m_hDib == null)
			{
				throw (new System.OutOfMemoryException());
			}
		}

		/// <summary>
		/// y counts from the top over rows stored last row first, e.g. Height 10, Width 4, 3
		/// planes, (x 1, y 0, p 2) gives 9 × 12 + 3 + 2 = byte 113; 16-bit types index in ushorts,
		/// and unlisted types return 0.
		/// </summary>
		private unsafe int PeepPixel(sbyte* lpDIBBits, int x, int y, int p)
		{
			int index;
			int lineOffset = (this.m_size.Height - y - 1) * this.m_size.Width * this.m_iRGBPlane;
			index = (this.m_iRGBPlane * x) + lineOffset;
			switch (this.m_enmImageType)
			{
				case ImageTypes.Gray8:
				case ImageTypes.Index8:
				case ImageTypes.Floating:
				case ImageTypes.Complex:
					p = 0;
					return *((byte*)lpDIBBits + index + p);
				case ImageTypes.RGB16:
				case ImageTypes.RGB24:
					return *((byte*)lpDIBBits + index + p);
				case ImageTypes.Gray10:
				case ImageTypes.Gray12:
				case ImageTypes.Gray16:
				case ImageTypes.Index10:
				case ImageTypes.Index12:
				case ImageTypes.Index16:
					p = 0;
					return *((ushort*)lpDIBBits + index + p);
				case ImageTypes.RGB30:
				case ImageTypes.RGB36:
				case ImageTypes.RGB48:
					return *((ushort*)lpDIBBits + index + p);
				default:
					return 0;
			}
		}

		protected void OnChange(object sender, System.EventArgs e)
		{
			if (this.Change != null)
			{
				this.Change(sender, e);
			}
		}

	}

}
