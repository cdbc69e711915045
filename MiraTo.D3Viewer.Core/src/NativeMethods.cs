/*
 * Holds the Win32 and OpenGL entry points called from managed code. NativeMethods wraps the user32
 * device-context calls and the gdi32 per-pixel read and write used for inverted guide lines. Gl
 * collects OpenGL constants plus a handful of opengl32 functions.
 */
using System;
using System.Runtime.InteropServices;

namespace MiraTo.D3Viewer.Core
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Each DC obtained here must be returned with ReleaseDC for the same window handle.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Returns a COLORREF laid out as 0x00BBGGRR, or CLR_INVALID (0xFFFFFFFF) when the pixel is
        /// outside the clipping region.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern uint GetPixel(IntPtr hDC, int x, int y);

        /// <summary>
        /// Returns the colour actually set, which may be the nearest one the device can show, or −1
        /// on failure.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern uint SetPixel(IntPtr hDC, int x, int y, uint color);
    }

    /// <summary>
    /// The OpenGL enumerants the renderer and the models use, and the few fixed-function calls the
    /// marker renderer needs; values match the standard gl.h enumerants.
    /// </summary>
    internal static class Gl
    {
        public const uint GL_LINES = 0x0001;
        public const uint GL_QUADS = 0x0007;
        public const uint GL_FRONT_AND_BACK = 0x0408;
        public const uint GL_TEXTURE_2D = 0x0DE1;
        public const uint GL_FILL = 0x1B02;
        public const uint GL_TRIANGLES = 0x0004;
        public const uint GL_SRC_ALPHA = 0x0302;
        public const uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const uint GL_LIGHTING = 0x0B50;
        public const uint GL_DEPTH_TEST = 0x0B71;
        public const uint GL_BLEND = 0x0BE2;
        public const uint GL_UNSIGNED_BYTE = 0x1401;
        public const uint GL_BGRA_EXT = 0x80E1;
        /// <summary>
        /// These are GLboolean values, hence byte rather than uint.
        /// </summary>
        public const byte GL_FALSE = 0;
        public const byte GL_TRUE = 1;
        public const uint GL_LINE_STRIP = 0x0003;
        public const uint GL_LINE = 0x1B01;
        public const uint GL_COMPILE = 0x1300;
        public const uint GL_MODELVIEW = 0x1700;
        public const uint GL_PROJECTION = 0x1701;
        public const uint GL_DEPTH_BUFFER_BIT = 0x0100;
        public const uint GL_COLOR_BUFFER_BIT = 0x4000;
        public const uint GL_LEQUAL = 0x0203;
        public const uint GL_LIGHT0 = 0x4000;
        public const uint GL_DIFFUSE = 0x1201;
        public const uint GL_POSITION = 0x1203;
        public const uint GL_AMBIENT_AND_DIFFUSE = 0x1602;
        public const uint GL_COLOR_MATERIAL = 0x0B57;
        public const uint GL_VIEWPORT = 0x0BA2;
        public const uint GL_MODELVIEW_MATRIX = 0x0BA6;
        public const uint GL_PROJECTION_MATRIX = 0x0BA7;
        public const uint GL_UNPACK_ALIGNMENT = 0x0CF5;
        public const uint GL_FLOAT = 0x1406;
        public const uint GL_DEPTH_COMPONENT = 0x1902;
        public const uint GL_RGB = 0x1907;
        public const uint GL_LINEAR = 0x2601;
        public const uint GL_TEXTURE_MAG_FILTER = 0x2800;
        public const uint GL_TEXTURE_MIN_FILTER = 0x2801;

        [DllImport("opengl32.dll")]
        public static extern void glDisable(uint cap);

        [DllImport("opengl32.dll")]
        public static extern void glPolygonMode(uint face, uint mode);

        /// <summary>
        /// Every glBegin must be matched by glEnd, and between the two only vertex-level calls such
        /// as glVertex3d are valid.
        /// </summary>
        [DllImport("opengl32.dll")]
        public static extern void glBegin(uint mode);

        [DllImport("opengl32.dll")]
        public static extern void glEnd();

        /// <summary>
        /// Emits one vertex in the current glBegin primitive: with GL_LINES each pair forms a
        /// segment, with GL_QUADS each group of four forms a quad.
        /// </summary>
        [DllImport("opengl32.dll")]
        public static extern void glVertex3d(double x, double y, double z);
    }
}
