/*
 * Builds a grid of 3D surface vertices over the clipped model area. The constructor picks x and y
 * grid lines at even steps set by DivideCountX and DivideCountY and keeps those inside the
 * clipping bounds. It forces the clipping edges in as first and last lines, then converts each
 * grid point with its clipped height through D3ViewOpenGL.ModelToD3. GetVertex returns these
 * stored vertices, while GetInterpolatedVertex makes a vertex for any model point by interpolating
 * height across a triangle of the grid cell around it.
 */
using System;
using System.Drawing;
using System.Collections;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// 座標位置のリスト
    /// </summary>
    internal class ShapeVertices
    {
        /// <summary>
        /// Width and Height count grid lines, not pixels.
        /// </summary>
        public int Width
        {
            get
            {
                return m_xList.Count;
            }
        }
        public int Height
        {
            get
            {
                return m_yList.Count;
            }
        }
        public Point GetModelPoint(int xIndex, int yIndex)
        {
            return new Point(GeneralUtility.GetInteger(m_xList, xIndex), GeneralUtility.GetInteger(m_yList, yIndex));
        }
        public Point3D GetVertex(int xIndex, int yIndex)
        {
            // m_vertices is indexed by x line first, then by y line, matching the nesting built in
            // the constructor.
            return (Point3D)((ArrayList)m_vertices[xIndex])[yIndex];
        }
        public Point3D GetInterpolatedVertex(int x, int y)
        {
            //座標を補完する
            // The grid starts at the clipping edge, so the cell holding the point is looked up in
            // the lists.
            double dividedX = x;
            // Example: lines [100, 250, 500, 799] and x 300 give cell 1, bounded by 250 and 500.
            int xIndex = GetCellIndex(m_xList, x);
            double dividedY = y;
            int yIndex = GetCellIndex(m_yList, y);
            // point1 is the cell corner on its lower grid lines and modelPoint the diagonally
            // opposite corner.
            Point point1 = GetModelPoint(xIndex, yIndex);
            Point modelPoint = GetModelPoint(xIndex + 1, yIndex + 1);
            double baseX;
            double baseY;
            double sideX;
            double sideY;
            double otherX;
            double otherY;
            int interpolatedZ;
            // The nearer of the two diagonal corners becomes the base of a right triangle,
            // completed by the corner sharing its y line (side) and the corner sharing its x line
            // (other); the height comes from the plane through these three.
            if (Math.Sqrt(Math.Pow(x - point1.X, 2) + Math.Pow(y - point1.Y, 2)) < Math.Sqrt(Math.Pow(x - modelPoint.X, 2) + Math.Pow(y - modelPoint.Y, 2)))
            {
                baseX = point1.X;
                baseY = point1.Y;
                sideX = modelPoint.X;
                sideY = point1.Y;
                otherX = point1.X;
                otherY = modelPoint.Y;
            }
            else
            {
                baseX = modelPoint.X;
                baseY = modelPoint.Y;
                sideX = point1.X;
                sideY = modelPoint.Y;
                otherX = modelPoint.X;
                otherY = point1.Y;
            }
            double baseHeight = m_data.GetClippedHeight((int)baseX, (int)baseY);
            double sideHeight = m_data.GetClippedHeight((int)sideX, (int)sideY);
            double otherHeight = m_data.GetClippedHeight((int)otherX, (int)otherY);
            double dyOther = otherY - baseY;
            double dxSide = sideX - baseX;
            double dySide = sideY - baseY;
            double dxOther = otherX - baseX;
            // The denominator is zero when the triangle collapses, as when neighbouring grid lines
            // coincide, and the height is then read directly at the point.
            double denominator = dxSide * dyOther - dxOther * dySide;
            if (denominator != 0.0)
            {
                double dhOther = otherHeight - baseHeight;
                double dhSide = sideHeight - baseHeight;
                // Example: base (0,0) at 100, side (10,0) at 120, other (0,10) at 80; point (4,3)
                // gives 100 + 8 − 6 = 102, and the result is truncated to int.
                interpolatedZ = (int)(baseHeight - ((dhSide * dxOther - dhOther * dxSide) * (dividedY - baseY) + (dhOther * dySide - dhSide * dyOther) * (dividedX - baseX)) / denominator);
            }
            else
            {
                interpolatedZ = m_data.GetClippedHeight(x, y);
            }
            Point3 point3 = new Point3(x, y, interpolatedZ);
            // The interpolated point goes through the same ModelToD3 conversion as the stored
            // vertices.
            Point3D point3d = m_openGL.ModelToD3(point3);
            return new Point3D(point3d.X, point3d.Y, point3d.Z);
        }

        #region 内部メソッド

        /// <summary>
        /// The index of the grid cell whose first line is the last one at or before value.
        /// </summary>
        private static int GetCellIndex(ArrayList list, int value)
        {
            // The scan stops at Count − 2, so index + 1 stays within the list whenever it holds
            // two or more lines; values before the first line give 0 and values past the last line
            // give the final cell.
            int index = 0;
            while (index < list.Count - 2 && GeneralUtility.GetInteger(list, index + 1) <= value)
            {
                index++;
            }
            return index;
        }

        //コンストラクタ
        public ShapeVertices(D3ViewerData data, D3ViewOpenGL openGL)
        {
            m_data = data;
            m_openGL = openGL;
            Rectangle clippingBounds = m_openGL.GetClippingBounds();
            m_xList = new ArrayList();
            // Example: ImageWidth 1000, DivideCountX 4, clipping Left 100 and Right 800: steps 0,
            // 250, 500, 750, 1000 keep 250, 500, 750, and the edges make the list [100, 250, 500,
            // 750, 799].
            double divideX = data.ModelData.ImageWidth / (double)(data.ApplicationData.DivideCountX);
            for (double posX = 0.0D; posX <= data.ModelData.ImageWidth; posX += divideX)
            {
                int x1 = (int)posX;
                // Top is passed as y, so for bounds of nonzero height the test depends on x alone.
                if (clippingBounds.Contains(x1, clippingBounds.Top))
                {
                    m_xList.Add(x1);
                }
            }
            if (m_xList.Count == 0 || GeneralUtility.GetInteger(m_xList, 0) != clippingBounds.Left)
            {
                m_xList.Insert(0, clippingBounds.Left);
            }
            // The far edge is stored as Right − 1 because Rectangle.Right lies just outside the
            // rectangle.
            if (GeneralUtility.GetInteger(m_xList, m_xList.Count - 1) != clippingBounds.Right - 1)
            {
                m_xList.Add(clippingBounds.Right - 1);
            }
            m_yList = new ArrayList();
            double divideY = data.ModelData.ImageHeight / (double)(data.ApplicationData.DivideCountY);
            for (double posY = 0.0D; posY <= data.ModelData.ImageHeight; posY += divideY)
            {
                int y1 = (int)posY;
                if (clippingBounds.Contains(clippingBounds.Left, y1))
                {
                    m_yList.Add(y1);
                }
            }
            if (m_yList.Count == 0 || GeneralUtility.GetInteger(m_yList, 0) != clippingBounds.Top)
            {
                m_yList.Insert(0, clippingBounds.Top);
            }
            if (GeneralUtility.GetInteger(m_yList, m_yList.Count - 1) != clippingBounds.Bottom - 1)
            {
                m_yList.Add(clippingBounds.Bottom - 1);
            }
            // One vertex per grid point, from the clipped height there, in the same ModelToD3
            // space that GetInterpolatedVertex uses.
            m_vertices = new ArrayList();
            for (int xIndex = 0; xIndex < Width; xIndex++)
            {
                ArrayList vector = new ArrayList();
                m_vertices.Add(vector);
                int modelX = GeneralUtility.GetInteger(m_xList, xIndex);
                for (int yIndex = 0; yIndex < Height; yIndex++)
                {
                    int modelY = GeneralUtility.GetInteger(m_yList, yIndex);
                    int modelZ = data.GetClippedHeight(modelX, modelY);
                    Point3 point3 = new Point3(modelX, modelY, modelZ);
                    Point3D point3d = openGL.ModelToD3(point3);
                    vector.Add(point3d);
                }
            }
        }
        #endregion

        #region メンバ変数

        private D3ViewerData m_data;
        private D3ViewOpenGL m_openGL;
        private ArrayList m_xList;
        private ArrayList m_yList;
        private ArrayList m_vertices;
        #endregion
    }
}
