/*
 * Reads HRX files through the loader inherited from BaseTdvFilePersister and rejects saving, so
 * HRX can only be loaded.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// HRXファイルの読み込みや保存を行うクラスです。
	/// </summary>
	class HrxFilePersister : BaseTdvFilePersister
	{
		public HrxFilePersister() : base()
		{
		}
		#region IFilePersisterメンバ
		/// <summary>
		/// TDV と同じ並びで読み込む。
		/// </summary>
		public override D3ViewerData Load(string strFileName)
		{
			return LoadFile(strFileName);
		}

		public override void Save(string strFileName, D3ViewerData data)
		{
			throw new System.NotSupportedException();
		}
		#endregion
	}
}
