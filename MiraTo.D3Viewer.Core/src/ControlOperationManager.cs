/*
 * Forwards the mouse down, up, move and wheel events of one Windows Forms control to an
 * exchangeable ID3ViewerControlOperation. SetControl moves the four subscriptions from the
 * previous control to the new one. SetOperation swaps the receiver, calling Uninitialize on the
 * old operation and Initialize on the new one. The handlers read m_operation at each event, so a
 * swap takes effect on the next event without touching the control's subscriptions.
 */
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Core {
    public class ControlOperationManager {

        Control m_control;                              // Control管理クラス
        ID3ViewerControlOperation m_operation;          // 操作クラス

        //------------------
        // コンストラクタ
        //------------------
        public ControlOperationManager(Control control) {
            SetControl(control);
        }

        //------------------
        // 操作対象Controlを設定する
        //------------------
        public void SetControl(Control control) {

            // 操作対象Controlのイベントを削除
            if(m_control != null) {
                // A newly created delegate still removes the earlier subscription, because
                // delegates compare equal by target and method. Detaching first keeps the previous
                // control from driving the operation after a switch.
                m_control.MouseDown -= new MouseEventHandler(MouseDown);
                m_control.MouseUp -= new MouseEventHandler(MouseUp);
                m_control.MouseMove -= new MouseEventHandler(MouseMove);
                m_control.MouseWheel -= new MouseEventHandler(MouseWheel);
                m_control = null;
            }

            // A null control is accepted and leaves the manager attached to no control.
            m_control = control;

            // 操作対象Controlのイベントを設定
            if (m_control != null) {
                m_control.MouseDown += new MouseEventHandler(MouseDown);
                m_control.MouseUp += new MouseEventHandler(MouseUp);
                m_control.MouseMove += new MouseEventHandler(MouseMove);
                m_control.MouseWheel += new MouseEventHandler(MouseWheel);
            }
                
        }

        //------------------
        // 操作クラスの設定
        //------------------
        public void SetOperation(ID3ViewerControlOperation operation) {
            // The order matters: the outgoing operation is shut down before the field changes,
            // otherwise Uninitialize would run on the new one. Passing null makes every mouse
            // event a no-op.
            Uninitialize();
            m_operation = operation;
            Initialize();
        }

        //------------------
        // 初期化
        //------------------
        public void Initialize() {
            if (m_operation != null) { m_operation.Initialize(); }
        }

        //------------------
        // 終了処理
        //------------------
        public void Uninitialize() {
            if (m_operation != null) { m_operation.Uninitialize(); }
        }


        //------------------
        //各イベント
        //------------------

        void MouseDown(object sender, MouseEventArgs e) {
            // Every handler passes sender and arguments through unchanged and does nothing while
            // no operation is set.
            if (m_operation != null) { m_operation.MouseDown(sender, e); }
        }

        void MouseUp(object sender, MouseEventArgs e) {
            if (m_operation != null) { m_operation.MouseUp(sender, e); }
        }

        void MouseMove(object sender, MouseEventArgs e) {
            if (m_operation != null) { m_operation.MouseMove(sender, e); }
        }

        void MouseWheel(object sender, MouseEventArgs e) {
            if (m_operation != null) { m_operation.MouseWheel(sender, e); }
        }


    }
}
