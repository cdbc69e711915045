/*
 * Reads a TDV002 view file into a D3ViewerData. LoadFile opens the file, LoadData walks the binary
 * layout field by field, and ByteToString turns the fixed-length text fields into strings. The
 * format has no offsets or tags, so every read must happen in exactly this order and width; one
 * misplaced read shifts all later fields. TdvFilePersister offers reading through Load and refuses
 * to save.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MiraTo.D2Model;

namespace MiraTo.D3Viewer.Core
{
	abstract partial class BaseTdvFilePersister : IFilePersister
	{
		public abstract D3ViewerData Load(string strFileName);
		public abstract void Save(string strFileName, D3ViewerData data);

		/// <summary>
		/// Builds a new D3ViewerData from the reader's current position and records strFileName on
		/// it. Exceptions from the reads, or from an unsupported header, reach the caller and no
		/// data is returned.
		/// </summary>
		protected D3ViewerData LoadData(BinaryReader br, string strFileName)
		{
			D3ViewerData data = new D3ViewerData();
			data.FileName = strFileName;

			int wSrcSmooth;
			int smoothingIndex;
			bool bSmoothing;
			int smoothingPoint = 0;
			DisplayMethods displayMethod;
			int color;
			Color clrBackground;

			try
			{
				// バージョンNo
				string sFileTopId = ByteToString(br.ReadBytes(6));
				// Any other 6-byte header stops loading before any further field is read, and the
				// exception carries the header that was found.
				if (sFileTopId != "TDV002")
				{
					throw new UnsupportedFileException(null, strFileName, sFileTopId);
				}

				// 断面位置
				data.AnalyzedData.ContourLine = br.ReadInt16();

				// Z方向ポジション
				data.ApplicationData.SliceZPos = br.ReadDouble();

				// ３Ｄ表示縮尺Ｚ
				data.ApplicationData.D3DispScaleZ = br.ReadDouble();

				// ３Ｄ表示縮尺Ｚロック
				data.ApplicationData.D3DispZLock = Convert.ToBoolean(br.ReadInt32());

				// スケール表示
				data.ApplicationData.D3DispScaleLine = Convert.ToBoolean(br.ReadInt32());

				// ３Ｄ表示比Ｚロック
				data.ApplicationData.D3RatioZLock = Convert.ToBoolean(br.ReadInt32());

				// ３Ｄ表示比Ｚ
				data.ApplicationData.D3RatioZ = br.ReadDouble();

				// ３Ｄ表示比Ｚオプションロック
				data.ApplicationData.D3RatioZOptionLock = Convert.ToBoolean(br.ReadInt32());

				// ３Ｄ表示比Ｚオプション
				data.ApplicationData.D3RatioZOption = br.ReadDouble();

				// ３Ｄ表示回転角ロック
				data.ApplicationData.AngleLock = Convert.ToBoolean(br.ReadInt32());

				// ３Ｄ表示回転角Ｘ
				data.ApplicationData.AngleX = br.ReadDouble();

				// ３Ｄ表示回転角Ｙ
				data.ApplicationData.AngleY = br.ReadDouble();

				// ３Ｄ表示回転角Ｚ
				data.ApplicationData.AngleZ = br.ReadDouble();

				// ズーム
				data.ApplicationData.Zoom = br.ReadDouble();

				// 面積
				data.AnalyzedData.AreaSize = br.ReadDouble();

				// 円周
				data.AnalyzedData.CircumferenceSize = br.ReadDouble();

				// スムージング
				bSmoothing = Convert.ToBoolean(br.ReadInt32());
				
				// スムージング方法
				wSrcSmooth = br.ReadInt32();

				// 平滑化点数
				smoothingIndex = br.ReadInt32();
				// The file stores an index: 0, 1, 2 and 3 become 2, 4, 8 and 12 smoothing points.
				// Any other index leaves the count at 0.
				switch (smoothingIndex)
				{
					case 0:
						smoothingPoint = 2;
						break;
					case 1:
						smoothingPoint = 4;
						break;
					case 2:
						smoothingPoint = 8;
						break;
					case 3:
						smoothingPoint = 12;
						break;
				}

				// コメント
				data.ModelData.Comment = ByteToString(br.ReadBytes(258));

				// 表示方法
				displayMethod = (DisplayMethods)br.ReadInt32();

				// 表示方法パラメータ
				color = br.ReadInt32();
				// The int holds red in its low byte, green in the next byte and blue in the third.
				// For example, 0x00FF8000 gives red 0, green 128 and blue 255.
				clrBackground = Color.FromArgb(color % 256, (color >> 8) % 256, (color >> 16) % 256);
				data.ApplicationData.BackgroundColor = clrBackground;

				// ピクセルあたりの実際の大きさ－横
				data.ModelData.RealSizePerPixX = br.ReadDouble();

				// ピクセルあたりの実際の大きさ－縦
				data.ModelData.RealSizePerPixY = br.ReadDouble();

				// グラフ比Ｚ
				data.ApplicationData.GraphRatioZ = br.ReadDouble();

				// グラフ比Ｚオプションロック
				data.ApplicationData.GraphRatioZOptionLock = Convert.ToBoolean(br.ReadInt32());

				// グラフ比Ｚオプション
				data.ApplicationData.GraphRatioZOption = br.ReadDouble();

				// 解析位置ロックフラグ
				data.ApplicationData.AnalysisPosLockFlag[0] = Convert.ToBoolean(br.ReadInt32());
				data.ApplicationData.AnalysisPosLockFlag[1] = Convert.ToBoolean(br.ReadInt32());
				data.ApplicationData.AnalysisPosLockFlag[2] = Convert.ToBoolean(br.ReadInt32());

				// 解析位置ロック
				data.ApplicationData.AnalysisPosLock[0] = br.ReadInt32();
				data.ApplicationData.AnalysisPosLock[1] = br.ReadInt32();
				data.ApplicationData.AnalysisPosLock[2] = br.ReadInt32();

				// 高さ(nm)
				data.AnalyzedData.AnalyzedHeight = br.ReadDouble();

				// 横幅(nm)
				data.AnalyzedData.AnalyzedWidth = br.ReadDouble();

				// 面積
				data.AnalyzedData.AnalyzedArea = br.ReadDouble();

				// 角度
				data.AnalyzedData.AnalyzedAngle = br.ReadDouble();

				// ラインプロファイラ平均数
				data.ApplicationData.ProfileRangeMode = br.ReadInt32();

				// マルチラインプロファイラ
				data.ApplicationData.AnalysisMultiLine = br.ReadInt32();

				// 画像サイズＸ
				data.ModelData.ImageWidth = br.ReadInt32();

				// 画像サイズＹ
				data.ModelData.ImageHeight = br.ReadInt32();

				// テクスチャ画像タイプ
				ImageTypes texType = (ImageTypes)br.ReadInt32();

				// 高さ画像タイプ
				ImageTypes heightType = (ImageTypes)br.ReadInt32();

				// データ補正係数
				data.ModelData.Calibration = br.ReadDouble();

				// データ補正単位
				data.ModelData.CalibrationUnit = ByteToString(br.ReadBytes(21));

				// 勾配データ補正係数
				data.ModelData.GCalibration = br.ReadDouble();

				// 勾配データ補正単位
				data.ModelData.GCalibrationUnit = ByteToString(br.ReadBytes(21));

				// 有効データ個数
				data.ModelData.ExistMax = br.ReadInt32();

				// テクスチャ画像DIB情報の取得
				Dib texDib = Dib.GetDIBFromStream(br, texType, new Size(data.ModelData.ImageWidth, data.ModelData.ImageHeight), data.ModelData.ExistMax);
				// The texture image read just above and the height image read next lie back to
				// back after the header. Each is sized by the width, height and valid-data count
				// read earlier, so this order must not change.
				data.ModelData.DibTexture = texDib.ToRGB24();
				
				// 高さ画像DIB情報の取得
				Dib heightDib = Dib.GetDIBFromStream(br, heightType, new Size(data.ModelData.ImageWidth, data.ModelData.ImageHeight), data.ModelData.ExistMax);
				data.ModelData.HeightData = new HeightData(heightDib);

				// One stored display method sets both the 3D and the 2D display mode. The
				// smoothing values read earlier are stored only here, after both images have been
				// read.
				data.ApplicationData.D3DispMode = displayMethod;
				data.ApplicationData.D2DispMode = displayMethod;
				data.ApplicationData.SmoothingPoint = smoothingPoint;
				data.ApplicationData.SmoothingMethod = (SmoothingMethods)wSrcSmooth;
				data.ApplicationData.Smoothing = bSmoothing;
			}
			catch (Exception e)
			{
				throw e;
			}

			return data;
		}

		/// <summary>
		/// 固定長の ANSI（シフト JIS）文字列を、最初の NUL の手前までの文字列にする。
		/// </summary>
		protected static string ByteToString(byte[] bytes)
		{
			// The text ends at the first zero byte, or fills the whole field if there is none. A
			// 6-byte field holding three characters and three zero bytes gives a three-character
			// string.
			int length = Array.IndexOf(bytes, (byte)0);
			if (length < 0)
			{
				length = bytes.Length;
			}
			return Encoding.GetEncoding(932).GetString(bytes, 0, length);
		}

		/// <summary>
		/// ファイルを開いて LoadData で読み込む。
		/// </summary>
		protected D3ViewerData LoadFile(string strFileName)
		{
			// The stream is closed when LoadData returns or throws.
			using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
			{
				return LoadData(new BinaryReader(fs), strFileName);
			}
		}
	}

	partial class TdvFilePersister : BaseTdvFilePersister
	{
		public override D3ViewerData Load(string strFileName)
		{
			return LoadFile(strFileName);
		}

		/// <summary>
		/// This type only reads; saving always throws NotSupportedException.
		/// </summary>
		public override void Save(string strFileName, D3ViewerData data)
		{
			throw new NotSupportedException();
		}
	}
}
