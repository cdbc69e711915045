/*
 * Builds and draws the boundary of a pixel region given as points: CreateOutline fills a grid that
 * covers the region's bounds, marks the filled cells that touch the background or the edge of the
 * bounds, and walks those cells into polylines stored in pointLists. Draw later strokes each
 * stored polyline with a pen that keeps a fixed device width under the current transform, and can
 * centre a label on the bounds. The bounds and the horizontal runs come from D2Utility. rectBounds
 * is shared state: traced points are stored in image coordinates by adding its offset, and
 * GetBackPoint subtracts that offset again to read the grid. Each CreateOutline call replaces the
 * previous outline, and Draw strokes nothing until one has produced points.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MiraTo.D2Model.Drawing
{
    /// <summary>
    /// Draws a outline.
    /// </summary>
    public class D2Outline : ID2Model, IDisposable
    {
        #region Internal Class
        /// <summary>
        /// Direction enumeration
        /// </summary>
        private enum Direction { Left = 0, Up, Right, Down };
        #endregion


        #region Constant Values
        /// <summary>
        /// Cell states of the working grid. BACK is outside the region, REGION is inside it, and
        /// OUTLINE is a boundary cell not yet traced. Tracing turns each visited boundary cell back
        /// into REGION, so the neighbour rules never follow the same cell twice.
        /// </summary>
        private const byte BACK = 0;
        private const byte REGION = 1;
        private const byte OUTLINE = 2;
        #endregion


        #region Fields
        private bool bEnabled = true;
        /// <summary>
        /// Traced polylines, each an ArrayList of PointS in image coordinates. One trace can add
        /// several lists, because each back-point jump starts a new one, and some of them can be
        /// empty.
        /// </summary>
        private ArrayList pointLists = new ArrayList();
        private Color color = Color.Black;
        private int lineWidth = 1;
        /// <summary>
        /// Horizontal runs of the last point set, used to fill the grid and by IsIncluded.
        /// CreateOutline sets it to null first, and it is rebuilt only when the bounds are not
        /// empty.
        /// </summary>
        private ArrayList lineList = null;
        private string strLabel = string.Empty;
        private Font font = null;
        private Color labelColor = Color.Empty;

        /// <summary>
        /// Bounds from the last CreateOutline. Left/Top is the offset between grid cells and image
        /// coordinates, and the centre places the label.
        /// </summary>
        private Rectangle rectBounds;
        /// <summary>
        /// Draw field size, handed to D2Utility.GetBounds together with the points.
        /// </summary>
        private int iWidth;
        private int iHeight;
        #endregion


        #region Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="size">Size of draw field</param>
        public D2Outline(Size size)
            : this(size.Width, size.Height)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="iWidth">The width of the draw field.</param>
        /// <param name="iHeight">The height of the draw field.</param>
        public D2Outline(int iWidth, int iHeight)
        {
            // These asserts act only in debug builds. In other builds any size is stored as given.
            Debug.Assert(iWidth > 0);
            Debug.Assert(iHeight > 0);
            this.iWidth = iWidth;
            this.iHeight = iHeight;
        }

        /// <summary>
        /// Draws the line using the specified Graphics and Rectangle.
        /// </summary>
        /// <param name="g">The Graphics object in which to draw.</param>
        /// <param name="clipRect">The clipping rectangle in which to draw.
        /// Not used in this method.</param>
        public void Draw(Graphics g, Rectangle clipRect)
        {
            // Draw outline
            if (pointLists.Count > 0)
            {
                // Graphics.Transform returns a new Matrix, so it is disposed as soon as its scale
                // entries are read.
                Matrix mtxTransform = g.Transform;
                // Inverting the larger of the two scales keeps the line about lineWidth device
                // pixels wide. With X scale 2 and Y scale 4, max(0.5, 0.25) = 0.5, so a width of 2
                // becomes 1 world unit, which is 2 to 4 device pixels.
                float fScale = Math.Max(1.0f / mtxTransform.Elements[0], 1.0f / mtxTransform.Elements[3]);
                mtxTransform.Dispose();
                using (Pen pen = new Pen(color, lineWidth * fScale))
                {
                    // Lists that a back-point jump left empty are skipped by the Count test below.
                    foreach (ArrayList pointList in pointLists)
                    {
                        if (pointList.Count > 0)
                        {
                            // A single point would draw nothing, so it is stretched into a segment
                            // one unit long to the right, which makes it visible.
                            if (pointList.Count == 1)
                            {
                                PointS point1 = (PointS)pointList[0];
                                PointS point2 = new PointS((short)(point1.X + 1), point1.Y);
                                g.DrawLine(pen, point1.X, point1.Y, point2.X, point2.Y);
                            }
                            else
                            {
                                // Each neighbouring pair becomes its own segment. A list started
                                // by a back-point jump begins with a point that is already in an
                                // older list, so the pieces join on screen.
                                for (int i = 0; i < pointList.Count - 1; i++)
                                {
                                    PointS point1 = (PointS)pointList[i];
                                    PointS point2 = (PointS)pointList[i + 1];

                                    g.DrawLine(pen, point1.X, point1.Y, point2.X, point2.Y);
                                }
                            }
                        }
                    }
                }
            }

            // Draw Label
            if (!string.IsNullOrEmpty(strLabel) && font != null && labelColor != Color.Empty)
            {
                // Integer centre of the bounds. With Left 10 and Right 21 the X is 31 / 2 = 15,
                // rounded down.
                Point ptCenter = new Point(
                    (rectBounds.Left + rectBounds.Right) / 2,
                    (rectBounds.Top + rectBounds.Bottom) / 2);
                
                // The label is measured with the current Graphics so it can be centred on that
                // point in both axes.
                SizeF szText = g.MeasureString(strLabel, font);
                RectangleF rectText = new RectangleF(
                    ptCenter.X - (szText.Width / 2.0f),
                    ptCenter.Y - (szText.Height / 2.0f),
                    szText.Width,
                    szText.Height);
                using (Brush brush = new SolidBrush(labelColor))
                    g.DrawString(strLabel, font, brush, rectText);
            }
        }

        /// <summary>
        /// Releases all resources used by an instance of this object.
        /// </summary>
        public void Dispose()
        {
            // Every point list is emptied and the collection reference is dropped.
            if (pointLists != null)
            {
                foreach (ArrayList pointList in pointLists)
                    pointList.Clear();
                pointLists.Clear();
                pointLists = null;
            }

            if (lineList != null)
                lineList.Clear();

            // The font reference is cleared without disposing the font.
            font = null;
        }

        /// <summary>
        /// Creates outline for the specified points.
        /// </summary>
        /// <param name="points">Array of points which sperates the boundery and non-boundery.</param>
        public void CreateOutline(PointS[] points)
        {
            // Clearing the old lists first means an early return below leaves no outline to draw.
            foreach (ArrayList pointList in pointLists)
                pointList.Clear();
            pointLists.Clear();
            if (lineList != null)
            {
                lineList.Clear();
                lineList = null;
            }

            // Get Bounds
            rectBounds = D2Utility.GetBounds(points, iWidth, iHeight);
            // With empty bounds, lineList stays null and no grid is built.
            if (rectBounds.IsEmpty)
                return;

            // Get Line List
            lineList = D2Utility.GetLineList(points);
            // With no runs there is nothing to fill or trace.
            if (lineList.Count == 0)
                return;

            // Initialize Region
            byte[,] region = new byte[rectBounds.Width, rectBounds.Height];
            // Each run is horizontal at pt1.Y and covers pt1.X through pt2.X inclusive. It is
            // shifted by the bounds offset into grid indices, so runs have to lie within
            // rectBounds.
            foreach (D2Utility.LineS line in lineList)
            {
                int y = line.pt1.Y;
                for (int x = line.pt1.X; x <= line.pt2.X; x++)
                    region[x - rectBounds.Left, y - rectBounds.Top] = REGION;
            }

            // Extrude Outline
            int iOutlineCount = 0;
            // A filled cell becomes a boundary cell when it lies on the edge of the grid or has a
            // BACK cell among its 8 neighbours. In a fully filled 3×3 grid, the 8 edge cells
            // become OUTLINE and the centre stays REGION, so iOutlineCount is 8.
            for (int y = 0; y < rectBounds.Height; y++)
            {
                for (int x = 0; x < rectBounds.Width; x++)
                {
                    if (region[x, y] == REGION)
                    {
                        // If x==0 || x==Width-1 || y==0 || y==Height-1
                        bool bOutline = true;
                        // Only interior cells have all 8 neighbours inside the array. Cells on the
                        // grid edge skip the test and count as boundary.
                        if (x > 0 && x < (rectBounds.Width - 1)
                            && y > 0 && y < (rectBounds.Height - 1))
                        {
                            bOutline = false;
                            // Only BACK counts here, so neighbours already turned into OUTLINE
                            // earlier in the scan do not change the result.
                            if (region[x - 1, y - 1] == BACK
                                || region[x, y - 1] == BACK
                                || region[x + 1, y - 1] == BACK
                                || region[x - 1, y] == BACK
                                || region[x + 1, y] == BACK
                                || region[x - 1, y + 1] == BACK
                                || region[x, y + 1] == BACK
                                || region[x + 1, y + 1] == BACK)
                            {
                                bOutline = true;
                            }
                        }

                        if (bOutline)
                        {
                            region[x, y] = OUTLINE;
                            // This count limits the length of each trace through the step guard
                            // below.
                            iOutlineCount++;
                        }
                    }
                }
            }

            // Trace Outline
            for (int y = 0; y < rectBounds.Height; y++)
            {
                // The row-major scan starts a new trace at every boundary cell that earlier traces
                // did not reach, for example the rim of a hole.
                for (int x = 0; x < rectBounds.Width; x++)
                {
                    // Skip if not OUTLINE
                    if (region[x, y] != OUTLINE)
                        continue;

                    // Start Position
                    PointS ptStart = new PointS(x, y);
                    // posCurrent and ptStart are grid coordinates. Only the stored list points
                    // carry the image offset.
                    PointS posCurrent = new PointS(x, y);

                    // Initial Direction
                    ArrayList pointListList = new ArrayList();
                    // pointListList gathers every list produced by this trace. pointList is always
                    // the newest one, and each step appends to it.
                    ArrayList pointList = new ArrayList();
                    pointListList.Add(pointList);

                    // Go down from start point
                    region[x, y] = REGION;
                    // The start is marked visited before the first step, so the neighbour rules
                    // cannot walk back onto it. Only a back-point jump can land on it, and
                    // otherwise closing the loop is left to the end-point check. No unvisited
                    // boundary cell lies in earlier rows, so the trace begins heading down.
                    Direction directionCurrent = Direction.Down;

                    int iStepCount = 0;
                    // The walk ends when it reaches the start again, when no back point is found,
                    // or when the step guard trips.
                    while (true)
                    {
                        // Save Current Position to PointList
                        AddPoint(pointList, posCurrent);

                        // Next Direction
                        Direction directionNext = directionCurrent;
                        PointS posNext = posCurrent;

                        // Check Approximate Point
                        #region Code
                        int iLeft = posCurrent.X - 1;
                        int iRight = posCurrent.X + 1;
                        int iUp = posCurrent.Y - 1;
                        int iDown = posCurrent.Y + 1;
                        // These flags guard every neighbour read. Where a branch reads a diagonal
                        // cell without its own flag, the earlier conditions in the same expression
                        // have already checked both axes.
                        bool bLeft = (iLeft >= 0);
                        bool bRight = (iRight < rectBounds.Width);
                        bool bUp = (iUp >= 0);
                        bool bDown = (iDown < rectBounds.Height);
                        // Set when the back-point search finds nothing, which ends this trace.
                        bool bFail = false;
                        // Each heading tries its neighbours in a fixed order. First it turns a
                        // quarter clockwise when that cell and the cell straight ahead are both
                        // boundary cells and a diagonal test passes. Next it keeps the heading,
                        // then takes that same turn, then the opposite turn. As a last resort it
                        // jumps back along the trace.
                        switch (directionCurrent)
                        {
                            case Direction.Left:
                                // When moving left with both left and up open, it turns up if the
                                // up-right cell is background or the up-left cell is a boundary
                                // cell. Otherwise it continues left.
                                if (bLeft && region[iLeft, posCurrent.Y] == OUTLINE
                                    && bUp && region[posCurrent.X, iUp] == OUTLINE
                                    && bRight && region[iRight, iUp] == BACK)
                                {
                                    posNext = new PointS(posCurrent.X, (short)iUp);
                                    directionNext = Direction.Up;
                                }
                                else if (bLeft && region[iLeft, posCurrent.Y] == OUTLINE
                                    && bUp && region[posCurrent.X, iUp] == OUTLINE
                                    && region[iLeft, iUp] == OUTLINE)
                                {
                                    posNext = new PointS(posCurrent.X, (short)iUp);
                                    directionNext = Direction.Up;
                                }
                                else if (bLeft && region[iLeft, posCurrent.Y] == OUTLINE)
                                    posNext = new PointS((short)iLeft, posCurrent.Y);
                                else if (bUp && region[posCurrent.X, iUp] == OUTLINE)
                                {
                                    posNext = new PointS(posCurrent.X, (short)iUp);
                                    directionNext = Direction.Up;
                                }
                                else if (bDown && region[posCurrent.X, iDown] == OUTLINE)
                                {
                                    posNext = new PointS(posCurrent.X, (short)iDown);
                                    directionNext = Direction.Down;
                                }
                                else // Back Point
                                {
                                    // No boundary neighbour is left, so the walk resumes from the
                                    // most recent traced point that still has one. A new list is
                                    // started there, so the jump is not drawn as a line.
                                    PointS ptBack = new PointS();
                                    if (!GetBackPoint(posCurrent, pointListList, region, ref ptBack, ref directionNext))
                                        bFail = true;
                                    else
                                    {
                                        posNext = ptBack;
                                        pointList = new ArrayList();
                                        pointListList.Add(pointList);
                                        // This cancels the increment below, so a jump does not
                                        // count as a step.
                                        iStepCount--;
                                    }
                                }
                                break;
                            case Direction.Right:
                                // Moving right mirrors moving left: it turns down when the
                                // down-left cell is background or the down-right cell is a
                                // boundary cell.
                                if (bRight && region[iRight, posCurrent.Y] == OUTLINE
                                    && bDown && region[posCurrent.X, iDown] == OUTLINE
                                    && bLeft && region[iLeft, iDown] == BACK)
                                {
                                    posNext = new PointS(posCurrent.X, (short)iDown);
                                    directionNext = Direction.Down;
                                }
                                else if (bRight && region[iRight, posCurrent.Y] == OUTLINE
                                    && bDown && region[posCurrent.X, iDown] == OUTLINE
                                    && region[iRight, iDown] == OUTLINE)
                                {
                                    posNext = new PointS(posCurrent.X, (short)iDown);
                                    directionNext = Direction.Down;
                                }
                                else if (bRight && region[iRight, posCurrent.Y] == OUTLINE)
                                    posNext = new PointS((short)iRight, posCurrent.Y);
                                else if (bDown && region[posCurrent.X, iDown] == OUTLINE)
                                {
                                    posNext = new PointS(posCurrent.X, (short)iDown);
                                    directionNext = Direction.Down;
                                }
                                else if (bUp && region[posCurrent.X, iUp] == OUTLINE)
                                {
                                    posNext = new PointS(posCurrent.X, (short)iUp);
                                    directionNext = Direction.Up;
                                }
                                else // Back Point
                                {
                                    PointS ptBack = new PointS();
                                    if (!GetBackPoint(posCurrent, pointListList, region, ref ptBack, ref directionNext))
                                        bFail = true;
                                    else
                                    {
                                        posNext = ptBack;
                                        pointList = new ArrayList();
                                        pointListList.Add(pointList);
                                        iStepCount--;
                                    }
                                }
                                break;
                            case Direction.Up:
                                // Moving up turns right when the down-right cell is background or
                                // the up-right cell is a boundary cell.
                                if (bRight && region[iRight, posCurrent.Y] == OUTLINE
                                    && bUp && region[posCurrent.X, iUp] == OUTLINE
                                    && bDown && region[iRight, iDown] == BACK)
                                {
                                    posNext = new PointS((short)iRight, posCurrent.Y);
                                    directionNext = Direction.Right;
                                }
                                else if (bRight && region[iRight, posCurrent.Y] == OUTLINE
                                    && bUp && region[posCurrent.X, iUp] == OUTLINE
                                    && region[iRight, iUp] == OUTLINE)
                                {
                                    posNext = new PointS((short)iRight, posCurrent.Y);
                                    directionNext = Direction.Right;
                                }
                                else if (bUp && region[posCurrent.X, iUp] == OUTLINE)
                                    posNext = new PointS(posCurrent.X, (short)iUp);
                                else if (bRight && region[iRight, posCurrent.Y] == OUTLINE)
                                {
                                    posNext = new PointS((short)iRight, posCurrent.Y);
                                    directionNext = Direction.Right;
                                }
                                else if (bLeft && region[iLeft, posCurrent.Y] == OUTLINE)
                                {
                                    posNext = new PointS((short)iLeft, posCurrent.Y);
                                    directionNext = Direction.Left;
                                }
                                else // Back Point
                                {
                                    PointS ptBack = new PointS();
                                    if (!GetBackPoint(posCurrent, pointListList, region, ref ptBack, ref directionNext))
                                        bFail = true;
                                    else
                                    {
                                        posNext = ptBack;
                                        pointList = new ArrayList();
                                        pointListList.Add(pointList);
                                        iStepCount--;
                                    }
                                }
                                break;
                            case Direction.Down:
                                // Moving down turns left when the up-left cell is background or
                                // the down-left cell is a boundary cell.
                                if (bLeft && region[iLeft, posCurrent.Y] == OUTLINE
                                    && bDown && region[posCurrent.X, iDown] == OUTLINE
                                    && bUp && region[iLeft, iUp] == BACK)
                                {
                                    posNext = new PointS((short)iLeft, posCurrent.Y);
                                    directionNext = Direction.Left;
                                }
                                else if (bLeft && region[iLeft, posCurrent.Y] == OUTLINE
                                    && bDown && region[posCurrent.X, iDown] == OUTLINE
                                    && region[iLeft, iDown] == OUTLINE)
                                {
                                    posNext = new PointS((short)iLeft, posCurrent.Y);
                                    directionNext = Direction.Left;
                                }
                                else if (bDown && region[posCurrent.X, iDown] == OUTLINE)
                                    posNext = new PointS(posCurrent.X, (short)iDown);
                                else if (bLeft && region[iLeft, posCurrent.Y] == OUTLINE)
                                {
                                    posNext = new PointS((short)iLeft, posCurrent.Y);
                                    directionNext = Direction.Left;
                                }
                                else if (bRight && region[iRight, posCurrent.Y] == OUTLINE)
                                {
                                    posNext = new PointS((short)iRight, posCurrent.Y);
                                    directionNext = Direction.Right;
                                }
                                else // Back Point
                                {
                                    PointS ptBack = new PointS();
                                    if (!GetBackPoint(posCurrent, pointListList, region, ref ptBack, ref directionNext))
                                        bFail = true;
                                    else
                                    {
                                        posNext = ptBack;
                                        pointList = new ArrayList();
                                        pointListList.Add(pointList);
                                        iStepCount--;
                                    }
                                }
                                break;
                        }

                        // Check Failure
                        if (bFail)
                            break;
                        #endregion

                        // Set Current Position
                        region[posNext.X, posNext.Y] = REGION;
                        // The next cell is marked visited before this test, and ptStart is already
                        // REGION, so reaching it can only come from a back-point jump.
                        if (posNext.Equals(ptStart))
                            break;

                        // Next Current Position
                        posCurrent = posNext;

                        // Check Infinity Loop
                        iStepCount++;
                        // Every ordinary step visits a new boundary cell, so one trace cannot take
                        // more steps than there are boundary cells. This ends the walk if the
                        // rules would keep going.
                        if (iStepCount >= iOutlineCount)
                            break;

                        // Save Current Direction
                        directionCurrent = directionNext;
                    }

                    // Check End Point
                    // The newest list holds the end of the trace. It is empty when a back-point jump
                    // landed on the start, and then nothing is closed. ptEnd is an image coordinate.
                    foreach (ArrayList listPoint in pointListList)
                    {
                        // Only the newest list is examined, and the loop stops after its first
                        // pass.
                        if (pointList.Count > 0)
                        {
                            PointS ptEnd = (PointS)pointList[pointList.Count - 1];
                            // The end point is converted back to grid coordinates before it is
                            // compared with the start. With bounds at (10,20), start (3,0) and end
                            // (14,21), both differences are 1, so (13,20) is appended and the loop
                            // closes.
                            if (Math.Abs(ptEnd.X - rectBounds.Left - ptStart.X) <= 1 && Math.Abs(ptEnd.Y - rectBounds.Top - ptStart.Y) <= 1)
                                AddPoint(pointList, ptStart);
                            break;
                        }
                    }

                    // Connect points
                    foreach (ArrayList list in pointListList)
                        pointLists.Add(list);
                }
            }

            // The grid is only needed while the outline is being built.
            region = null;
        }

        /// <summary>
        /// Check wether the specified point is included or not.
        /// </summary>
        /// <param name="point">Point to be check</param>
        /// <returns>true = is included, false = not included.</returns>
        public bool IsIncluded(Point point)
        {
            // The test is against the stored runs, not the traced lines, so it reflects the filled
            // region.
            return D2Utility.IsIncluded(point, lineList);
        }
        #endregion


        #region Properties
        /// <summary>
        /// Option whether to enable object.
        /// </summary>
        public bool Enabled
        {
            get { return bEnabled; }
            set { bEnabled = value; }
        }

        /// <summary>
        /// The Color of this outline.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// The width of this outline.
        /// </summary>
        public int LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; }
        }

        /// <summary>
        /// Label string to be displayed at the center of outline.
        /// </summary>
        public string Label
        {
            get { return strLabel; }
            set { strLabel = value; }
        }

        /// <summary>
        /// Fonts of label.
        /// </summary>
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Color of label.
        /// </summary>
        public Color LabelColor
        {
            get { return labelColor; }
            set { labelColor = value; }
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Converts a grid cell into image coordinates for storage. Cell (3,0) with bounds at
        /// (10,20) is stored as (13,20).
        /// </summary>
        private void AddPoint(ArrayList list, PointS pt)
        {
            list.Add(new PointS((short)(pt.X + rectBounds.Left), (short)(pt.Y + rectBounds.Top)));
        }
        /// <summary>
        /// Searches the lists from newest to oldest, and each list from its second-to-last point
        /// back to its first. It returns the first point that has an untraced boundary cell next to
        /// it, together with the heading from the later point to it.
        /// </summary>
        private bool GetBackPoint(PointS ptCurrent, ArrayList pointListList, byte[,] region, ref PointS ptBack, ref Direction direction)
        {
            // Move each Line
            for (int i = pointListList.Count - 1; i >= 0; i--)
            {
                ArrayList pointList = (ArrayList)pointListList[i];
                // Each list holds at least one point here, because the loop appends the current
                // position before any back-point search.
                PointS ptPrevious = (PointS)pointList[pointList.Count - 1];
                // Stored points are in image coordinates, so the offset is removed before the grid
                // is read.
                ptPrevious.X -= (short)rectBounds.Left;
                ptPrevious.Y -= (short)rectBounds.Top;
                // Move each Point on Line
                for (int j = pointList.Count - 2; j >= 0; j--)
                {
                    // The last point of each list is never a candidate. In the newest list it is
                    // the current position, which has no boundary neighbour left.
                    PointS ptCheck = (PointS)pointList[j];
                    ptCheck.X -= (short)rectBounds.Left;
                    ptCheck.Y -= (short)rectBounds.Top;
                    if (CanBackStartPoint(ptCheck, region))
                    {
                        ptBack = ptCheck;
                        // With previous (5,3) and candidate (4,3) the heading is Left, the way the
                        // list runs when walked backward.
                        direction = GetDirection(ptPrevious, ptCheck);
                        return true;
                    }
                    ptPrevious = ptCheck;
                }
            }

            // Every traced point has been used up, so the caller ends the trace.
            return false;
        }
        /// <summary>
        /// True when any of the four side neighbours is an untraced boundary cell. Diagonals are
        /// not checked.
        /// </summary>
        private bool CanBackStartPoint(PointS pt, byte[,] region)
        {
            try
            {
                int iLeft = pt.X - 1;
                int iUp = pt.Y - 1;
                int iRight = pt.X + 1;
                int iDown = pt.Y + 1;
                // The bounds tests come before each array read, so cells on the grid edge are
                // handled.
                return
                    (iUp >= 0 && region[pt.X, iUp] == OUTLINE)
                    || (iLeft >= 0 && region[iLeft, pt.Y] == OUTLINE)
                    || (iRight < rectBounds.Width && region[iRight, pt.Y] == OUTLINE)
                    || (iDown < rectBounds.Height && region[pt.X, iDown] == OUTLINE);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Equal X gives a vertical heading. Otherwise the X order decides, so a diagonal pair
        /// counts as horizontal.
        /// </summary>
        private Direction GetDirection(PointS pt1, PointS pt2)
        {
            if (pt1.X == pt2.X)
            {
                if (pt1.Y < pt2.Y)
                    return Direction.Down;
                else
                    return Direction.Up;
            }
            else
            {
                if (pt1.X < pt2.X)
                    return Direction.Right;
                else
                    return Direction.Left;
            }
        }
        #endregion
    }
}
