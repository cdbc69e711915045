/*
 * Draws grid lines on three faces of the unit cube, spaced by each axis's divide count, all inside
 * one GL_LINES batch.
 */
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// D3 目盛線を表します。
	/// </summary>
	class ScaleLines : D3ModelBase
	{
		private D3ViewOpenGL m_openGL;
		private D3ViewerData m_data;

		/// <summary>
		/// ScaleLines オブジェクトを初期化します。
		/// </summary>
		/// <param name="openGL">OpenGL ラッパー オブジェクト。</param>
		/// <param name="data">データ イメージを表す D3ViewerData オブジェクト。</param>
		public ScaleLines(D3ViewOpenGL openGL, D3ViewerData data)
		{
			m_openGL = openGL;
			m_data = data;
		}

		/// <summary>
		/// 底面 (Z = -1)、奥の面 (Y = 1)、左の面 (X = -1) に、目盛の間隔で線を引きます。底面の線はわずかに下げて形状と重ならないようにします。
		/// </summary>
		public override void Render()
		{
			if (m_data.ApplicationData.D3DispScaleLine)
			{
				m_openGL.EnableStrictColorLight(true);
				m_openGL.SetMaterialColor(m_data.ApplicationData.ScaleColor);
				// Z は形状と同じく強調比と反転をかけ、ずらす量はそのままにする
				double scaleZ = m_data.ApplicationData.D3ScaleZ;
				// Each face is fixed by the coordinate it holds constant: Z at -1, Y at 1 and X at
				// -1, paired by index with planeValues.
				int[] planes = { 2, 1, 0 };
				double[] planeValues = { -1.0, 1.0, -1.0 };

				Module.glBegin(Gl.GL_LINES);
				for (int i = 0; i < 3; i++)
				{
					int plane = planes[i];
					for (int n = 1; n <= 2; n++)
					{
						// axis の目盛ごとに、across の向きに面の端から端まで引く
						int axis = (plane + n) % 3;
						int across = (plane + 3 - n) % 3;
						int divide = Axes.GetDivide(m_data, axis);
						for (int k = 0; k <= divide; k++)
						{
							double[] point = new double[3];
							point[plane] = planeValues[i];
							// k spreads divide + 1 lines evenly; for example, divide = 4 gives -1,
							// -0.5, 0, 0.5 and 1.
							point[axis] = -1.0 + 2.0 * k / divide;
							point[across] = -1.0;
							m_openGL.SetVertex(point[0], point[1], point[2] * scaleZ, D3ViewerConstants.GraduationZOffset);
							point[across] = 1.0;
							m_openGL.SetVertex(point[0], point[1], point[2] * scaleZ, D3ViewerConstants.GraduationZOffset);
						}
					}
				}
				Module.glEnd();
				m_openGL.EnableStrictColorLight(false);
			}
		}
	}
}
