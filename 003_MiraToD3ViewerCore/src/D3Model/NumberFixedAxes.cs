namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// 数値軸の表示が可能な D3D 軸セットを表します。
	/// </summary>
	class NumberFixedAxes : D3ModelBase
	{
		/// <summary>
		/// These hold the view wrapper and the data used by the numeric axes.
		/// </summary>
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
	}
}
