/*
 * Lets the user place a section-profile line on the 2D view in one of three modes chosen from a
 * context menu: vertical, horizontal or a free segment. MouseDown arms a drag, MouseMove draws an
 * inverted-pixel guide straight onto the window through GDI, and MouseUp converts the final screen
 * line to model coordinates for SetProfileRoi. Initialize must run first to attach the menu, seed
 * the three ROIs and add the line to the 2D model manager; Uninitialize detaches both.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiraTo.D2Model.Drawing;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// D3ƒrƒ…[ƒ‚Ì’f–ÊŒ`óƒvƒƒtƒ@ƒCƒ‹‘€ìƒNƒ‰ƒX
    /// </summary>
    [Obsolete]
    public class SectionProfileOperation : ID3ViewerControlOperation
    {
        #region •Ï”éŒ¾

        private D2ViewerControl m_d2Control;                    // 2D•\Ž¦Œ³ZŒ§Œä
        private D3ViewerData m_data;                            // D3ƒrƒ…[ƒAƒvƒŠŒÅ—LƒNƒ‰ƒX
        private D2Line m_profileLine;                           // ’f–ÊŒ`óƒvƒƒtƒ@ƒCƒ‹•\Ž¦—pDƒ‰ƒCƒ“
        private LineRoi m_verticalRoi;                          // ‚’¼•ûŒü‚Ì’f–ÊŒ`óƒvƒƒtƒ@ƒCƒ‹
        private LineRoi m_horizontalRoi;                        // ‚”½•ûŒü‚Ì’f–ÊŒ`óƒvƒƒtƒ@ƒCƒ‹
        private LineRoi m_freeRoi;                              // ¶—ÇV—r‡‚Ì’f–ÊŒ`óƒvƒƒtƒ@ƒCƒ‹
        /// <summary>
        /// Screen point of the left press in free mode; the free ROI runs from here to the release
        /// point.
        /// </summary>
        private Point m_start;                                  // í‚‚“_
        private SectionProfileDrawMode m_mode;                  // ’f–ÊŒ`óƒvƒƒtƒ@ƒCƒ‹³Œ`ƒ‚[ƒh
        /// <summary>
        /// Screen coordinates of the guide currently inverted on the window, or LineRoi.Empty when
        /// none is shown. DrawGuideLine needs it to undo the previous guide.
        /// </summary>
        private LineRoi m_guideRoi;                             // ƒKƒCƒhü‚ÌÀ•W
        /// <summary>
        /// Set true only by MouseDown and cleared by MouseUp, Initialize and every mode switch.
        /// MouseMove and MouseUp leave the line alone unless it is true.
        /// </summary>
        private bool m_dragging;                                // ‰¡’f–ÊˆÚ“®ƒtƒ‰ƒOiËŒ»—pj
        private ContextMenu m_menu;                             // ƒRƒ“ƒeƒLƒXƒgƒƒjƒ…[
        private MenuItem m_mniVertical;                         // ƒƒjƒ…[i‚’¼•ûŒüj
        private MenuItem m_mniHorizontal;                       // ƒƒjƒ…[i‚”½•ûŒüj
        private MenuItem m_mniFree;                             // ƒƒjƒ…[i¶—ÇV—r‡j

        #endregion

        #region ‰Šú‰»ˆ—

        /// <summary>
        /// •K—v‚È’l‚ð‰Šú‰»‚·‚é
        /// </summary>
        public void Initialize()
        {
            m_d2Control.ContextMenu = m_menu;
            m_dragging = false;
            m_guideRoi = LineRoi.Empty;
            // The vertical and horizontal defaults pass through the centre of the control's
            // current screen size and are converted to model coordinates. The free default spans
            // the whole image, from its top-left corner to (ImageWidth, ImageHeight).
            m_verticalRoi = m_d2Control.ScreenToModel(new LineRoi(m_d2Control.Width / 2, 0, m_d2Control.Width / 2, m_d2Control.Height));
            m_horizontalRoi = m_d2Control.ScreenToModel(new LineRoi(0, m_d2Control.Height / 2, m_d2Control.Width, m_d2Control.Height / 2));
            m_freeRoi = new LineRoi(0, 0, m_data.ModelData.ImageWidth, m_data.ModelData.ImageHeight);

            // Roi‚Ì“Ç‚ÝžÝ‚Ý
            if (null != m_data && !(m_data.ApplicationData.SectionProfileRoi.IsEmpty))
            {
                m_freeRoi = m_data.ApplicationData.SectionProfileRoi;
                // PerformClick raises the menu item's Click event as if the user had chosen it. A
                // saved free ROI selects free mode; otherwise vertical is the starting mode.
                m_mniFree.PerformClick();
            }
            else
            {
                m_mniVertical.PerformClick();
            }

            m_d2Control.D2ModelManager.Add(m_profileLine);
        }

        #endregion

        #region Uninitialize

        /// <summary>
        /// ‘S‚ÄŒãˆ—
        /// </summary>
        public void Uninitialize()
        {
            // The vertical and horizontal ROIs stay in their fields, but a later Initialize
            // recomputes them anyway.
            m_d2Control.ContextMenu = null;
            m_d2Control.D2ModelManager.Remove(m_profileLine);
        }

        #endregion

        #region ID3ViewerControlOperationƒƒ“ƒo

        /// <summary>
        /// D3ƒrƒ…[ƒAƒRƒ“ƒgƒ[ƒ‹ã‚Å‚Ìƒ}ƒEƒXƒ_ƒEƒ“Ž©
        /// </summary>
        /// <param name="sender">ƒCƒxƒ“ƒg‘—oŒ³</param>
        /// <param name="e">ƒ}ƒEƒXƒy[ƒWˆø”</param>
        public void MouseDown(object sender, MouseEventArgs e)
        {
            // Masks e.Button so a left press counts even when other buttons are held with it.
            if (MouseButtons.Left == (e.Button & MouseButtons.Left))
            {
                // In free mode any left press starts a new segment. In the fixed-direction modes a
                // drag starts only when the press lands on the current line.
                if (m_mode == SectionProfileDrawMode.Free)
                {
                    m_start = new Point(e.X, e.Y);
                    m_dragging = true;
                }
                else
                {
                    Point point = new Point(e.X, e.Y);

                    if (IsOnLine(point))
                    {
                        m_dragging = true;
                    }
                }
            }
        }

        /// <summary>
        /// D3ƒrƒ…[ƒAƒRƒ“ƒgƒ[ƒ‹ã‚Å‚Ìƒ}ƒEƒXƒ_ƒEƒ“ã‚°
        /// </summary>
        /// <param name="sender">ƒCƒxƒ“ƒg‘—oŒ³</param>
        /// <param name="e">ƒ}ƒEƒXƒy[ƒWˆø”</param>
        public void MouseUp(object sender, MouseEventArgs e)
        {
            if (m_dragging)
            {
                switch (m_mode)
                {
                    case SectionProfileDrawMode.Vertical:
                        // Only the release coordinate matters here: X for vertical, Y for
                        // horizontal. The line spans the full control height or width before it is
                        // converted to model coordinates.
                        m_verticalRoi = m_d2Control.ScreenToModel(new LineRoi(e.X, 0, e.X, m_d2Control.Height));
                        SetProfileRoi(m_verticalRoi);
                        break;
                    case SectionProfileDrawMode.Horizontal:
                        m_horizontalRoi = m_d2Control.ScreenToModel(new LineRoi(0, e.Y, m_d2Control.Width, e.Y));
                        SetProfileRoi(m_horizontalRoi);
                        break;
                    case SectionProfileDrawMode.Free:
                        m_freeRoi = m_d2Control.ScreenToModel(new LineRoi(m_start.X, m_start.Y, e.X, e.Y));
                        SetProfileRoi(m_freeRoi);
                        break;
                    default:
                        break;
                }

                m_dragging = false;
                m_guideRoi = LineRoi.Empty;
            }
        }

        /// <summary>
        /// D3ƒrƒ…[ƒAƒRƒ“ƒgƒ[ƒ‹ã‚Å‚Ìƒ}ƒEƒXˆÚ“®
        /// </summary>
        /// <param name="sender">ƒCƒxƒ“ƒg‘—oŒ³</param>
        /// <param name="e">ƒ}ƒEƒXƒy[ƒWˆø”</param>
        public void MouseMove(object sender, MouseEventArgs e)
        {
            if (m_dragging)
            {
                switch (m_mode)
                {
                    case SectionProfileDrawMode.Vertical:
                        // Guides are built in screen coordinates, matching the pixels
                        // DrawInvertLine writes to.
                        DrawGuideLine(new LineRoi(e.X, 0, e.X, m_d2Control.Height));
                        break;
                    case SectionProfileDrawMode.Horizontal:
                        DrawGuideLine(new LineRoi(0, e.Y, m_d2Control.Width, e.Y));
                        break;
                    case SectionProfileDrawMode.Free:
                        DrawGuideLine(new LineRoi(m_start.X, m_start.Y, e.X, e.Y));
                        break;
                    default:
                        break;
                }
            }

            Point point = new Point(e.X, e.Y);

            // Runs whether or not a drag is active. In free mode IsOnLine is always false, so the
            // hand cursor appears only over a vertical or horizontal line.
            if (IsOnLine(point))
            {
                Cursor.Current = Cursors.Hand;
            }
        }

        /// <summary>
        /// D3ƒrƒ…[ƒAƒRƒ“ƒgƒ[ƒ‹ã‚Å‚Ìƒ}ƒEƒXƒzƒCƒ‹
        /// </summary>
        /// <param name="sender">ƒCƒxƒ“ƒg‘—oŒ³</param>
        /// <param name="e">ƒ}ƒEƒXƒy[ƒWˆø”</param>
        public void MouseWheel(object sender, MouseEventArgs e)
        {
        }

        #endregion

        #region ƒƒjƒ…[ˆ—

        /// <summary>
        /// ‚’¼•ûŒüƒZƒŒƒNƒgƒNƒŠƒbƒN‚É‚æ‚é‚à‚Ì
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniVertical_Click(object sender, System.EventArgs e)
        {
            // Switching mode cancels any drag in progress and forgets the guide, so a pending
            // MouseUp cannot apply a line to the new mode. The three items act as a radio group.
            m_mode = SectionProfileDrawMode.Vertical;
            m_dragging = false;
            m_guideRoi = LineRoi.Empty;
            m_mniVertical.Checked = true;
            m_mniHorizontal.Checked = false;
            m_mniFree.Checked = false;

            if (null != m_data)
            {
                // Shows the last vertical ROI again, so each mode keeps its own line across
                // switches.
                SetProfileRoi(m_verticalRoi);
            }
        }

        /// <summary>
        /// ‚”½•ûŒüƒZƒŒƒNƒgƒNƒŠƒbƒN‚É‚æ‚é‚à‚Ì
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniHorizontal_Click(object sender, System.EventArgs e)
        {
            m_mode = SectionProfileDrawMode.Horizontal;
            m_dragging = false;
            m_guideRoi = LineRoi.Empty;
            m_mniVertical.Checked = false;
            m_mniHorizontal.Checked = true;
            m_mniFree.Checked = false;

            if (null != m_data)
            {
                SetProfileRoi(m_horizontalRoi);
            }
        }

        /// <summary>
        /// ¶—ÇV—r‡ƒZƒŒƒNƒgƒNƒŠƒbƒN‚É‚æ‚é‚à‚Ì
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniFree_Click(object sender, System.EventArgs e)
        {
            m_mode = SectionProfileDrawMode.Free;
            m_dragging = false;
            m_guideRoi = LineRoi.Empty;
            m_mniVertical.Checked = false;
            m_mniHorizontal.Checked = false;
            m_mniFree.Checked = true;

            if (null != m_data)
            {
                SetProfileRoi(m_freeRoi);
            }
        }

        #endregion

        #region ƒwƒ‹ƒp[ƒ‹[ƒ`ƒ“

        /// <summary>
        /// ƒKƒCƒhü•`‰æ
        /// </summary>
        /// <param name="roi">ƒKƒCƒhü‚ÌÀ•W</param>
        private void DrawGuideLine(LineRoi roi)
        {
            // ‘O‰ñ•`‰æ•ª‚ðÁ‹Ž
            if (!m_guideRoi.IsEmpty)
            {
                // Inverting the same pixels a second time restores them, which erases the previous
                // guide before the new one is drawn.
                DrawInvertLine(m_guideRoi);
            }

            // ‚»‚µ‚Ä¡‰ñ•`‰æ•ª‚ð•\Ž¦iƒŠƒTƒCƒY‚µ‚½‚ç‚»‚Ì‚Ü‚Ü‚Q‰ñ‚Ü‚É‚È‚éj
            DrawInvertLine(roi);
            m_guideRoi = roi;
        }

        /// <summary>
        /// ”½“]ü•`‰æiWin32–½—ßjB‰ŸvŽÀ‘•ˆ×‚Å‚«‚ü‚èB
        /// </summary>
        /// <param name="roi">ü•`‰æ‚·‚éÀ•W</param>
        private void DrawInvertLine(LineRoi roi)
        {
            IntPtr handle = m_d2Control.Handle;
            IntPtr hDC = NativeMethods.GetDC(handle);

            // Walks the longer axis one pixel per step and derives the other coordinate from the
            // line equation, so steep and shallow lines both come out without gaps.
            if (roi.Width > roi.Height)
            {
                int xStep = 1;

                if (roi.Start.X > roi.End.X)
                {
                    xStep = -1;
                }
                double slope = (double)(roi.End.Y - roi.Start.Y) / (double)(roi.End.X - roi.Start.X);
                double yShift = roi.Start.Y - roi.Start.X * slope;

                // The end pixel is excluded. For (0, 0) to (10, 4): slope 0.4, yShift 0, and x =
                // 0…9 gives y = 0, 0, 0, 1, 1, 2, 2, 2, 3, 3 after truncation.
                for (int x = roi.Start.X; x != roi.End.X; x += xStep)
                {
                    InvertPixel(hDC, x, (int)(x * slope + yShift));
                }
            }
            else
            {
                int yStep = 1;

                if (roi.Start.Y > roi.End.Y)
                {
                    yStep = -1;
                }
                double slope = (double)(roi.End.X - roi.Start.X) / (double)(roi.End.Y - roi.Start.Y);
                double xShift = roi.Start.X - roi.Start.Y * slope;

                // A zero-length ROI reaches this branch with Start.Y equal to End.Y, so the loop
                // exits at once and the NaN slope is never used.
                for (int y = roi.Start.Y; y != roi.End.Y; y += yStep)
                {
                    InvertPixel(hDC, (int)(y * slope + xShift), y);
                }
            }

            // Returns the DC taken by GetDC at the top of the method.
            NativeMethods.ReleaseDC(handle, hDC);
        }

        /// <summary>
        /// ‰æ‘f‚Ì”½“]
        /// </summary>
        /// <param name="hDC">ƒfƒoƒCƒXƒRƒ“ƒeƒLƒXƒg</param>
        /// <param name="x">‰æ‘f‚Ì‚wÀ•W</param>
        /// <param name="y">‰æ‘f‚Ì‚xÀ•W</param>
        private void InvertPixel(IntPtr hDC, int x, int y)
        {
            uint oldColor = NativeMethods.GetPixel(hDC, x, y);
            // Subtracting from 0xFFFFFF inverts each colour channel, so 0x00FF8000 becomes
            // 0x00007FFF. Applying it twice gives back the original colour.
            uint newColor = 0xffffff - oldColor;
            NativeMethods.SetPixel(hDC, x, y, newColor);
        }

        /// <summary>
        /// ‚»‚Ìùã‚Ì“_‚©”»’è
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool IsOnLine(Point point)
        {
            switch (m_mode)
            {
                case SectionProfileDrawMode.Vertical:
                    Point start = m_d2Control.ModelToScreen(m_verticalRoi.Start);

                    // Only the distance across the line is checked, in screen pixels: X for
                    // vertical, Y for horizontal. The line therefore counts as hit along its whole
                    // length, and the stored model start is mapped to screen coordinates before
                    // the comparison.
                    return Math.Abs(point.X - start.X) < SectionProfileConstants.OnLineMargin;
                case SectionProfileDrawMode.Horizontal:
                    start = m_d2Control.ModelToScreen(m_horizontalRoi.Start);

                    return Math.Abs(point.Y - start.Y) < SectionProfileConstants.OnLineMargin;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Roi‚ÌÝ’è
        /// </summary>
        /// <param name="roi"></param>
        private void SetProfileRoi(LineRoi roi)
        {
            // Colour is re-read each time so a changed setting takes effect on the next ROI
            // change, and a free ROI is written back to application data so that Initialize
            // restores it as the free line.
            m_profileLine.Color = m_data.ApplicationData.SectionProfileColor;
            m_profileLine.Roi = roi;
            if (m_mode == SectionProfileDrawMode.Free)
            {
                m_data.ApplicationData.SectionProfileRoi = roi;
            }
        }

        #endregion
    }
}
