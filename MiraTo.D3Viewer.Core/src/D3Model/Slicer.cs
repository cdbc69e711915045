/*
 * Draws a vertical translucent wall through two model points (X1, Y1) and (X2, Y2) in the OpenGL
 * scene, reaching from the model's zero height to 1.1 times its top. Only the OrthogonalXY plane
 * is accepted: the Plane setter rejects the others, and Render emits vertices only for that case.
 * After the wall it can draw a large cover quad with alpha 0 and depth writes on. That quad leaves
 * the colour unchanged but fills the depth buffer, so later geometry behind it is hidden. TopLeft
 * and BottomRight give callers the wall's corner positions in 3D space using the same conversions,
 * and Render restores the GL state it changed in finally blocks.
 */
using System;

using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// スライサを表すクラスです。
	/// </summary>
	public class Slicer : D3ModelBase
	{
		private IRenderer                m_openGL                ;
		private D3ViewerData             m_data                  ;

		/// <summary>
		/// Endpoint coordinates are in model pixels; the setters clamp only the upper end, so
		/// negative values pass through unchanged.
		/// </summary>
		private int                      m_x1                    ;
		private int                      m_y1                    ;
		private int                      m_z1                    ;
		private int                      m_x2                    ;
		private int                      m_y2                    ;
		private int                      m_z2                    ;
		private SlicerPlane              m_plane                 ;
		private System.Drawing.Color     m_color                 ;
		private double                   m_alpha                 ;
		/// <summary>
		/// Defaults to true, so the cover quad is drawn whenever blending is active.
		/// </summary>
		private bool                     m_coverEnabled          ;

		/// <summary>
		/// <see cref="Slicer" /> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="openGL">モデルの描画を担当する <see cref="IRenderer" />。</param>
		/// <param name="data">データが保管された <see cref="D3ViewerData" />。</param>
		/// <remarks>
		/// <paramref name="openGL" /> は (0, 0) から ( (model.Bitmap.Width – 1), (model.Bitmap.Height – 1) ) の3次元空間にその変換に用いられる
		/// <see cref="MiraTo.D2Model.Roi.Point3" /> 構造体を提供する責任を負います。<br />
		/// <paramref name="openGL" /> は 3次元空間から 3次元空間への変換に用いられる <see cref="MiraTo.D2Model.Roi.Point3D" />
		/// 構造体を提供する責任を負います。<br />
		/// </remarks>
		public Slicer(IRenderer openGL, D3ViewerData data)
		{
			m_openGL = openGL;
			m_data = data;
			m_x1 = 0;
			m_y1 = 0;
			m_z1 = 0;
			m_x2 = 0;
			m_y2 = 0;
			m_z2 = 0;
			m_plane = SlicerPlane.OrthogonalXY;
			m_color = System.Drawing.Color.White;
			m_alpha = 0.5;
			m_coverEnabled = true;
		}

		/// <summary>
		/// スライサの始点の X 座標を取得または設定します。
		/// </summary>
		public int X1
		{
			get { return m_x1; }
			// Clamps to the last image column: with ImageWidth 640, setting 700 stores 639. The
			// setter reads ModelData, so model data must be present.
			set { m_x1 = Math.Min(value, m_data.ModelData.ImageWidth - 1); }
		}

		/// <summary>
		/// スライサの始点の Y 座標を取得または設定します。
		/// </summary>
		public int Y1
		{
			get { return m_y1; }
			set { m_y1 = Math.Min(value, m_data.ModelData.ImageHeight - 1); }
		}

		/// <summary>
		/// スライサの始点の Z 座標を取得または設定します。
		/// </summary>
		public int Z1
		{
			get { return m_z1; }
			// Z is clamped to 65535, the largest unsigned 16-bit value and the same maximum used
			// for the wall's top corner.
			set { m_z1 = Math.Min(value, ushort.MaxValue); }
		}

		/// <summary>
		/// スライサの終点の X 座標を取得または設定します。
		/// </summary>
		public int X2
		{
			get { return m_x2; }
			set { m_x2 = Math.Min(value, m_data.ModelData.ImageWidth - 1); }
		}

		/// <summary>
		/// スライサの終点の Y 座標を取得または設定します。
		/// </summary>
		public int Y2
		{
			get { return m_y2; }
			set { m_y2 = Math.Min(value, m_data.ModelData.ImageHeight - 1); }
		}

		/// <summary>
		/// スライサの終点の Z 座標を取得または設定します。
		/// </summary>
		public int Z2
		{
			get { return m_z2; }
			set { m_z2 = Math.Min(value, ushort.MaxValue); }
		}

		/// <summary>
		/// スライサの平面を取得または設定します。
		/// </summary>
		public SlicerPlane Plane
		{
			get { return m_plane; }
			set
			{
				// Only OrthogonalXY is accepted; any other value throws NotSupportedException and
				// leaves the plane unchanged.
				if (value != SlicerPlane.OrthogonalXY)
				{
					throw new System.NotSupportedException();
				}
				m_plane = value;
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
		/// スライサの左上隅の3D座標値を取得します。
		/// </summary>
		public Point3D TopLeft
		{
			get
			{
				// The start point gives X and Y, and the corner of the full model range scaled by
				// 1.1 gives the top height, the same top that Render uses for the wall.
				Point3D ptD = m_openGL.ModelToD3(new Point3(X1, Y1, Z1));
				Point3 pt = new Point3(
					m_data.ModelData.ImageWidth - 1,
					m_data.ModelData.ImageHeight - 1,
					ushort.MaxValue
					);
				Point3D ptD2 = m_openGL.ModelToD3(pt);
				ptD2.Z *= 1.1;
				switch (this.Plane)
				{
					// Under the Plane setter only the OrthogonalXY case is reached; the XZ and YZ
					// cases would replace Y or X with the far corner instead.
					case SlicerPlane.OrthogonalXY:
						return new Point3D(ptD.X, ptD.Y, ptD2.Z);
					case SlicerPlane.OrthogonalXZ:
						return new Point3D(ptD.X, ptD2.Y, ptD.Z);
					case SlicerPlane.OrthogonalYZ:
						return new Point3D(ptD2.X, ptD.Y, ptD.Z);
				}
				throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// スライサの右下隅の3D座標値を取得します。
		/// </summary>
		public Point3D BottomRight
		{
			get
			{
				// Mirrors TopLeft using the end point (X2, Y2, Z2).
				Point3D ptD = m_openGL.ModelToD3(new Point3(X2, Y2, Z2));
				Point3 pt = new Point3(
					m_data.ModelData.ImageWidth - 1,
					m_data.ModelData.ImageHeight - 1,
					ushort.MaxValue
					);
				Point3D ptD2 = m_openGL.ModelToD3(pt);
				ptD2.Z *= 1.1;
				switch (this.Plane)
				{
					case SlicerPlane.OrthogonalXY:
						return new Point3D(ptD.X, ptD.Y, ptD2.Z);
					case SlicerPlane.OrthogonalXZ:
						return new Point3D(ptD.X, ptD2.Y, ptD.Z);
					case SlicerPlane.OrthogonalYZ:
						return new Point3D(ptD2.X, ptD.Y, ptD.Z);
				}
				throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// 裏面ポリゴンの描画の有効無効を取得または設定します。
		/// </summary>
		public bool CoverEnabled
		{
			get { return m_coverEnabled; }
			set { m_coverEnabled = value; }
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
			// A ratio of 0 is skipped both here and in the restore, which divides by the ratio.
			if (m_data.ApplicationData.D3RatioZ != 0.0)
			{
				// 3次元モードのＺ軸表示密度の反映
				Module.glScaled(1.0, 1.0, m_data.ApplicationData.D3RatioZ);
			}
			// Blending depends on the renderer's Flags 4 bit, and the same bit also decides
			// whether the cover quad is drawn below.
			if ((openGL.Flags & 4u) != 0)
			{
				Module.glEnable(Gl.GL_BLEND);
				Module.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
			}
			Module.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);

			try
			{
				// スライサ範囲の表示
				Module.glDepthMask(Gl.GL_FALSE);
				try
				{
				// Uses Color with the Alpha value, while depth writes are off, so the wall does
				// not hide geometry drawn after it.
				Module.glColor4d(Color.R / 255.0, Color.G / 255.0, Color.B / 255.0, Alpha);
				Module.glBegin(Gl.GL_QUADS);
				try
				{
					// モデル座標値から3D座標値に変換
					Point3D ptLeft = m_openGL.ModelToD3(new Point3(X1, Y1, Z1));
					Point3D ptRight = m_openGL.ModelToD3(new Point3(X2, Y2, Z2));
					// The model origin supplies the wall's lower Z edge, even though the variable
					// is named top.
					Point3D ptTop = m_openGL.ModelToD3(new Point3(0, 0, 0));
					// Ｚ軸方向の誤差を調整 (1.0 では断面の位置が合わない)
					Point3 pt = new Point3(
						m_data.ModelData.ImageWidth - 1,
						m_data.ModelData.ImageHeight - 1,
						ushort.MaxValue
						);
					// The far model corner, with Z raised by the 1.1 factor, supplies the wall's
					// upper Z edge.
					Point3D ptBottom = m_openGL.ModelToD3(pt);
					ptBottom.Z *= 1.1;
					// Only OrthogonalXY emits vertices; any other plane would leave an empty
					// GL_QUADS block.
					switch (this.Plane)
					{
						case SlicerPlane.OrthogonalXY:
							// スライサの描画
							Module.glVertex3d(ptLeft.X, ptLeft.Y, ptTop.Z);
							// Vertices go low-left, high-left, high-right, low-right, tracing the
							// quad's outline in order.
							Module.glVertex3d(ptLeft.X, ptLeft.Y, ptBottom.Z);
							Module.glVertex3d(ptRight.X, ptRight.Y, ptBottom.Z);
							Module.glVertex3d(ptRight.X, ptRight.Y, ptTop.Z);
							break;
					}
				}
				finally
				{
					// glEnd sits in a finally block, so Begin/End stay paired even if ModelToD3
					// throws.
					Module.glEnd();
				}
				}
				finally
				{
					// Depth writes are back on before the cover quad, which relies on them to fill
					// the depth buffer.
					Module.glDepthMask(Gl.GL_TRUE);
				}

				// 裏面にブレンディングを無視した背景色のポリゴンを描画
				if (
					(this.CoverEnabled)
					&& ((openGL.Flags & 4u) != 0)
					)
				{
					// With alpha 0 and blending on, the quad leaves the colour buffer unchanged
					// but still writes depth. Without blending it would paint white, which is why
					// the block also requires the Flags 4 bit.
					Module.glColor4d(1.0, 1.0, 1.0, 0.0);
					Module.glBegin(Gl.GL_QUADS);
					try
					{
						Point3 pt = new Point3(
							m_data.ModelData.ImageWidth - 1,
							m_data.ModelData.ImageHeight - 1,
							ushort.MaxValue
						);
						// Unlike the wall, this Z is not multiplied by 1.1, so the cover lies at
						// the model's full height.
						Point3D ptBottom = m_openGL.ModelToD3(pt);
						// Each corner is twice the model's X/Y extent constants, so the cover
						// reaches past the model on every side.
						Module.glVertex3d(D3ViewerConstants.ModelXMin * 2.0, D3ViewerConstants.ModelYMin * 2.0, ptBottom.Z);
						Module.glVertex3d(D3ViewerConstants.ModelXMax * 2.0, D3ViewerConstants.ModelYMin * 2.0, ptBottom.Z);
						Module.glVertex3d(D3ViewerConstants.ModelXMax * 2.0, D3ViewerConstants.ModelYMax * 2.0, ptBottom.Z);
						Module.glVertex3d(D3ViewerConstants.ModelXMin * 2.0, D3ViewerConstants.ModelYMax * 2.0, ptBottom.Z);
					}
					finally
					{
						Module.glEnd();
					}
				}
			}
			finally
			{
				// The restore mirrors the setup: blending off under the same flag test, and the Z
				// scale undone by the inverse factor.
				if ((openGL.Flags & 4u) != 0)
				{
					Module.glDisable(Gl.GL_BLEND);
				}
				if (m_data.ApplicationData.D3RatioZ != 0.0)
				{
					// 3次元モードのＺ軸表示密度のリセット
					Module.glScaled(1.0, 1.0, 1.0 / m_data.ApplicationData.D3RatioZ);
				}
				// Lighting is always turned back on, while texturing is left disabled.
				Module.glEnable(Gl.GL_LIGHTING);
			}
		}
	}
}
