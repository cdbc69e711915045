// Stand-in for the namespace MiraTo.D2Model.Roi of the outside library MiraTo.D2Model:
// the points and regions of interest that the project calls, with only the members it uses.
using System;
using System.Drawing;

namespace MiraTo.D2Model.Roi
{
	/// <summary>3次元の点（実数）</summary>
	public struct Point3D
	{
		double x, y, z;

		public Point3D( double x, double y, double z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public double X { get{ return x;} set{ x = value;} }
		public double Y { get{ return y;} set{ y = value;} }
		public double Z { get{ return z;} set{ z = value;} }

		/// <summary>長さを 1 にする。長さ 0 のときはそのまま。</summary>
		public void Normalize()
		{
			double length = Math.Sqrt( x * x + y * y + z * z );
			if( length == 0 ) { return; }
			x /= length;
			y /= length;
			z /= length;
		}

		public static Point3D operator +( Point3D a, Point3D b )
		{
			return new Point3D( a.x + b.x, a.y + b.y, a.z + b.z );
		}
	}

	/// <summary>3次元の点（整数）</summary>
	public struct Point3
	{
		int x, y, z;

		public Point3( int x, int y, int z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public int X { get{ return x;} }
		public int Y { get{ return y;} }
		public int Z { get{ return z;} }
	}

	/// <summary>線分</summary>
	public struct LineRoi
	{
		public static readonly LineRoi Empty = new LineRoi();

		Point start, end;

		public LineRoi( int x1, int y1, int x2, int y2 )
		{
			start = new Point( x1, y1 );
			end = new Point( x2, y2 );
		}

		public Point Start { get{ return start;} }
		public Point End { get{ return end;} }
		public int Width { get{ return Math.Abs( end.X - start.X );} }
		public int Height { get{ return Math.Abs( end.Y - start.Y );} }
		public bool IsEmpty { get{ return start.IsEmpty && end.IsEmpty;} }
	}

	/// <summary>線分（実数）</summary>
	public struct LineRoiF
	{
		PointF start, end;

		public LineRoiF( PointF start, PointF end )
		{
			this.start = start;
			this.end = end;
		}

		public PointF Start { get{ return start;} }
		public PointF End { get{ return end;} }
	}

	/// <summary>矩形</summary>
	public class RectangleRoi
	{
		Rectangle bounds;

		public RectangleRoi( Rectangle bounds )
		{
			this.bounds = bounds;
		}

		public Rectangle Bounds { get{ return bounds;} }
	}
}
