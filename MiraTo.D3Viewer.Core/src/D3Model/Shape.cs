/*
 * Renders the height-map surface as lit triangles or as a wireframe, compiling the geometry once
 * into an OpenGL display list and replaying that list on every later Render. Render picks the
 * texture and the lighting mode each time, then either builds the list through DrawPolygon or
 * DrawWireframe or simply calls the existing list. Both drawing paths read the grid from the
 * wrapper's Vertices, take colors from the clipped height and multiply Z by D3RatioZ. Dispose
 * deletes the list only if one was compiled.
 */
using System;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core.Utility;
using System.Drawing;

namespace MiraTo.D3Viewer.Core.D3Model
{
	/// <summary>
	/// 3D形状を表します。
	/// </summary>
	class Shape : D3ModelBase
	{
		private D3ViewOpenGL m_openGL;
		private D3ViewerData m_data;
		/// <summary>
		/// Set only after a list compiles. Settings read while compiling, such as display mode,
		/// colors and D3RatioZ, stay fixed in the list for the life of this object.
		/// </summary>
		private bool m_listed;
		private uint m_listID;
		/// <summary>
		/// Shape オブジェクトを初期化します。
		/// </summary>
		/// <param name="openGL">OpenGL ラッパオブジェクト。</param>
		/// <param name="data">データ イメージを表す D3ViewerData オブジェクト。</param>
		public Shape(D3ViewOpenGL openGL, D3ViewerData data)
		{
			m_openGL = openGL;
			m_data = data;

			m_listed = false;
		}

		/// <summary>
		/// Shape が使用しているリソースを解放します。
		/// </summary>
		public void Dispose()
		{
			if (m_listed)
			{
				Module.glDeleteLists(m_listID, 1);
			}
		}

		/// <summary>
		/// 描画処理を行います。
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override void Render()
		{
			// Z inversion is applied outside the list and undone in the finally block, so the
			// second -1 scale restores the matrix even if drawing throws.
			if (m_data.ApplicationData.InvertZ)
				Module.glScaled(1.0, 1.0, -1.0);

			try
			{
				// Texture selection comes before glNewList, so it runs on every call rather than
				// being replayed from the list.
				if (m_data.ApplicationData.D3DispMode != DisplayMethods.WireFrame)
				{
					if (m_data.ApplicationData.MixShadingData.Enabled)
						this.m_openGL.SelectTexture(RenderingTextureType.MixShading);
					else
						this.m_openGL.SelectTexture(RenderingTextureType.D3);
				}

				if (!m_listed)
				{
					m_listID = Module.glGenLists(1);

					Module.glNewList(m_listID, Gl.GL_COMPILE);

					try
					{
						Color color = Color.White;
						m_openGL.SetMaterialColor(color);
						Rectangle clippingBounds = m_openGL.GetClippingBounds();

						bool colored;

						// Vertex colors are always used for wireframe, and for surface only with
						// the VertexColor method; texture and brightness modes keep the white
						// material set above.
						switch (m_data.ApplicationData.D3DispMode)
						{
							case DisplayMethods.Surface :
								colored = (m_data.ApplicationData.SurfaceDrawingMethod == SurfaceDrawingMethods.VertexColor);
								break;
							case DisplayMethods.WireFrame :
								colored = true;
								break;
							default :
								colored = false;
								break;
						}

						// Any display mode not listed here leaves the compiled list empty.
						switch (m_data.ApplicationData.D3DispMode)
						{
							case DisplayMethods.Texture:
							case DisplayMethods.Surface:
							case DisplayMethods.Brightness:
							case DisplayMethods.TextureSurfaceBlend:
								this.DrawPolygon(colored, clippingBounds);
								break;
							case DisplayMethods.WireFrame :
								this.DrawWireframe(colored, clippingBounds);
								break;
						}

					}
					finally
					{
						// glEndList runs in finally so that a failed compile still closes the
						// list; m_listed then stays false and the next Render compiles again with
						// a new ID.
						Module.glEndList();
					}

					m_listed = true;
				}

				// Strict color-light mode ends up on only when D3RatioZ is 0, in which case every
				// scaled Z is 0 and the surface is flat.
				m_openGL.EnableStrictColorLight(false);
				if (m_data.ApplicationData.D3RatioZ == 0)
				{
					m_openGL.EnableStrictColorLight(true);
				}

				Module.glCallList(m_listID);
			}
			finally
			{
				if (m_data.ApplicationData.InvertZ)
					Module.glScaled(1.0, 1.0, -1.0);
			}
		}

