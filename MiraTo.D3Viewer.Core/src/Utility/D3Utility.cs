using System;
using System.Drawing;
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

		/// <summary>
		/// 最近傍の画素を拾って、指定サイズの同じ形式の画像を作ります。
		/// </summary>
		/// <param name="src">元の画像。</param>
		/// <param name="size">作る画像のサイズ。</param>
		/// <returns>新しい画像。呼び出し側が破棄します。</returns>
		public static unsafe Dib Resize(Dib src, Size size)
		{
			Dib dst = new Dib(size, src.ImageType);
			int pixelBytes = src.BitCount / 8;
			byte* pSrc = (byte*)src.DibBits.ToPointer();
			byte* pDst = (byte*)dst.DibBits.ToPointer();
			for (int y = 0; y < size.Height; y++)
			{
				byte* pSrcLine = pSrc + (long)(src.Height * y / size.Height) * src.Width * pixelBytes;
				for (int x = 0; x < size.Width; x++)
				{
					byte* pSrcPixel = pSrcLine + (long)(src.Width * x / size.Width) * pixelBytes;
					for (int i = 0; i < pixelBytes; i++)
					{
						*pDst++ = pSrcPixel[i];
					}
				}
			}
			return dst;
		}

		/// <summary>
		/// 同じサイズ・形式の 2 枚の画像を混ぜます。dst = surface * ratio + texture * (1 - ratio)。
		/// </summary>
		/// <param name="surface">サーフェスの画像。</param>
		/// <param name="texture">テクスチャの画像。</param>
		/// <param name="dst">結果を書き込む画像。</param>
		/// <param name="ratio">サーフェスのブレンド率（0 ～ 1）。</param>
		public static unsafe void Blend(Dib surface, Dib texture, Dib dst, double ratio)
		{
			byte* pSurface = (byte*)surface.DibBits.ToPointer();
			byte* pTexture = (byte*)texture.DibBits.ToPointer();
			byte* pDst = (byte*)dst.DibBits.ToPointer();
			for (int i = 0; i < dst.DibSize; i++)
			{
				pDst[i] = (byte)(pSurface[i] * ratio + pTexture[i] * (1.0 - ratio));
			}
		}

		/// <summary>
		/// 高さ（0 ～ 1）を擬似カラーの色にします。
		/// </summary>
		/// <param name="mode">擬似カラーの種類。</param>
		/// <param name="height">0 ～ 1 の高さ。</param>
		/// <returns>色。種類が表にないときは黒。</returns>
		public static unsafe Color GetColor(PseudoColors mode, double height)
		{
			double red = 0.0, green = 0.0, blue = 0.0;
			Module.ToPseudoColor(mode, height, &red, &green, &blue);
			return Color.FromArgb((int)(red * 255.0), (int)(green * 255.0), (int)(blue * 255.0));
		}
	}
}
