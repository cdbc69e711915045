/*
 * Packs byte channels into an int and unpacks them with word and byte masks. The Get methods read
 * the layout that RGBA builds, with R in bits 0–7 and A in bits 24–31. BGRA puts B in the lowest
 * byte instead.
 */
using System.Drawing;

namespace MiraTo.D2Model.Drawing {
	/// <summary>
	/// Color と int値の相互変換をサポート
	/// </summary>
	public sealed class ColorHelper {
		#region R,G,B,A値の取得静的メソッド

		/// <summary>
		/// Example: 0x11223344 gives R 0x44, G 0x33, B 0x22 and A 0x11.
		/// </summary>
		public static byte GetR(int ARGB) { return LoByte(LoWord(ARGB)); }
		public static byte GetG(int ARGB) { return HiByte(LoWord(ARGB)); }
		public static byte GetB(int ARGB) { return LoByte(HiWord(ARGB)); }
		public static byte GetA(int ARGB) { return HiByte(HiWord(ARGB)); }
		#endregion

		#region RGBA変換静的メソッド

		public static int RGBA(Color c) { return RGBA(c.R, c.G, c.B, c.A); }
		public static int RGBA(byte R, byte G, byte B, byte A) {
			// The channels occupy disjoint bits, so the sum acts as a bitwise OR; an A of 128 or
			// more yields a negative int.
			return R + (G << 8) + (B << 16) + (A << 24);
		}
		public static int RGB(byte R, byte G, byte B) { return R + (G << 8) + (B << 16); }
		#endregion
		#region BGRA変換静的メソッド

		/// <summary>
		/// DIBはBGRA順なので
		/// </summary>
		public static int BGRA(Color c) { return c.B + (c.G << 8) + (c.R << 16) + (c.A << 24); }
		public static int BGRA(byte B, byte G, byte R, byte A) {
			return B + (G << 8) + (R << 16) + (A << 24);
		}
		#endregion

		#region int, shortの上位・下位8bitまたは16bitを取得するメソッド

		public static short LoWord(int n) { return (short) (n & 0xffff); }
		public static short HiWord(int n) { return (short) ((n >> 16) & 0xffff); }
		public static byte LoByte(short n) { return (byte) (n & 0xff); }
		public static byte HiByte(short n) { return (byte) ((n >> 8) & 0xff); }
		#endregion

		private ColorHelper() { }
	}
}
