using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// D3 目盛線を表します。
	/// </summary>
	class ScaleLines : D3ModelBase
	{
		/// <summary>
		/// These hold the view wrapper and the data used by the scale lines.
		/// </summary>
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
	}
}
