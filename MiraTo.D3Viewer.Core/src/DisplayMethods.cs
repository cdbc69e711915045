namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// モデルの描画方法を表すときに使用する値を表します。
	/// </summary>
	public enum DisplayMethods
	{
		/// <summary>
		/// テクスチャ、サーフェス、および、ワイヤーフレーム。平面以外は描画されません。
		/// </summary>
		Texture = 0,

		/// <summary>
		/// デプス、 サーフェス、および、ワイヤーフレーム。平面以外は描画されません。
		/// </summary>
		Surface = 1,

		/// <summary>
		/// サーフェスとワイヤーフレーム。平面以外は描画されません。
		/// </summary>
		WireFrame = 2,

		/// <summary>
		/// サーフェスとワイヤーフレーム。ブライトネスの高さの変化が反映されます。
		/// </summary>
		Brightness = 3,

		/// <summary>
		/// テクスチャとサーフェスのブレンディング。平面以外は描画されません。
		/// </summary>
		TextureSurfaceBlend = 4,
	}
}
