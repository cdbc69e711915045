namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// The values 0 to 2 fit use as array indexes for X, Y and Z.
	/// </summary>
	public enum Axis : int
	{
		/// <summary>
		/// Ｘ軸を表す。
		/// </summary>
		X = 0,
		/// <summary>
		/// Ｙ軸を表す。
		/// </summary>
		Y = 1,
		/// <summary>
		/// Ｚ軸を表す。
		/// </summary>
		Z = 2,
	}
}