		private void DrawPolygon(bool colored, Rectangle clippingBounds)
		{
			ShapeVertices vertices = this.m_openGL.Vertices;
			
			Module.glEnable(Gl.GL_TEXTURE_2D);

			Module.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
			
			// Each grid vertex's normal is the sum of the normals of up to four adjoining
			// triangles, with Z scaled by D3RatioZ first so that shading matches the drawn
			// heights. The corner (0, 0) gets only the last case, an edge point gets two and an
			// inner point gets four.
			Point3D[,] triangleNormals = new Point3D[vertices.Width, vertices.Height];

			for (int h = 0; h < vertices.Width; h++)
			{
				for (int v = 0; v < vertices.Height; v++)
				{
					Point3D normal = new Point3D (0, 0, 0);

					if (h > 0 && v > 0)
					{
						// 三角形(3, 1, 0).

						int hp = h - 1, vp = v - 1;

						Point3D p0 = vertices.GetVertex(h, v);
						Point3D p1 = vertices.GetVertex(hp, v);
						Point3D p3 = vertices.GetVertex(h, vp);

						Point3D temp = new Point3D(p3.X, p3.Y, m_data.ApplicationData.D3RatioZ * p3.Z);
						Point3D temp2 = new Point3D(p1.X, p1.Y, m_data.ApplicationData.D3RatioZ * p1.Z);
						Point3D temp3 = new Point3D(p0.X, p0.Y, m_data.ApplicationData.D3RatioZ * p0.Z);

						Point3D triangleNormal = D3Utility.GetNormal(temp3, temp2, temp);

						normal += triangleNormal;
					}

					if (h > 0 && v < vertices.Height - 1)
					{
						// 三角形(3, 0, 2).

						int hp = h - 1, vn = v + 1;

						Point3D p0 = vertices.GetVertex(h, v);
						Point3D p2 = vertices.GetVertex(h, vn);
						Point3D p3 = vertices.GetVertex(hp, v);

						Point3D temp = new Point3D(p3.X, p3.Y, m_data.ApplicationData.D3RatioZ * p3.Z);
						Point3D temp2 = new Point3D(p2.X, p2.Y, m_data.ApplicationData.D3RatioZ * p2.Z);
						Point3D temp3 = new Point3D(p0.X, p0.Y, m_data.ApplicationData.D3RatioZ * p0.Z);

						Point3D triangleNormal = D3Utility.GetNormal(temp3, temp2, temp);

						normal += triangleNormal;
					}

					if (h < vertices.Width - 1 && v > 0)
					{
						// 三角形(1, 2, 0).
						int hn = h + 1, vp = v - 1;

						Point3D p0 = vertices.GetVertex(h, v);
						Point3D p1 = vertices.GetVertex(h, vp);
						Point3D p2 = vertices.GetVertex(hn, v);

						Point3D temp = new Point3D(p2.X, p2.Y, m_data.ApplicationData.D3RatioZ * p2.Z);
						Point3D temp2 = new Point3D(p1.X, p1.Y, m_data.ApplicationData.D3RatioZ * p1.Z);
						Point3D temp3 = new Point3D(p0.X, p0.Y, m_data.ApplicationData.D3RatioZ * p0.Z);

						Point3D triangleNormal = D3Utility.GetNormal(temp3, temp2, temp);

						normal += triangleNormal;
					}

					if (h < vertices.Width - 1 && v < vertices.Height - 1)
					{
						// 三角形(0, 2, 3).
						int hn = h + 1, vn = v + 1;

						Point3D p0 = vertices.GetVertex(h, v);
						Point3D p2 = vertices.GetVertex(hn, v);
						Point3D p3 = vertices.GetVertex(h, vn);

						Point3D temp = new Point3D(p3.X, p3.Y, m_data.ApplicationData.D3RatioZ * p3.Z);
						Point3D temp2 = new Point3D(p2.X, p2.Y, m_data.ApplicationData.D3RatioZ * p2.Z);
						Point3D temp3 = new Point3D(p0.X, p0.Y, m_data.ApplicationData.D3RatioZ * p0.Z);

						Point3D triangleNormal = D3Utility.GetNormal(temp3, temp2, temp);

						normal += triangleNormal;
					}

					// GetNormal returns an unnormalized cross product, so larger adjoining
					// triangles weigh more in the sum before this single normalization.
					normal.Normalize();

					triangleNormals[h, v] = normal;
				}
			}

			Module.glBegin(Gl.GL_TRIANGLES);
			try
			{
				// Each grid cell between (w, h) and (w + 1, h + 1) becomes two triangles, 0-1-3
				// and 2-3-1, sharing the 1-3 diagonal. A 3 by 3 grid gives 4 cells, 8 triangles
				// and 24 vertices.
				for (int h = 0; h < vertices.Height - 1; h++)
				{
					for (int w = 0; w < vertices.Width - 1; w++)
					{
						int nw = w + 1;
						int nh = h + 1;

						// 0 1
						// 3 2

						Point d2Point0 = vertices.GetModelPoint(w, h);
						Point d2Point1 = vertices.GetModelPoint(nw, h);
						Point d2Point3 = vertices.GetModelPoint(w, nh);
						Point d2Point2 = vertices.GetModelPoint(nw, nh);

						Point3D vertPoint0 = vertices.GetVertex(w, h);
						Point3D vertPoint1 = vertices.GetVertex(nw, h);
						Point3D vertPoint3 = vertices.GetVertex(w, nh);
						Point3D vertPoint2 = vertices.GetVertex(nw, nh);

						// Vertex0.
						this.SetTriangleVertex(d2Point0, colored, vertPoint0, triangleNormals[w, h]);

						// Vertex1.
						this.SetTriangleVertex(d2Point1, colored, vertPoint1, triangleNormals[nw, h]);

						// Vertex3.
						this.SetTriangleVertex(d2Point3, colored, vertPoint3, triangleNormals[w, nh]);

						// Vertex2.
						this.SetTriangleVertex(d2Point2, colored, vertPoint2, triangleNormals[nw, nh]);

						// Vertex3.
						this.SetTriangleVertex(d2Point3, colored, vertPoint3, triangleNormals[w, nh]);

						// Vertex1.
						this.SetTriangleVertex(d2Point1, colored, vertPoint1, triangleNormals[nw, h]);
					}

				}
			}
			finally
			{
				Module.glEnd();
			}
		}

