/// <summary>
/// デバイス コンテキストへのデータのコピー完了を通知するイベント ハンドラです。
/// </summary>
/// <param name="dibTexture">通常テクスチャを持つ <see cref="MiraTo.D3Viewer.Core.Dib" />。</param>
/// <param name="dibBrightness">マスク テクスチャを持つ <see cref="MiraTo.D3Viewer.Core.Dib" />。</param>
/// <param name="dibHeight">高さ データを持つ <see cref="MiraTo.D3Viewer.Core.Dib" />。</param>
internal delegate void CopyImageDelegate(MiraTo.D3Viewer.Core.Dib dibTexture, MiraTo.D3Viewer.Core.Dib dibBrightness, MiraTo.D3Viewer.Core.Dib dibHeight);
