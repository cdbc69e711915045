namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// 回転軸を表すのに使用する値を表します。
	/// </summary>
	public enum D3RotateAxis
	{
		/// <summary>
		/// フリー。
		/// </summary>
		Free = 0,

		/// <summary>
		/// Ｘ軸。
		/// </summary>
		X = 1,

		/// <summary>
		/// Ｙ軸。
		/// </summary>
		Y = 2,

		/// <summary>
		/// Ｚ軸。
		/// </summary>
		Z = 3,
	}
}
