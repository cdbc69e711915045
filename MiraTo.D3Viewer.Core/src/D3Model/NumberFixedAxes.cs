/*
 * Draws the three coordinate axes from the corner (-1, -1, -1) in the scale color and, unless text
 * is hidden, their tick numbers at fixed positions. A single "0" is shared at the origin. The
 * strict color-light mode is switched on for the whole pass and off again at the end.
 */
namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// 数値軸の表示が可能な D3D 軸セットを表します。
	/// </summary>
	class NumberFixedAxes : D3ModelBase
	{
		private D3ViewOpenGL m_openGL;
		private D3ViewerData m_data;

		/// <summary>
		/// NumberFixedAxes オブジェクトを初期化します。
		/// </summary>
		/// <param name="openGL">OpenGL ラッパー オブジェクト。</param>
		/// <param name="data">データ イメージを表す D3ViewerData オブジェクト。</param>
		public NumberFixedAxes(D3ViewOpenGL openGL, D3ViewerData data)
		{
			m_openGL = openGL;
			m_data = data;
		}

		/// <summary>
		/// 原点の角 (-1, -1, -1) から 3 本の軸を引き、目盛の数値を決まった位置に描きます。原点の 0 は 3 軸で共用します。
		/// </summary>
		public override void Render()
		{
			if (m_data.ApplicationData.D3DispAxes)
			{
				m_openGL.EnableStrictColorLight(true);
				m_openGL.SetMaterialColor(m_data.ApplicationData.ScaleColor);
				for (int axis = 0; axis < 3; axis++)
				{
					// Axes 0, 1 and 2 are all drawn from the same corner, paired with 1, 2 and 0
					// respectively.
					Axes.DrawAxis(m_openGL, m_data, axis, new double[] { -1.0, -1.0, -1.0 }, (axis + 1) % 3);
				}

				if (!m_data.ApplicationData.D3AxesHideText)
				{
					Axes.DrawString(Axes.GetD3Point(m_openGL, m_data, new double[] { D3ViewerConstants.OriginGraduationX, D3ViewerConstants.OriginGraduationY, D3ViewerConstants.OriginGraduationZ }), "0");
					Axes.DrawGraduations(m_openGL, m_data, 0, new double[] { -1.0, D3ViewerConstants.AxisXGraduationY, D3ViewerConstants.AxisXGraduationZ }, 1);
					Axes.DrawGraduations(m_openGL, m_data, 1, new double[] { D3ViewerConstants.AxisYGraduationX, -1.0, D3ViewerConstants.AxisYGraduationZ }, 1);
					// The Z labels start from -1 plus an offset, while the X and Y labels use -1
					// directly.
					Axes.DrawGraduations(m_openGL, m_data, 2, new double[] { D3ViewerConstants.AxisZGraduationX, D3ViewerConstants.AxisZGraduationY, -1.0 + D3ViewerConstants.AxisZGraduationZOffset }, 1);
				}
				m_openGL.EnableStrictColorLight(false);
			}
		}
	}
}
