/*
 * Each builder produces a format's bytes in memory; Load writes them to a temp file with a
 * matching extension, loads it through FilePersisterFactory and deletes the file even when loading
 * throws. Bytes maps an extension to its builder, and anything other than .tdr or .ols gets the
 * TDV bytes, so .hrx shares them. The failure tests reuse the same builders: a changed second byte
 * must give UnsupportedFileException, cutting the last 7 bytes must give some other error, and a
 * missing file must give FileNotFoundException.
 */
using System;
using System.IO;
using System.Text;
using MiraTo.D3Viewer.Core;
using Xunit;

namespace MiraTo.D3Viewer.Tests
{
	/// <summary>
	/// 4 つの形式の小さなファイルを書いて FilePersisterFactory 経由で読み込み、中身と失敗のしかたを調べます。
	/// どの画像も 3x2 画素で、高さは 1000 * 行 + x、テクスチャは (10 * x, 20 * 行, 30) です（行は上から数えます）。
	/// </summary>
	public class FileLoaderTests
	{
		const int W = 3, H = 2;

		// DIB の並び（下の行から）で画素を並べる。rgb が false なら B,G,R の順。
		static void WriteDibPixels( BinaryWriter w, bool rgb )
		{
			for( int y = H - 1; y >= 0; y-- )
				for( int x = 0; x < W; x++ )
					w.Write( rgb ? new byte[] { (byte)( 10 * x ), (byte)( 20 * y ), 30 } : new byte[] { 30, (byte)( 20 * y ), (byte)( 10 * x ) } );
			for( int y = H - 1; y >= 0; y-- )
				for( int x = 0; x < W; x++ )
					w.Write( (ushort)( 1000 * y + x ) );
		}

		static byte[] Tdr()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter( ms );
			w.Write( Encoding.ASCII.GetBytes( "TDR1" ) );
			w.Write( W ); w.Write( H );
			// The unit is the micro sign U+00B5 followed by "m", as UTF-16 in a 64-byte field,
			// matching the TDR layout used by D3ViewTests.
			w.Write( 0.5 ); w.Write( Fixed( Encoding.Unicode.GetBytes( "\u00b5m" ), 64 ) );
			w.Write( 0.01 ); w.Write( Fixed( Encoding.Unicode.GetBytes( "nm" ), 64 ) );
			WriteDibPixels( w, false );
			w.Write( 2 );
			return ms.ToArray();
		}

