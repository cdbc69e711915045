/*
 * Turns mouse input on a 3D viewer control into changes of its ModelView. A left drag rotates by
 * the movement since the last event, a right drag translates, and both Shift with mouse motion and
 * the wheel move along Z. Holding Ctrl when a left drag ends sets a fixed per-tick angle that a 50
 * ms timer keeps applying until the next left press clears it. Every handler does nothing until
 * the control reports Ready, and Initialize must run before Uninitialize because it creates the
 * timer.
 */
using System;
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Core
{
    public class V2D3ViewerControlOperation : ID3ViewerControlOperation
    {
        #region Constant

        // ‰ñ“]ƒŒ[ƒg
        private static readonly double RotateXRatio = 2.4;
        /// <summary>
        /// Rotation per move is scaled by control size: a 30-pixel horizontal move on a
        /// 600-pixel-wide control gives 30 × 2.4 / 600 = 0.12.
        /// </summary>
        private static readonly double RotateYRatio = 2.4;

        // ‘±‚«‰ñ“]ƒŒ[ƒg
        private static readonly double ContinueRotateXRatio = 3f;
        /// <summary>
        /// The continuous spin uses the whole drag from press to release, so 100 pixels over a
        /// 500-pixel width gives 0.6 per timer tick.
        /// </summary>
        private static readonly double ContinueRotateYRatio = 3f;

        // •½sˆÚ“®ƒŒ[ƒg
        private static readonly double TranslateXRatio = 2;
        private static readonly double TranslateYRatio = 2;

        // —§‚¿ˆÊ’uˆÚ“®ƒŒ[ƒg
        private static readonly double MoveScaleRatio = 3;

        // Žû‘©ƒŒ[ƒg
        private static readonly double WheelScaleRatio = 0.001;

        // ƒ^ƒCƒ}ƒCƒ“ƒ^[ƒoƒ‹
        private const int TimerInterval = 50;

        #endregion

        #region Memeber variables

        private ID3ViewerControl m_control; // ‘€ì‘ÎÛ
        /// <summary>
        /// Press position, used only for the Ctrl spin measured over the whole drag.
        /// </summary>
        private int m_startX;               // ƒLƒƒƒvƒ`ƒƒŠAŒÅ—LX
        private int m_startY;               // ƒLƒƒƒvƒ`ƒƒŠAŒÅ—LY
        /// <summary>
        /// Last seen mouse position. MouseMove takes its deltas from here, so rotation and
        /// translation follow each small step.
        /// </summary>
        private int m_oldX;                 // ‘O‰ñ‚Ì‘€ìX
        private int m_oldY;                 // ‘O‰ñ‚Ì‘€ìY
        /// <summary>
        /// Angles applied on each timer tick; zero on both means no continuing spin.
        /// </summary>
        private double m_angleX;            // ì‚é‰ñ“]ŠpX
        private double m_angleY;            // ì‚é‰ñ“]ŠpY
        private bool m_isRotate;            // ‰ñ“]ƒtƒ‰ƒO
        private bool m_isTranslate;         // •½sˆÚ“®ƒtƒ‰ƒO
        private Timer m_timRotate;          // ‰ñ“]€ìƒ^ƒCƒ}
        private D3RotateAxis m_rotateAxis;  // ‰ñ“]²

        #endregion

        #region ƒRƒ“ƒXƒgƒ‰ƒNƒ^

        /// <summary>
        /// ƒRƒ“ƒXƒgƒ‰ƒNƒ^
        /// </summary>
        /// <param name="control">‘€ì‘ÎÛ‚Æ‚È‚éID3ViewerControl</param>
        public V2D3ViewerControlOperation(ID3ViewerControl control)
        {
            m_angleX = 0;
            m_angleY = 0;
            m_isRotate = false;
            m_control = control;
            m_rotateAxis = D3RotateAxis.Free;
        }

        #endregion

        #region ValueProperty

        /// <summary>
        /// ‰ñ“]²‚ÌŽæ“¾ÅÝ’è
        /// </summary>
        public D3RotateAxis RotateAxis
        {
            get
            {
                return m_rotateAxis;
            }
            set
            {
                m_rotateAxis = value;
            }
        }

        #endregion

        #region ID3ViewerControlOperationƒƒ“ƒo

        /// <summary>
        /// ‰Šú‰»
        /// </summary>
        public void Initialize()
        {
            m_angleX = 0;
            m_angleY = 0;
            m_isRotate = false;
            m_isTranslate = false;

            // ‰ñ“]€ìƒ^ƒCƒ}‰Šú‰»
            m_timRotate = new Timer();
            m_timRotate.Interval = TimerInterval;
            m_timRotate.Enabled = true;
            // Each Initialize creates a new Timer, and Uninitialize stops and detaches only the
            // one created last.
            m_timRotate.Tick += new EventHandler(timRotate_Tick);
        }

        /// <summary>
        /// ‘S‚ÄŒãˆ—
        /// </summary>
        public void Uninitialize()
        {
            m_timRotate.Enabled = false;
            // Removing with a new delegate works because delegates to the same instance method
            // compare equal.
            m_timRotate.Tick -= new EventHandler(timRotate_Tick);
        }

        /// <summary>
        /// ƒ}ƒEƒXƒ_ƒEƒ“
        /// </summary>
        /// <param name="sender">‘—oŒ¹</param>
        /// <param name="e">ƒ}ƒEƒXƒCƒxƒ“ƒg</param>
        public void MouseDown(object sender, MouseEventArgs e)
        {
            if (m_control.Ready)
            {
                m_startX = e.X;
                m_startY = e.Y;

                m_oldX = e.X;
                m_oldY = e.Y;

                // Exact comparison: a press that reports two buttons at once sets neither flag.
                if (e.Button == MouseButtons.Left)
                {
                    // A left press clears any spin left from a Ctrl release, so the view stops
                    // turning as soon as a new drag starts.
                    m_angleX = 0;
                    m_angleY = 0;
                    m_isRotate = true;
                }

                else if (e.Button == MouseButtons.Right)
                {
                    m_isTranslate = true;
                }
            }
        }

        /// <summary>
        /// ƒ}ƒEƒX’£‚èã‚°
        /// </summary>
        /// <param name="sender">‘—oŒ¹</param>
        /// <param name="e">ƒ}ƒEƒXƒCƒxƒ“ƒg</param>
        public void MouseUp(object sender, MouseEventArgs e)
        {
            if (m_control.Ready)
            {
                if (m_isRotate)
                {
                    // Without Ctrl the angles stay at the zero set by MouseDown, so a plain
                    // release ends rotation.
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        Control ctrl = (Control)sender;

                        // ž–@ã‚Í€‹‚ÅŒŸØ
                        int dx = e.X - m_startX;
                        m_angleX = dx * ContinueRotateXRatio / ctrl.Width;	// XŽ²ü‚è‚Ì‰ñ“]—Ê
                        int dy = e.Y - m_startY;
                        m_angleY = dy * ContinueRotateYRatio / ctrl.Height;	// XŽ²ü‚è‚Ì‰ñ“]—Ê
                    }
                }

                // Both flags clear on any button release, ending either drag.
                m_isRotate = false;
                m_isTranslate = false;
            }
        }

        /// <summary>
        /// ƒ}ƒEƒXˆÚ“®
        /// </summary>
        /// <param name="sender">‘—oŒ¹</param>
        /// <param name="e">ƒ}ƒEƒXƒCƒxƒ“ƒg</param>
        public void MouseMove(object sender, MouseEventArgs e)
        {
            if (m_control.Ready)
            {
                Control ctrl = (Control)sender;

                int dx = e.X - m_oldX;
                int dy = e.Y - m_oldY;

                if (m_isRotate)
                {
                    // ž–@ã‚Í€‹‚ÅŒŸØ
                    double angleX = dx * RotateXRatio / ctrl.Width;	// XŽ²ü‚è‚Ì‰ñ“]—Ê
                    double angleY = dy * RotateYRatio / ctrl.Height;	// XŽ²ü‚è‚Ì‰ñ“]—Ê

                    ModelView modelView = m_control.ModelView;

                    // Free passes the vertical component first to Rotate. The single-axis modes
                    // keep only one component: dy for X, and dx for both Y and Z.
                    switch (RotateAxis)
                    {
                        case D3RotateAxis.Free:
                            modelView.Rotate(angleY, angleX);
                            break;
                        case D3RotateAxis.X:
                            modelView.Rotate(angleY, 0, 0);
                            break;
                        case D3RotateAxis.Y:
                            modelView.Rotate(0, angleX, 0);
                            break;
                        case D3RotateAxis.Z:
                            modelView.Rotate(0, 0, angleX);
                            break;
                    }
                }

                else if (m_isTranslate)
                {
                    // ž–@ã‚Í€‹‚ÅŒŸØ
                    double tx = dx * TranslateXRatio;
                    // Negated because screen Y grows downward. Dragging 10 pixels right on a
                    // 500-pixel-wide control gives tx / width = 10 × 2 / 500 = 0.04.
                    double ty = -dy * TranslateYRatio;

                    m_control.ModelView.Translate(tx / ctrl.Width, ty / ctrl.Height, 0);	// XŽ²ü‚è‚Ì•' sˆÚ“®—Ê        
                }

                else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    // Reached only when no drag is active. Moving 50 pixels down with Shift on a
                    // 500-pixel-high control gives 50 × 3 / 500 = 0.3 along Z.
                    m_control.ModelView.Translate(0, 0, dy * MoveScaleRatio / ctrl.Height);	// XŽ²ü‚è‚Ì•' sˆÚ“®—Ê        
                }

                // Updated on every move while Ready, whether or not a drag is active.
                m_oldX = e.X;
                m_oldY = e.Y;
            }
        }

        /// <summary>
        /// ƒ}ƒEƒXƒzƒCƒ‹
        /// </summary>
        /// <param name="sender">‘—oŒ¹</param>
        /// <param name="e">ƒ}ƒEƒXƒCƒxƒ“ƒg</param>
        public void MouseWheel(object sender, MouseEventArgs e)
        {
            if (m_control.Ready)
            {
                // One wheel notch with Delta 120 moves Z by −120 × 0.001 = −0.12.
                m_control.ModelView.Translate(0, 0, -e.Delta * WheelScaleRatio);
            }
        }

        #endregion

        #region ƒCƒxƒ“ƒgƒnƒ“ƒhƒ‰

        /// <summary>
        /// ‰ñ“]€ìƒ^ƒCƒ}ƒCƒxƒ“ƒgƒnƒ“ƒhƒ‰
        /// </summary>
        /// <param name="sender">‘—oŒ¹</param>
        /// <param name="e">‘—oƒZƒŒƒNƒVƒ‡ƒ“</param>
        private void timRotate_Tick(object sender, EventArgs e)
        {
            if (m_control.Ready)
            {
                if (m_angleX != 0 || m_angleY != 0)
                {
                    // Uses the two-angle Rotate regardless of RotateAxis.
                    m_control.ModelView.Rotate(m_angleY, m_angleX);
                }
            }
        }

        #endregion
    }
}
