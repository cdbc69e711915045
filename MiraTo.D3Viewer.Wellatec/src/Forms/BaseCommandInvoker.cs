/*
 * Base for UI invokers binding a command to a receiver: derived classes call InvokeCommand from
 * control events, and Enabled pushes its state to their controls through EnableControls.
 */
namespace MiraTo.D3Viewer.Wellatec.Forms {
	using Command;

	/// <summary>
	/// Invokerのベース
	/// </summary>
	public abstract class BaseCommandInvoker {
		protected object receiver_ = null;
		private bool bEnabled_ = true;
		private ICommand command_ = null;

		public BaseCommandInvoker() {
		}

		public BaseCommandInvoker(ICommand command) {
			command_ = command;
		}

		/// <summary>
		/// Commandのレシーバー
		/// </summary>
		public object Receiver {
			get {
				return receiver_;
			}
			set {
				receiver_ = value;
			}
		}

		/// <summary>
		/// 使用可能かどうか
		/// </summary>
		public bool Enabled {
			get {
				return bEnabled_;
			}
			set {
				bEnabled_ = value;
				EnableControls();
			}
		}

		/// <summary>
		/// Command
		/// </summary>
		public ICommand Command {
			get {
				return command_;
			}
			set {
				command_ = value;
			}
		}

		/// <summary>
		/// Commandの実行
		/// </summary>
		protected void InvokeCommand() {
			// The command receives this invoker, and commands cast it to their expected invoker
			// subclass, so each command must be paired with a matching invoker type; a null
			// command makes this a no-op.
			if (command_ != null)
				command_.Execute(this, receiver_);
		}
		protected abstract void EnableControls();
	}
}
