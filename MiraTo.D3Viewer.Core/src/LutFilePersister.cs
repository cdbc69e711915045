/*
 * Reads a 256-entry color palette from a planar file: red bytes fill the first third, green the
 * second third and blue the last third.
 */
using System.Drawing;
using System.IO;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// LUTファイルの読み込み、保存を行うクラスです。
    /// </summary>
    public class LutFilePersister
    {
        #region 定数
        /// <summary>
        /// パレットの数
        /// </summary>
        private const int PaletteCount = 256;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// LutFilePersisterクラスのインスタンスを初期化します。
        /// </summary>
        public LutFilePersister()
        {
        }
        #endregion
        #region パブリックメソッド
        /// <summary>
        /// LUTファイルを読み込み、色配列に格納します。
        /// </summary>
        /// <returns> LUTファイルから読み込んだパレット</returns>
        /// <param name="fileName">対象ファイル名</param>
        public Color[] Load(string fileName)
        {
            FileStream fsTarget = new FileStream(fileName,FileMode.Open, FileAccess.Read);
            // Each plane is a third of the file. A 768-byte file gives count = 256, so entry 5
            // reads bytes 5, 261 and 517; in a longer file only the first 256 bytes of each plane
            // are used.
            int count = (int)fsTarget.Length / 3;
            Color[] colors = new Color[PaletteCount];

            colors.Initialize();

            try
            {
                for (int i = 0; i < PaletteCount; i++)
                {
                    fsTarget.Seek(i + 0, SeekOrigin.Begin);
                    int r = fsTarget.ReadByte();

                    fsTarget.Seek(i + count, SeekOrigin.Begin);
                    int g = fsTarget.ReadByte();

                    fsTarget.Seek(i + count * 2, SeekOrigin.Begin);
                    int b = fsTarget.ReadByte();

                    // In a file that is too short, ReadByte returns -1 past the end and
                    // Color.FromArgb throws ArgumentException; the finally block still closes the
                    // stream.
                    colors[i] = Color.FromArgb(r, g, b);
                }

            }
            finally
            {
                fsTarget.Close();
            }

            return colors;
        }

        #endregion

    }
}
