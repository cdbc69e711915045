/*
 * Draws the mesh overlay when MeshEnable is set: MeshDivideCountX + 1 line strips down columns and
 * MeshDivideCountY + 1 across rows of the clipping bounds, each through interpolated surface
 * points raised by MeshOffset, in MeshColor under a D3ScaleZ Z scale that the matrix push and pop
 * confine to this method.
 */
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
		/// クリッピング範囲を MeshDivideCountX/Y で分けた線を、形状の面に沿って少し浮かせて引きます。
		/// </summary>
		public override void Render()
		{
			if (m_data.ApplicationData.MeshEnable)
			{
				m_openGL.EnableStrictColorLight(true);
				m_openGL.SetMaterialColor(m_data.ApplicationData.MeshColor);
				// 形状と同じく Z を倍率と反転で伸ばす
				Module.glPushMatrix();
				Module.glScaled(1.0, 1.0, m_data.ApplicationData.D3ScaleZ);

				Rectangle bounds = m_openGL.GetClippingBounds();
				int divideX = m_data.ApplicationData.MeshDivideCountX;
				for (int i = 0; i <= divideX; i++)
				{
					// Integer steps include both edge columns: Left 0, Width 101 and 4 divisions
					// give x = 0, 25, 50, 75 and 100.
					int x = bounds.Left + (bounds.Width - 1) * i / divideX;
					Module.glBegin(Gl.GL_LINE_STRIP);
					// Each line gets one vertex per pixel row from Top to Bottom - 1.
					for (int y = bounds.Top; y < bounds.Bottom; y++)
					{
						this.SetLineVertex(new Point(x, y), D3ViewerConstants.MeshOffset);
					}
					Module.glEnd();
				}
				int divideY = m_data.ApplicationData.MeshDivideCountY;
				for (int i = 0; i <= divideY; i++)
				{
					int y = bounds.Top + (bounds.Height - 1) * i / divideY;
					Module.glBegin(Gl.GL_LINE_STRIP);
					for (int x = bounds.Left; x < bounds.Right; x++)
					{
						this.SetLineVertex(new Point(x, y), D3ViewerConstants.MeshOffset);
					}
					Module.glEnd();
				}

				Module.glPopMatrix();
				m_openGL.EnableStrictColorLight(false);
			}
		}

		/// <summary>
		/// Lifts the interpolated surface point by meshOffset in Z.
		/// </summary>
		private void SetLineVertex(Point point, double meshOffset)
		{
			Point3D offsetVertex = this.m_openGL.Vertices.GetInterpolatedVertex(point.X, point.Y);
			offsetVertex.Z = offsetVertex.Z + meshOffset;
			this.m_openGL.SetVertex(offsetVertex);
		}
	}
}
