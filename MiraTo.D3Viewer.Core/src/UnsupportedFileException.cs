using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// 指定されたファイルは MiraTo.D3Viewer.Core でサポートされていません。
	/// </summary>
	public class UnsupportedFileException : Exception
	{
		private string m_strFileName;
		private string m_strVersion;

		/// <summary>
		/// MiraTo.D3Viewer.Core でサポートされていないファイル。
		/// </summary>
		public string FileName
		{
			get {return m_strFileName;}
		}

		/// <summary>
		/// サポートされていないファイルのバージョン。
		/// </summary>
		public string Version
		{
			get{return m_strVersion;}
		}

		/// <summary>
		/// UnsupportedFileException オブジェクトを初期化します。
		/// </summary>
		/// <param name="strMessage">例外の説明。</param>
		/// <param name="strFileName">サポートされていないファイルのファイル名。</param>
		/// <param name="strVersion">サポートされていないファイルのバージョン。</param>
		public UnsupportedFileException(string strMessage, string strFileName, string strVersion) : base(strMessage)
		{
			this.m_strFileName = strFileName;
			this.m_strVersion = strVersion;
		}

		/// <summary>
		/// UnsupportedFileException オブジェクトを初期化します。
		/// </summary>
		/// <param name="strMessage">例外の説明。</param>
		/// <param name="strFileName">サポートされていないファイルのファイル名。</param>
		public UnsupportedFileException (string strMessage, string strFileName) : base(strMessage)
		{
			this.m_strFileName = strFileName;
			// This overload leaves Version null.
			this.m_strVersion = null;
		}

		/// <summary>
		/// UnsupportedFileException オブジェクトを初期化します。
		/// </summary>
		public UnsupportedFileException ()
		{
		}
	}
}
