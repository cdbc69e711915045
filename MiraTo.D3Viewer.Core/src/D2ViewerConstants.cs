using System.Windows.Forms;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// 2Dコントロールに関する定数定義のためのクラスです。
	/// </summary>
	class D2ViewerConstants
	{
		/// <summary>
		/// コントロールサイズ変更のために導入する余白の幅
		/// </summary>
		public const int ResizeWidth = 5;

		/// <summary>
		/// 各ショートカットウインドウのデフォルト幅
		/// </summary>
		public const int DefaultWidth = 200;

		/// <summary>
		/// 各ショートカットウインドウのデフォルト高さ
		/// </summary>
		public const int DefaultHeight = 150;
	}
}
