/*
 * Lets any number of menu items and buttons trigger one command and share one enabled state. Each
 * added control's Click runs the command with this invoker and its receiver, and PerformClick does
 * the same without any control.
 */
using System.Windows.Forms;
using System.Collections;
using System;

namespace MiraTo.D3Viewer.Wellatec.Forms {
	using Command;

	/// <summary>
	/// CommandのInvoker
	/// </summary>
	public class CommandInvoker : BaseCommandInvoker {
		private ArrayList miList_ = new ArrayList();
		private ArrayList btnList_ = new ArrayList();


		public CommandInvoker()
			: base() {
		}

		public CommandInvoker(ICommand command)
			: base(command) {
		}

		/// <summary>
		/// MenuItem追加
		/// </summary>
		/// <param name="mi"></param>
		public void Add(MenuItem mi) {
			// The method group binds to the private EventHandler overload below; adding the same
			// item twice subscribes twice, so one click would run the command twice.
			mi.Click += InvokeCommand;
			miList_.Add(mi);
		}

		/// <summary>
		/// Button追加
		/// </summary>
		/// <param name="btn"></param>
		public void Add(Button btn) {
			btn.Click += InvokeCommand;
			btnList_.Add(btn);
		}

		/// <summary>
		/// Click処理実行
		/// </summary>
		public void PerformClick() {
			InvokeCommand();
		}


		/// <summary>
		/// Called by the Enabled setter; controls added later keep their own state until Enabled is
		/// set again.
		/// </summary>
		protected override void EnableControls() {
			foreach (MenuItem mi in miList_)
				mi.Enabled = Enabled;
			foreach (Button btn in btnList_)
				btn.Enabled = Enabled;
		}

		#region event method
		private void CommandEnableChanged(object sender, EventArgs e) {
			EnableControls();
		}

		private void InvokeCommand(object sender, EventArgs e) {
			InvokeCommand();
		}
		#endregion
	}
}
