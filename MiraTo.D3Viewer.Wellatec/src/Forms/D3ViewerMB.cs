/*
 * Shows error message boxes titled with the application name, owned by the main form unless that
 * form is missing or already disposed, in which case no owner is passed.
 */
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Wellatec.Forms {

	/// <summary>
	/// メッセージボックスクラス
	/// </summary>
	public sealed class D3ViewerMB {
		// Showのオーバーロード
		public static void ShowError(string message) {
			MessageBox.Show(GetForm(D3ViewerApp.Instance.Form), message, D3ViewerApp.AppName,
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		static System.Windows.Forms.Form GetForm(System.Windows.Forms.Form f) {
			if (f == null || f.IsDisposed) {
				return null;
			}
			return f;
		}

		D3ViewerMB() { }
	}
}
