using System;
using System.Drawing;
using System.Runtime.InteropServices;


namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// TDRファイルの読み込みや保存を行うクラスです。
	/// </summary>
	public class TdrFilePersister : IFilePersister
	{
		#region コンストラクタ
		/// <summary>
		/// TdrFilePersister初期化を行います。
		/// </summary>
		public TdrFilePersister()
		{
		}
		#endregion

		#region プライベートメソッド

		/// <summary>
		/// ファイルから読み込んだデータを元に D3Viewer 用のデータを生成する。
		/// </summary>
		/// <param name="fileName"> 読み込んだファイルの名前</param>
		/// <param name="xSize"> 画像の X 方向の大きさ</param>
		/// <param name="ySize"> 画像の Y 方向の大きさ</param>
		/// <param name="xCal"> X 方向の実寸のキャリブレーション</param>
		/// <param name="xUnit"> X 方向の実寸の単位</param>
		/// <param name="zCal"> Z 方向の実寸のキャリブレーション</param>
		/// <param name="zUnit"> Z 方向の実寸の単位</param>
		/// <param name="dibTexture"> カラーデータ</param>
		/// <param name="heightData"> 高さデータ</param>
		/// <param name="compType"> TDR の形式に依存する戻り値に付加する任意の値</param>
		private unsafe D3ViewerData CreateData(string fileName, int xSize,int ySize, double xCal, sbyte* xUnit, double zCal, sbyte* zUnit, Dib dibTexture, Dib heightData, int compType)
		{
			// The texture is converted in place; the caller's DIB is changed.
			dibTexture.SwapEndian();
			
			Size sizeDib = new Size(xSize, ySize);
			Size sizeZero = new Size(0,0);
			D3ViewerData data = new D3ViewerData(sizeDib, dibTexture, null, sizeZero,true);
            data.FileName = fileName;
            D3ViewerData svdat = data;
			svdat.ModelData.Calibration = xCal;
			// Both unit strings are read as null-terminated UTF-16 despite the sbyte pointer type.
			svdat.ModelData.CalibrationUnit = System.Runtime.InteropServices.Marshal.PtrToStringUni(new IntPtr(xUnit));
			svdat.ModelData.GCalibration = zCal;
			svdat.ModelData.GCalibrationUnit = Marshal.PtrToStringUni(new IntPtr(zUnit));
			// The height DIB is wrapped after construction because the constructor was given null
			// for it.
			svdat.ModelData.HeightData = new HeightData(heightData);
			svdat.ApplicationData.D3DispMode = DisplayMethods.Texture;
			svdat.ApplicationData.D2DispMode = DisplayMethods.Texture;
			svdat.EndUpdate();

			TdrFormatDependentData svFdd = new TdrFormatDependentData();
			// The raw integer is cast without checking; undefined values pass through unchanged.
			svFdd.DataStatus = (TdrFormatDependentData.D3DataStatus)compType;
			svdat.FormatDependentData = svFdd;

			return data;
		}
		#endregion
	}
}
