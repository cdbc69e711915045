/*
 * Builds the version dialog in code: a label with the product name and version on two lines, and
 * an OK button. The OK button is both the accept and the cancel button, so Enter and Escape both
 * close the dialog with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Wellatec.Forms {
	/// <summary>
	/// バージョン情報ダイアログ: 製品名とバージョンを表示します。
	/// </summary>
	public class VersionForm : System.Windows.Forms.Form {
		public VersionForm() {
			Label lblVersion = new Label();
			lblVersion.Text = string.Format("{0}\nVersion {1}", Application.ProductName, Application.ProductVersion);
			lblVersion.Location = new Point(12, 12);
			lblVersion.Size = new Size(256, 40);

			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(193, 60);

			this.Controls.Add(lblVersion);
			this.Controls.Add(btnOK);
			this.AcceptButton = btnOK;
			this.CancelButton = btnOK;
			this.ClientSize = new Size(280, 95);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			// CenterParent takes effect when the dialog is shown with an owner, as with
			// ShowDialog.
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "バージョン情報";
		}
	}
}
