/*
 * Maps points linearly from one coordinate rectangle to another, scaling each axis on its own.
 */
using System;
using System.Drawing;

namespace MiraTo.D3Viewer.Core.Utility
{
	public class CoordinateScaleConverter
	{
		private double m_srcXMin;
		private double m_srcXMax;
		private double m_srcYMin;
		private double m_srcYMax;
		private double m_destXMin;
		private double m_destXMax;
		private double m_destYMin;
		private double m_destYMax;

		public CoordinateScaleConverter(double srcXMin, double srcXMax, double srcYMin, double srcYMax,
			double destXMin, double destXMax, double destYMin, double destYMax)
		{
			m_srcXMin = srcXMin;
			m_srcXMax = srcXMax;
			m_srcYMin = srcYMin;
			m_srcYMax = srcYMax;
			m_destXMin = destXMin;
			m_destXMax = destXMax;
			m_destYMin = destYMin;
			m_destYMax = destYMax;
		}

		/// <summary>
		/// The cast truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
		/// </summary>
		public Point Convert(PointF src)
		{
			PointF pt = ConvertF(src.X, src.Y);
			return new Point((int)pt.X, (int)pt.Y);
		}

		public Point Convert(Point src)
		{
			PointF pt = ConvertF(src.X, src.Y);
			return new Point((int)pt.X, (int)pt.Y);
		}

		/// <summary>
		/// Each value keeps its relative place in its range. With an X source of 0 to 100 and a
		/// destination of 0 to 500, x 20 maps to 100. A destination whose min is above its max
		/// flips the axis.
		/// </summary>
		private PointF ConvertF(double x, double y)
		{
			double scaleX = (m_destXMax - m_destXMin) / (m_srcXMax - m_srcXMin);
			double scaleY = (m_destYMax - m_destYMin) / (m_srcYMax - m_srcYMin);
			return new PointF((float)((x - m_srcXMin) * scaleX + m_destXMin), (float)((y - m_srcYMin) * scaleY + m_destYMin));
		}

		public PointF ConvertF(PointF src)
		{
			return ConvertF(src.X, src.Y);
		}

		public PointF ConvertF(Point src)
		{
			return ConvertF(src.X, src.Y);
		}
	}
}
