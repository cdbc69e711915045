using System;
using System.Runtime.InteropServices;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// Win32 imports used to invert guide-line pixels directly on the 2D control's window, outside
    /// the normal paint cycle.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// GetPixel returns a COLORREF packed as 0x00BBGGRR, which is why the inversion can
        /// subtract it from 0xffffff.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern uint GetPixel(IntPtr hDC, int x, int y);

        [DllImport("gdi32.dll")]
        public static extern uint SetPixel(IntPtr hDC, int x, int y, uint color);
    }

    /// <summary>
    /// Only the fixed-function OpenGL calls the marker renderer needs; values match the standard
    /// gl.h enumerants.
    /// </summary>
    internal static class Gl
    {
        public const uint GL_LINES = 0x0001;
        public const uint GL_QUADS = 0x0007;
        public const uint GL_FRONT_AND_BACK = 0x0408;
        public const uint GL_TEXTURE_2D = 0x0DE1;
        public const uint GL_FILL = 0x1B02;

        [DllImport("opengl32.dll")]
        public static extern void glDisable(uint cap);

        [DllImport("opengl32.dll")]
        public static extern void glPolygonMode(uint face, uint mode);

        [DllImport("opengl32.dll")]
        public static extern void glBegin(uint mode);

        [DllImport("opengl32.dll")]
        public static extern void glEnd();

        [DllImport("opengl32.dll")]
        public static extern void glVertex3d(double x, double y, double z);
    }
}
