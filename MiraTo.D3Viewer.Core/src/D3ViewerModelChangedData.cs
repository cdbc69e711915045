namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// モデルデータの変更の箇所を示す値を表します。
	/// </summary>
	public enum D3ViewerModelChangedData
	{
		/// <summary>
		/// 「Comment」プロパティの変更。
		/// </summary>
		Comment = 0,

		/// <summary>
		/// 「RealSizePerPixX」プロパティの変更。
		/// </summary>
		RealSizePerPixX = 1,

		/// <summary>
		/// 「RealSizePerPixY」プロパティの変更。
		/// </summary>
		RealSizePerPixY = 2,

		/// <summary>
		/// 「Calibration」プロパティの変更。
		/// </summary>
		Calibration = 3,

		/// <summary>
		/// 「CalibrationUnit」プロパティの変更。
		/// </summary>
		CalibrationUnit = 4,

		/// <summary>
		/// 「GCalibration」プロパティの変更。
		/// </summary>
		GCalibration = 5,

		/// <summary>
		/// 「GCalibrationUnit」プロパティの変更。
		/// </summary>
		GCalibrationUnit = 6,

		/// <summary>
		/// 「ExistMax」プロパティの変更。
		/// </summary>
		ExistMax = 7,

		/// <summary>
		/// 「DibTexture」プロパティの変更。
		/// </summary>
		DibTexture = 8,

		/// <summary>
		/// 「DibBrightness」プロパティの変更。
		/// </summary>
		DibBrightness = 9,

		/// <summary>
		/// 「HeightData」プロパティの変更。
		/// </summary>
		HeightData = 10,

		/// <summary>
		/// すべて。
		/// </summary>
		Update = 11,
	}
}
