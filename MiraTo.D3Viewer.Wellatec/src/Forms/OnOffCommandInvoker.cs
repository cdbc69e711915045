/*
 * Keeps one on/off state shared by any number of menu items and check boxes, and runs the command
 * when a user toggles one of them. Add brings a control to the current state and hooks its event.
 * Each handler updates bChecked_, pushes it to every control, then calls InvokeCommand. Setting
 * Checked from code only updates the controls. EnableControls copies Enabled onto every registered
 * control.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MiraTo.D3Viewer.Wellatec.Command;

namespace MiraTo.D3Viewer.Wellatec.Forms {
    public class OnOffCommandInvoker : BaseCommandInvoker {
        private ArrayList miList_ = new ArrayList();
        private ArrayList cbxList_ = new ArrayList();

        private bool bChecked_ = false;
        // 自分でチェックボックスを動かしている間は、CheckedChanged でコマンドを実行しない
        private bool bSetting_ = false;

        public OnOffCommandInvoker() {}
        public OnOffCommandInvoker(ICommand command) : base(command) {}

        public bool Checked {
            get { return bChecked_; }
            set {
                bChecked_ = value;
                SetMenuItemChecked();
                SetCheckBoxChecked();
            }
        }

        public void Add(MenuItem mi) {
            mi.Checked = bChecked_;
            mi.Click += new EventHandler(InvokeMenuCommand);
            miList_.Add(mi);
        }
        public void Add(CheckBox cbx) {
            // The box is set before its handler is hooked, so this first sync runs no command.
            cbx.Checked = bChecked_;
            cbx.CheckedChanged += new EventHandler(InvokeCheckCommand);
            cbxList_.Add(cbx);
        }
        protected override void EnableControls() {
            foreach (MenuItem mi in miList_)
                mi.Enabled = Enabled;
            foreach (CheckBox cbx in cbxList_)
                cbx.Enabled = Enabled;
        }

        private void InvokeMenuCommand(Object sender, EventArgs e) {
            MenuItem mi = (MenuItem)sender;
            // A MenuItem click leaves Checked unchanged, so the state is the inverse of the
            // current mark: checked true gives false.
            bChecked_ = !mi.Checked;
            SetMenuItemChecked();
            SetCheckBoxChecked();
            InvokeCommand();
        }
        /// <summary>
        /// The other boxes follow the toggled one. The CheckedChanged that SetCheckBoxChecked raises
        /// on them, here or when Checked is set from code, runs no command.
        /// </summary>
        private void InvokeCheckCommand(Object sender, EventArgs e) {
            if (bSetting_)
                return;
            CheckBox cbx = (CheckBox)sender;
            // The box has already toggled itself, so its new value is taken as is, unlike the menu
            // path.
            bChecked_ = cbx.Checked;
            SetMenuItemChecked();
            SetCheckBoxChecked();
            InvokeCommand();
        }

        private void SetMenuItemChecked() {
            foreach (MenuItem mi in miList_)
                mi.Checked = bChecked_;
        }
        private void SetCheckBoxChecked() {
            bSetting_ = true;
            foreach (CheckBox cbx in cbxList_)
                cbx.Checked = bChecked_;
            bSetting_ = false;
        }
    }
}
