// TDR ファイルの並び（リトルエンディアン、詰め物なし）:
//   0   4 バイト     マジック "TDR1"（ASCII）
//   4   int32        xSize（画像の幅）
//   8   int32        ySize（画像の高さ）
//   12  double       xCal（1 画素の実寸、X と Y 共通）
//   20  64 バイト    X の単位。UTF-16LE で 32 文字まで、残りは NUL（"nm"、"um"、"μm"、"mm"）
//   84  double       zCal（高さ 1 段の実寸）
//   92  64 バイト    Z の単位（X と同じ形）
//   156 xSize*ySize*3 バイト  テクスチャ。1 画素 B,G,R の順
//   …   xSize*ySize*2 バイト  高さ。uint16
//   …   int32        compType（TdrFormatDependentData.D3DataStatus の値）
// 画像はどちらも DIB と同じく下の行から上の行へ並ぶ。
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;


namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// TDRファイルの読み込みや保存を行うクラスです。
	/// </summary>
	public class TdrFilePersister : IFilePersister
	{
		#region 定数
		/// <summary>
		/// ファイルの先頭にあるマジック。
		/// </summary>
		private const string Magic = "TDR1";

		/// <summary>
		/// 単位の欄のバイト数（UTF-16 で 32 文字）。
		/// </summary>
		private const int UnitBytes = 64;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// TdrFilePersister初期化を行います。
		/// </summary>
		public TdrFilePersister()
		{
		}
		#endregion

		#region IFilePersisterメンバ
		/// <summary>
		/// TDR ファイルを読み込みます。
		/// </summary>
		/// <param name="strFileName">ファイル名</param>
		/// <returns>読み込んだデータ</returns>
		public virtual unsafe D3ViewerData Load(string strFileName)
		{
			using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
			{
				BinaryReader br = new BinaryReader(fs);
				string magic = Encoding.ASCII.GetString(br.ReadBytes(Magic.Length));
				if (magic != Magic)
				{
					throw new UnsupportedFileException(null, strFileName, magic);
				}
				int xSize = br.ReadInt32();
				int ySize = br.ReadInt32();
				Size size = new Size(xSize, ySize);
				double xCal = br.ReadDouble();
				// 32 文字ちょうどの単位でも NUL で終わるように 2 バイト足す
				byte[] xUnit = new byte[UnitBytes + 2];
				br.ReadBytes(UnitBytes).CopyTo(xUnit, 0);
				double zCal = br.ReadDouble();
				byte[] zUnit = new byte[UnitBytes + 2];
				br.ReadBytes(UnitBytes).CopyTo(zUnit, 0);
				Dib dibTexture = Dib.GetDIBFromStream(br, ImageTypes.RGB24, size, ushort.MaxValue);
				Dib heightData = Dib.GetDIBFromStream(br, ImageTypes.Gray16, size, ushort.MaxValue);
				int compType = br.ReadInt32();
				fixed (byte* pXUnit = xUnit, pZUnit = zUnit)
				{
					return CreateData(strFileName, xSize, ySize, xCal, (sbyte*)pXUnit, zCal, (sbyte*)pZUnit, dibTexture, heightData, compType);
				}
			}
		}

		/// <summary>
		/// この形式は読み込み専用です。常に例外を投げます。
		/// </summary>
		public virtual void Save(string strFileName, D3ViewerData data)
		{
			throw new NotSupportedException();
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
			data.ModelData.Calibration = xCal;
			// Both unit strings are read as null-terminated UTF-16 despite the sbyte pointer type.
			data.ModelData.CalibrationUnit = System.Runtime.InteropServices.Marshal.PtrToStringUni(new IntPtr(xUnit));
			data.ModelData.GCalibration = zCal;
			data.ModelData.GCalibrationUnit = Marshal.PtrToStringUni(new IntPtr(zUnit));
			// The height DIB is wrapped after construction because the constructor was given null
			// for it.
			data.ModelData.HeightData = new HeightData(heightData);
			data.ApplicationData.D3DispMode = DisplayMethods.Texture;
			data.ApplicationData.D2DispMode = DisplayMethods.Texture;
			data.EndUpdate();

			TdrFormatDependentData fdd = new TdrFormatDependentData();
			// The raw integer is cast without checking; undefined values pass through unchanged.
			fdd.DataStatus = (TdrFormatDependentData.D3DataStatus)compType;
			data.FormatDependentData = fdd;

			return data;
		}
		#endregion
	}
}
