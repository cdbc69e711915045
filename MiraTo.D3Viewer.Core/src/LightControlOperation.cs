/*
 * A left drag rotates the light position in angle space. Each mouse move converts the light's X, Y
 * and Z to angles with D3Utility.PositionToAngle, adds increments from the pointer's movement, and
 * converts back with D3Utility.AngleToPosition. m_isRotate marks an active drag between MouseDown
 * and MouseUp. m_oldX and m_oldY carry the last position so each move applies only its increment.
 * The result is written straight into the application's light data; the wheel does nothing.
 */
using System.Windows.Forms;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// ライト位置を回転させる操作を実装する。
    /// </summary>
    public class LightControlOperation : ID3ViewerControlOperation
    {
        #region メンバ変数・定数

        private ID3ViewerControl m_control;

        /// <summary>
        /// 初回クリック時のカーソル位置 X 方向
        /// </summary>
        private int m_startX;

        /// <summary>
        /// 初回クリック時のカーソル位置 Y 方向
        /// </summary>
        private int m_startY;

        /// <summary>
        /// 前回のカーソル位置 X 方向
        /// </summary>
        private int m_oldX;

        /// <summary>
        /// 前回のカーソル位置 Y 方向
        /// </summary>
        private int m_oldY;


        /// <summary>
        /// True only between a left press and the next release while the control is ready.
        /// </summary>
        private bool m_isRotate;

        /// <summary>
        /// 回転操作時の X 方向係数
        /// </summary>
        static private readonly double RotateXRatio = 2.4;

        /// <summary>
        /// 回転操作時の Y 方向係数
        /// </summary>
        static private readonly double RotateYRatio = 2.4;

        #endregion

        #region メソッド

        #region コンストラクタ

        /// <summary>
        /// LightControlOperationクラスのコンストラクタ。操作対象となるコントロールを指定して、インスタンスを構築する。
        /// </summary>
        /// <param name="control">操作対象となるコントロール</param>
        public LightControlOperation(ID3ViewerControl control)
        {
            m_isRotate = false;
            m_control = control;
        }

        #endregion

        #region 初期化・終了化

        /// <summary>
        /// 初期化処理を行う。
        /// </summary>
        public virtual void Initialize()
        {
            // Clears any drag left over from an earlier use.
            m_isRotate = false;
        }

        /// <summary>
        /// 終了処理を行う。
        /// </summary>
        public virtual void Uninitialize()
        {

        }

        #endregion

        #region ID3ViewerControlOperation メソッド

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
                    // Only the left button starts rotation, but any button still records the press
                    // position.
                    m_isRotate = true;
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
                // Any button release ends rotation, not only the left one.
                m_isRotate = false;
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

                // Deltas are taken on every move, dragging or not, and the last position is stored
                // at the end, so the first move of a drag measures from the press point.
                deltaX = e.X - m_oldX;
                deltaY = e.Y - m_oldY;

                if (m_isRotate) // 左ボタンで回転中
                {
                    double tmpRotateV;
                    double rotateV;
                    double rotateH;

                    // Horizontal movement changes angle.Y, and vertical movement changes angle.X
                    // with its sign flipped. With 2.4 as the factor, moving 40 px right on a 480
                    // px wide control adds 40 * 2.4 / 480 = 0.2 to angle.Y, and 40 px down on a
                    // 480 px high control subtracts 0.2 from angle.X.
                    tmpRotateV = deltaX * LightControlOperation.RotateXRatio;
                    rotateV = tmpRotateV / c.Width;

                    tmpRotateV = deltaY * LightControlOperation.RotateYRatio;
                    rotateH = -(tmpRotateV / c.Height);


                    Point3D current;
                    Point3D angle;
                    Point3D next;

                    current = new Point3D(
                        m_control.D3ViewerData.ApplicationData.LightData.X,
                        m_control.D3ViewerData.ApplicationData.LightData.Y,
                        m_control.D3ViewerData.ApplicationData.LightData.Z);

                    // angle.Z is passed back unchanged, so only the two adjusted components differ
                    // between the two conversions.
                    angle = D3Utility.PositionToAngle(current);

                    angle.Y += rotateV;
                    angle.X += rotateH;

                    next = D3Utility.AngleToPosition(angle.X, angle.Y, angle.Z);

                    // All three coordinates are replaced together, and the next move reads them
                    // back as its starting point.
                    m_control.D3ViewerData.ApplicationData.LightData.X = next.X;
                    m_control.D3ViewerData.ApplicationData.LightData.Y = next.Y;
                    m_control.D3ViewerData.ApplicationData.LightData.Z = next.Z;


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
        }

        #endregion

        #endregion
    }
}
