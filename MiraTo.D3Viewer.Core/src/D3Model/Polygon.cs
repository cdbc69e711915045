/*
 * Draws one translucent triangle in the OpenGL scene from three model-space points. Render turns
 * off texturing and lighting, applies the Z display density and, when the renderer's Flags has its
 * 4 bit set, enables alpha blending. It converts each point with ModelToD3, scales its Z by
 * RatioOfMovedHeight and draws the triangle without writing depth. Nested finally blocks restore
 * the depth mask, blending, Z scale and lighting even if conversion throws. Points must be filled
 * before Render.
 */
using System;
using System.Diagnostics;

using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// ３角形を表します。
	/// </summary>
	public class Polygon : D3ModelBase
	{
		/// <summary>
		/// A triangle always has three vertices; the Points setter checks this only with
		/// Debug.Assert.
		/// </summary>
		private const int PointCount = 3;

		private IRenderer                m_openGL               ;
		private D3ViewerData             m_data                 ;

		/// <summary>
		/// Starts as an array of default Point3 values; the Points setter keeps the caller's array,
		/// so later changes by the caller show up at the next Render.
		/// </summary>
		private Point3[]                 m_points               ;
		private System.Drawing.Color     m_color                ;
		private double                   m_alpha                ;
		/// <summary>
		/// Multiplies each converted Z: 1.0 keeps the real height and 0.0 flattens the triangle
		/// onto Z = 0.
		/// </summary>
		private double                   m_ratioOfMovedHeight   ;

		/// <summary>
		/// <see cref="Polygon" /> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="openGL">モデルの描画を担当する <see cref="IRenderer" />。</param>
		/// <param name="data">データが保存された <see cref="D3ViewerData" />。</param>
		/// <remarks>
		/// <paramref name="openGL" /> は (0, 0) から ( (model.Bitmap.Width – 1), (model.Bitmap.Height – 1) ) の3次元空間にその変換に用いられる
		/// <see cref="MiraTo.D2Model.Roi.Point3" /> 構造体を提供する責任を負います。<br />
		/// <paramref name="openGL" /> は 3次元空間から 3次元空間への変換に用いられる <see cref="MiraTo.D2Model.Roi.Point3D" />
		/// 構造体を提供する責任を負います。<br />
		/// </remarks>
		public Polygon(IRenderer openGL, D3ViewerData data)
		{
			Debug.Assert(openGL != null);
			Debug.Assert(data != null);

			m_openGL = openGL;
			m_data = data;

			m_color = System.Drawing.Color.White;
			m_alpha = 0.5;
			m_ratioOfMovedHeight = 1.0;

			m_points = new Point3[Polygon.PointCount];
		}

		/// <summary>
		/// ３次元座標値を取得または設定します。
		/// </summary>
		public Point3[] Points
		{
			get
			{
				return m_points;
			}
			set
			{
				Debug.Assert(value.Length == Polygon.PointCount);
				m_points = value;
			}
		}

		/// <summary>
		/// 色を取得または設定します。
		/// </summary>
		public System.Drawing.Color Color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		/// <summary>
		/// 透明度を取得または設定します (0.0 – 1.0)。
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">0.0 未満、もしくは 1.0 を超過しています。</exception>
		public double Alpha
		{
			get { return m_alpha; }
			set
			{
				if ((value < 0.0)
					|| (1.0 < value)
					)
				{
					throw new System.ArgumentOutOfRangeException();
				}
				m_alpha = value;
			}
		}

		/// <summary>
		/// 移動する高さの比率を取得または設定します。
		/// </summary>
		public double RatioOfMovedHeight
		{
			get { return m_ratioOfMovedHeight; }
			set { m_ratioOfMovedHeight = value; }
		}

		/// <summary>
		/// グラフを描画します。
		/// </summary>
		public override void Render()
		{
			// Render needs the concrete D3ViewOpenGL to read Flags; any other renderer throws
			// InvalidCastException here.
			D3ViewOpenGL openGL = (D3ViewOpenGL)m_openGL;

			// ライト、テクスチャ、アンチ・エイリアスの無効化
			Module.glDisable(Gl.GL_TEXTURE_2D);
			Module.glDisable(Gl.GL_LIGHTING);
			// A ratio of 0 is skipped on both sides, because the restoring scale in finally would
			// divide by zero; with ratio 2, Z is scaled by 2 here and by 0.5 afterwards.
			if (m_data.ApplicationData.D3RatioZ != 0.0)
			{
				// 3次元モードのＺ軸表示密度の反映
				Module.glScaled(1.0, 1.0, m_data.ApplicationData.D3RatioZ);
			}
			// Blending is enabled only when the renderer's Flags has the 4 bit set, and it is
			// disabled under the same test at the end.
			if ((openGL.Flags & 4u) != 0)
			{
				Module.glEnable(Gl.GL_BLEND);
				Module.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
			}
			Module.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);

			try
			{
				// Depth writes are off so the translucent triangle does not hide geometry drawn
				// after it; the inner finally turns them back on.
				Module.glDepthMask(Gl.GL_FALSE);
				try
				{
					// 断面プロファイルを描画
					Module.glColor4d(Color.R / 255.0, Color.G / 255.0, Color.B / 255.0, Alpha);
					// glEnd sits in a finally block, so the Begin/End pair stays balanced even if
					// ModelToD3 throws mid-loop.
					Module.glBegin(Gl.GL_TRIANGLES);
					try
					{
						for (int i = 0; i < m_points.Length; ++i)
						{
							// モデル座標値から3D座標値に変換
							Point3D ptD = m_openGL.ModelToD3(m_points[i]);
							// Ｚ軸方向に移動する高さの比率を反映
							Module.glVertex3d(ptD.X, ptD.Y, ptD.Z * m_ratioOfMovedHeight);
						}
					}
					finally
					{
						Module.glEnd();
					}
				}
				finally
				{
					Module.glDepthMask(Gl.GL_TRUE);
				}
			}
			finally
			{
				// The Z scale is undone with the inverse factor rather than a matrix push/pop, so
				// the restore depends on D3RatioZ not changing during Render.
				if ((openGL.Flags & 4u) != 0)
				{
					Module.glDisable(Gl.GL_BLEND);
				}
				if (m_data.ApplicationData.D3RatioZ != 0.0)
				{
					// 3次元モードのＺ軸表示密度のリセット
					Module.glScaled(1.0, 1.0, 1.0 / m_data.ApplicationData.D3RatioZ);
				}
				// Lighting is always turned back on, but texturing is left disabled.
				Module.glEnable(Gl.GL_LIGHTING);
			}
		}
	}
}
