using System;
using System.Drawing;
using System.Windows.Forms;
using MiraTo.D3Viewer.Wellatec.Resources;

namespace MiraTo.D3Viewer.Wellatec.Forms {
	/// <summary>
	/// エラーメッセージダイアログ: アプリケーションエラーと例外の内容を表示します。
	/// </summary>
	public class ErrorMessageDialog : System.Windows.Forms.Form {
		private Label lblMessage = new Label();
		private TextBox txtDetail = new TextBox();

		public ErrorMessageDialog() {
			// The size comes first, so the anchored controls below keep their places.
			this.ClientSize = new Size(480, 300);
			lblMessage.Text = Messages.ErrApplication;
			lblMessage.Location = new Point(12, 12);
			lblMessage.Size = new Size(456, 36);
			lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			txtDetail.Multiline = true;
			txtDetail.ReadOnly = true;
			txtDetail.ScrollBars = ScrollBars.Both;
			txtDetail.WordWrap = false;
			txtDetail.Location = new Point(12, 54);
			txtDetail.Size = new Size(456, 200);
			txtDetail.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(393, 265);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			this.Controls.Add(lblMessage);
			this.Controls.Add(txtDetail);
			this.Controls.Add(btnOK);
			this.AcceptButton = btnOK;
			this.CancelButton = btnOK;
			this.ActiveControl = btnOK;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
		}

		/// <summary>
		/// 表示する例外: its message goes under the application error text, and its full text
		/// (type, message, stack trace) into the detail box.
		/// </summary>
		public Exception Exception {
			set {
				lblMessage.Text = Messages.ErrApplication + "\n" + ((value != null) ? value.Message : "");
				txtDetail.Text = (value != null) ? value.ToString() : "";
			}
		}
	}
}
