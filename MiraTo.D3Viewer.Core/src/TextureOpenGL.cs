/*
 * Pairs one OpenGL texture name with a power-of-two RGB24 Dib that keeps the current image.
 * SetImage and TransferImage convert and stretch an image into the Dib and upload it; only
 * SetImage lets an attached plugin change the Dib first. Activate re-uploads from the Dib when the
 * current context no longer knows the name.
 */
using System.Drawing;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// OpenGL のテクスチャです。画像は 64～512 の 2 のべき乗の大きさの RGB24 の Dib に縮小・拡大して転送します。
	/// 作成時にレンダリング コンテキストがカレントである必要があります。
	/// </summary>
	internal class TextureOpenGL : ITexture
	{
		private Size m_imageSize;
		private Dib m_dib;
		private uint m_name;
		private ITexturePlugin m_plugin;

		public unsafe TextureOpenGL(Size imageSize)
		{
			m_imageSize = imageSize;
			// Example: a 300x1000 image gets a 512x512 Dib and is stretched into it, so texture
			// coordinates still run 0 to 1 over the image size.
			m_dib = new Dib(GetTextureLength(imageSize.Width), GetTextureLength(imageSize.Height), ImageTypes.RGB24);
			uint name;
			Module.glGenTextures(1, &name);
			m_name = name;
		}

		/// <summary>
		/// テクスチャの名前はコンテキストの削除とともに解放されます。
		/// </summary>
		public void Dispose()
		{
			m_dib.Dispose();
		}

		public Dib DibTexture
		{
			get { return m_dib; }
		}

		/// <summary>
		/// 画像を設定します。プラグインは転送の前に DibTexture を加工できます。
		/// </summary>
		public void SetImage(Dib dib)
		{
			this.CopyImage(dib);
			if (m_plugin != null)
			{
				m_plugin.OnSetImage();
			}
			this.Upload();
		}

		public void TransferImage(Dib dib)
		{
			this.CopyImage(dib);
			this.Upload();
		}

		/// <summary>
		/// 現在のコンテキストにこの名前のテクスチャがなければ (コンテキストが作り直された後)、DibTexture から作り直します。
		/// </summary>
		public void Activate()
		{
			if (!Module.glIsTexture(m_name))
			{
				this.Upload();
			}
			Module.glBindTexture(Gl.GL_TEXTURE_2D, m_name);
			Module.glEnable(Gl.GL_TEXTURE_2D);
		}

		/// <summary>
		/// モデルの画素の中心をテクスチャ座標にします。Dib は下から上へ並ぶので t は反転します。
		/// </summary>
		public void SetPoint(Point point)
		{
			// Example: with width 10, pixel 0 maps to 0.05 and pixel 9 to 0.95, the centres of the
			// stretched texels.
			Module.glTexCoord2d((point.X + 0.5) / m_imageSize.Width, 1.0 - (point.Y + 0.5) / m_imageSize.Height);
		}

		public void SetPlugin(ITexturePlugin plugin)
		{
			if (m_plugin != null)
			{
				m_plugin.Detached(this);
			}
			m_plugin = plugin;
			if (m_plugin != null)
			{
				m_plugin.Attached(this);
			}
		}

		private void CopyImage(Dib dib)
		{
			Dib rgb = dib.ToRGB24();
			Dib resized = D3Utility.Resize(rgb, m_dib.Size);
			rgb.Dispose();
			// The previous Dib is disposed and replaced, so a Dib taken earlier from DibTexture
			// must not be used after this.
			m_dib.Dispose();
			m_dib = resized;
		}

		private unsafe void Upload()
		{
			Module.glBindTexture(Gl.GL_TEXTURE_2D, m_name);
			Module.glPixelStorei(Gl.GL_UNPACK_ALIGNMENT, 1);
			Module.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, (int)Gl.GL_LINEAR);
			Module.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, (int)Gl.GL_LINEAR);
			Module.glTexImage2D(Gl.GL_TEXTURE_2D, 0, (int)Gl.GL_RGB, m_dib.Width, m_dib.Height, 0, Gl.GL_RGB, Gl.GL_UNSIGNED_BYTE, m_dib.DibBits.ToPointer());
		}

		/// <summary>
		/// length 以上の 2 のべき乗を 64～512 の範囲で返します。
		/// </summary>
		private static int GetTextureLength(int length)
		{
			int textureLength = 64;
			// Doubles from 64 until length or 512 is reached: 10 gives 64, 100 gives 128, and 600
			// gives 512.
			while (textureLength < length && textureLength < 512)
			{
				textureLength *= 2;
			}
			return textureLength;
		}
	}
}
