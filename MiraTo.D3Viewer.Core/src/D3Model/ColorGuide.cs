/*
 * Draws a vertical color scale as a strip of stacked quads, with each band shaded from the data's
 * color map at its own height. The Z scale and inversion used for the model are applied before the
 * strip and undone after it, so later drawing sees the matrix as it was before.
 */
using System;
using System.Linq;
using System.Drawing;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// 3D カラー ガイドを処理します。
	/// </summary>
	class ColorGuide : D3ModelBase
	{
		private D3ViewOpenGL m_openGL;
		private D3ViewerData m_data;

		/// <summary>
		/// ColorGuide オブジェクトを初期化します。
		/// </summary>
		/// <param name="openGL">OpenGL ラッパオブジェクト。</param>
		/// <param name="data">データ イメージを表す D3ViewerData オブジェクト。</param>
		public ColorGuide(D3ViewOpenGL openGL, D3ViewerData data)
		{
			m_openGL = openGL;
			m_data = data;

		}

		/// <summary>
		/// ColorGuide の描画を処理します。
		/// </summary>
		public override void Render()
		{
			// Only the D3 style draws; the D2 style leaves GL state untouched.
			if (m_data.ApplicationData.ColorGuideStyle == ColorGuideStyle.D3)
			{
				m_openGL.EnableStrictColorLight(true);

				// A ratio of 0 is skipped here and in the undo step, because scaling by 0 and then
				// by 1/0 could not restore the matrix.
				if (m_data.ApplicationData.D3RatioZ != 0.0)
				{
					Module.glScaled(1.0, 1.0, m_data.ApplicationData.D3RatioZ);
				}

				if (m_data.ApplicationData.InvertZ)
				{
					// Scaling by -1 is its own inverse, so the same call below restores the
					// matrix.
					Module.glScaled(1.0, 1.0, -1.0);
				}				
				
				if (m_data.ApplicationData.D3DispMode == DisplayMethods.Surface || m_data.ApplicationData.D3DispMode == DisplayMethods.WireFrame || m_data.ApplicationData.D3DispMode == DisplayMethods.TextureSurfaceBlend)
				{
					Module.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
					Module.glBegin(Gl.GL_QUADS);

					try
					{
						// next is clamped to ModelZMax, so the last band stops at the top; when d
						// lands exactly on ModelZMax, that band has zero height.
						for(double d = D3ViewerConstants.ModelZMin; d <= D3ViewerConstants.ModelZMax; d = D3ViewerConstants.ColorGuideStep + d)
						{
							double next = Math.Min(d + D3ViewerConstants.ColorGuideStep, D3ViewerConstants.ModelZMax);

							// Turns a model Z into a color-map position: d = -1 gives 0, d = 0
							// gives 0.5 and d = 1 gives 1. The two lower vertices share this color
							// and the two upper vertices share the color at next.
							m_openGL.SetMaterialColor(m_data.GetColor((d + 1.0) * 0.5));
							m_openGL.SetVertex(D3ViewerConstants.ColorGuideLeft, D3ViewerConstants.ColorGuideY, d);
							m_openGL.SetVertex(D3ViewerConstants.ColorGuideRight, D3ViewerConstants.ColorGuideY, d);
							m_openGL.SetMaterialColor(m_data.GetColor((next + 1.0) * 0.5));
							m_openGL.SetVertex(D3ViewerConstants.ColorGuideRight, D3ViewerConstants.ColorGuideY, next);
							m_openGL.SetVertex(D3ViewerConstants.ColorGuideLeft, D3ViewerConstants.ColorGuideY, next);
						}
					}
					finally
					{
						// glEnd sits in finally so that an exception in the color lookup still
						// closes the glBegin.
						Module.glEnd();
					}
				}

				this.m_openGL.EnableStrictColorLight(false);
				if (this.m_data.ApplicationData.D3RatioZ != 0)
				{
					Module.glScaled(1.0, 1.0, 1.0 / this.m_data.ApplicationData.D3RatioZ);
				}
			
				if (m_data.ApplicationData.InvertZ)
				{
					Module.glScaled(1.0, 1.0, -1.0);
				}			
			}
		}
	}
}
