using System.Windows.Forms;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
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
	}
}
