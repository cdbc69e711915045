using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// HASP プロテクト キーの状態を調べます。
	/// </summary>
	internal class HaspChecker
	{
		/// <summary>
		/// HaspChecker オブジェクトを初期化します。
		/// </summary>
		public HaspChecker()
		{
		}

		/// <summary>
		/// プロテクト キーの状態を調べます。
		/// </summary>
		public void Check()
		{
		}
	}

	/// <summary>
	/// HASP の初期化に失敗しました。
	/// </summary>
	public class HaspException : Exception
	{
		/// <summary>
		/// HaspException オブジェクトを初期化します。
		/// </summary>
		public HaspException()
		{
		}
	}
}
