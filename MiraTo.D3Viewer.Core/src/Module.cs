/*
 * Declares OpenGL, GLU, WGL, Win32 memory, GDI and window calls and libtiff entry points as static
 * members of the partial Module class, and adds helpers built on them. The DIB helpers allocate a
 * movable global-memory bitmap of header, optional grayscale palette and pixels, fill its palette,
 * and find where the pixel data starts from a locked header pointer. AllocDIB writes the header
 * before calling SetDIBPalette because the palette length is derived from that header.
 * ToPseudoColor sends a normalized height to one of several colour ramps that return RGB through
 * output pointers. The geometry helpers test triangle facing with a dot product, call an edge an
 * outline when its two neighbouring triangles face opposite ways, and ChooseAxis picks, among four
 * such edges, the one with the extreme projected endpoint.
 */
using System.Runtime.InteropServices;
using MiraTo.D3Viewer.Core;
using MiraTo.D3Viewer.Core.Utility;

partial class Module
{

#region "OpenGL"

/// <summary>
/// GLU maps a window coordinate back to object space using a 16-double modelview matrix, a
/// 16-double projection matrix and a 4-int viewport, and writes the result through the three output
/// pointers; it returns GL_TRUE on success and GL_FALSE when the combined matrix cannot be
/// inverted.
/// </summary>
[DllImport("glu32.dll", EntryPoint = "gluUnProject", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int gluUnProject(double winX, double winY, double winZ, [MarshalAs(UnmanagedType.LPArray)] double* model, [MarshalAs(UnmanagedType.LPArray)] double* proj, [MarshalAs(UnmanagedType.LPArray)] int* view, [MarshalAs(UnmanagedType.LPArray)] double* objX, [MarshalAs(UnmanagedType.LPArray)] double* objY, [MarshalAs(UnmanagedType.LPArray)] 
			double* objZ);

/// <summary>
/// The caller's buffer must hold every value the queried parameter returns, which is 16 doubles for
/// a matrix query; the call reads state from the OpenGL context current on the calling thread.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "glGetDoublev", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glGetDoublev(uint pname, [MarshalAs(UnmanagedType.LPArray)] double* values);

/// <summary>
/// The pixel buffer must hold width times height pixels in the given format and type, with rows
/// padded to the pack alignment set through glPixelStorei.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "glReadPixels", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glReadPixels(int x, int y, int width, int height, uint format, uint type, [MarshalAs(UnmanagedType.LPArray)] void* pixels);

[DllImport("OpenGL32.dll", EntryPoint = "glGetIntegerv", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glGetIntegerv(uint pname, [MarshalAs(UnmanagedType.LPArray)] int* values);

/// <summary>
/// This is the inverse of gluUnProject and takes the same matrix and viewport arrays; it returns
/// GL_TRUE on success.
/// </summary>
[DllImport("glu32.dll", EntryPoint = "gluProject", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int gluProject(double objX, double objY, double objZ, [MarshalAs(UnmanagedType.LPArray)] double* model, [MarshalAs(UnmanagedType.LPArray)] double* proj, [MarshalAs(UnmanagedType.LPArray)] int* view, [MarshalAs(UnmanagedType.LPArray)] double* x, [MarshalAs(UnmanagedType.LPArray)] double* y, [MarshalAs(UnmanagedType.LPArray)] double* z);

[DllImport("OpenGL32.dll", EntryPoint = "glLightfv", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glLightfv(uint light, uint pname, [MarshalAs(UnmanagedType.LPArray)] float* values);

[DllImport("OpenGL32.dll", EntryPoint = "glDisable", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glDisable(uint cap);

[DllImport("OpenGL32.dll", EntryPoint = "glEnable", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glEnable(uint cap);

[DllImport("OpenGL32.dll", EntryPoint = "glFlush", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glFlush();

[DllImport("OpenGL32.dll", EntryPoint = "glColorMaterial", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glColorMaterial(uint face, uint mode);

[DllImport("OpenGL32.dll", EntryPoint = "glMultMatrixd", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glMultMatrixd([MarshalAs(UnmanagedType.LPArray)] double* pMatrix);

[DllImport("OpenGL32.dll", EntryPoint = "glDepthFunc", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glDepthFunc(uint func);

[DllImport("OpenGL32.dll", EntryPoint = "glClearDepth", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glClearDepth(double depth);

[DllImport("OpenGL32.dll", EntryPoint = "glClear", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glClear(uint mask);

[DllImport("OpenGL32.dll", EntryPoint = "glClearColor", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glClearColor(float r, float g, float b, float a);

[DllImport("OpenGL32.dll", EntryPoint = "glOrtho", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glOrtho(double left, double right, double bottom, double top, double near, double far);

[DllImport("glu32.dll", EntryPoint = "gluPerspective", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void gluPerspective(double fovy, double aspect, double zNear, double zFar);

[DllImport("OpenGL32.dll", EntryPoint = "glLoadIdentity", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glLoadIdentity();

[DllImport("OpenGL32.dll", EntryPoint = "glMatrixMode", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glMatrixMode(uint mode);

[DllImport("OpenGL32.dll", EntryPoint = "glViewport", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glViewport(int x, int y, int width, int height);

[DllImport("OpenGL32.dll", EntryPoint = "glDeleteLists", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glDeleteLists(uint list, int range);

[DllImport("OpenGL32.dll", EntryPoint = "glEnd", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glEnd();

[DllImport("OpenGL32.dll", EntryPoint = "glVertex3d", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glVertex3d(double x, double y, double z);

[DllImport("OpenGL32.dll", EntryPoint = "glColor3d", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glColor3d(double red, double green, double blue);

[DllImport("OpenGL32.dll", EntryPoint = "glBegin", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glBegin(uint mode);

[DllImport("OpenGL32.dll", EntryPoint = "glCallList", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glCallList(uint list);

[DllImport("OpenGL32.dll", EntryPoint = "glRasterPos3d", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glRasterPos3d(double x, double y, double z);

[DllImport("OpenGL32.dll", EntryPoint = "glTexSubImage2D", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glTexSubImage2D(uint target, int level, int xoffset, int yoffset, int width, int height, uint format, uint type, void* pixels);

[DllImport("OpenGL32.dll", EntryPoint = "glBindTexture", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glBindTexture(uint target, uint texture);

[DllImport("OpenGL32.dll", EntryPoint = "glTexCoord2d", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glTexCoord2d(double s, double t);

[DllImport("OpenGL32.dll", EntryPoint = "glTexImage2D", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glTexImage2D(uint target, int level, int internalFormat, int width, int height, int border, uint format, uint type, void* pixels);

[DllImport("OpenGL32.dll", EntryPoint = "glTexEnvi", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glTexEnvi(uint target, uint pname, int param);

[DllImport("OpenGL32.dll", EntryPoint = "glTexParameteri", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glTexParameteri(uint target, uint pname, int param);

[DllImport("OpenGL32.dll", EntryPoint = "glPixelStorei", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glPixelStorei(uint pname, int param);

/// <summary>
/// Writes n new texture names into the caller's array, so the array must have room for n entries.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "glGenTextures", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glGenTextures(int n, uint* textures);

/// <summary>
/// GLboolean is a single byte, so the return value is marshalled as U1 instead of the default
/// four-byte BOOL.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "glIsTexture", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
[return: MarshalAs(UnmanagedType.U1)]
public static extern bool glIsTexture(uint texture);

[DllImport("OpenGL32.dll", EntryPoint = "glLineWidth", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glLineWidth(float width);

[DllImport("OpenGL32.dll", EntryPoint = "glScaled", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glScaled(double x, double y, double z);

[DllImport("OpenGL32.dll", EntryPoint = "glPolygonMode", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glPolygonMode(uint face, uint mode);

[DllImport("OpenGL32.dll", EntryPoint = "glMaterialfv", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glMaterialfv(uint face, uint pname, float* values);

[DllImport("OpenGL32.dll", EntryPoint = "glPopMatrix", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glPopMatrix();

/// <summary>
/// The flag is the one-byte GLboolean, so pass 0 or 1.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "glDepthMask", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glDepthMask(byte flag);

[DllImport("OpenGL32.dll", EntryPoint = "glPushMatrix", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glPushMatrix();

[DllImport("OpenGL32.dll", EntryPoint = "glDrawPixels", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void glDrawPixels(int width, int height, uint format, uint type, void* pixels);

[DllImport("OpenGL32.dll", EntryPoint = "glColor4d", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glColor4d(double red, double green, double blue, double alpha);

[DllImport("OpenGL32.dll", EntryPoint = "glBlendFunc", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glBlendFunc(uint sfactor, uint dfactor);

[DllImport("OpenGL32.dll", EntryPoint = "glNormal3d", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glNormal3d(double nx, double ny, double nz);

[DllImport("OpenGL32.dll", EntryPoint = "glEndList", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glEndList();

[DllImport("OpenGL32.dll", EntryPoint = "glNewList", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern void glNewList(uint list, uint mode);

/// <summary>
/// Reserves range consecutive display-list names and returns the first of them, or 0 when they
/// cannot be allocated.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "glGenLists", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern uint glGenLists(int range);

[DllImport("OpenGL32.dll", EntryPoint = "wglDeleteContext", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int wglDeleteContext(HGLRC__* hglrc);

/// <summary>
/// Every gl and glu call in this class acts on whichever context this call has made current on the
/// calling thread, so it must come before any of them.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "wglMakeCurrent", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int wglMakeCurrent(HDC__* hdc, HGLRC__* hglrc);

/// <summary>
/// Builds count display lists starting at listBase, one per glyph from first onward, using the font
/// selected into the device context.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "wglUseFontBitmapsA", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int wglUseFontBitmapsA(HDC__* hdc, uint first, uint count, uint listBase);

[DllImport("OpenGL32.dll", EntryPoint = "wglUseFontBitmapsW", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int wglUseFontBitmapsW(HDC__* hdc, uint first, uint count, uint listBase);

/// <summary>
/// Returns null when no context can be created, for example when no pixel format has been set on
/// the device context with SetPixelFormat.
/// </summary>
[DllImport("OpenGL32.dll", EntryPoint = "wglCreateContext", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe HGLRC__* wglCreateContext(HDC__* hdc);

#endregion //OpenGL

#region "Win32"

[DllImport("kernel32.dll", EntryPoint = "GlobalUnlock", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int GlobalUnlock(void* hMem);

/// <summary>
/// The handle from GlobalAlloc must be locked here to get a usable pointer, and each lock should be
/// matched by GlobalUnlock.
/// </summary>
[DllImport("kernel32.dll", EntryPoint = "GlobalLock", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void* GlobalLock(void* hMem);

/// <summary>
/// Returns null on failure; with a movable flag the result is a handle and not a direct pointer.
/// </summary>
[DllImport("kernel32.dll", EntryPoint = "GlobalAlloc", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void* GlobalAlloc(uint flags, uint bytes);

[DllImport("kernel32.dll", EntryPoint = "GlobalMemoryStatus", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void GlobalMemoryStatus(_MEMORYSTATUS* buffer);

[DllImport("kernel32.dll", EntryPoint = "GlobalFree", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void* GlobalFree(void* hMem);

[DllImport("kernel32.dll", EntryPoint = "LocalFree", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void* LocalFree(void* hMem);

[DllImport("kernel32.dll", EntryPoint = "LocalAlloc", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void* LocalAlloc(uint flags, uint bytes);

[DllImport("kernel32.dll", EntryPoint = "FreeLibrary", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int FreeLibrary(HINSTANCE__* hModule);

/// <summary>
/// Expects a null-terminated ANSI path; it returns null when the library cannot be loaded, and a
/// loaded module is released with FreeLibrary.
/// </summary>
[DllImport("kernel32.dll", EntryPoint = "LoadLibraryA", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe HINSTANCE__* LoadLibraryA(sbyte* fileName);

[DllImport("gdi32.dll", EntryPoint = "SelectObject", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe void* SelectObject(HDC__* hdc, void* obj);

[DllImport("gdi32.dll", EntryPoint = "SwapBuffers", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int SwapBuffers(HDC__* hdc);

[DllImport("gdi32.dll", EntryPoint = "SetPixelFormat", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int SetPixelFormat(HDC__* hdc, int format, tagPIXELFORMATDESCRIPTOR* pfd);

[DllImport("gdi32.dll", EntryPoint = "ChoosePixelFormat", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int ChoosePixelFormat(HDC__* hdc, tagPIXELFORMATDESCRIPTOR* pfd);

[DllImport("gdi32.dll", EntryPoint = "DeleteDC", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int DeleteDC(HDC__* hdc);

[DllImport("gdi32.dll", EntryPoint = "DeleteObject", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int DeleteObject(void* obj);

[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe HBITMAP__* CreateCompatibleBitmap(HDC__* hdc, int width, int height);

[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe HDC__* CreateCompatibleDC(HDC__* hdc);

[DllImport("gdi32.dll", EntryPoint = "SetPixel", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe uint SetPixel(HDC__* hdc, int x, int y, uint color);

[DllImport("gdi32.dll", EntryPoint = "GetPixel", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe uint GetPixel(HDC__* hdc, int x, int y);

/// <summary>
/// The text is taken with an explicit length, so it does not need a terminating null; the measured
/// extent is written into the tagSIZE.
/// </summary>
[DllImport("gdi32.dll", EntryPoint = "GetTextExtentPoint32A", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int GetTextExtentPoint32A(HDC__* hdc, sbyte* text, int length, tagSIZE* size);

[DllImport("user32.dll", EntryPoint = "ReleaseDC", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe int ReleaseDC(HWND__* hWnd, HDC__* hdc);

/// <summary>
/// A device context obtained here is given back with ReleaseDC for the same window.
/// </summary>
[DllImport("user32.dll", EntryPoint = "GetDC", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
public static extern unsafe HDC__* GetDC(HWND__* hWnd);

#endregion //Win32

#region "TIFF"

/// <summary>
/// The libtiff functions are declared Cdecl, unlike the StdCall Win32 and OpenGL entries above.
/// This one decodes one strip into the buffer and returns the number of bytes read, or -1 on error.
/// </summary>
[DllImport("libtiff.dll", EntryPoint = "TIFFReadEncodedStrip", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
public static extern unsafe int TIFFReadEncodedStrip(tiff* tif, uint strip, void* buffer, int size);

/// <summary>
/// Strip indices for TIFFReadEncodedStrip run from 0 to this count minus one.
/// </summary>
[DllImport("libtiff.dll", EntryPoint = "TIFFNumberOfStrips", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
public static extern unsafe uint TIFFNumberOfStrips(tiff* tif);

/// <summary>
/// Gives the decoded byte size of a full strip, which is how large a buffer for
/// TIFFReadEncodedStrip has to be.
/// </summary>
[DllImport("libtiff.dll", EntryPoint = "TIFFStripSize", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
public static extern unsafe int TIFFStripSize(tiff* tif);

/// <summary>
/// タグの値を value の指す先に書き込む。整数・文字列へのポインタのどちらのタグも 1 つのポインタで受ける。
/// </summary>
[DllImport("libtiff.dll", EntryPoint = "TIFFGetField", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
public static extern unsafe int TIFFGetField(tiff* tif, uint tag, void* value);

[DllImport("libtiff.dll", EntryPoint = "TIFFClose", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
public static extern unsafe void TIFFClose(tiff* tif);

/// <summary>
/// Moves to the next image directory in the file and returns 0 when there is none.
/// </summary>
[DllImport("libtiff.dll", EntryPoint = "TIFFReadDirectory", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
public static extern unsafe int TIFFReadDirectory(tiff* tif);

/// <summary>
/// Returns null when the file cannot be opened; a handle that was opened is released with
/// TIFFClose.
/// </summary>
[DllImport("libtiff.dll", EntryPoint = "TIFFOpen", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
public static extern unsafe tiff* TIFFOpen(sbyte* fileName, sbyte* mode);

#endregion //TIFF

#region "NEW_DIB"
	/// <summary>
	/// BITMAPINFOHEADER、パレット、行の詰め物のない画素の順に並ぶ DIB をゼロで確保する。
	/// 8 ビットと 16 ビットには 256 階調のグレーのパレットを付ける。
	/// </summary>
	public unsafe static HDIB__ *
		AllocDIB(int width, int height, int type)
	{
		// Maps the type code to bits per pixel: 0 gives 8, 1 gives 24, 3 gives 16, and any other
		// code, including 4 from NewDIB, gives 48.
		ushort bitCount;
		switch (type) {
		case 0:
			bitCount = 8;
			break;
		case 1:
			bitCount = 24;
			break;
		case 3:
			bitCount = 16;
			break;
		default:
			bitCount = 48;
			break;
		}

		// Rows are packed with no padding, so a 100 x 50 image of type 1 needs 100 * 50 * 3 =
		// 15000 bytes.
		uint imageSize = (uint)(width * height * (bitCount / 8));
		// Only the 8-bit and 16-bit formats carry a palette, of 256 entries; with four-byte
		// entries that is 1024 bytes, so a 100 x 50 8-bit DIB totals 40 + 1024 + 5000 = 6064
		// bytes.
		uint paletteSize = (bitCount == 8 || bitCount == 16) ? 256u * (uint)sizeof(tagRGBQUAD) : 0u;
		HDIB__ *hDIB = (HDIB__ *)GlobalAlloc(0x42, (uint)sizeof(BITMAPINFOHEADER) + paletteSize + imageSize);	// GHND
		// A failed allocation is reported as null, which NewDIB passes on unchanged.
		if (hDIB == null)
			return null;

		// Because the block is zero-filled, the fields left unset here, such as biCompression and
		// biClrUsed, stay 0; SetDIBPalette then derives the palette length from biBitCount.
		BITMAPINFOHEADER *lpbi = (BITMAPINFOHEADER *)GlobalLock(hDIB);
		lpbi->biSize = (uint)sizeof(BITMAPINFOHEADER);
		lpbi->biWidth = width;
		// The height is positive, which under the DIB convention means the rows are stored
		// bottom-up.
		lpbi->biHeight = height;
		lpbi->biPlanes = 1;
		lpbi->biBitCount = bitCount;
		lpbi->biSizeImage = imageSize;
		GlobalUnlock(hDIB);

		// The header must be complete before this step, since SetDIBPalette reads biBitCount from
		// it to decide how many entries to copy.
		if (paletteSize != 0) {
			// Entry i gets red, green and blue all equal to i, giving a linear gray ramp from
			// black at 0 to white at 255.
			tagRGBQUAD *gray = stackalloc tagRGBQUAD[256];
			for (int i = 0; i < 256; i++) {
				gray[i].rgbRed = gray[i].rgbGreen = gray[i].rgbBlue = (byte)i;
			}
			SetDIBPalette(hDIB, gray);
		}
		// The caller owns the returned handle and must release it with GlobalFree.
		return hDIB;
	}

	public unsafe static HDIB__ *
		NewDIB(int width, int height, int type)
	{
		// Only type codes 0, 1, 3 and 4 are accepted; any other code returns null without
		// allocating anything.
		switch (type) {
		case 0:
		case 1:
		case 3:
		case 4:
			return AllocDIB(width, height, type);
		default:
			return null;

		}
	}

	public unsafe static int
		SetDIBPalette(HDIB__ *hDIB, tagRGBQUAD *rgbQuad)
	{
		// Locks the handle to get the header pointer, copies the palette through the pointer
		// overload, and unlocks afterwards; the result is always 1.
		tagBITMAPINFO *lpBMI = (tagBITMAPINFO *)GlobalLock(hDIB);
		SetDIBPalette(lpBMI, rgbQuad);
		GlobalUnlock(hDIB);
		return 1;
	}

	public unsafe static int
		SetDIBPalette(tagBITMAPINFO *lpBMI, tagRGBQUAD *rgbQuad)
	{
		int wNumColors;


		// Calculate the number of colors in the color table
		if (((BITMAPINFOHEADER *)lpBMI)->biClrUsed != 0) {
			// A nonzero biClrUsed takes precedence over the bit count and sets the number of
			// entries copied.
			wNumColors = (int)((BITMAPINFOHEADER *)lpBMI)->biClrUsed;
		} else {
			switch (((BITMAPINFOHEADER *)lpBMI)->biBitCount) {
			case 1:
			case 4:
			case 8:
				// For 1, 4 and 8 bits the count is 2 to the power of the bit count, giving 2, 16
				// or 256.
				wNumColors = 1 <<
					((BITMAPINFOHEADER *)lpBMI)->biBitCount;
				break;
			case 16:
				// The 16-bit format gets 256 entries, matching the palette AllocDIB reserves for
				// it.
				wNumColors = 256;
				break;
			case 24:
			case 48:
				// For 24 and 48 bits a single entry is copied.
				wNumColors = 1;
				break;
			default:
				wNumColors = 0;
				break;
			}
		}

		if (0 < wNumColors) {
			// The palette is written directly after the header, so this overload only handles
			// BITMAPINFOHEADER-style headers; rgbQuad must hold at least wNumColors entries.
			tagRGBQUAD* rgbQuadDst = (tagRGBQUAD*)((byte*)lpBMI + sizeof(BITMAPINFOHEADER));
			tagRGBQUAD* rgbQuadSrc = rgbQuad;
			for (uint i=0; i<wNumColors; i++) {
				rgbQuadDst->rgbRed      = rgbQuadSrc->rgbRed;
				rgbQuadDst->rgbGreen    = rgbQuadSrc->rgbGreen;
				rgbQuadDst->rgbBlue     = rgbQuadSrc->rgbBlue;
				rgbQuadDst->rgbReserved = rgbQuadSrc->rgbReserved;
				rgbQuadSrc++;
				rgbQuadDst++;
			}
		}

		// The result is 1 regardless of how many entries were copied.
		return 1;
	}
#endregion //NEW_DIB

#region "DIB_FUNC"

	// FindDIBBits -- Return a pointer to the DIB bits
    public unsafe
	static sbyte* FindDIBBits(sbyte *lpbi)
	{
		// DWORD unsigned int
		// If bcSize of BITMAPINFOHEADER is 40, biSize also 40
		ushort wPalSize;

		// bcSize is the first member variable in both of
		// BITMAPCOREHEADER and BITMAPINFOHEADER structures.

		if (((uint *)lpbi)[0] == 40)
			wPalSize = (ushort)(DIBNumColors(lpbi) * 4);
		else
			wPalSize = (ushort)(DIBNumColors(lpbi) * 3);

		// Pixel data begins after the header, whose size is its first DWORD, and after the
		// palette. For an 8-bit info header with biClrUsed 0 that is 40 + 256 * 4 = 1064 bytes
		// from lpbi.
		return lpbi + wPalSize + ((uint *)lpbi)[0];

	}

    /// <summary>
    /// Returns the palette size in bytes: four-byte entries for a 40-byte header and three-byte
    /// entries for any other header size, using the same test as FindDIBBits.
    /// </summary>
    public static unsafe ushort PaletteSize(sbyte *lpbi)  
	{
		if (((uint *)lpbi)[0] == 40)
			return (ushort)(DIBNumColors(lpbi) << 2);
		return (ushort)(DIBNumColors(lpbi) * 3);
	}

	public static unsafe ushort DIBNumColors(sbyte *lpbi)  
	{
		ushort wBitCount;

		// A 40-byte header is read as BITMAPINFOHEADER, where a nonzero biClrUsed gives the count
		// directly; any other size is read as BITMAPCOREHEADER, which has no such field.
		if (((uint *)lpbi)[0] == 40)
		{
			if (((BITMAPINFOHEADER *)lpbi)->biClrUsed != 0)
				return (ushort)((BITMAPINFOHEADER *)lpbi)->biClrUsed;
			wBitCount = ( (BITMAPINFOHEADER *)lpbi)->biBitCount;
		}
		else
		{
			wBitCount = ( (BITMAPCOREHEADER *)lpbi)->bcBitCount;
		}

		switch (wBitCount) 
		{
		case 1:
			return 2;
		case 4:
			return 16;
		case 8:
			return 256;
		// 16 bits reports 256 colours, so FindDIBBits skips the 256-entry palette that AllocDIB
		// puts in front of 16-bit pixels.
		case 16:
			return 256;
		case 24:
			return 0;
		}

		// 24-bit, 48-bit and all unlisted bit counts report no palette.
		return 0;
	}
#endregion //DIB_FUNC


	/// <summary>
	/// Writes the RGB components, each normally in 0..1, for a normalized height through the three
	/// pointers. A mode not listed in the switch leaves all three outputs untouched.
	/// </summary>
	public static unsafe void ToPseudoColor(PseudoColors mode, double height, double *pRed, double *pGreen, double *pBlue)
	{
		switch(mode)
		{
		case PseudoColors.Rainbow:
			RainbowColor(height, pRed, pGreen, pBlue);
			break;
        case PseudoColors.Rainbow2:
            Rainbow2Color(height, pRed, pGreen, pBlue);
            break;
        case PseudoColors.Mono:
            MonoColor(height, pRed, pGreen, pBlue);
            break;
        case PseudoColors.Gold:
            GoldColor(height, pRed, pGreen, pBlue);
            break;
        case PseudoColors.Blue:
            BlueColor(height, pRed, pGreen, pBlue);
            break;
        case PseudoColors.Green:
            GreenColor(height, pRed, pGreen, pBlue);
            break;
        case PseudoColors.Red:
            RedColor(height, pRed, pGreen, pBlue);
            break;
        case PseudoColors.Yellow:
            YellowColor(height, pRed, pGreen, pBlue);
            break;
        case PseudoColors.Cyan:
            CyanColor(height, pRed, pGreen, pBlue);
            break;
        case PseudoColors.Magenta:
            MagentaColor(height, pRed, pGreen, pBlue);
            break;
		}
	}

	/// <summary>
	/// Runs from blue through cyan, green and yellow to red in four equal quarters of the height
	/// range. For example, 0.6 falls in the third quarter and gives red 0.4, green 1, blue 0.
	/// </summary>
	public static unsafe void RainbowColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
		// Nothing is clamped: a height of 1.0 or more takes the last branch, so 1.0 gives pure
		// red, and a negative height also falls through to that last branch.
		if((0.0 <= height) && (height < 0.25)) {
            *pRed   = 0.0;
            *pGreen = height * 4.0;
            *pBlue  = 1.0;
		} else if((0.25 <= height) && (height < 0.50)) {
            *pRed	= 0.0;
            *pGreen = 1.0;
            *pBlue	= 2.0 - (height * 4.0);
		} else if((0.50 <= height) && (height < 0.75)) {
            *pRed	= (height * 4.0) - 2.0;
            *pGreen = 1.0;
            *pBlue	= 0.0;
		} else {
            *pRed   = 1.0;
            *pGreen = 4.0 - (height * 4.0);
            *pBlue  = 0.0;
		}
	}

    /// <summary>
    /// Uses two halves instead of four quarters, blending blue to green and then green to red with
    /// no cyan or yellow band.
    /// </summary>
    public static unsafe void Rainbow2Color(double height, double* pRed, double* pGreen, double* pBlue)
	{
		double half, one, two;
        if ((0.0 <= height) && (height < 0.50)) {
            one = 1.0;
            *pRed	= 0.0;
            half	= height * 2.0;
            *pGreen = half;
            *pBlue	= one - half;
        }else {
            // For example, a height of 0.75 gives half = 1.5, so red 0.5, green 0.5 and blue 0.
            one = 1.0;
            two = 2.0;
            half	= height * 2.0;
            *pRed	= half - one;
            *pGreen = two - half;
            *pBlue	= 0.0;
        }
	}

    /// <summary>
    /// Gray ramp: all three channels equal the height.
    /// </summary>
    public static unsafe void MonoColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
        *pRed = height;
        *pGreen = height;
        *pBlue = height;
	}

    /// <summary>
    /// Scales a warm tint by the height; for example, 0.5 gives red 0.5, green 0.4, blue 0.1.
    /// </summary>
    public static unsafe void GoldColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
        *pRed = height;
		*pGreen = height * 0.8;
		*pBlue  = height * 0.2;
	}

    /// <summary>
    /// This and the following single-hue ramps copy the height into their channels and set the
    /// others to 0.
    /// </summary>
    public static unsafe void RedColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
		*pRed = height;
		*pGreen = 0.0;
		*pBlue  = 0.0;
	}

    public static unsafe void GreenColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
		*pRed = 0.0;
		*pGreen = height;
		*pBlue  = 0.0;
	}

    public static unsafe void BlueColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
		*pRed = 0.0;
		*pGreen = 0.0;
		*pBlue  = height;
	}

    public static unsafe void CyanColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
		*pRed = 0.0;
		*pGreen = height;
		*pBlue  = height;

	}

    public static unsafe void MagentaColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
		*pRed = height;
		*pGreen = 0.0;
		*pBlue  = height;
	}

    public static unsafe void YellowColor(double height, double* pRed, double* pGreen, double* pBlue)
	{
		*pRed = height;
		*pGreen = height;
		*pBlue  = 0.0;
	}

    /// <summary>
    /// Plain three-component dot product; the order of the arguments does not affect the result.
    /// </summary>
    public static double GetDotProduct(MiraTo.D2Model.Roi.Point3D v1, MiraTo.D2Model.Roi.Point3D v2)
    { 
        return v2.Z * v1.Z + v2.Y * v1.Y + v2.X * v1.X;
    }

    /// <summary>
    /// Decides whether a triangle faces the viewer. The result rests only on the dot product of the
    /// normal from D3Utility.GetNormal with the vector from point1 to the origin, so the vertex
    /// order passed in sets which side counts as front; pic is not read.
    /// </summary>
    public static bool IsFrontPolygon(MiraTo.D2Model.Roi.Point3D point1, MiraTo.D2Model.Roi.Point3D point2, MiraTo.D2Model.Roi.Point3D point3, MiraTo.D3Viewer.Core.ModelView mv ,System.Windows.Forms.PictureBox pic)
    {
        // Every vertex is shifted along Z by twice the Z translation element of the model view
        // before the normal and the viewing vector are built.
        point1.Z = mv.TranslateMatrix[2, 3] * 2.0 + point1.Z;
        point2.Z = mv.TranslateMatrix[2, 3] * 2.0 + point2.Z;
        point3.Z = mv.TranslateMatrix[2, 3] * 2.0 + point3.Z;

        MiraTo.D2Model.Roi.Point3D normal = D3Utility.GetNormal(point1, point2, point3);
        // Negating a vertex gives the vector from that vertex to the origin, which here stands for
        // the eye position.
        MiraTo.D2Model.Roi.Point3D prePosition = new MiraTo.D2Model.Roi.Point3D(-point1.X, -point1.Y, -point1.Z);
        MiraTo.D2Model.Roi.Point3D line = new MiraTo.D2Model.Roi.Point3D(-point2.X, -point2.Y, -point2.Z);
        MiraTo.D2Model.Roi.Point3D pos = new MiraTo.D2Model.Roi.Point3D(-point3.X, -point3.Y, -point3.Z);

        double lOuter = GetDotProduct(normal, prePosition);
        double lOuter1 = GetDotProduct(normal, line);
        double lOuter2 = GetDotProduct(normal, pos);
        // A positive dot product means the normal points toward the origin, so the triangle counts
        // as front-facing; zero, meaning the triangle is seen edge-on, counts as back-facing.
        return lOuter > 0.0;
    }

    /// <summary>
    /// Treats start-end as an edge shared by two triangles, one closed by left and one by right,
    /// and reports whether exactly one of the two faces the viewer.
    /// </summary>
    public static bool IsOutline(MiraTo.D2Model.Roi.Point3D start, MiraTo.D2Model.Roi.Point3D end, MiraTo.D2Model.Roi.Point3D left, MiraTo.D2Model.Roi.Point3D right, MiraTo.D3Viewer.Core.ModelView mv)
    {
        // All four points go through the current model view matrix before facing is tested, so the
        // test uses the rotated view and not the model coordinates.
        MiraTo.D2Model.Roi.Point3D t0 = mv.Matrix.Transform(start);
        MiraTo.D2Model.Roi.Point3D t1 = mv.Matrix.Transform(end);
        MiraTo.D2Model.Roi.Point3D t2 = mv.Matrix.Transform(left);
        MiraTo.D2Model.Roi.Point3D t3 = mv.Matrix.Transform(right);
        bool ls1 = IsFrontPolygon(t0, t1, t2, mv, null);
        // Start and end are swapped here so that both triangles are wound consistently about the
        // shared edge.
        bool ls2 = IsFrontPolygon(t1, t0, t3, mv, null);
        // True exactly when ls1 and ls2 differ, meaning one neighbouring triangle is front-facing
        // and the other is not.
        return ls1 == !ls2;
    }

    /// <summary>
    /// Looks at the four edges from offset to offset + 3, so every array needs at least offset + 4
    /// elements. Among the outline edges it returns the absolute index of the one whose endpoint
    /// has the largest projected Y, with ties broken by larger X.
    /// </summary>
    public static int ChooseAxis(MiraTo.D2Model.Roi.Point3D[] starts, MiraTo.D2Model.Roi.Point3D[] ends, MiraTo.D2Model.Roi.Point3D[] lefts, MiraTo.D2Model.Roi.Point3D[] rights, int offset, MiraTo.D3Viewer.Core.D3ViewOpenGL openGL)
    {
        // The search starts from 0, so when no edge qualifies the result is 0 and not offset. Only
        // points with Y above 0, or Y equal to 0 and X above 0, can replace that start.
        int axis = 0;
        int maxy = 0;
        int maxx = 0;

        for (int i = offset; i < offset+4; i++)
        {
            // Edges that are not outlines are skipped entirely, so their endpoints never affect
            // the choice.
            bool ls = IsOutline(starts[i], ends[i], lefts[i], rights[i], openGL.CurrentModelView);
            if (ls)
            {
                // Both endpoints of each edge are compared. For example, if edge 5 has endpoints
                // projected to (10,30) and (12,50), and edge 6 has endpoints at (40,50) and
                // (8,20), edge 5 wins with Y 50, then edge 6 takes over on the tie because 40 is
                // greater than 12.
                System.Drawing.Point p = openGL.GetD2Position(starts[i]);
                if (p.Y > maxy)
                {
                    axis = i;
                    maxy = p.Y;
                    maxx = p.X;
                }
                else
                {
                    // On equal Y only X is updated, since maxy already holds this value.
                    if (p.Y == maxy)
                    {
                        if (p.X > maxx)
                        {
                            axis = i;
                            maxx = p.X;
                        }
                    }
                }

                // The end point goes through the same comparison, so an edge can win on either of
                // its endpoints.
                p = openGL.GetD2Position(ends[i]);
                if (p.Y > maxy)
                {
                    axis = i;
                    maxy = p.Y;
                    maxx = p.X;
                }
                else
                {
                    if (p.Y == maxy)
                    {
                        if (p.X > maxx)
                        {
                            axis = i;
                            maxx = p.X;
                        }
                    }
                }
            }
        }

        // This is the index into the caller's arrays, in the range offset to offset + 3, or 0 when
        // nothing qualified.
        return axis;
    }
}