		private void SetTriangleVertex(Point d2Point, bool colored, Point3D vertex, Point3D normal)
		{
			int height = this.m_data.GetClippedHeight(d2Point.X, d2Point.Y);
			// OpenGL attaches the current normal, texture coordinate and color to each vertex when
			// it is emitted, so all of these must be set before SetVertex.
			Module.glNormal3d(normal.X, normal.Y, normal.Z);
			this.m_openGL.SetTexturePoint(d2Point);
			if (colored)
			{
				this.m_openGL.SetMaterialColor(this.m_data.GetColor(height));
			}
			// Z is scaled by the same D3RatioZ that was used for the normals.
			vertex.Z = m_data.ApplicationData.D3RatioZ * vertex.Z;
			this.m_openGL.SetVertex(vertex);
		}

		private void DrawWireframe(bool colored, Rectangle clippingBounds)
		{
			ShapeVertices vertices = this.m_openGL.Vertices;
			// Lines are drawn untextured under strict color lighting, which is switched off again
			// after glEnd.
			m_openGL.EnableStrictColorLight(true);
			Module.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
			Module.glDisable(Gl.GL_TEXTURE_2D);
			Module.glBegin(Gl.GL_LINES);
			try
			{
				// Horizontal lines join neighbors along each row, and vertical lines join
				// neighbors along each column. A 4 by 3 grid gives 3 x 3 = 9 horizontal and 4 x 2
				// = 8 vertical segments.
				if (m_data.ApplicationData.WireframeData.XVisible)
				{
					for (int v = 0; v < vertices.Height; v++)
					{
						for (int h = 0; h < vertices.Width - 1; h++)
						{
							int nh = h + 1;

							Point d2Point0 = vertices.GetModelPoint(h, v);
							Point d2Point1 = vertices.GetModelPoint(nh, v);

							this.SetLineVertex(d2Point0, colored);
							this.SetLineVertex(d2Point1, colored);
						}
					}
				}

				if (m_data.ApplicationData.WireframeData.YVisible)
				{
					for (int h = 0; h < vertices.Width; h++)
					{
						for (int v = 0; v < vertices.Height - 1; v++)
						{
							int nv = v + 1;

							Point d2Point0 = vertices.GetModelPoint(h, v);
							Point d2Point1 = vertices.GetModelPoint(h, nv);

							this.SetLineVertex(d2Point0, colored);
							this.SetLineVertex(d2Point1, colored);
						}
					}
				}
			}
			finally
			{
				Module.glEnd();
			
			}

			m_openGL.EnableStrictColorLight(false);
		}

		private void SetLineVertex (Point point, bool colored)
		{
			int height = this.m_data.GetClippedHeight(point.X, point.Y);

			if (colored)
			{
				this.m_openGL.SetMaterialColor(this.m_data.GetColor(height));
			}
			else
			{
				// White is set explicitly so that the previous vertex's color isn't carried over
				// when coloring is off.
				this.m_openGL.SetMaterialColor(Color.White);
			}

			// Unlike the polygon path, line vertices are built from the model point and its
			// clipped height rather than read from the grid's stored vertices.
			Point3D vertex = this.m_openGL.ModelToD3(new MiraTo.D2Model.Roi.Point3(point.X, point.Y, height));
			vertex.Z = m_data.ApplicationData.D3RatioZ * vertex.Z;
			this.m_openGL.SetVertex(vertex);
		}
	}
}
