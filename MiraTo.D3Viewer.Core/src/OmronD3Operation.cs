/*
 * Drives the 3D view from mouse and timer events. A left drag rotates the model, optionally
 * limited to one axis by RotateAxis; a right drag pans it in the view plane; Shift-move outside
 * those drags moves it along Z; and the wheel zooms within a fixed Z range. A fast left flick
 * leaves the model spinning. A 50 ms timer resets the screen-coordinate base point ptBase on every
 * tick and applies the stored spin speed, and MouseUp measures the release against that base
 * point. Initialize must run before Uninitialize. All handlers ignore input while the control is
 * not ready.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// D3Viewerコントロールの回転・移動操作を実現する
    /// </summary>
    public class OmronD3Operation : ID3ViewerControlOperation
    {

        #region メンバ変数・定数

        /// <summary>
        /// 回転タイマの設定時間　ms単位
        /// </summary>
        private const int TimerInterval = 50;

        /// <summary>
        /// 回転操作時の X 方向係数
        /// </summary>
        static private readonly double RotateXRatio = 2.4;

        /// <summary>
        /// 回転操作時の Y 方向係数
        /// </summary>
        static private readonly double RotateYRatio = 2.4;

        /// <summary>
        /// 慣性回転操作の最低ドラッグ幅
        /// </summary>
        private const int ContinueRotateLength = 110;

        /// <summary>
        /// 慣性回転操作時の X 方向係数
        /// </summary>
        static private readonly double ContinueRotateXRatio = 0.6;

        /// <summary>
        /// 慣性回転操作時の Y 方向係数
        /// </summary>
        static private readonly double ContinueRotateYRatio = 0.6;
        /// <summary>
        /// ドラッグ操作時の平行移動量の係数 X 方向
        /// </summary>
        static private readonly double TranslateXRatio = 2.0;

        /// <summary>
        /// ドラッグ操作時の平行移動量の係数 Y 方向
        /// </summary>
        static private readonly double TranslateYRatio = 2.0;
        /// <summary>
        /// 上下移動操作時の係数
        /// </summary>
        static private readonly double MoveScaleRatio = 3.0;

        /// <summary>
        /// マウスホイール操作時の係数
        /// </summary>
        static private readonly double WheelScaleRatio = 0.001;

        /// <summary>
        /// The Ready flag of this viewer gates every handler, and its ModelView and perspective
        /// angle drive every move.
        /// </summary>
        private ID3ViewerControl m_control;

        /// <summary>
        /// カーソルの基準位置(ドラッグ開始時および回転タイマごとに更新)
        /// </summary>
        private Point ptBase;

        /// <summary>
        /// 前回のカーソル位置 X 方向
        /// </summary>
        private int m_oldX;

        /// <summary>
        /// 前回のカーソル位置 Y 方向
        /// </summary>
        private int m_oldY;

        /// <summary>
        /// Spin speed applied on each timer tick, where both zero means no spin. A left press
        /// clears it and a fast left release sets it.
        /// </summary>
        private double m_angleX = 0;
        private double m_angleY = 0;

        /// <summary>
        /// Flags for a left-drag rotation and a right-drag pan. Both are cleared on any release,
        /// and if both are set, rotation wins in MouseMove.
        /// </summary>
        private bool m_isRotate = false;
        private bool m_isTranslate;

        private Timer m_timRotate;

        /// <summary>
        /// マウスドラッグ時 回転軸制限区分
        /// </summary>
        private D3RotateAxis m_rotateAxis;


        /// <summary>
        /// マウスドラッグ時 回転軸制限区分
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

        #region メソッド

        #region コンストラクタ

        /// <summary>
        /// D3ViewerControlOperationクラスのコンストラクタ。操作対象となるコントロールを指定して、インスタンスを構築する。
        /// </summary>
        /// <param name="control">操作対象となるコントロール</param>
        public OmronD3Operation(ID3ViewerControl control)
        {
            m_control = control;
            // Rotation starts unrestricted; set RotateAxis to confine later drags.
            m_rotateAxis = D3RotateAxis.Free;
        }

        #endregion

        #region 初期化・終了化

        /// <summary>
        /// 初期化処理を行う。
        /// </summary>
        public virtual void Initialize()
        {
            // Resets spin and drag state so a re-initialized operation starts still.
            m_angleX = 0.0;
            m_angleY = 0.0;
            m_isRotate = false;
            m_isTranslate = false;

            // The timer starts at once and runs until Uninitialize, refreshing ptBase and applying
            // any spin.
            m_timRotate = new Timer();
            m_timRotate.Interval = TimerInterval;
            m_timRotate.Enabled = true;
            m_timRotate.Tick += new EventHandler(this.timRotate_Tick);

        }

        /// <summary>
        /// 終了処理を行う。
        /// </summary>
        public virtual void Uninitialize()
        {
            m_timRotate.Enabled = false;
            // A new delegate for the same method compares equal to the one added in Initialize, so
            // this detaches it.
            m_timRotate.Tick -= new EventHandler(this.timRotate_Tick);
        }


        #endregion


        #region ID3ViewerControlメソッド

        /// <summary>
        /// マウスのボタンが押された時の処理。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">マウスイベント</param>
        public virtual void MouseDown(object sender, MouseEventArgs e)
        {
            // 準備ができていなければ何もしない
            if (m_control.Ready)
            {
                Point pt;
                // ptBase is in screen coordinates from Control.MousePosition, unlike the client
                // coordinates in e, so MouseUp can compare it with the screen position at release.
                pt = Control.MousePosition;
                ptBase = pt;

                m_oldX = e.X;
                m_oldY = e.Y;

                if (e.Button == MouseButtons.Left)  // 左ボタン
                {
                    // A left press stops any spin before a new rotation starts.
                    m_angleX = 0;
                    m_angleY = 0;

                    m_isRotate = true;
                }
                else if (e.Button == MouseButtons.Right)  // 右ボタン
                {
                    m_isTranslate = true;
                }
            }

        }

        /// <summary>
        /// マウスのボタンが解除された時の処理。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">マウスイベント</param>
        public virtual void MouseUp(object sender, MouseEventArgs e)
        {
            // 準備ができていなければ何もしない
            if (m_control.Ready)
            {
                if (m_isRotate)
                {
                    int dx;
                    int dy;

                    // Each timer tick moves ptBase to the current pointer, so dx and dy cover only
                    // movement since the last tick, at most about 50 ms, not the whole drag; a
                    // slow drag therefore never spins.
                    dx = Control.MousePosition.X - ptBase.X;
                    dy = Control.MousePosition.Y - ptBase.Y;

                    // A spin starts only if either component exceeds 110 px. A flick with dx = 150
                    // on a 500 px wide control gives m_angleX = 150 * 0.6 / 500 = 0.18 per tick; a
                    // shorter flick keeps the zero spin set by the press.
                    if (Math.Abs(dx) > ContinueRotateLength || Math.Abs(dy) > ContinueRotateLength)
                    {
                        Control c = (Control)sender;
                        // 慣性回転スピードを決める
                        double angleX;
                        double angleY;


                        angleX = (dx) * ContinueRotateXRatio;
                        m_angleX = angleX / c.Width;

                        angleY = (dy) * ContinueRotateYRatio;
                        m_angleY = angleY / c.Height;
                    }
                }

                m_isRotate = false;
                m_isTranslate = false;
            }
        }

        /// <summary>
        /// マウスが動いた時の処理。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">マウスイベント</param>
        public virtual void MouseMove(object sender, MouseEventArgs e)
        {
            // 準備ができていなければ何もしない
            if (m_control.Ready)
            {
                Control c = (Control)sender;

                int deltaX;
                int deltaY;

                double translateX;
                double translateY;

                // Deltas are client-coordinate movement since the last move; the position is
                // stored after every move, and the press also stores it, so a drag starts from the
                // press point.
                deltaX = e.X - m_oldX;
                deltaY = e.Y - m_oldY;

                if (m_isRotate) // 左ボタンで回転中
                {
                    double angleX;
                    double angleY;
                    double angleTmp;
                    double angleTmpY;

                    // With factor 2.4, moving 50 px right on a 400 px wide control gives angleY =
                    // 50 * 2.4 / 400 = 0.3; vertical movement gives angleX the same way, using the
                    // height.
                    angleTmp = deltaX * OmronD3Operation.RotateXRatio;
                    angleY = angleTmp / c.Width;

                    angleTmpY = deltaY * OmronD3Operation.RotateYRatio;
                    angleX = angleTmpY / c.Height;

                    ModelView mv = m_control.ModelView;

                    // Free applies both angles. X and Y keep only their own component. Z turns
                    // horizontal movement into rotation about Z, and any value not listed leaves
                    // the model unturned.
                    switch (RotateAxis)
                    {


                        case D3RotateAxis.Free:
                            mv.Rotate(angleX, angleY);
                            break;

                        case D3RotateAxis.X:
                            mv.Rotate(angleX, 0.0f, 0.0f);
                            break;

                        case D3RotateAxis.Y:
                            mv.Rotate(0.0f, angleY, 0.0f);
                            break;

                        case D3RotateAxis.Z:
                            mv.Rotate(0.0f, 0.0f, angleY);
                            break;


                    }

                }
                else if (m_isTranslate)  // 右ボタンで移動中
                {
                    // 平行移動量を決める
                    ModelView mv = m_control.ModelView;
                    double translateCoef;
                    double translateTmp;
                    // The pan is scaled by the tangent of the perspective angle times the [2,3]
                    // element of TranslateMatrix, the same Z offset MouseWheel reads, so a given
                    // mouse movement pans further the further that offset is from zero.
                    translateCoef = -Math.Tan(m_control.D3ViewerData.ApplicationData.PerspectiveAngle)
                        * mv.TranslateMatrix[2, 3];
                    translateTmp = deltaX * translateCoef;
                    translateX = translateTmp / c.Width;
                    // The vertical delta is negated because client Y grows downward.
                    translateTmp = -deltaY * translateCoef;
                    translateY = translateTmp / c.Height;

                    // 平行移動
                    mv.Translate(translateX, translateY, 0.0f);
                }
                // SHIFTを押しながら移動中
                else if ((Control.ModifierKeys & Keys.Shift) != 0)
                {
                    // This branch runs only when no left or right drag is active, so moving the
                    // pointer with Shift held moves Z by deltaY * 3.0 / height; 30 px down on a
                    // 300 px high control gives 0.3.
                    ModelView mv = m_control.ModelView;
                    translateY = deltaY * MoveScaleRatio;
                    mv.Translate(0, 0, translateY / c.Height);
                }

                m_oldX = e.X;
                m_oldY = e.Y;

            }
        }

        /// <summary>
        /// マウスホイールが操作された時の処理。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">マウスイベント</param>
        public virtual void MouseWheel(object sender, MouseEventArgs e)
        {
            if (m_control.Ready)
            {
                ModelView mv = m_control.ModelView;
                double translateZAbs;
                // The wheel step is proportional to the current Z offset. At -5 with Delta 120,
                // translateZ = -5 * 120 * 0.001 = -0.6, and -5.6 lies inside (-30, -0.1), so it is
                // applied; a step that would leave the range is skipped, not clamped.
                double translateZ = mv.TranslateMatrix[2, 3] * e.Delta * WheelScaleRatio;
                translateZAbs = mv.TranslateMatrix[2, 3] + translateZ;
                if (-30.0 < translateZAbs && translateZAbs < -0.1)
                {
                    mv.Translate(0.0f, 0.0f, translateZ);
                }
            }
        }

        #endregion

        #region 回転タイマイベント
        /// <summary>
        /// 回転タイマのイベントメソッド
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント</param>
        private void timRotate_Tick(object sender, EventArgs e)
        {
            // 準備ができていなければ何もしない
            if (m_control.Ready)
            {
                Point pt;

                pt = Control.MousePosition;

                // Moving the base point on each tick limits MouseUp's flick test to recent
                // movement.
                ptBase = pt;

                if ((m_angleX != 0) || (m_angleY != 0))
                {
                    // The order (m_angleY, m_angleX) puts the vertical-derived speed first and the
                    // horizontal-derived speed second, the same order MouseMove uses for Free
                    // rotation.
                    m_control.ModelView.Rotate(m_angleY, m_angleX);
                }
            }
        }
        #endregion
        #endregion
    }
}
