/*
 * Draws the three axis lines with optional arrowheads, x/y/z labels and graduation numbers on
 * edges of the [-1, 1] cube. Render builds all twelve cube edges in display coordinates, each with
 * one extra point on each adjoining face, and lets Module.ChooseAxis pick one of the four edges
 * per axis. The static helpers it then calls are also used by NumberFixedAxes and ScaleLines.
 */
using System.Windows.Forms;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// 目盛の数値が画面上で外側の辺に移動する D3 軸セットを表します。
	/// </summary>
	class Axes : D3ModelBase
	{
		private D3ViewOpenGL m_openGL;
		private D3ViewerData m_data;

		/// <summary>
		/// Axes keeps the view wrapper and the data for drawing.
		/// </summary>
		private PictureBox pic;

		public Axes(D3ViewOpenGL openGL, D3ViewerData data)
		{
			m_openGL = openGL;
			m_data = data;
		}

		/// <summary>
		/// 各軸に平行な 4 本の辺のうち、輪郭になっていて画面の下 (同じなら右) にある辺に軸を描きます。
		/// 辺は軸の向きに 0～3、4～7、8～11 の順に並べ、辺をはさむ 2 つの面に 1 点ずつ left と right を取ります。
		/// </summary>
		public override void Render()
		{
			if (m_data.ApplicationData.D3DispAxes)
			{
				Point3D[] starts = new Point3D[12];
				Point3D[] ends = new Point3D[12];
				Point3D[] lefts = new Point3D[12];
				Point3D[] rights = new Point3D[12];
				// Edge i runs along axis i / 4; bit 0 of i picks the sign on axis b and bit 1 the
				// sign on axis c, so i = 5 is the Y edge at Z = +1, X = -1.
				for (int i = 0; i < 12; i++)
				{
					int axis = i / 4;
					int b = (axis + 1) % 3;
					int c = (axis + 2) % 3;
					double sb = (i & 1) == 0 ? -1.0 : 1.0;
					double sc = (i & 2) == 0 ? -1.0 : 1.0;

					// start→end の向きで、start-end-left と end-start-right の法線がともに外を向く
					double[] start = new double[3];
					// The start end depends on the sign product; for i = 5 the start has Y = +1
					// and the end has Y = -1.
					start[axis] = -sb * sc;
					start[b] = sb;
					start[c] = sc;
					double[] end = (double[])start.Clone();
					end[axis] = sb * sc;
					double[] left = (double[])start.Clone();
					left[c] = -sc;
					double[] right = (double[])end.Clone();
					right[b] = -sb;

					starts[i] = GetD3Point(m_openGL, m_data, start);
					ends[i] = GetD3Point(m_openGL, m_data, end);
					lefts[i] = GetD3Point(m_openGL, m_data, left);
					rights[i] = GetD3Point(m_openGL, m_data, right);
				}

				m_openGL.EnableStrictColorLight(true);
				m_openGL.SetMaterialColor(m_data.ApplicationData.ScaleColor);
				for (int axis = 0; axis < 3; axis++)
				{
					// ChooseAxis gets the index of this axis's first edge; only the low two bits
					// of its result are used below, and since axis * 4 has those bits clear they
					// give the b and c signs whether the result counts from zero or from axis * 4.
					int edge = Module.ChooseAxis(starts, ends, lefts, rights, axis * 4, m_openGL);
					int b = (axis + 1) % 3;
					int c = (axis + 2) % 3;

					// 軸の原点側 (-1) から描く
					double[] origin = new double[3];
					origin[axis] = -1.0;
					origin[b] = (edge & 1) == 0 ? -1.0 : 1.0;
					origin[c] = (edge & 2) == 0 ? -1.0 : 1.0;
					DrawAxis(m_openGL, m_data, axis, origin, b);

					// 数値は辺の外側に離して置く
					if (!m_data.ApplicationData.D3AxesHideText)
					{
						// Because origin[b] and origin[c] are ±1, adding them times AxisTextOffset
						// pushes the text away from the cube centre; with an offset of k, -1
						// becomes -(1 + k).
						origin[b] += origin[b] * D3ViewerConstants.AxisTextOffset;
						origin[c] += origin[c] * D3ViewerConstants.AxisTextOffset;
						DrawGraduations(m_openGL, m_data, axis, origin, 0);
					}
				}
				m_openGL.EnableStrictColorLight(false);
			}
		}

		/// <summary>
		/// 一様な範囲 (-1～1) の点を、軸の比率と Z の強調比・反転をかけた D3 座標にします。
		/// </summary>
		internal static unsafe Point3D GetD3Point(D3ViewOpenGL openGL, D3ViewerData data, double[] point)
		{
			double x = point[0];
			double y = point[1];
			double z = point[2];
			// The coordinates are copied into locals so OptimizeAxisRange can rewrite them through
			// pointers without touching the caller's array; D3ScaleZ is applied after that
			// adjustment.
			openGL.OptimizeAxisRange(&x, &y, &z);
			z *= data.ApplicationData.D3ScaleZ;
			return new Point3D(x, y, z);
		}

		/// <summary>
		/// origin から軸の向きに先端まで線を引き、矢印 (D3DispArrow のとき) と軸の文字を描きます。矢印の羽は side の向きに開きます。
		/// </summary>
		internal static void DrawAxis(D3ViewOpenGL openGL, D3ViewerData data, int axis, double[] origin, int side)
		{
			double[] tops = { D3ViewerConstants.AxisXTop, D3ViewerConstants.AxisYTop, D3ViewerConstants.AxisZTop };
			double[] textPositions = { D3ViewerConstants.AxisXTextX, D3ViewerConstants.AxisYTextY, D3ViewerConstants.AxisZTop + D3ViewerConstants.AxisZTextZOffset };
			// top keeps origin's other two coordinates and moves only along the axis; wing2
			// mirrors wing1 across side.
			double[] top = (double[])origin.Clone();
			top[axis] = tops[axis];
			double[] wing1 = (double[])top.Clone();
			wing1[axis] -= D3ViewerConstants.ArrowLength;
			wing1[side] += D3ViewerConstants.ArrowWidth;
			double[] wing2 = (double[])wing1.Clone();
			wing2[side] -= 2 * D3ViewerConstants.ArrowWidth;

			Module.glBegin(Gl.GL_LINES);
			openGL.SetVertex(GetD3Point(openGL, data, origin));
			openGL.SetVertex(GetD3Point(openGL, data, top));
			if (data.ApplicationData.D3DispArrow)
			{
				openGL.SetVertex(GetD3Point(openGL, data, top));
				openGL.SetVertex(GetD3Point(openGL, data, wing1));
				openGL.SetVertex(GetD3Point(openGL, data, top));
				openGL.SetVertex(GetD3Point(openGL, data, wing2));
			}
			Module.glEnd();

			top[axis] = textPositions[axis];
			DrawString(GetD3Point(openGL, data, top), ((char)('x' + axis)).ToString());
		}

		/// <summary>
		/// origin から軸の向きに、first 番目から軸の長さまでの目盛の数値を描きます。最後の数値には単位を付けます。
		/// </summary>
		internal static void DrawGraduations(D3ViewOpenGL openGL, D3ViewerData data, int axis, double[] origin, int first)
		{
			int divide = GetDivide(data, axis);
			double[] point = (double[])origin.Clone();
			for (int i = first; i <= divide; i++)
			{
				// Graduation i sits 2 × i / divide past origin, covering the full two-unit cube
				// side; with divide 4 and length 100, i = 2 lies 1.0 from origin and reads 50 in
				// ValueFormat.
				point[axis] = origin[axis] + 2.0 * i / divide;
				string text = (GetLength(data, axis) * i / divide).ToString(D3ViewerConstants.ValueFormat);
				if (i == divide)
				{
					text += axis == 2 ? data.ModelData.GCalibrationUnit : data.ModelData.CalibrationUnit;
				}
				DrawString(GetD3Point(openGL, data, point), text);
			}
		}

		/// <summary>
		/// 軸の長さです。X と Y は画像の大きさ (CalibrationUnit)、Z はクリッピング後の高さの範囲 (GCalibrationUnit) です。
		/// </summary>
		internal static double GetLength(D3ViewerData data, int axis)
		{
			switch (axis)
			{
				case 0:
					return data.ModelData.XSize;
				case 1:
					return data.ModelData.YSize;
				default:
					// Z is scaled by the share of the height range kept after clipping: ZSize 10
					// with ClippedZSizeNM 50 and ZSizeNM 100 gives 5.
					return data.ModelData.ZSize * data.ClippedZSizeNM / data.ModelData.ZSizeNM;
			}
		}

		internal static int GetDivide(D3ViewerData data, int axis)
		{
			switch (axis)
			{
				case 0:
					return data.ApplicationData.GraduationXDivide;
				case 1:
					return data.ApplicationData.GraduationYDivide;
				default:
					return data.ApplicationData.GraduationZDivide;
			}
		}

		/// <summary>
		/// SetupFont が文字コードを ID として作ったディスプレイ リストで文字列を描きます。
		/// </summary>
		internal static void DrawString(Point3D point, string text)
		{
			Module.glRasterPos3d(point.X, point.Y, point.Z);
			foreach (char ch in text)
			{
				Module.glCallList(ch);
			}
		}
	}
}
