/*
 * Picks the persister for a 3D data file, either from a FileTypes value or from a file name's
 * extension. Each call returns a new instance, and both paths throw UnsupportedFileException for
 * formats they do not know.
 */
using System;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// IFilePersisterのインスタンス作成のFactoryクラスです。
	/// </summary>
	public class FilePersisterFactory
	{
		public enum FileTypes
		{
			Tdv = 0,
			Hrx = 1,
			Ols = 2,
			Tdr = 3
		}
		/// <summary>
		/// 引数で指定した形式のIFilePersisterを返します。
		/// </summary>
		/// <param name="enmType">要求する形式</param>
		/// <returns>要求した形式のIFilePersister</returns>
		public static IFilePersister GetInstance(FileTypes enmType)
		{
			IFilePersister target;
			// Values outside the four named members, such as (FileTypes)7, fall to default and
			// throw.
			switch(enmType)
			{
				case FileTypes.Tdv:
					target = new TdvFilePersister();
					break;
				case FileTypes.Hrx:
					target = new HrxFilePersister();
					break;
				case FileTypes.Ols:
					target = new OlsFilePersister();
					break;
				case FileTypes.Tdr:
					target = new TdrFilePersister();
					break;
				default:
					throw new UnsupportedFileException();
			}
			return target;
		}

		public static IFilePersister GetInstance(string strFileName)
		{
			IFilePersister target;
			string strExt;

			System.IO.FileInfo objFileInfo = new System.IO.FileInfo(strFileName);
				
			// Upper-casing makes the match case-insensitive, so "scan.Tdr" selects
			// TdrFilePersister; FileInfo does not need the file to exist.
			strExt = objFileInfo.Extension.ToUpper();

			if(string.Compare(strExt, ".TDV") == 0)
			{
				target = new TdvFilePersister();
			}
			else if(string.Compare(strExt , ".HRX") == 0)
			{
				target = new HrxFilePersister();
			}
			else if(string.Compare(strExt, ".OLS") == 0)
			{
				target = new OlsFilePersister();
			}
			else if(string.Compare(strExt , ".TDR") == 0)
			{
				target = new TdrFilePersister();
			}
			else
			{
				// A name with no extension gives an empty Extension and also ends here.
				throw new UnsupportedFileException(null,strFileName);
			}

			return target;
		}
	}
}
