/*
 * Holds a height map as a 16-bit single-plane Dib plus a same-sized native buffer of smoothed
 * heights. The constructor converts other images with ToGRAY16 and allocates the smoothed buffer,
 * which nothing here writes before MakeSmoothedData fills it from the Dib with a plus-shaped
 * weighted filter. Both buffers share the Dib's layout: packed rows, last row first, y counted
 * from the top. The instance owns the Dib it ends up holding and the native buffer, and Dispose
 * frees both.
 */
using System;
using System.Drawing;

namespace MiraTo.D3Viewer.Core
{
	public class HeightData : ICloneable, IDisposable
	{
		public const int MinValue = 0;
		public const int MaxValue = 65535;
		/// <summary>
		/// Weight tables indexed by distance from the centre pixel, filled by the static
		/// constructor.
		/// </summary>
		private static int[] Weight2;
		private static int[] Weight4;
		private static int[] Weight8;
		private static int[] Weight12;
		/// <summary>
		/// Each divisor is the centre weight plus four times each other weight, e.g. 17 + 4 × (12 −
		/// 3) = 53, so a flat area keeps its height.
		/// </summary>
		private const int WeightDiv2 = 53;
		private const int WeightDiv4 = 403;
		private const int WeightDiv8 = 603;
		private const int WeightDiv12 = 9883;
		public event EventHandler Change;
		private Dib m_dib;
		private IntPtr m_smoothedData;

		public unsafe HeightData(Dib dibHeight)
		{
			this.m_smoothedData = IntPtr.Zero;
			this.Change = null;
			if (dibHeight == null)
			{
				throw (new NullReferenceException());
			}
			else
			{
				// A Gray16 or Index16 Dib is kept as passed and later disposed by this instance;
				// any other type is converted (8- or 24-bit only) and the caller keeps the
				// original.
				if (dibHeight.ImageType != ImageTypes.Gray16 && dibHeight.ImageType != ImageTypes.Index16)
				{
					this.m_dib = dibHeight.ToGRAY16();
				}
				else
				{
					this.m_dib = dibHeight;
				}

				Size size = this.m_dib.Size;
				// One ushort per pixel: Width × Height × 2 bytes.
				ushort* pData = (ushort*)Module.LocalAlloc(0, (uint)((size.Height * size.Width) << 1));
				this.m_smoothedData = (IntPtr)(pData);
			}
		}

		public unsafe virtual void Dispose()
		{
			if (this.m_smoothedData != IntPtr.Zero)
			{
				Module.LocalFree(this.m_smoothedData.ToPointer());
				this.m_smoothedData = IntPtr.Zero;
			}
			if (this.m_dib != null)
			{
				this.m_dib.Dispose();
				this.m_dib = null;
			}
		}

		/// <summary>
		/// Live pointer into the Dib's pixels; writes through it raise no Change.
		/// </summary>
		public IntPtr Data
		{
			get
			{
				return m_dib.DibBits;
			}
		}

		public IntPtr SmoothedData
		{
			get { return this.m_smoothedData; }
		}

		public int ImageWidth
		{
			get { return this.m_dib.Width; }
		}

		public int ImageHeight
		{
			get { return this.m_dib.Height; }
		}

		/// <summary>
		/// Copies a border band points pixels wide unchanged, then filters the interior; it reads
		/// only the Dib, so visiting order does not matter, e.g. 10 × 8 with points 2 copies rows
		/// 0, 1, 6, 7 and columns 0, 1, 8, 9 and filters x 2–7, y 2–5.
		/// </summary>
		public unsafe void MakeSmoothedData(SmoothingMethods method, int points)
		{
			ushort* pDibBits = (ushort*)this.m_dib.DibBits.ToPointer();
			ushort* pSmoothedData = (ushort*)this.m_smoothedData.ToPointer();
			int width = this.m_dib.Size.Width;
			int height = this.m_dib.Size.Height;
			int weightDiv = GetWeightDiv(method, points);

			for (int h = 0; h < points; h++)
			{
				int xRight = width - 1 - h;
				for (int x = 0; x < width; x++)
				{
					SetHeightValue(GetHeight(pDibBits, x, h, width), pSmoothedData, x, h, width);
					SetHeightValue(GetHeight(pDibBits, x, height - 1 - h, width), pSmoothedData, x, height - 1 - h, width);
				}
				for (int y = 0; y < height; y++)
				{
					SetHeightValue(GetHeight(pDibBits, h, y, width), pSmoothedData, h, y, width);
					SetHeightValue(GetHeight(pDibBits, xRight, y, width), pSmoothedData, xRight, y, width);
				}
			}

			for (int y = points; y < height - points; y++)
			{
				for (int x = points; x < width - points; x++)
				{
					int sum = 0;
					for (int j = 1; j <= points; j++)
					{
						int weight = GetWeight(method, points, j);
						sum = GetHeight(pDibBits, x - j, y, width) * weight + sum;
						sum = GetHeight(pDibBits, x, y - j, width) * weight + sum;
						sum = GetHeight(pDibBits, x + j, y, width) * weight + sum;
						sum = GetHeight(pDibBits, x, y + j, width) * weight + sum;
					}
					// Negative outer weights can push the result below 0 or above 65535, hence the
					// clamp.
					sum = (GetHeight(pDibBits, x, y, width) * GetWeight(method, points, 0) + sum) / weightDiv;
					if (sum < 0)
					{
						sum = 0;
					}
					if (MaxValue < sum)
					{
						sum = MaxValue;
					}
					SetHeightValue((ushort)sum, pSmoothedData, x, y, width);
				}
			}
		}

