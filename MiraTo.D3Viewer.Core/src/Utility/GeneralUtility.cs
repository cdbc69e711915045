/*
 * Small helpers: one fits a size into a container while keeping its shape, and one reads an int
 * from an ArrayList.
 */
using System.Collections;
using System.Drawing;

namespace MiraTo.D3Viewer.Core.Utility
{
	internal class GeneralUtility
	{
		public static Size GetAspectedSize(Size itemSize, Size containerSize)
		{
			double widthRatio = containerSize.Width / (double)itemSize.Width;
			double heightRatio = containerSize.Height / (double)itemSize.Height;

			// The smaller ratio wins. Fitting 400 x 200 into 300 x 300 gives ratios 0.75 and 1.5,
			// so the result is 300 x 150.
			if (widthRatio > heightRatio)
			{
				return new Size((int)(itemSize.Width * heightRatio), containerSize.Height);
			}
			else
			{
				return new Size(containerSize.Width, (int)(itemSize.Height * widthRatio));
			}
		}

		public static int GetInteger(ArrayList list, int index)
		{
			return (int)list[index];
		}
	}
}
