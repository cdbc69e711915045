using System;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.Utility
{
	/// <summary>
	/// Vectorと角度とその余弦などの演算を行います。
	/// </summary>
	public class D3Utility
	{
		/// <summary>
		/// 仰角、水平角、Viewpointから、3D model spaceにおけるViewpointの位置を算出し、返します。
		/// </summary>
		/// <param name="elevation">MiraTo.D3Viewer.UI の elevation。</param>
		/// <param name="horizontal">MiraTo.D3Viewer.UI の horizontal。</param>
		/// <param name="distance"> MiraTo.D3Viewer.UI の distance。</param>
		/// <returns>3D model spaceにおけるViewpointの位置。</returns>
		public static Point3D AngleToPosition(double elevation, double horizontal, double distance)
		{
			double cosHorizontal = Math.Cos(horizontal);
			double sinHorizontal = Math.Sin(horizontal);

			double sinElevation = Math.Sin(elevation);

			// Horizontal terms are multiplied by cos(elevation), giving the spherical position; at
			// elevation ±π/2 they are left unscaled.
			if (Math.Cos(elevation) != 0)
			{
				cosHorizontal = Math.Cos(elevation) * cosHorizontal;
				sinHorizontal = Math.Cos(elevation) * sinHorizontal;
			}

			// Y and Z are negated; PositionToAngle reverses these signs when it converts back.
			return new Point3D
				(
					cosHorizontal * distance,
					- (sinHorizontal * distance),
					- (sinElevation * distance)
				);
		}

		/// <summary>
		/// 3D model spaceにおけるViewpointの位置から、仰角、水平角、Viewpointを返します。
		/// </summary>
		/// <param name="point">3D model spaceにおけるViewpointの位置。</param>
		/// <returns>仰角、水平角、距離。</returns>
		public static Point3D PositionToAngle(Point3D point)
		{
			double rad; // radian
			double dist = Math.Sqrt(Math.Pow(point.Z, 2) + Math.Pow(point.Y, 2) + Math.Pow(point.X, 2)); // distance

			// 水平角の算出

			double cosH = point.X; // Horizontal cos
			double sinH = - point.Y; // Horizontal sin
			double cosE = -point.Z; // Elevation cos

			// Resolves the quadrant, so the horizontal angle lies in [0, 2π).
			if (cosH > 0)
			{
				if (sinH >= 0)
				{
					rad = Math.Atan(sinH / cosH);
				}
				else // (sinH < 0)
				{
					rad = Math.Atan(sinH / cosH) + (2 * Math.PI);
				}
			}
			else if (cosH < 0)
			{
				rad = Math.Atan(sinH / cosH) + (Math.PI);
			}
			else // (cosH == 0)
			{
				if (sinH >= 0)
				{
					rad = (Math.PI) / 2;
				}
				else // (sinH < 0)
				{
					rad = (3 * Math.PI) / 2;
				}
			}

			// 仰角の算出

			double sinElevation = Math.Sqrt(Math.Pow(point.Y, 2)+Math.Pow(point.X, 2)); 

			double ele;

			// When X = Y = 0 the point lies straight along Z, so the elevation is set to ±π/2 by
			// the sign of -Z.
			if (sinElevation != 0)
			{
				ele = Math.Atan(cosE / sinElevation);
			}
			else
			{
				if (cosE >= 0)
				{
					ele = (Math.PI) / 2;
				}
				else
				{
					ele = -(Math.PI) / 2;
				}
			}

			// 返り値の設定
		
			return new Point3D (ele, rad, dist);
		}

		/// <summary>
		/// 法線ベクトルを求めます。
		/// </summary>
		/// <param name="point1">Point3D型。面の一頂点の座標。</param>
		/// <param name="point2">Point3D型。面の一頂点の座標。</param>
		/// <param name="point3">Point3D型。面の一頂点の座標。</param>
		/// <returns>法線ベクトル（Point3Dで表現）</returns>
		public static Point3D GetNormal(Point3D point1, Point3D point2, Point3D point3)
		{
			double x, y, z;

			// This is the cross product (p1-p3)×(p3-p2), which is not normalised, so its length
			// grows with the triangle's area.
			x = (point1.Z - point3.Z)*(point3.Y - point2.Y) - (point3.Z - point2.Z)*(point1.Y - point3.Y);
			y = (point3.Z - point2.Z)*(point1.X - point3.X) - (point1.Z - point3.Z)*(point3.X - point2.X);
			z = (point1.Y - point3.Y)*(point3.X - point2.X) - (point3.Y - point2.Y)*(point1.X - point3.X);

			return new Point3D(x, y, z);
		}
	}
}