		public Bitmap CreateBitmap()
		{
			return this.m_dib.CreateBitmap();
		}

		/// <summary>
		/// The smoothed buffer is freshly allocated, not copied, so MakeSmoothedData must run again
		/// on the clone.
		/// </summary>
		public virtual object Clone() 
		{
			return new HeightData((Dib)(this.m_dib.Clone()));
		}

		/// <summary>
		/// Rows are stored last first, e.g. with height 8, y 0 reads row 7.
		/// </summary>
		private unsafe ushort GetHeight(ushort* pHeight, int x, int y, int width)
		{
			return *(pHeight + ((ImageHeight - y - 1) * width) + x);
		}

		public int GetHeight(Point pt)
		{
			return GetHeight(pt.X, pt.Y);
		}

		public int GetHeight(int x, int y)
		{
			return this.m_dib.GetPixel(x, y, Dib.Plane.R);
		}

		public void SetHeight(int h, Point pt)
		{
			this.SetHeight(h, pt.X, pt.Y);
		}

		/// <summary>
		/// Raises no Change; call EndUpdate afterwards.
		/// </summary>
		public void SetHeight(int h, int x, int y)
		{
			this.m_dib.SetPixel(x, y, Dib.Plane.R, h);
		}

		public SectionData GetSectionData(Point ptStart, Point ptEnd)
		{
			return this.m_dib.GetSectionData(ptStart, ptEnd);
		}

		public SectionData GetSectionData(int x1, int y1, int x2, int y2)
		{
			return this.m_dib.GetSectionData(x1, y1, x2, y2);
		}

		public void InvertScanDirection()
		{
			if (this.m_dib != null)
			{
				this.m_dib.InvertScanDirection();
			}
		}
		public void EndUpdate()
		{
			OnChange(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// ExponentialMovingAverage weighs every distance as 1; points other than 2, 4 and 8 use
		/// the 12-point table, which has distances 0 to 12.
		/// </summary>
		private int GetWeight(SmoothingMethods method, int points, int distance)
		{
			// The equal-weight (rectangular) filter is the method that is not WeightedMovingAverage.
			if (method == SmoothingMethods.ExponentialMovingAverage)
			{
				return 1;
			}
			switch (points)
			{
				case 2:
					return Weight2[distance];
				case 4:
					return Weight4[distance];
				case 8:
					return Weight8[distance];
			}
			return Weight12[distance];
		}

		/// <summary>
		/// The equal-weight divisor counts the taps: the centre plus points in each of four
		/// directions, e.g. points 4 gives 17.
		/// </summary>
		private int GetWeightDiv(SmoothingMethods method, int points)
		{
			if (method == SmoothingMethods.ExponentialMovingAverage)
			{
				return ((points << 2) + 1);
			}
			switch (points)
			{
				case 2:
					return WeightDiv2;
				case 4:
					return WeightDiv4;
				case 8:
					return WeightDiv8;
			}
			return WeightDiv12;
		}

		private unsafe void SetHeightValue(ushort value, ushort* pHeight, int x, int y, int width)
		{
			*(pHeight + ((ImageHeight - y - 1) * width) + x) = value;
		}

		private void Dib_Change(object sender, System.EventArgs e)
		{
			OnChange(this, System.EventArgs.Empty);
		}

		protected void OnChange(object sender, System.EventArgs e)
		{
			if (this.Change != null)
			{
				this.Change(sender, e);
			}
		}

		static HeightData()
		{
			HeightData.Weight2 = new int[3];
			HeightData.Weight2[0] = 17;
			HeightData.Weight2[1] = 12;
			HeightData.Weight2[2] = -3;
			HeightData.Weight4 = new int[5];
			HeightData.Weight4[0] = 59;
			HeightData.Weight4[1] = 54;
			HeightData.Weight4[2] = 39;
			HeightData.Weight4[3] = 14;
			HeightData.Weight4[4] = -21;
			HeightData.Weight8 = new int[9];
			HeightData.Weight8[0] = 43;
			HeightData.Weight8[1] = 42;
			HeightData.Weight8[2] = 39;
			HeightData.Weight8[3] = 34;
			HeightData.Weight8[4] = 27;
			HeightData.Weight8[5] = 18;
			HeightData.Weight8[6] = 7;
			HeightData.Weight8[7] = -6;
			HeightData.Weight8[8] = -21;
			HeightData.Weight12 = new int[13];
			HeightData.Weight12[0] = 467;
			HeightData.Weight12[1] = 462;
			HeightData.Weight12[2] = 447;
			HeightData.Weight12[3] = 422;
			HeightData.Weight12[4] = 387;
			HeightData.Weight12[5] = 342;
			HeightData.Weight12[6] = 287;
			HeightData.Weight12[7] = 222;
			HeightData.Weight12[8] = 147;
			HeightData.Weight12[9] = 62;
			HeightData.Weight12[10] = -33;
			HeightData.Weight12[11] = -138;
			HeightData.Weight12[12] = -253;
		}
	}
}
