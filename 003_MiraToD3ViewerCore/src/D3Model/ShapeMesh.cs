using MiraTo.D2Model.Roi;
using System.Drawing;

namespace MiraTo.D3Viewer.Core.D3Model
{
	class ShapeMesh : D3ModelBase
	{
		private D3ViewOpenGL m_openGL;
		private D3ViewerData m_data;

		public ShapeMesh(D3ViewOpenGL openGL, D3ViewerData data)
		{
			m_openGL = openGL;
			m_data = data;
		}

		/// <summary>
		/// Lifts the interpolated surface point by meshOffset in Z.
		/// </summary>
		private void SetLineVertex(Point point, double meshOffset)
		{
			Point3D interpolatedVertex = this.m_openGL.Vertices.GetInterpolatedVertex(point.X, point.Y);
			Point3D offsetVertex = interpolatedVertex;
			offsetVertex.Z = offsetVertex.Z + meshOffset;
			this.m_openGL.SetVertex(offsetVertex);
		}
	}
}
