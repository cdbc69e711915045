/*
 * Lets a caller on any thread push texture, brightness and height images into the viewer's model.
 * The public Set copies each non-zero source buffer into a new Dib on the calling thread, sized
 * from the model's current ImageWidth and ImageHeight, and flips its rows if asked. It then posts
 * the private Set to the control's UI thread with BeginInvoke. That private Set copies the Dibs
 * into the model's own buffers, disposes them, ends the model update and renders. The Dibs pass
 * from the public Set to the private one, and only the private Set disposes them.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// D3Viewerのスレッドセーフなアクセスを提供する。
    /// </summary>
    public class D3ViewerThreadsafeFacade
    {
        #region メンバ変数／コントロール

        /// <summary>
        /// D3Viewerコントロール
        /// </summary>
        private D3ViewerControl m_control;

        #region デリゲート

        /// <summary>
        /// データをセットするデリゲート
        /// </summary>
        /// <param name="dibTexture">テクスチャ用のビットマップデータ</param>
        /// <param name="dibBrightness">輝度用のビットマップデータ</param>
        /// <param name="dibHeight">高さ用のビットマップデータ</param>
        private delegate void CopyImageDelegate(Dib dibTexture, Dib dibBrightness, Dib dibHeight);

        #endregion

        #endregion

        #region メソッド

        #region コンストラクタ

        /// <summary>
        /// D3Viewerのスレッドセーフアクセスを実装するクラスのコンストラクタ。
        /// </summary>
        /// <param name="control">コントロール</param>
        public D3ViewerThreadsafeFacade(D3ViewerControl control)
        {
            // Every later call reads the model's image size and buffers through this control and
            // posts work to its UI thread, so it must be the viewer whose data is being set.
            m_control = control;
        }

        #endregion

        #region 操作

        /// <summary>
        /// D3Viewerの各データをセットする。
        /// </summary>
        /// <param name="dibTexture">テクスチャ用のビットマップデータ</param>
        /// <param name="dibBrightness">輝度用のビットマップデータ</param>
        /// <param name="dibHeight">高さ用のビットマップデータ</param>
        private void Set(Dib dibTexture, Dib dibBrightness, Dib dibHeight)
        {

            // The byte counts are recomputed here from the model's current size instead of being
            // taken from the Dibs, so that size must not change between building the Dibs and
            // running this method.
            int xSize = m_control.D3ViewerData.ModelData.ImageWidth;
            int ySize = m_control.D3ViewerData.ModelData.ImageHeight;

            // テクスチャデータのコピー
            if (dibTexture != null &&
                m_control.D3ViewerData.ModelData.DibTexture != null)
            {
                // A component is written only when both the new Dib and the model's target buffer
                // exist; otherwise the model keeps its old data and the Dib is simply disposed
                // below.
                IntPtr pSrc = dibTexture.DibBits;
                IntPtr pDest = m_control.D3ViewerData.ModelData.DibTexture.DibBits;

                // Texture uses 3 bytes per pixel, so a 640 x 480 image copies 921,600 bytes into
                // the model's existing texture bitmap, overwriting it in place.
                CopyDibBuffer(pDest, pSrc, xSize * ySize * 3);
            }

            // 輝度データのコピー
            if (dibBrightness != null &&
                m_control.D3ViewerData.ModelData.DibBrightness != null)
            {
                IntPtr pSrc = dibBrightness.DibBits;
                IntPtr pDest = m_control.D3ViewerData.ModelData.DibBrightness.DibBits;

                // Brightness uses the same 3-bytes-per-pixel layout as the texture.
                CopyDibBuffer(pDest, pSrc, xSize * ySize * 3);
            }

            // 高さ情報データのコピー
            if (dibHeight != null &&
                m_control.D3ViewerData.ModelData.HeightData != null
                )
            {
                IntPtr pSrc = dibHeight.DibBits;
                IntPtr pDest = m_control.D3ViewerData.ModelData.HeightData.Data;

                // Height uses 2 bytes per pixel, so 640 x 480 copies 614,400 bytes, and the target
                // is the model's height buffer rather than a Dib.
                CopyDibBuffer(pDest, pSrc, xSize * ySize * 2);
            }

            // テクスチャデータのDispose
            if (dibTexture != null)
            {
                // These Dibs exist only for this hand-off, so they are disposed once their bytes
                // are in the model, whether or not they were copied.
                dibTexture.Dispose();
            }

            // 輝度データのDispose
            if (dibBrightness != null)
            {
                dibBrightness.Dispose();
            }

            // 高さ情報データのDispose
            if (dibHeight != null)
            {
                dibHeight.Dispose();
            }

            // D3ViewerDataの更新終了
            m_control.D3ViewerData.ModelData.EndUpdate();
            // The model update is ended and the view is redrawn even when all three inputs were
            // null, so a call with only zero pointers still causes a redraw.
            m_control.Render();
        }

        /// <summary>
        /// D3Viewerの各データをセットする。
        /// </summary>
        /// <param name="pTexture">テクスチャ用のビットマップビットの先頭へのポインタ</param>
        /// <param name="invertTextureScan">テクスチャ用の画像方向<code>true</code>なら反転、<code>false</code>なら反転しない</param>
        /// <param name="pBrightness">輝度用のビットマップビットの先頭へのポインタ</param>
        /// <param name="invertBrightnessScan">輝度用の画像方向<code>true</code>なら反転、<code>false</code>なら反転しない</param>
        /// <param name="pHeight">高さ用のビットマップビットの先頭へのポインタ</param>
        /// <param name="invertHeightScan">高さ用の画像方向<code>true</code>なら反転、<code>false</code>なら反転しない</param>
        public void Set(
            System.IntPtr pTexture, 
            [MarshalAs(UnmanagedType.U1)]bool invertTextureScan,
            System.IntPtr pBrightness,
            [MarshalAs(UnmanagedType.U1)] bool invertBrightnessScan,
            System.IntPtr pHeight,
            [MarshalAs(UnmanagedType.U1)] bool invertHeightScan)

        {
            // Runs on the caller's thread. Each non-zero pointer must address at least
            // width*height*3 bytes (texture, brightness) or width*height*2 bytes (height), with no
            // row padding, using the model's current size.
            int xSize = m_control.D3ViewerData.ModelData.ImageWidth;
            int ySize = m_control.D3ViewerData.ModelData.ImageHeight;

            Dib dibTexture = null;
            Dib dibBrightness = null;
            Dib dibHeight = null;

            // A zero pointer leaves that Dib null, which the UI-thread Set treats as keeping the
            // model's current data.
            if (pTexture != new IntPtr(0))
            {
                dibTexture = new Dib(xSize, ySize, ImageTypes.RGB24);

                IntPtr pDest = dibTexture.DibBits;

                // The copy happens before the post, so the caller's buffer is no longer read once
                // this method returns and can be reused or freed right away.
                CopyDibBuffer(pDest, pTexture, ySize * xSize * 3);

                if (invertTextureScan)
                {
                    // Flipping is done on the private copy, so the caller's buffer is never
                    // changed.
                    dibTexture.InvertScanDirection();
                }
            }

            if (pBrightness != new IntPtr(0))
            {
                dibBrightness = new Dib(xSize, ySize, ImageTypes.RGB24);

                IntPtr pDest = dibBrightness.DibBits;

                CopyDibBuffer(pDest, pBrightness, ySize * xSize * 3);

                if (invertBrightnessScan)
                {
                    dibBrightness.InvertScanDirection();
                }
            }

            if (pHeight != new IntPtr(0))
            {
                // Height is held in a 16-bit grayscale Dib, two bytes per pixel.
                dibHeight = new Dib(xSize, ySize, ImageTypes.Gray16);

                IntPtr pDest = dibHeight.DibBits;

                CopyDibBuffer(pDest, pHeight, ySize * xSize * 2);

                if (invertHeightScan)
                {
                    dibHeight.InvertScanDirection();
                }
            }

            CopyImageDelegate deleSet = new CopyImageDelegate(this.Set);
            // BeginInvoke queues the private Set on the control's UI thread and returns without
            // waiting, so the model changes after this call returns. Windows Forms throws
            // InvalidOperationException if the control's window handle does not exist yet.
            m_control.BeginInvoke(deleSet, new object[] { dibTexture, dibBrightness, dibHeight });
        }
        
        /// <summary>
        /// D3Viewerの各データをセットする。
        /// </summary>
        /// <param name="pTexture">テクスチャ用のビットマップビットの先頭へのポインタ</param>
        /// <param name="pBrightness">輝度用のビットマップビットの先頭へのポインタ</param>
        /// <param name="pHeight">高さ用のビットマップビットの先頭へのポインタ</param>
        public void Set(IntPtr pTexture, IntPtr pBrightness, IntPtr pHeight)
        {
            // Same as the full overload, with row flipping off for every component.
            Set(pTexture, false, pBrightness, false, pHeight, false);
        }

        /// <summary>
        /// D3Viewerのテクスチャと高さ用のビットマップデータをセットして、カラーデータはそのままにする。
        /// </summary>
        /// <param name="pTexture">テクスチャ用のビットマップビットの先頭へのポインタ</param>
        /// <param name="pHeight">高さ用のビットマップビットの先頭へのポインタ</param>
        public void SetTextureAndHeight(IntPtr pTexture, IntPtr pHeight)
        {
            // A zero brightness pointer makes the UI-thread Set skip brightness, so the model's
            // existing brightness data is kept.
            IntPtr pBrightness = new IntPtr(0);
            Set(pTexture, false, pBrightness, false, pHeight, false);
        }

        /// <summary>
        /// D3Viewerのテクスチャと高さ用のビットマップデータをセットして、カラーデータはそのままにする。
        /// </summary>
        /// <param name="pTexture">テクスチャ用のビットマップビットの先頭へのポインタ</param>
        /// <param name="invertTextureScan">テクスチャの画像方向<code>true</code>なら反転、<code>false</code>なら反転しない</param>
        /// <param name="pHeight">高さ用のビットマップビットの先頭へのポインタ</param>
        /// <param name="invertHeightScan">高さ用の画像方向<code>true</code>なら反転、<code>false</code>なら反転しない</param>
        public void SetTextureAndHeight(
            IntPtr pTexture,
            [MarshalAs(UnmanagedType.U1)] bool invertTextureScan,
            IntPtr pHeight,
            [MarshalAs(UnmanagedType.U1)] bool invertHeightScan)
        {
            IntPtr pBrightness = new IntPtr(0);
            // Brightness is passed as zero and not flipped, so only texture and height change.
            Set(pTexture, invertTextureScan, pBrightness, false, pHeight, invertHeightScan);
        }

    


        /// <summary>
        /// 指定されたサイズ分データをコピーする。
        /// </summary>
        /// <param name="pDest">コピー先の先頭アドレスへのポインタ</param>
        /// <param name="pSrc">コピー元の先頭アドレスへのポインタ</param>
        /// <param name="size">コピーするデータサイズ</param>
        unsafe static private void CopyDibBuffer(IntPtr pDest, IntPtr pSrc, int size)
        {
            // Copies one byte at a time for size bytes. Both regions must be valid for that length
            // and must not overlap, and a size of zero or less copies nothing.
            byte* pDestPtr = (byte*)pDest.ToPointer();
            byte* pSrcPtr = (byte*)pSrc.ToPointer();

            for (int i = 0; i < size; i += sizeof(byte))
                *pDestPtr++ = *pSrcPtr++;

        }
        #endregion

        #endregion
    }
}
