namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// SectionProfileFormで使用する定数を定義します。
	/// </summary>
	internal class SectionProfileConstants
	{
		/// <summary>
		/// 線の判定に使用するマージン
		/// </summary>
		public const int OnLineMargin = 5;
	}
}
