/*
 * Declares native Win32 and libtiff structures that unmanaged code reads and writes through
 * pointers. Their default sequential field order and field sizes must match the native definitions
 * exactly.
 */
using System;

// Win32 と libtiff の構造体です。Module などがポインタとして使います。
// ハンドルの構造体は中身を持たず、ポインタの型としてだけ使います。

internal struct HDC__ { }

internal struct HWND__ { }

internal struct HGLRC__ { }

internal struct HBITMAP__ { }

internal struct HINSTANCE__ { }

internal struct HDIB__ { }

internal struct tiff { }

internal struct tagSIZE
{
	public int cx;
	public int cy;
}

internal struct _MEMORYSTATUS
{
	public uint dwLength;
	public uint dwMemoryLoad;
	/// <summary>
	/// UIntPtr stands for the native pointer-sized counts, so this struct is larger in a 64-bit
	/// process.
	/// </summary>
	public UIntPtr dwTotalPhys;
	public UIntPtr dwAvailPhys;
	public UIntPtr dwTotalPageFile;
	public UIntPtr dwAvailPageFile;
	public UIntPtr dwTotalVirtual;
	public UIntPtr dwAvailVirtual;
}

// Windows と同じ 40 バイトの並び
internal struct tagPIXELFORMATDESCRIPTOR
{
	/// <summary>
	/// The sizes add to 2+2+4+20+12 = 40 bytes, and dwLayerMask falls on offset 28 with no padding.
	/// </summary>
	public ushort nSize;
	public ushort nVersion;
	public uint dwFlags;
	public byte iPixelType;
	public byte cColorBits;
	public byte cRedBits;
	public byte cRedShift;
	public byte cGreenBits;
	public byte cGreenShift;
	public byte cBlueBits;
	public byte cBlueShift;
	public byte cAlphaBits;
	public byte cAlphaShift;
	public byte cAccumBits;
	public byte cAccumRedBits;
	public byte cAccumGreenBits;
	public byte cAccumBlueBits;
	public byte cAccumAlphaBits;
	public byte cDepthBits;
	public byte cStencilBits;
	public byte cAuxBuffers;
	public byte iLayerType;
	public byte bReserved;
	public uint dwLayerMask;
	public uint dwVisibleMask;
	public uint dwDamageMask;
}

internal struct tagRGBQUAD
{
	public byte rgbBlue;
	public byte rgbGreen;
	public byte rgbRed;
	public byte rgbReserved;
}

// Windows と同じ 40 バイトの並び
internal struct BITMAPINFOHEADER
{
	/// <summary>
	/// Sizes add to 4+4+4+2+2+4*6 = 40. biHeight is signed because, in the Windows format, a
	/// negative height marks a top-down bitmap.
	/// </summary>
	public uint biSize;
	public int biWidth;
	public int biHeight;
	public ushort biPlanes;
	public ushort biBitCount;
	public uint biCompression;
	public uint biSizeImage;
	public int biXPelsPerMeter;
	public int biYPelsPerMeter;
	public uint biClrUsed;
	public uint biClrImportant;
}

internal struct BITMAPCOREHEADER
{
	public uint bcSize;
	public ushort bcWidth;
	public ushort bcHeight;
	public ushort bcPlanes;
	public ushort bcBitCount;
}

internal struct tagBITMAPINFO
{
	/// <summary>
	/// Only one colour entry is declared; further palette entries follow it in the same memory
	/// block.
	/// </summary>
	public BITMAPINFOHEADER bmiHeader;
	public tagRGBQUAD bmiColors;
}
