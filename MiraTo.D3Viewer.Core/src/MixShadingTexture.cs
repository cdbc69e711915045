/*
 * Builds an OpenGL texture that blends sampled model heights with a lit rendering of the same
 * surface. Update settles on a view, activates the wrapped TextureOpenGL and calls MakeShadeDib,
 * which fills m_dib, then hands m_dib to the texture. MakeShadeDib samples heights per texture
 * pixel, derives a surface normal from neighbour differences, and applies diffuse, specular and
 * ambient light from the application light. It then smooths the shade, mixes it with the heights
 * by the configured ratio, stretches the result to 0–255 and writes a colour per pixel. The
 * remaining members forward to the wrapped texture, and m_dib is the reusable buffer rewritten on
 * each Update.
 */
using System;
using System.Drawing;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core
{
    //Mix シェーディングテクスチャ
    internal class MixShadingTexture : ITexture, IDisposable
    {
        /// <summary>
        /// Dispose
        /// </summary>
        public virtual void  Dispose()
        {
            // Both resources are released and set to null, so a second Dispose does nothing.
            if (m_texture != null)
            {
                m_texture.Dispose();
                m_texture = null;
            }
            if(m_dib != null)
            {
                m_dib.Dispose();
                m_dib = null;
            }
        }
        /// <summary>
        /// DIB取得
        /// </summary>
        public virtual Dib DibTexture
        {
            get
            {
                return m_texture.DibTexture;
            }
        }
        /// <summary>
        /// 有効にする
        /// </summary>
        public virtual void  Activate()
        {
            m_texture.Activate();
        }
        /// <summary>
        /// 指示位置を設定する
        /// </summary>
        public virtual void  SetPoint(Point point)
        {
            m_texture.SetPoint(point);
        }
        /// <summary>
        /// テクスチャを構築する
        /// </summary>
        public  void  Update(ModelView modelView)
        {
            // A missing view falls back to a default ModelView, whose matrix still supplies the
            // viewing direction for the specular term.
            if (modelView == null)
            {
                modelView = new ModelView();
            }
            Activate();

            // MakeShadeDib rewrites every pixel of m_dib before SetImage passes it on.
            MakeShadeDib(modelView);
            m_texture.SetImage(m_dib);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MixShadingTexture(D3ViewerData data)
        {
            m_data = data;
            Size size = data.ModelData.ImageSize;
            // The texture is sized from the model image, but m_dib takes the size the texture
            // reports, and MakeShadeDib works at that texture size, scaling back into model
            // coordinates.
            m_texture = new TextureOpenGL(size);
            m_dib = new Dib(m_texture.DibTexture.Size, ImageTypes.RGB24);
        }
        /// <summary>
        /// 画像を転送
        /// </summary>
        public virtual void  TransferImage(Dib dib)
        {
            m_texture.TransferImage(dib);
        }
        
        #region プラグインメソッド
        public virtual void  SetPlugin(ITexturePlugin plugin)
        {
            m_texture.SetPlugin(plugin);
        }
        #endregion

        #region 内部メソッド

        //シェーディング
        private unsafe void MakeShadeDib(ModelView modelView)
        {
            // The view direction is the model-view matrix applied to the origin, normalised; the
            // light has its X and Z negated before it is normalised.
            Point3D origin = new Point3D(0, 0, 0);
            Point3D view = modelView.Matrix.Transform(origin);
            view.Normalize();
            Point3D light = new Point3D(-m_data.ApplicationData.LightData.X, m_data.ApplicationData.LightData.Y, -m_data.ApplicationData.LightData.Z);
            light.Normalize();
            int maxValue = 0;
            int minValue = 0;
            double previous = 0.0D;
            int width = m_texture.DibTexture.Width;
            int height = m_texture.DibTexture.Height;

            // One sample per texture pixel, stored with rows flipped so texture row 0 lands in the
            // last array row. Model coordinates come from integer scaling, e.g. ImageWidth 1000,
            // width 512, col 511 gives 511000 / 512 = 998.
            ushort[] heights = new ushort[height * width];
            for (int row = 0; row < height; row++)
            {
                int storeStart = (height - 1 - row) * width;
                for (int col = 0; col < width; col++)
                {
                    int modelX = (m_data.ModelData.ImageWidth * col) / width;
                    int modelY = (m_data.ModelData.ImageHeight * row) / height;
                    // In Brightness mode with IsNotHeightExists false, the red plane of the
                    // brightness image is used; every other case uses the clipped height divided
                    // by 256.
                    if (m_data.ApplicationData.D3DispMode == DisplayMethods.Brightness)
                    {
                        if (m_data.IsNotHeightExists())
                        {
                            heights[storeStart + col] = (ushort)(m_data.GetClippedHeight(modelX, modelY) / 256);
                        }
                        else
                        {
                            heights[storeStart + col] = (byte)m_data.ModelData.DibBrightness.GetPixel(modelX, modelY, Dib.Plane.R);
                        }
                    }
                    else
                    {
                        heights[storeStart + col] = (ushort)(m_data.GetClippedHeight(modelX, modelY) / 256);
                    }
                }
            }
            // The per-column buffers are sized by the larger side, so they always hold one entry
            // per column.
            int size = Math.Max(width, height);
            double[] previousRow = new double[size];
            double[] shade = new double[height * width];
            int[] lastGradients = new int[size];
            int[] prevGradients = new int[size];
            int[] oldGradients = new int[size];
            for (int index = 0; index < size; index++)
            {
                lastGradients[index] = 0;
                prevGradients[index] = 0;
                oldGradients[index] = 0;
            }
            // L·V is the same for every pixel, so it is computed once for the reflection term.
            double lightViewDot = (light.Z * view.Z) + (light.Y * view.Y) + (light.X * view.X);
            int lastGradient = 0;
            int prevGradient = 0;
            int oldGradient = 0;
            if (0 < height)
            {
                // rowStart walks the array from its last row upward, i.e. from model row 0.
                // upperStart is always one array row after it (the previous model row), and
                // (rowsLeft - 2) * width is the row before it (the next model row).
                int rowsLeft = height;
                int upperStart = height * width;
                int rowStart = (height - 1) * width;
                for (int rowCount = 0; rowCount < height; rowCount++)
                {
                    int shadeIndex = rowStart;
                    for (int col = 0; col < width; col++)
                    {
                        int dy = heights[shadeIndex];
                        // The last column has no right neighbour, so it skips the lighting and
                        // copies the shade of the column before it.
                        if (col < width - 1)
                        {
                            int dx;
                            // dx is the step to the right neighbour. dy is the step to the
                            // neighbour one column right in the next model row, or in the previous
                            // one on the final row, which has no next row.
                            if (rowCount < height - 1)
                            {
                                dx = heights[col + rowStart + 1] - dy;
                                dy = heights[col + (rowsLeft - 2) * width + 1] - dy;
                            }
                            else
                            {
                                dx = heights[col + rowStart + 1] - dy;
                                dy = heights[col + upperStart + 1] - dy;
                            }
                            double slope = dy - dx;
                            // The factor under the root is the square of the one applied to X and
                            // Y, so (normalX, normalY, normalZ) has unit length; X and Y point
                            // against the slopes.
                            double normalZ = 1.0D / Math.Sqrt(dx * dx * 0.2519646289888504D + slope * slope * 0.2519646289888504D + 1.0D);
                            double normalX = dx * normalZ * -0.5019607843137255D;
                            double normalY = slope * normalZ * -0.5019607843137255D;
                            // gradient, the sum of absolute steps, is 0 only on a flat spot and
                            // drives the flat-area copying below.
                            int gradient = Math.Abs(dy) + Math.Abs(dx);
                            double viewDot = (view.Y * normalY) + (view.X * normalX) + (view.Z * normalZ);
                            double lightDot = (light.Y * normalY) + (light.X * normalX) + (light.Z * normalZ);
                            // reflect is the reflected light direction dotted with the view,
                            // 2(N·L)(N·V) − L·V.
                            double reflect = (lightDot * viewDot * 2D) - lightViewDot;
                            double diffuse;
                            double specular;
                            // Faces turned away from the light get neither diffuse nor specular
                            // light, leaving only the 0.18 ambient term.
                            if (lightDot < 0.0D)
                            {
                                diffuse = 0.0D;
                                specular = 0.0D;
                            }
                            else
                            {
                                diffuse = 0.55D;
                                specular = 0.27D;
                            }
                            if (reflect < 0.0D)
                            {
                                specular = 0.0D;
                            }
                            // Example: lightDot 0.8 and reflect 0.5 give 0.125 × 0.27 + 0.55 × 0.8
                            // + 0.18 = 0.65375.
                            shade[shadeIndex] = Math.Pow(reflect, 3D) * specular + diffuse * lightDot + 0.18D;
                            // For a flat pixel beyond the first three rows and columns, its shade
                            // is copied over one or two neighbours to the left and in the previous
                            // model rows when their recorded gradients show they were flat or
                            // nearly flat (under 3).
                            if (rowCount >= 3 && col >= 3 && gradient == 0)
                            {
                                // lastGradient, prevGradient and oldGradient hold the gradients of
                                // the one, two and three previous columns, and they carry over
                                // from one row to the next.
                                if (prevGradient == 0 && lastGradient < 3)
                                {
                                    shade[rowStart - 1 + col] = shade[shadeIndex];
                                }
                                else if (oldGradient == 0 && lastGradient < 3 && prevGradient < 3)
                                {
                                    shade[rowStart - 1 + col] = shade[shadeIndex];
                                    shade[col + rowStart - 2] = shade[shadeIndex];
                                }
                                // The per-column arrays keep the same three-deep history down each
                                // column; (rowsLeft + 1) * width is two model rows back.
                                if (prevGradients[col] == 0 && lastGradients[col] < 3)
                                {
                                    shade[upperStart + col] = shade[shadeIndex];
                                }
                                else if (oldGradients[col] == 0 && lastGradients[col] < 3 && prevGradients[col] < 3)
                                {
                                    shade[upperStart + col] = shade[shadeIndex];
                                    shade[(rowsLeft + 1) * width + col] = shade[shadeIndex];
                                }
                            }
                            // History shifts only for columns that computed a gradient, so the
                            // last column never enters it.
                            oldGradient = prevGradient;
                            prevGradient = lastGradient;
                            lastGradient = gradient;
                            oldGradients[col] = prevGradients[col];
                            prevGradients[col] = lastGradients[col];
                            lastGradients[col] = gradient;
                        }
                        else if (col == width - 1)
                        {
                            shade[shadeIndex] = shade[rowStart - 1 + col];
                        }
                        shadeIndex++;
                    }
                    upperStart -= width;
                    rowStart -= width;
                    rowsLeft--;
                }
            }
            // Example: Ratio 0.25 gives ratio 25, heightWeight 0.75 and shadeWeight 0.25, so a
            // height of 200 with smoothed shade 0.6 mixes to 150 + 38.25 = 188.
            int ratio = (int)(m_data.ApplicationData.MixShadingData.Ratio * 100f);
            double heightWeight = (((uint)(100 - ratio)) * 0.01D);
            double shadeWeight = (((uint)ratio) * 0.01D);
            // This pass only finds the minimum and maximum mixed values. The output pass repeats
            // the same smoothing and mixing from a fresh start, so it reproduces these values
            // before stretching them.
            for (int mixRow = 0; mixRow < height; mixRow++)
            {
                int mixStart = (height - mixRow - 1) * width;
                double weightSum = shadeWeight + heightWeight;
                for (int col = 0; col < width; col++)
                {
                    int mixIndex = col + mixStart;
                    int value = heights[mixIndex];
                    double smoothed = shade[mixIndex];
                    if (mixRow != 0)
                    {
                        if (col != 0)
                        {
                            // Smoothing averages the shade with values already smoothed: the pixel
                            // to the left (previous) and the pixel in the same column of the row
                            // before (previousRow). The first row and the first column average
                            // only with the neighbour they have.
                            smoothed = (previousRow[col] + smoothed + previous) * 0.3333333333333333D;
                        }
                        else
                        {
                            smoothed = (previousRow[0] + smoothed) * 0.5D;
                        }
                    }
                    else if (col != 0)
                    {
                        smoothed = (smoothed + previous) * 0.5D;
                    }
                    previousRow[col] = smoothed;
                    previous = smoothed;
                    value = (int)(((int)(value * heightWeight / weightSum) + smoothed * shadeWeight * 255D) / weightSum);
                    if (value >= 256)
                    {
                        value = 255;
                    }
                    else if (value < 0)
                    {
                        value = 0;
                    }
                    // The first pixel seeds both extremes, and all values seen are already clamped
                    // to 0–255.
                    if (mixRow == 0 && col == 0)
                    {
                        maxValue = value;
                        minValue = value;
                    }
                    else
                    {
                        if (value > maxValue)
                        {
                            maxValue = value;
                        }
                        if (value < minValue)
                        {
                            minValue = value;
                        }
                    }
                }
            }
            // A range of 0, as in a uniform image, makes the output pass skip stretching rather
            // than divide by zero.
            int range = maxValue - minValue;
            IntPtr dibBits = m_dib.DibBits;
            byte* bits = (byte*)dibBits.ToPointer();
            int scanSize = Dib.GetScanSize(m_dib.Width);
            for (int outRow = 0; outRow < height; outRow++)
            {
                // DIB rows are addressed bottom-up, so outRow is written from the last scan line
                // upward, using the row stride from Dib.GetScanSize.
                byte* line = bits + (m_dib.Height - 1 - outRow) * scanSize;
                int outStart = (height - outRow - 1) * width;
                double weightSum = shadeWeight + heightWeight;
                for (int col = 0; col < width; col++)
                {
                    int offset = col * 3;
                    int outIndex = outStart + col;
                    int value = heights[outIndex];
                    double smoothed = shade[outIndex];
                    if (outRow != 0)
                    {
                        if (col != 0)
                        {
                            smoothed = (previousRow[col] + smoothed + previous) * 0.3333333333333333D;
                        }
                        else
                        {
                            smoothed = (previousRow[0] + smoothed) * 0.5D;
                        }
                    }
                    else if (col != 0)
                    {
                        smoothed = (smoothed + previous) * 0.5D;
                    }
                    previousRow[col] = smoothed;
                    previous = smoothed;
                    value = (int)(((int)(value * heightWeight / weightSum) + smoothed * shadeWeight * 255D) / weightSum);
                    if (range != 0)
                    {
                        // Example: min 40 and max 240 give range 200, so 140 becomes 100 × 255 /
                        // 200 = 127.
                        value = (int)((value - minValue) * 255D / range);
                    }
                    if (value >= 256)
                    {
                        value = 255;
                    }
                    else if (value < 0)
                    {
                        value = 0;
                    }
                    // The first output row and column are forced to 0 and so always take the
                    // colour for 0.
                    if (outRow == 0)
                    {
                        value = 0;
                    }
                    else if (col == 0)
                    {
                        value = 0;
                    }
                    // Multiplying by 256 reverses the division applied when heights were sampled;
                    // three bytes are written per pixel, matching the RGB24 buffer.
                    Color color = m_data.GetColor(value * 256);
                    line[offset] = color.R;
                    line[offset + 1] = color.G;
                    line[offset + 2] = color.B;
                }
            }
        }
        #endregion
        #region メンバ変数

        private D3ViewerData m_data;
        /// <summary>
        /// m_texture holds the image shown by OpenGL; m_dib is the buffer MakeShadeDib fills, sized
        /// to the texture.
        /// </summary>
        private TextureOpenGL m_texture;
        private Dib m_dib;

        #endregion
    }
}
