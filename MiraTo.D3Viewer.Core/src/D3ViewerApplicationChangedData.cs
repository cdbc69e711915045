namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// アプリケーションデータの変更の箇所を示す値を表します。
	/// </summary>
	public enum D3ViewerApplicationChangedData
	{
		/// <summary>
		/// すべて。
		/// </summary>
		Update = 0,

		/// <summary>
		/// テクスチャとサーフェスのブレンド比率の変更。
		/// </summary>
		TextureSurfaceBlendRatio = 62,

		/// <summary>
		/// 描画方法の変更。
		/// </summary>
		SurfaceDrawingMethod = 61,

		/// <summary>
		/// Ｚ軸拡大の変更。
		/// </summary>
		ExpandHeightRange = 60,

		/// <summary>
		/// 視野角の変更。
		/// </summary>
		PerspectiveAngle = 59,

		/// <summary>
		/// フォントの変更。
		/// </summary>
		Font = 58,

		/// <summary>
		/// 「D2ColorGuideSize」プロパティの変更。
		/// </summary>
		D2ColorGuideSize = 57,

		/// <summary>
		/// 「D2ColorGuideLocation」プロパティの変更。
		/// </summary>
		D2ColorGuideLocation = 56,

		/// <summary>
		/// 「ColorGuideStyle」プロパティの変更。
		/// </summary>
		ColorGuideStyle = 55,

		/// <summary>
		/// 「BrightnessClippingData」プロパティの変更。
		/// </summary>
		BrightnessClippingData = 54,

		/// <summary>
		/// 「MixShadingData」プロパティの変更。
		/// </summary>
		MixShadingData = 53,

		/// <summary>
		/// 「WireframeData」プロパティの変更。
		/// </summary>
		WireframeData = 52,

		/// <summary>
		/// 「ClippingData」プロパティの変更。
		/// </summary>
		ClippingData = 51,

		/// <summary>
		/// 「LightData」プロパティの変更。
		/// </summary>
		LightData = 50,

		/// <summary>
		/// 「SectionProfileColor」プロパティの変更。
		/// </summary>
		SectionProfileColor = 49,

		/// <summary>
		/// 「ShowSectionProfile」プロパティの変更。
		/// </summary>
		ShowSectionProfile = 48,
		/// <summary>
		/// 「SectionProfileRoi」プロパティの変更。
		/// </summary>
		SectionProfileRoi = 47,

		/// <summary>
		/// 「MeshColor」プロパティの変更。
		/// </summary>
		MeshColor = 46,

		/// <summary>
		/// 「MeshDivideCount」プロパティの変更。
		/// </summary>
		MeshDivideCount = 45,

		/// <summary>
		/// 「MeshEnable」プロパティの変更。
		/// </summary>
		MeshEnable = 44,

		/// <summary>
		/// 「EnablePerspective」プロパティの変更。
		/// </summary>
		EnablePerspective = 43,

		/// <summary>
		/// 「InvertZ」プロパティの変更。
		/// </summary>
		InvertZ = 42,

		/// <summary>
		/// 「DivideCount」プロパティの変更。
		/// </summary>
		DivideCount = 41,

		/// <summary>
		/// 「D2PseudoPalette」プロパティの変更。
		/// </summary>
		D2PseudoPalette = 40,

		/// <summary>
		/// 「D2PseudoColor」プロパティの変更。
		/// </summary>
		D2PseudoColor = 39,

		/// <summary>
		/// 「PseudoPalette」プロパティの変更。
		/// </summary>
		PseudoPalette = 38,

		/// <summary>
		/// 「D3PseudoColor」プロパティの変更。
		/// </summary>
		PseudoColor = 37,

		/// <summary>
		/// 「AnalysisMultiLine」プロパティの変更。
		/// </summary>
		AnalysisMultiLine = 36,

		/// <summary>
		/// 「ProfileRangeMode」プロパティの変更。
		/// </summary>
		ProfileRangeMode = 35,

		/// <summary>
		/// 「AnalysisPosLock」プロパティの変更。
		/// </summary>
		AnalysisPosLock = 34,

		/// <summary>
		/// 「AnalysisPosLockFlag」プロパティの変更。
		/// </summary>
		AnalysisPosLockFlag = 33,

		/// <summary>
		/// 「ScaleColor」プロパティの変更。
		/// </summary>
		ScaleColor = 32,

		/// <summary>
		/// 「GraphRatioZOption」プロパティの変更。
		/// </summary>
		GraphRatioZOption = 31,

		/// <summary>
		/// 「GraphRatioZOptionLock」プロパティの変更。
		/// </summary>
		GraphRatioZOptionLock = 30,

		/// <summary>
		/// 「GraphRatioZ」プロパティの変更。
		/// </summary>
		GraphRatioZ = 29,

		/// <summary>
		/// 「D2Visible」プロパティの変更。
		/// </summary>
		D2Visible = 28,

		/// <summary>
		/// 「D2BackgroundColor」プロパティの変更。
		/// </summary>
		D2BackgroundColor = 27,

		/// <summary>
		/// 「BackgroundColor」プロパティの変更。
		/// </summary>
		BackgroundColor = 26,

		/// <summary>
		/// 「D2DispMode」プロパティの変更。
		/// </summary>
		D2DispMode = 25,

		/// <summary>
		/// 「D3DispMode」プロパティの変更。
		/// </summary>
		D3DispMode = 24,

		/// <summary>
		/// 「SmoothingPoint」プロパティの変更。
		/// </summary>
		SmoothingPoint = 23,

		/// <summary>
		/// 「SmoothingMethod」プロパティの変更。
		/// </summary>
		SmoothingMethod = 22,

		/// <summary>
		/// 「Smoothing」プロパティの変更。
		/// </summary>
		Smoothing = 21,

		/// <summary>
		/// 「Zoom」プロパティの変更。
		/// </summary>
		Zoom = 20,
		/// <summary>
		/// 「AngleZ」プロパティの変更。
		/// </summary>
		AngleZ = 19,

		/// <summary>
		/// 「AngleY」プロパティの変更。
		/// </summary>
		AngleY = 18,

		/// <summary>
		/// 「AngleX」プロパティの変更。
		/// </summary>
		AngleX = 17,

		/// <summary>
		/// 「AngleLock」プロパティの変更。
		/// </summary>
		AngleLock = 16,

		/// <summary>
		/// 「D3RatioZOption」プロパティの変更。
		/// </summary>
		D3RatioZOption = 15,

		/// <summary>
		/// 「D3RatioZOptionLock」プロパティの変更。
		/// </summary>
		D3RatioZOptionLock = 14,

		/// <summary>
		/// 「D3RatioZ」プロパティの変更。
		/// </summary>
		D3RatioZ = 13,

		/// <summary>
		/// 「D3RatioZLock」プロパティの変更。
		/// </summary>
		D3RatioZLock = 12,

		/// <summary>
		/// 「GraduationZDivide」プロパティの変更。
		/// </summary>
		GraduationZDivide = 11,

		/// <summary>
		/// 「GraduationYDivide」プロパティの変更。
		/// </summary>
		GraduationYDivide = 10,

		/// <summary>
		/// 「GraduationXDivide」プロパティの変更。
		/// </summary>
		GraduationXDivide = 9,

		/// <summary>
		/// 「AxesNumberAutoMove」プロパティの変更。
		/// </summary>
		AxesNumberAutoMove = 8,

		/// <summary>
		/// 「D3AxesHideText」プロパティの変更。
		/// </summary>
		D3AxesHideText = 7,

		/// <summary>
		/// 「D3DispScaleLine」プロパティの変更。
		/// </summary>
		D3DispScaleLine = 6,

		/// <summary>
		/// 「D3DispArrow」プロパティの変更。
		/// </summary>
		D3DispArrow = 5,

		/// <summary>
		/// 「D3DispAxes」プロパティの変更。
		/// </summary>
		D3DispAxes = 4,

		/// <summary>
		/// 「D3DispZLock」プロパティの変更。
		/// </summary>
		D3DispZLock = 3,

		/// <summary>
		/// 「D3DispScaleZ」プロパティの変更。
		/// </summary>
		D3DispScaleZ = 2,

		/// <summary>
		/// 「SliceZPos」プロパティの変更。
		/// </summary>
		SliceZPos = 1,
	}
}
