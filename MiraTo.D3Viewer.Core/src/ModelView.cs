/*
 * Keeps the view as two 4x4 matrices, one accumulating rotations and one holding the translation.
 * Matrix multiplies them on each read as translation times rotation, so a point is rotated first
 * and then moved. Every mutator changes or replaces a matrix and then raises Change, so listeners
 * can redraw.
 */
using System;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// 3D 表示の視点 (回転と平行移動) を表します。変更するたびに Change が発生します。
	/// </summary>
	public class ModelView
	{
		private ViewMatrix m_rotateMatrix;
		private ViewMatrix m_translateMatrix;

		/// <summary>
		/// 回転または平行移動が変更されたときに発生します。
		/// </summary>
		public event EventHandler Change;

		public ModelView()
		{
			this.Reset();
		}

		/// <summary>
		/// 平行移動の行列です。[2, 3] が視線方向の移動量 (初期値 DefaultZ) です。
		/// </summary>
		public ViewMatrix TranslateMatrix
		{
			get { return m_translateMatrix; }
		}

		/// <summary>
		/// 平行移動と回転を合わせた行列です。モデルの中心で回転してから画面の軸に沿って移動します。
		/// </summary>
		public ViewMatrix Matrix
		{
			get { return m_translateMatrix * m_rotateMatrix; }
		}

		/// <summary>
		/// 回転なし、カメラ距離 DefaultZ の初期状態に戻します。
		/// </summary>
		public void Reset()
		{
			m_rotateMatrix = new ViewMatrix();
			m_translateMatrix = new ViewMatrix();
			m_translateMatrix[2, 3] = D3ViewerConstants.DefaultZ;
			this.OnChange();
		}

		/// <summary>
		/// 画面の X 軸、Y 軸まわりに回転します (ラジアン)。
		/// </summary>
		public void Rotate(double angleX, double angleY)
		{
			this.Rotate(angleX, angleY, 0.0);
		}

		/// <summary>
		/// 画面の X 軸、Y 軸、Z 軸まわりに回転します (ラジアン)。
		/// </summary>
		public void Rotate(double angleX, double angleY, double angleZ)
		{
			// New rotations are multiplied on the left, so they act after the existing rotation,
			// about the screen axes rather than the model's own. Within one call Z is applied
			// first and X last.
			m_rotateMatrix = ViewMatrix.Rotation(0, angleX) * ViewMatrix.Rotation(1, angleY) * ViewMatrix.Rotation(2, angleZ) * m_rotateMatrix;
			this.OnChange();
		}

		/// <summary>
		/// 現在の位置から画面の軸に沿って移動します。
		/// </summary>
		public void Translate(double x, double y, double z)
		{
			// Edits the existing matrix in place, so a ViewMatrix obtained earlier from
			// TranslateMatrix sees the change. A result taken earlier from Matrix does not,
			// because it is a new product.
			m_translateMatrix[0, 3] += x;
			m_translateMatrix[1, 3] += y;
			m_translateMatrix[2, 3] += z;
			this.OnChange();
		}

		/// <summary>
		/// 初期位置 (0, 0, DefaultZ) からの移動量を設定します。
		/// </summary>
		public void TranslateAbsolute(double x, double y, double z)
		{
			m_translateMatrix[0, 3] = x;
			m_translateMatrix[1, 3] = y;
			m_translateMatrix[2, 3] = D3ViewerConstants.DefaultZ + z;
			this.OnChange();
		}

		private void OnChange()
		{
			if (Change != null)
			{
				Change(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// 4x4 の同次座標変換行列です。new で単位行列になります。
	/// </summary>
	public class ViewMatrix
	{
		private double[,] m_elements = new double[4, 4];

		public ViewMatrix()
		{
			for (int i = 0; i < 4; i++)
			{
				m_elements[i, i] = 1.0;
			}
		}

		public double this[int row, int column]
		{
			get { return m_elements[row, column]; }
			internal set { m_elements[row, column] = value; }
		}

		/// <summary>
		/// 点を変換します。平行移動も含みます。
		/// </summary>
		public Point3D Transform(Point3D point)
		{
			double[] result = new double[3];
			for (int row = 0; row < 3; row++)
			{
				// Only the first three rows are used, with column 3 added as translation. The
				// point is treated as (X, Y, Z, 1), and no homogeneous divide is made.
				result[row] = m_elements[row, 0] * point.X + m_elements[row, 1] * point.Y + m_elements[row, 2] * point.Z + m_elements[row, 3];
			}
			return new Point3D(result[0], result[1], result[2]);
		}

		/// <summary>
		/// axis (0:X, 1:Y, 2:Z) まわりの回転行列を作成します。
		/// </summary>
		internal static ViewMatrix Rotation(int axis, double angle)
		{
			ViewMatrix matrix = new ViewMatrix();
			// i and j are the other two axes in cyclic order: axis 0 gives (1, 2), axis 1 gives
			// (2, 0), axis 2 gives (0, 1). For axis 1 this puts sin at [0, 2] and -sin at [2, 0],
			// the usual Y rotation.
			int i = (axis + 1) % 3;
			int j = (axis + 2) % 3;
			matrix[i, i] = Math.Cos(angle);
			matrix[i, j] = -Math.Sin(angle);
			matrix[j, i] = Math.Sin(angle);
			matrix[j, j] = Math.Cos(angle);
			return matrix;
		}

		public static ViewMatrix operator *(ViewMatrix left, ViewMatrix right)
		{
			ViewMatrix matrix = new ViewMatrix();
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					double sum = 0.0;
					for (int k = 0; k < 4; k++)
					{
						sum += left[row, k] * right[k, column];
					}
					matrix[row, column] = sum;
				}
			}
			return matrix;
		}
	}
}
