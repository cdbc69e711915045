namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// カラー ガイドの形式を表すときに使用する値を表します。
	/// </summary>
	public enum ColorGuideStyle
	{
		/// <summary>
		/// D3 is 0, so it is the default value of the enum.
		/// </summary>
		D3 = 0,
		D2 = 1,
	}
}
