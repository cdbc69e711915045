using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// ファイル形式に依存するデータを表します。複製と破棄ができます。
	/// </summary>
	public interface IFormatDependentData : ICloneable, IDisposable
	{
	}
}
