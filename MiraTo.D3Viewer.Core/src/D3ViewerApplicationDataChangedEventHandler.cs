namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// アプリケーションのデータが変更されたことを通知するイベント ハンドラを表します。
	/// </summary>
	/// <param name="sender">イベントの発行元。</param>
	/// <param name="e">イベントの引数。</param>
	public delegate void D3ViewerApplicationDataChangedEventHandler(object sender, D3ViewerApplicationDataChangedEventArgs e);
}
