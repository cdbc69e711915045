/*
 * Turns mouse and timer events into model-view changes. A right drag rotates the model by the
 * pointer's movement since the last event, and a left drag moves it along Z by vertical movement.
 * Releasing a right drag with Ctrl held leaves the model spinning. m_mode records the active drag
 * between MouseDown, MouseMove and MouseUp. m_angleX and m_angleY hold the spin speed, which a 50
 * ms timer applies on each tick. Initialize must run before Uninitialize, which stops that timer.
 * Every handler does nothing while the control is not ready.
 */
using System;
using System.Windows.Forms;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// D3Viewerコントロールのデフォルト操作を実現する
    /// </summary>
    public class DefaultD3ViewerControlOperation : ID3ViewerControlOperation
    {

        #region メンバ変数・定数

        /// <summary>
        /// The Ready flag of this viewer gates every handler, and its ModelView receives the
        /// rotations and moves.
        /// </summary>
        private ID3ViewerControl m_control;

        /// <summary>
        /// Pointer position at the button press, used only by the Ctrl-release spin calculation;
        /// m_oldX and m_oldY track the last processed position, so each move applies only the
        /// increment.
        /// </summary>
        private int m_startX;
        private int m_startY;
        private int m_oldX;
        private int m_oldY;

        /// <summary>
        /// Spin speed applied on every timer tick, where both zero means no spin. It is set on a
        /// Ctrl+right release and cleared on a right press.
        /// </summary>
        private double m_angleX = 0;
        private double m_angleY = 0;

        private double m_cameraZ;
        private Timer m_timer;
        private OperationMode m_mode = OperationMode.None;
        #region OperationMode 列挙体
        /// <summary>
        /// ユーザオペレーションの連続状態を表す。
        /// </summary>
        private enum OperationMode : ushort
        {
            /// <summary>
            /// 通常状態
            /// </summary>
            None = 0x0000,

            /// <summary>
            /// 回転モード
            /// </summary>
            Rotate = 0x0001,

            /// <summary>
            /// 移動モード
            /// </summary>
            Translate = 0x0002,

        }
        #endregion

        #endregion

        #region メソッド

        #region コンストラクタ

        /// <summary>
        /// D3ViewerControlOperationクラスのコンストラクタ。操作対象となるコントロールを指定して、インスタンスを構築する。
        /// </summary>
        /// <param name="control">操作対象となるコントロール</param>
        public DefaultD3ViewerControlOperation(ID3ViewerControl control)
        {
            m_control = control;

        }

        #endregion

        #region 初期化・終了化

        /// <summary>
        /// 初期化処理を行う。
        /// </summary>
        public virtual void Initialize()
        {
            // The timer starts at once and ticks every 50 ms until Uninitialize, but it only
            // rotates while a spin speed is set.
            m_timer = new Timer();
            m_timer.Interval = 50;
            m_timer.Enabled = true;
            m_timer.Tick += new EventHandler(this.timer_Tick);

        }

        /// <summary>
        /// 終了処理を行う。
        /// </summary>
        public virtual void Uninitialize()
        {
            m_timer.Enabled = false;
            // Removing a new delegate for the same method detaches the handler added in
            // Initialize, because delegates compare equal by target and method.
            m_timer.Tick -= new EventHandler(this.timer_Tick);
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
                m_startX = e.X;
                m_startY = e.Y;
                m_oldX = e.X;
                m_oldY = e.Y;

                if (e.Button == MouseButtons.Left)  // 左ボタン
                {
                    // A left press starts a Z move only when no spin is running; while the model
                    // spins, the mode stays None and a left drag does nothing.
                    if ((m_angleX == 0) && (m_angleY == 0))
                    {
                        m_mode = OperationMode.Translate;
                    }
                }
                else if (e.Button == MouseButtons.Right)  // 右ボタン
                {
                    // A right press stops any spin before a manual rotation starts.
                    m_angleX = 0;
                    m_angleY = 0;

                    m_mode = OperationMode.Rotate;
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
                Control c = (Control)sender;
                // A spin is set only when a right-drag rotation ends with Ctrl held; any other
                // release just ends the drag and keeps the current spin.
                if (m_mode == OperationMode.Rotate &&   // 右ボタンで回転中に
                    (Control.ModifierKeys & Keys.Control) != 0)  // コントロールキーが押されていたら
                {
                    // The spin uses the whole drag from the press point, scaled by the control
                    // size: dragging 100 px right on a 500 px wide control gives m_angleX = 100 *
                    // ContinueRotateXRatio / 500 per tick.
                    int dx = e.X - m_startX;
                    int dy = e.Y - m_startY;

                    // 慣性回転スピードを決める
                    double angleX;
                    angleX = dx * D3ViewerConstants.ContinueRotateXRatio;
                    m_angleX = angleX / c.Width;

                    double angleY;
                    angleY = dy * D3ViewerConstants.ContinueRotateYRatio;
                    m_angleY = angleY / c.Height;
                }

                m_mode = OperationMode.None;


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


                if (m_mode == OperationMode.Translate)  // 左ボタンで移動中
                {
                    int deltaY;
                    double translate;
                    // Only vertical movement counts: dragging down 20 px on a 400 px high control
                    // moves Z by 20 * TranslateRatio / 400. m_oldX is left alone because X is not
                    // used.
                    deltaY = e.Y - m_oldY;

                    translate = deltaY * D3ViewerConstants.TranslateRatio;
                    m_control.ModelView.Translate(0, 0, translate / c.Height);

                    m_oldY = e.Y;

                }

                if (m_mode == OperationMode.Rotate) // 右ボタンで回転中
                {
                    int deltaX = e.X - m_oldX;
                    int deltaY = e.Y - m_oldY;

                    ModelView mv = m_control.ModelView;

                    double angleX;
                    double angleY;

                    // Horizontal movement becomes the second Rotate argument and vertical movement
                    // the first, each divided by the matching control size, so the same relative
                    // drag turns the model equally on any control size.
                    angleY = deltaX * D3ViewerConstants.RotateYRatio;
                    angleX = deltaY * D3ViewerConstants.RotateXRatio;

                    mv.Rotate(angleX / c.Height, angleY / c.Width);

                    m_oldX = e.X;
                    m_oldY = e.Y;

                }
            }
        }

        /// <summary>
        /// マウスホイールが操作された時の処理。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">マウスイベント</param>
        public virtual void MouseWheel(object sender, MouseEventArgs e)
        {

        }

        #endregion

        #region イベントハンドラ


        /// <summary>
        /// タイマの時間イベント。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // 準備ができていなければ何もしない
            if (m_control.Ready)
            {
                if ((m_angleX != 0) || (m_angleY != 0))
                {
                    // The order (m_angleY, m_angleX) is needed because m_angleX comes from
                    // horizontal drag and m_angleY from vertical drag, which matches MouseMove's
                    // vertical-first argument order.
                    m_control.ModelView.Rotate(m_angleY, m_angleX);
                }
            }
        }

        #endregion

        #endregion
    }
}