		// TDV の 564 バイトのヘッダ: 使わない欄は 0 のまま
		static byte[] Tdv()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter( ms );
			// TDV strings are code page 932 bytes padded to fixed widths.
			Encoding sjis = Encoding.GetEncoding( 932 );
			// Offsets: the magic is padded to 120 bytes, the comment fills bytes 120 to 377 (258
			// bytes), and zeros run up to 486, where width and height start.
			w.Write( Encoding.ASCII.GetBytes( "TDV002" ) );
			w.Write( new byte[ 120 - 6 ] );
			w.Write( Fixed( sjis.GetBytes( "テスト" ), 258 ) );
			w.Write( new byte[ 486 - 378 ] );
			w.Write( W ); w.Write( H );
			// Type codes for the texture image and then the height image.
			w.Write( (int)ImageTypes.RGB24 ); w.Write( (int)ImageTypes.Gray16 );
			// Unit fields are 21 bytes each; here the unit is the Greek mu U+03BC. Adding
			// everything from 486 gives 8 + 8 + 8 + 21 + 8 + 21 + 4 = 78, so the pixels start at
			// byte 564.
			w.Write( 2.0 ); w.Write( Fixed( sjis.GetBytes( "\u03bcm" ), 21 ) );
			w.Write( 0.5 ); w.Write( Fixed( sjis.GetBytes( "nm" ), 21 ) );
			w.Write( 65535 );
			// TDV pixels are stored R, G, B.
			WriteDibPixels( w, true );
			return ms.ToArray();
		}

		// 2 ページの TIFF: IFD を前に、説明と画素を後ろに置く。高さの生の値は 100 + 1000 * 行 + x。
		static byte[] Ols()
		{
			// The NUL ends the description text, which the TIFF ASCII type needs.
			string description = "[Data 2 Info]\r\nXY Convert Value=0.25\r\nZ Convert Value=0.001\r\n[Acquisition Parameters]\r\nMagnification=50\r\nZoom Size=2\r\nScan Mode=Color\r\nConfcal=IN\r\n[Description]\r\nsample\r\n[Description End]\r\n\0";
			// Offsets in file order: the first IFD holds 11 entries, so the second starts at 8 + 2
			// + 132 + 4 = 146; with 9 entries the text starts at 146 + 2 + 108 + 4 = 260. The
			// three BitsPerSample shorts take 6 bytes, and the texture strip is 3 * 2 * 3 = 18
			// bytes.
			uint ifd1 = 8 + 2 + 11 * 12 + 4, text = ifd1 + 2 + 9 * 12 + 4, bps = text + (uint)description.Length, tex = bps + 6, hgt = tex + W * H * 3;
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter( ms );
			// Little-endian TIFF header: "II", the value 42, and the first IFD at offset 8.
			w.Write( Encoding.ASCII.GetBytes( "II" ) ); w.Write( (ushort)42 ); w.Write( 8u );
			// Page 1 is 8-bit RGB, using the standard TIFF tags ImageWidth, ImageLength,
			// BitsPerSample (an offset to three values), Compression 1, Photometric 2,
			// ImageDescription, StripOffsets, SamplesPerPixel 3, RowsPerStrip, StripByteCounts and
			// PlanarConfiguration 1.
			Ifd( w, ifd1, 256, 3, 1, W, 257, 3, 1, H, 258, 3, 3, bps, 259, 3, 1, 1, 262, 3, 1, 2, 270, 2, (uint)description.Length, text, 273, 4, 1, tex, 277, 3, 1, 3, 278, 3, 1, H, 279, 4, 1, W * H * 3, 284, 3, 1, 1 );
			// Page 2 is a 16-bit grey image; next = 0 ends the IFD chain.
			Ifd( w, 0, 256, 3, 1, W, 257, 3, 1, H, 258, 3, 1, 16, 259, 3, 1, 1, 262, 3, 1, 1, 273, 4, 1, hgt, 277, 3, 1, 1, 278, 3, 1, H, 279, 4, 1, W * H * 2 );
			w.Write( Encoding.ASCII.GetBytes( description ) );
			w.Write( (ushort)8 ); w.Write( (ushort)8 ); w.Write( (ushort)8 );
			// TIFF rows go top row first, unlike the DIB builders.
			for( int y = 0; y < H; y++ )
				for( int x = 0; x < W; x++ )
					w.Write( new byte[] { (byte)( 10 * x ), (byte)( 20 * y ), 30 } );
			for( int y = 0; y < H; y++ )
				for( int x = 0; x < W; x++ )
					w.Write( (ushort)( 100 + 1000 * y + x ) );
			return ms.ToArray();
		}

		// 項目は (タグ, 型, 個数, 値) の 4 つ組
		static void Ifd( BinaryWriter w, uint next, params uint[] e )
		{
			// Entries are 12 bytes: tag, type, count and a 4-byte value. A SHORT value lands in
			// the low bytes, as little-endian TIFF requires. e.Length must be a multiple of 4.
			w.Write( (ushort)( e.Length / 4 ) );
			for( int i = 0; i < e.Length; i += 4 )
			{
				w.Write( (ushort)e[ i ] ); w.Write( (ushort)e[ i + 1 ] ); w.Write( e[ i + 2 ] ); w.Write( e[ i + 3 ] );
			}
			w.Write( next );
		}

		static byte[] Fixed( byte[] bytes, int length )
		{
			// Pads with zeros, or cuts off bytes that do not fit.
			Array.Resize( ref bytes, length );
			return bytes;
		}

		static byte[] Bytes( string ext )
		{
			return ext == ".tdr" ? Tdr() : ext == ".ols" ? Ols() : Tdv();
		}

		static D3ViewerData Load( byte[] bytes, string ext )
		{
			// A Guid name keeps parallel or repeated runs from sharing a file.
			string name = Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ext );
			File.WriteAllBytes( name, bytes );
			try
			{
				return FilePersisterFactory.GetInstance( name ).Load( name );
			}
			finally
			{
				File.Delete( name );
			}
		}

		static void AssertTexture( D3ViewerData data )
		{
			// Pixel (1, 1) is x 1 on row 1 from the top, so the expected values are 10 * 1, 20 * 1
			// and 30.
			Assert.Equal( 10, data.ModelData.DibTexture.GetPixel( 1, 1, Dib.Plane.R ) );
			Assert.Equal( 20, data.ModelData.DibTexture.GetPixel( 1, 1, Dib.Plane.G ) );
			Assert.Equal( 30, data.ModelData.DibTexture.GetPixel( 1, 1, Dib.Plane.B ) );
		}

		[Fact]
		public void TdrLoadsSizeCalibrationUnitsHeightsAndTexture()
		{
			D3ViewerData data = Load( Tdr(), ".tdr" );
			Assert.Equal( new System.Drawing.Size( W, H ), data.ModelData.ImageSize );
			Assert.Equal( 0.5, data.ModelData.Calibration );
			Assert.Equal( "\u00b5m", data.ModelData.CalibrationUnit );
			Assert.Equal( 0.01, data.ModelData.GCalibration );
			Assert.Equal( "nm", data.ModelData.GCalibrationUnit );
			// 1000 * 1 + 2; because rows were written bottom first, this also checks that the
			// loader flips them.
			Assert.Equal( 1002, data.GetHeight( 2, 1 ) );
			Assert.Equal( 1, data.GetHeight( 1, 0 ) );
			AssertTexture( data );
			Assert.Equal( TdrFormatDependentData.D3DataStatus.HandyMeasureOK, ( (TdrFormatDependentData)data.FormatDependentData ).DataStatus );
		}

		[Theory]
		[InlineData( ".tdv" )]
		[InlineData( ".hrx" )]
		public void TdvAndHrxLoadSizeCalibrationUnitsHeightsAndTexture( string ext )
		{
			D3ViewerData data = Load( Tdv(), ext );
			Assert.Equal( new System.Drawing.Size( W, H ), data.ModelData.ImageSize );
			// The comment comes back decoded from code page 932.
			Assert.Equal( "テスト", data.ModelData.Comment );
			Assert.Equal( 2.0, data.ModelData.Calibration );
			Assert.Equal( "\u03bcm", data.ModelData.CalibrationUnit );
			Assert.Equal( 0.5, data.ModelData.GCalibration );
			Assert.Equal( "nm", data.ModelData.GCalibrationUnit );
			Assert.Equal( 1002, data.GetHeight( 2, 1 ) );
			AssertTexture( data );
		}

		[Fact]
		public void OlsLoadsTiffPagesAndImageDescription()
		{
			D3ViewerData data = Load( Ols(), ".ols" );
			Assert.Equal( new System.Drawing.Size( W, H ), data.ModelData.ImageSize );
			Assert.Equal( 0.25, data.ModelData.Calibration );
			Assert.Equal( "um", data.ModelData.CalibrationUnit );
			// 生の高さ 100 ～ 1102 が 0 ～ 65535 に伸ばされ、1 段は 0.001 * 1002 / 65535 um
			Assert.Equal( 1.002, data.ModelData.ZSize, 9 );
			// The lowest raw height, 100, at (0, 0) becomes 0, and the highest, 1102, at (2, 1)
			// becomes 65535.
			Assert.Equal( 0, data.GetHeight( 0, 0 ) );
			Assert.Equal( 65535, data.GetHeight( 2, 1 ) );
			AssertTexture( data );
			OlsFormatDependentData fdd = (OlsFormatDependentData)data.FormatDependentData;
			Assert.True( fdd.HeightExists );
			// Magnification comes from the [Acquisition Parameters] section, and the comment from
			// the text between [Description] and [Description End].
			Assert.Equal( 50, fdd.Magnification );
			Assert.Equal( "sample", data.ModelData.Comment );
		}

		[Fact]
		public void CloneKeepsTheImageTheHeightRangeAndTheSettings()
		{
			D3ViewerData data = Load( Tdr(), ".tdr" );
			D3ViewerApplicationData a = data.ApplicationData;
			a.ExpandHeightRange = true;
			a.D2PseudoColor = PseudoColors.Mono;
			a.D3DispAxes = false;
			a.GraduationXDivide = 7;
			a.ScaleColor = System.Drawing.Color.Red;
			a.ColorGuideStyle = ColorGuideStyle.D2;
			// The settings are changed before cloning, so the asserts below show they were copied
			// rather than left at their defaults.
			D3ViewerData clone = (D3ViewerData)data.Clone();
			// 2D 映像は複製したテクスチャから、高さは複製した範囲 (最大 1002) で伸ばす
			Assert.Equal( 10, clone.Current2DDib.GetPixel( 1, 1, Dib.Plane.R ) );
			Assert.Equal( data.GetClippedHeight( 2, 1 ), clone.GetClippedHeight( 2, 1 ) );
			a = clone.ApplicationData;
			Assert.Equal( PseudoColors.Mono, a.D2PseudoColor );
			Assert.False( a.D3DispAxes );
			Assert.Equal( 7, a.GraduationXDivide );
			Assert.Equal( System.Drawing.Color.Red, a.ScaleColor );
			Assert.Equal( ColorGuideStyle.D2, a.ColorGuideStyle );
			// 複製の 2D 表示方法を変えると、複製の 2D 映像が作り直される
			a.D2DispMode = DisplayMethods.Surface;
			data.ApplicationData.D2DispMode = DisplayMethods.Surface;
			// With both set to Surface, the original and the clone must produce the same 2D image.
			Assert.Equal( data.Current2DDib.GetPixel( 1, 1, Dib.Plane.G ), clone.Current2DDib.GetPixel( 1, 1, Dib.Plane.G ) );
			D3ViewerData ols = Load( Ols(), ".ols" );
			( (OlsFormatDependentData)ols.FormatDependentData ).Amp = "High";
			// Format-specific data is copied with the clone too.
			Assert.Equal( "High", ( (OlsFormatDependentData)( (D3ViewerData)ols.Clone() ).FormatDependentData ).Amp );
		}

		[Theory]
		[InlineData( ".tdr" )]
		[InlineData( ".tdv" )]
		[InlineData( ".hrx" )]
		[InlineData( ".ols" )]
		public void WrongHeaderIsUnsupported( string ext )
		{
			byte[] bytes = Bytes( ext );
			// This breaks the magic in every format: "TDR1" becomes "TXR1", "TDV002" becomes
			// "TXV002" and "II" becomes "IX".
			bytes[ 1 ] = (byte)'X';
			Assert.Throws<UnsupportedFileException>( () => Load( bytes, ext ) );
		}

		[Theory]
		[InlineData( ".tdr" )]
		[InlineData( ".tdv" )]
		[InlineData( ".ols" )]
		public void TruncatedFileFailsWithAnotherError( string ext )
		{
			byte[] bytes = Bytes( ext );
			// The header stays intact, so the failure has to come from the missing tail data.
			Array.Resize( ref bytes, bytes.Length - 7 );
			Exception e = Record.Exception( () => Load( bytes, ext ) );
			Assert.NotNull( e );
			Assert.IsNotType<UnsupportedFileException>( e );
			Assert.IsNotType<FileNotFoundException>( e );
		}

		[Theory]
		[InlineData( ".tdr" )]
		[InlineData( ".tdv" )]
		[InlineData( ".ols" )]
		public void MissingFileIsNotFound( string ext )
		{
			string name = Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ext );
			// The lambda covers both GetInstance and Load, so either one may throw.
			Assert.Throws<FileNotFoundException>( () => FilePersisterFactory.GetInstance( name ).Load( name ) );
		}

		[Theory]
		[InlineData( "nm", 3.0 )]
		[InlineData( "um", 3000.0 )]
		[InlineData( "\u03bcm", 3000.0 )]
		[InlineData( "\u00b5m", 3000.0 )]
		[InlineData( "mm", 3000000.0 )]
		public void ConvertLengthGivesNanometres( string unit, double nm )
		{
			D3ViewerModelData model = new D3ViewerModelData();
			model.ImageWidth = 2;
			model.Calibration = 1.5;
			model.CalibrationUnit = unit;
			// XSizeNM is width * calibration converted to nm: 2 * 1.5 = 3 units, e.g. 3000 nm for
			// um. Both micro characters count as micrometres.
			Assert.Equal( nm, model.XSizeNM );
		}
	}
}
