/*
 * Draws a height map as an OpenGL scene on a Windows device context. Setup creates the rendering
 * context, the font display lists, the shape and the axis and guide models. Render then sets the
 * projection, light and view, and draws the back models, the shape, the internal models and the
 * front models in that order. Pixel positions and heights map to scene coordinates through lookup
 * tables filled from per-axis ratios, and ModelToD3, D3ToModel, OptimizeAxisRange and
 * UniformAxisRange convert between these spaces. Change events on the viewer data rebuild ratios,
 * tables, scene and textures; the model-data and application-data handlers do nothing until a
 * context exists.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
    internal partial class D3ViewOpenGL : IRenderer
    {
        /// <summary>
        /// Source of every size, setting and image read here, and of the three change events
        /// subscribed in the constructor.
        /// </summary>
        private D3ViewerData m_data;
        /// <summary>
        /// Whichever of m_texture or m_mixShadingTexture SelectTexture last chose, or null; only
        /// this texture carries m_texturePlugin.
        /// </summary>
        private ITexture m_currentTexture;
        private TextureOpenGL m_texture;
        /// <summary>
        /// Pseudo-colour image at texture size, remade by MakeSurfaceDib together with m_blendDib.
        /// </summary>
        private Dib m_surfaceDib;
        private Dib m_blendDib;
        private MixShadingTexture m_mixShadingTexture;
        /// <summary>
        /// Raw device context passed in by the caller; Dispose releases the GL context but not this
        /// handle.
        /// </summary>
        private unsafe HDC__* m_hDC;
        /// <summary>
        /// Passed unchanged as dwFlags of the pixel format when Setup creates the context.
        /// </summary>
        private uint m_flags;
        /// <summary>
        /// Null before the first Setup and after Dispose; the model and application change handlers
        /// test it before doing any work.
        /// </summary>
        private unsafe HGLRC__* m_hglRenderingContext;
        private Size m_size;
        /// <summary>
        /// Both texture sizes are copied from the texture image when the context is created, and
        /// they size m_surfaceDib and m_blendDib.
        /// </summary>
        private int m_textureWidth;
        private int m_textureHeight;
        /// <summary>
        /// Axes, scale lines, colour guide and mesh; replaced with a new manager on every Setup.
        /// </summary>
        private D3ModelManager m_models;

        //透過表示モードと非透過表示モード用のモデルマネージャ
        private D3ModelManager m_frontModels;
        /// <summary>
        /// Unlike m_models, the front and back managers survive Setup, so models that callers add
        /// through FrontModels and BackModels stay until removed.
        /// </summary>
        private D3ModelManager m_backModels;

        /// <summary>
        /// Declared as ID3Model but always created as D3Model.Shape, which is why Dispose and Setup
        /// cast it before disposing.
        /// </summary>
        private D3Model.ID3Model m_shape;
        private ShapeVertices m_vertices;
        /// <summary>
        /// Last valid height index, 65535 after CreateLookupTables; D3ToModel clamps Z to it.
        /// </summary>
        private int m_maxHeight;
        /// <summary>
        /// Scene coordinate for each pixel column (m_xTable), pixel row (m_yTable) and 16-bit
        /// height value (m_zTable).
        /// </summary>
        private double[] m_xTable;
        private double[] m_yTable;
        private double[] m_zTable;
        /// <summary>
        /// Each axis size divided by the largest size, so for non-negative sizes the longest axis
        /// gets 1 and the others fall in 0..1.
        /// </summary>
        private double m_ratioX;
        private double m_ratioY;
        private double m_ratioZ;
        /// <summary>
        /// View passed to the last Render; null until the first Render.
        /// </summary>
        private ModelView m_currentModelView;
        private ITexturePlugin m_texturePlugin;

        public unsafe D3ViewOpenGL(D3ViewerData data, HDC__* hDC, uint flags)
        {
            m_data = data;
            m_hDC = hDC;
            m_flags = flags;

            m_hglRenderingContext = null;
            m_models = new D3ModelManager();
            m_frontModels = new D3ModelManager();
            m_backModels = new D3ModelManager();

            // The ratios must be set first, because CreateLookupTables multiplies every entry by
            // them.
            this.SetupRatio();

            m_xTable = new double[m_data.ModelData.ImageWidth];
            Array.Clear(m_xTable, 0, m_xTable.Length);

            m_yTable = new double[m_data.ModelData.ImageHeight];
            Array.Clear(m_yTable, 0, m_yTable.Length);

            // One entry per possible 16-bit height, indices 0..65535.
            m_zTable = new double[65536];
            Array.Clear(m_zTable, 0, m_zTable.Length);
            this.CreateLookupTables();

            // The subscriptions are made only here; Reset rebuilds everything else but adds no
            // further handlers.
            m_data.Change += new EventHandler(this.Data_Change);
            m_data.ModelData.Change += new D3ViewerModelDataChangedEventHandler(this.ModelData_Change);
            m_data.ApplicationData.Change += new D3ViewerApplicationDataChangedEventHandler(this.ApplicationData_Change);
        }

        public virtual unsafe void Dispose()
        {
            // Makes this renderer's context current, so GL calls made while the shape and textures
            // are disposed go to it.
            Module.wglMakeCurrent(m_hDC, m_hglRenderingContext);

            if (m_shape != null)
            {
                ((D3Model.Shape)m_shape).Dispose();
            }

            if (m_texture != null)
            {
                m_texture.Dispose();
                m_texture = null;
            }

			if (m_mixShadingTexture != null)
			{
				m_mixShadingTexture.Dispose();
				m_mixShadingTexture = null;
			}

            if (m_surfaceDib != null)
            {
                m_surfaceDib.Dispose();
                m_surfaceDib = null;
            }
            if (m_blendDib != null)
            {
                m_blendDib.Dispose();
                m_blendDib = null;
            }

            // Only dropped: it refers to one of the textures already disposed above.
            if (m_currentTexture != null)
            {
                m_currentTexture = null;
            }

            // The context is detached from the thread before it is deleted.
            Module.wglMakeCurrent(null, null);

            Module.wglDeleteContext(m_hglRenderingContext);
            m_hglRenderingContext = null;
        }

        /// <summary>
        /// Stays null until the first Render.
        /// </summary>
        public virtual ModelView CurrentModelView
        {
            get
            {
                return m_currentModelView;
            }
        }

        #region IRenderer メンバ

        /// <summary>
        /// Drawn last in Render, after the internal models.
        /// </summary>
        public virtual ID3ModelManager FrontModels
        {
            get { return m_frontModels; }
        }

        /// <summary>
        /// Drawn first in Render, before the shape.
        /// </summary>
        public virtual ID3ModelManager BackModels
        {
            get { return m_backModels; }
        }

        #endregion

        public ShapeVertices Vertices
        {
            get { return m_vertices; }
        }

        internal unsafe IntPtr HandleDC
        {
            get { return new IntPtr(m_hDC); }
        }

        internal uint Flags
        {
            get { return m_flags; }
        }

        /// <summary>
        /// Deletes the old lists first, then builds one bitmap display list per character, from the
        /// fixed table and from every character of both calibration unit strings; each list number
        /// equals its character code.
        /// </summary>
        private void SetupFont()
        {
            this.DisposeFont();

            sbyte[] characters = new sbyte[] { 
                0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x2e, 0x78, 
                0x79, 0x7a
             };

            // This value also appears in the table below, so its list is simply built twice.
            this.SetupFont((sbyte)0x30);

            int index = 0;
            do
            {
                this.SetupFont(characters[index]);
                index++;
            }
            while (index < 14);

            // A null unit string adds nothing.
            this.SetupFont(m_data.ModelData.CalibrationUnit);
            this.SetupFont(m_data.ModelData.GCalibrationUnit);
        }

        /// <summary>
        /// A null or empty string does nothing; otherwise each character gets its own list.
        /// </summary>
        private void SetupFont(string str)
        {
            if (str != null)
            {
                int length = str.Length;
                int index = 0;

                if (0 < length)
                {
                    do
                    {
                        this.SetupFont(str[index]);
                        index++;
                    }
                    while (index < length);
                }
            }
        }

        /// <summary>
        /// The same number serves as both the glyph code and the display list number, so a list can
        /// be found from the character alone.
        /// </summary>
        private unsafe void SetupFont([MarshalAs(UnmanagedType.U2)] char ch)
        {
            char[] chr = new char[] { ch };
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(new string(chr));
            // UTF-16 bytes come low first: a character whose bytes are {0xB5, 0x00} gives 0x00 *
            // 256 + 0xB5 = 0xB5, the character's own value.
            uint code = (uint)bytes[1] * 256 + (uint)bytes[0];
            void* hOldFont = null;
            IntPtr hFont = IntPtr.Zero;

            if (m_data.ApplicationData.Font != null)
            {
                // A new GDI font is made for each character and selected only around the one
                // wglUseFontBitmapsW call. Without an application font, the font already selected
                // in the DC is used.
                hFont = m_data.ApplicationData.Font.ToHfont();
                hOldFont = Module.SelectObject(m_hDC, hFont.ToPointer());
            }

            Module.wglUseFontBitmapsW(m_hDC, code, 1, ch);

            if (m_data.ApplicationData.Font != null)
            {
                // The old font is selected back before DeleteObject, so the font being deleted is
                // no longer selected in the DC.
                Module.SelectObject(m_hDC, hOldFont);
                Module.DeleteObject(hFont.ToPointer());
            }
        }

        private unsafe void SetupFont(sbyte ch)
        {
            void* hOldFont = null;
            IntPtr hFont = IntPtr.Zero;

            if (m_data.ApplicationData.Font != null)
            {
                hFont = m_data.ApplicationData.Font.ToHfont();
                hOldFont = Module.SelectObject(m_hDC, hFont.ToPointer());
            }

            // ANSI version: the byte value is both the glyph and the list number.
            Module.wglUseFontBitmapsA(m_hDC, (uint)ch, 1, (uint)ch);

            if (m_data.ApplicationData.Font != null)
            {
                Module.SelectObject(m_hDC, hOldFont);
                Module.DeleteObject(hFont.ToPointer());
            }
        }

        /// <summary>
        /// Deletes the list numbers that SetupFont builds, from the same fixed table and the
        /// current unit strings.
        /// </summary>
        private void DisposeFont()
        {
            sbyte[] characters = new sbyte[] { 
                0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x2e, 0x78, 
                0x79, 0x7a
             };

            int index = 0;

            do
            {
                this.DisposeFont(characters[index]);
                index++;
            }
            while (index < 14);

            this.DisposeFont(m_data.ModelData.CalibrationUnit);
            this.DisposeFont(m_data.ModelData.GCalibrationUnit);
        }

        private void DisposeFont(string str)
        {
            if (str != null)
            {
                int length = str.Length;
                int index = 0;

                if (0 < length)
                {
                    do
                    {
                        this.DisposeFont(str[index]);
                        index++;
                    }
                    while (index < length);
                }
            }
        }

        /// <summary>
        /// Computes the list number the same way as SetupFont(char), so it deletes the matching
        /// list.
        /// </summary>
        private void DisposeFont([MarshalAs(UnmanagedType.U2)] char ch)
        {
            char[] chr = new char[] { ch };
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(new string(chr));
            uint code = (uint)bytes[1] * 256 + (uint)bytes[0];

            Module.glDeleteLists(code, 1);
        }

        private void DisposeFont(sbyte ch)
        {
            Module.glDeleteLists((uint)ch, 1);
        }

        /// <summary>
        /// Example: X 200, Y 100 and clipped Z 50 give maxSize 200, so the ratios are 1, 0.5 and
        /// 0.25.
        /// </summary>
        private void SetupRatio()
        {
            // Starting from 0 keeps a negative X size from becoming the maximum.
            double maxSize = Math.Max(0, m_data.ModelData.XSizeNM);
            maxSize = Math.Max(maxSize, m_data.ModelData.YSizeNM);
            maxSize = Math.Max(maxSize, m_data.ClippedZSizeNM);
            double inverse = 1 / maxSize;

            this.m_ratioX = m_data.ModelData.XSizeNM * inverse;
            this.m_ratioY = m_data.ModelData.YSizeNM * inverse;
            this.m_ratioZ = m_data.ClippedZSizeNM * inverse;
        }

        /// <summary>
        /// Rebinds the renderer to a new device context. Dispose frees the old context, which makes
        /// m_hglRenderingContext null, so Setup takes its creation path.
        /// </summary>
        public unsafe void Reset(Size size, HDC__* hDC, uint flags)
        {
            if (m_hglRenderingContext != null)
            {
                this.Dispose();
            }

            m_hDC = hDC;
            m_flags = flags;

            SetupRatio();

            // The X and Y tables are reallocated because the image size may have changed since the
            // last allocation.
            m_xTable = new double[m_data.ModelData.ImageWidth];
            Array.Clear(m_xTable, 0, m_xTable.Length);

            m_yTable = new double[m_data.ModelData.ImageHeight];
            Array.Clear(m_yTable, 0, m_yTable.Length);

            m_zTable = new double[65536];
            Array.Clear(m_zTable, 0, m_zTable.Length);

            CreateLookupTables();
            // Setup fills the textures of the context it creates.
            Setup(size);
        }

        /// <summary>
        /// Keeps the pixel format flags from the previous call.
        /// </summary>
        public unsafe void Reset(Size size, HDC__* hDC)
        {
            this.Reset(size, hDC, m_flags);
        }

        /// <summary>
        /// Only stores the size; the viewport picks it up at the next Render, and handlers pass it
        /// to Setup.
        /// </summary>
        public virtual void SetSize(Size size)
        {
            m_size = size;
        }

        /// <summary>
        /// Shows the frame Render drew, on the device context in use.
        /// </summary>
        public virtual unsafe void SwapBuffers()
        {
            Module.SwapBuffers(m_hDC);
        }

        /// <summary>
        /// Sends scene coordinates unchanged, with no ratio scaling, unlike SetVertex(x, y, z,
        /// offsetZ).
        /// </summary>
        public virtual void SetVertex(Point3D point)
        {
            Module.glVertex3d(point.X, point.Y, point.Z);
        }

        public void SetVertex(double x, double y, double z)
        {
            SetVertex(x, y, z, 0);
        }

        /// <summary>
        /// Places a vertex given in the uniform range of the D3ViewerConstants positions (-1..1 on
        /// each axis) inside the model box, shifted by offsetZ so it does not flicker against a
        /// surface it overlaps.
        /// </summary>
        public unsafe void SetVertex(double x, double y, double z, double offsetZ)
        {
            // Example: with ratioY 0.5 a uniform y of 1 becomes 0.5, the top edge of a box half as
            // deep as it is wide.
            this.OptimizeAxisRange(&x, &y, &z);
            Module.glVertex3d(x, y, z + offsetZ);
        }

        public virtual void SetMaterialColor(Color color)
        {
            // Dividing by 255 maps full intensity 255 to 1.0.
            double red = color.R / 255.0;
            double green = color.G / 255.0;
            double blue = color.B / 255.0;

            Module.glColor3d(red, green, blue);
        }

        public virtual void SelectTexture(RenderingTextureType type)
        {
            var textureOld = m_currentTexture;

            // Any other type leaves the previous texture selected.
            switch (type)
            {
                case RenderingTextureType.D3:
                    m_currentTexture = m_texture;
                    break;
                case RenderingTextureType.MixShading:
                    m_currentTexture = m_mixShadingTexture;
                    break;
                default:
                    break;
            }

            // Activate runs on every call, even when the selection has not changed.
            if (m_currentTexture != null)
            {
                m_currentTexture.Activate();
            }

            // The plugin moves to the new texture only when the selection changes, so at most the
            // current texture holds it.
            if (m_currentTexture != textureOld)
            {
                if (textureOld != null)
                {
                    textureOld.SetPlugin(null);
                }
                if (m_currentTexture != null)
                {
                    m_currentTexture.SetPlugin(m_texturePlugin);
                }
            }
        }

        public virtual void SetTexturePoint(Point point)
        {
            // Ignored while no texture is selected.
            if (m_currentTexture != null)
            {
                m_currentTexture.SetPoint(point);
            }
        }

        public virtual Rectangle GetClippingBounds()
        {
            int x = 0;
            // width and height hold the last included index here; the return statement turns them
            // into counts.
            int width = m_data.ModelData.ImageWidth - 1;

            if (m_data.ApplicationData.ClippingData.ClipX)
            {
                x = m_data.ApplicationData.ClippingData.MinX;
                width = m_data.ApplicationData.ClippingData.MaxX;
            }

            int y = 0;
            int height = m_data.ModelData.ImageHeight - 1;

            if (m_data.ApplicationData.ClippingData.ClipY)
            {
                y = m_data.ApplicationData.ClippingData.MinY;
                height = m_data.ApplicationData.ClippingData.MaxY;
            }

            // Example: with no clipping on a 512-pixel-wide image, x is 0 and width 511, giving
            // 512; clipping X to 10..99 gives 90.
            return new Rectangle(x, y, width - x + 1, height - y + 1);
        }

        public virtual Point3D ModelToD3(Point3 model)
        {
            // Out-of-range input is clamped, not rejected: X -5 reads m_xTable[0], which is
            // -ratioX, and Z 70000 reads entry 65535.
            int x = model.X;
            x = Math.Max(x, 0);
            x = Math.Min(x, m_data.ModelData.ImageWidth - 1);

            int y = model.Y;
            y = Math.Max(y, 0);
            y = Math.Min(y, m_data.ModelData.ImageHeight - 1);

            int z = model.Z;
            z = Math.Max(z, 0);
            z = Math.Min(z, 65535);

            return new Point3D(m_xTable[x], m_yTable[y], m_zTable[z]);
        }

        public unsafe void OptimizeAxisRange(double* pX, double* pY, double* pZ)
        {
            // Maps the uniform -1..1 range into the model box; a null pointer skips that axis.
            if (pX != null)
            {
                *pX = this.m_ratioX * *pX;
            }
            if (pY != null)
            {
                *pY = this.m_ratioY * *pY;
            }
            if (pZ != null)
            {
                *pZ = this.m_ratioZ * *pZ;
            }
        }

        /// <summary>
        /// Inverse of OptimizeAxisRange: with ratioX 0.5, an X of 0.25 becomes 0.5.
        /// </summary>
        public unsafe void UniformAxisRange(double* pX, double* pY, double* pZ)
        {
            if (pX != null)
            {
                *pX = *pX / this.m_ratioX;
            }
            if (pY != null)
            {
                *pY = *pY / this.m_ratioY;
            }
            if (pZ != null)
            {
                *pZ = *pZ / this.m_ratioZ;
            }
        }

        public virtual void SetTexturePlugin(ITexturePlugin plugin)
        {
            // Stored so that SelectTexture can hand it to a texture selected later.
            m_texturePlugin = plugin;
            if (m_currentTexture != null)
            {
                m_currentTexture.SetPlugin(m_texturePlugin);
            }
        }

        /// <summary>
        /// Full rebuild with no context check. Ratios come before tables, which read them, and
        /// Setup comes before MakeSurfaceDib, which needs the texture size Setup records.
        /// </summary>
        private void Data_Change(object sender, EventArgs e)
        {
            SetupRatio();
            CreateLookupTables();
            Setup(m_size);
            MakeSurfaceDib();
            SetupTexture();
        }

        private unsafe void ModelData_Change(object sender, D3ViewerModelDataChangedEventArgs e)
        {
            if (m_hglRenderingContext != null)
            {
                switch (e.ChangedData)
                {
                    // Calibration changes alter the axis sizes, so ratios, tables and scene are
                    // rebuilt; texture images stay.
                    case D3ViewerModelChangedData.Calibration:
                    case D3ViewerModelChangedData.CalibrationUnit:
                    case D3ViewerModelChangedData.GCalibration:
                    case D3ViewerModelChangedData.GCalibrationUnit:
                        {
                            this.SetupRatio();
                            this.CreateLookupTables();
                            this.Setup(this.m_size);
                        } break;

                    // Only the image changes, so the geometry is kept.
                    case D3ViewerModelChangedData.DibTexture:
                    case D3ViewerModelChangedData.DibBrightness:
                        {
                            this.SetupTexture();
                        } break;

                    // New data can change the image size, so the X and Y tables are allocated
                    // again at the current size.
                    case D3ViewerModelChangedData.HeightData:
                    // The Z table keeps its length; only X and Y depend on the image size.
                    case D3ViewerModelChangedData.Update:
                        {
                            this.SetupRatio();
                            m_xTable = new double[m_data.ModelData.ImageWidth];
                            m_yTable = new double[m_data.ModelData.ImageHeight];
                            this.CreateLookupTables();
                            this.Setup(this.m_size);
                            this.MakeSurfaceDib();
                            this.SetupTexture();
                        } break;
                    default:
                        break;
                }
            }
        }

        private unsafe void ApplicationData_Change(object sender, D3ViewerApplicationDataChangedEventArgs e)
        {
            if (m_hglRenderingContext != null)
            {
                switch (e.ChangedData)
                {
                    // Rebuilds the geometry only; the texture images are kept.
                    case D3ViewerApplicationChangedData.ClippingData:
                        SetupRatio();
                        CreateLookupTables();
                        Setup(m_size);
                        break;

                    // These also change what the texture shows, so the texture is sent again.
                    case D3ViewerApplicationChangedData.BrightnessClippingData:
                    case D3ViewerApplicationChangedData.ExpandHeightRange:
                        SetupRatio();
                        CreateLookupTables();
                        Setup(m_size);
                        SetupTexture();
                        break;

                    case D3ViewerApplicationChangedData.MixShadingData:
                    case D3ViewerApplicationChangedData.TextureSurfaceBlendRatio:
                        Setup(m_size);
                        SetupTexture();
                        break;

                    // Render sets the light on every frame; only the mix shading texture needs a
                    // rebuild, and only when mix shading is on.
                    case D3ViewerApplicationChangedData.LightData:
                        if (m_data.ApplicationData.MixShadingData.Enabled)
                        {
                            Setup(m_size);
                            SetupTexture();
                        }
                        break;

                    case D3ViewerApplicationChangedData.Update:
                        SetupRatio();
                        CreateLookupTables();
                        Setup(m_size);
                        MakeSurfaceDib();
                        SetupTexture();
                        break;

                    // Changes that only affect the built scene, so the textures are left as they
                    // are.
                    case D3ViewerApplicationChangedData.AxesNumberAutoMove:
                    case D3ViewerApplicationChangedData.D3RatioZ:
                    case D3ViewerApplicationChangedData.Smoothing:
                    case D3ViewerApplicationChangedData.SmoothingMethod:
                    case D3ViewerApplicationChangedData.SmoothingPoint:
                    case D3ViewerApplicationChangedData.DivideCount:
                    case D3ViewerApplicationChangedData.InvertZ:
                    case D3ViewerApplicationChangedData.EnablePerspective:
                    case D3ViewerApplicationChangedData.WireframeData:
                    case D3ViewerApplicationChangedData.Font:
                        Setup(m_size);
                        break;

                    // Colouring changes: the surface image is remade before it is sent to the
                    // texture.
                    case D3ViewerApplicationChangedData.PseudoColor:
                    case D3ViewerApplicationChangedData.PseudoPalette:
                    case D3ViewerApplicationChangedData.D3DispMode:
                    case D3ViewerApplicationChangedData.SurfaceDrawingMethod:
                        Setup(m_size);
                        MakeSurfaceDib();
                        SetupTexture();
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>m_surfaceDibとm_data.ModelData.DibTextureを合成した画像をm_blendDibに展開する</summary>
        private void MakeBlendDib()
        {
            // m_blendDib was created at this same size in MakeSurfaceDib, so all three images
            // passed to Blend match.
            var size = m_texture.DibTexture.Size;
            var dib = D3Utility.Resize(m_data.ModelData.DibTexture, size);

            // The resized copy is disposed even if Blend throws.
            try
            {
                // Relies on MakeSurfaceDib having created m_surfaceDib and m_blendDib before this
                // runs.
                D3Utility.Blend(m_surfaceDib, dib, m_blendDib, m_data.ApplicationData.TextureSurfaceBlendRatio);
            }
            finally
            {
                dib.Dispose();
            }
        }

        /// <summary>
        /// Keeps the size for later rebuilds, creates the context when there is none (with the
        /// textures that belong to it), then rebuilds the fonts, the vertices, the shape and the
        /// internal models; the scene can be drawn without SetupTexture.
        /// </summary>
        public virtual unsafe void Setup(Size size)
        {
            // Stored so that the change handlers can rebuild at the same size.
            m_size = size;

            bool created = m_hglRenderingContext == null;
            if (created)
            {
                // Asks for 24-bit colour and a 24-bit depth buffer, plus whatever flags the caller
                // passed.
                tagPIXELFORMATDESCRIPTOR pfd = new tagPIXELFORMATDESCRIPTOR();
                pfd.nSize = (ushort)sizeof(tagPIXELFORMATDESCRIPTOR);
                pfd.nVersion = 1;
                pfd.dwFlags = m_flags;
                pfd.cColorBits = 24;
                pfd.cDepthBits = 24;
                int format = Module.ChoosePixelFormat(m_hDC, &pfd);
                Module.SetPixelFormat(m_hDC, format, &pfd);
                m_hglRenderingContext = Module.wglCreateContext(m_hDC);
                Module.wglMakeCurrent(m_hDC, m_hglRenderingContext);

                // Both textures are made after the new context is current, and only here, so they
                // live as long as the context.
                m_texture = new TextureOpenGL(m_data.ModelData.ImageSize);
                m_mixShadingTexture = new MixShadingTexture(m_data);
                // The texture image may differ from the image size, so the sizes are read back
                // from it.
                m_textureWidth = m_texture.DibTexture.Width;
                m_textureHeight = m_texture.DibTexture.Height;
            }

            // Another renderer may have made its own context current in between.
            Module.wglMakeCurrent(m_hDC, m_hglRenderingContext);

            // The shape's display list bakes in the display settings, so a new shape is made
            // every time.
            if (m_shape != null)
            {
                ((D3Model.Shape)m_shape).Dispose();
            }
            // Rebuilt on every Setup, so a Font or unit change (which reaches Setup) takes effect.
            this.SetupFont();
            // m_vertices is replaced before the shape is built, so Vertices already returns the
            // new set while the shape is constructed.
            m_vertices = new ShapeVertices(m_data, this);
            m_shape = new D3Model.Shape(this, m_data);

            // Only the internal models are replaced; the front and back managers keep their
            // contents.
            m_models = new D3ModelManager();
            // The setting picks one of two axis models; exactly one of them is added.
            if (m_data.ApplicationData.AxesNumberAutoMove)
            {
                m_models.Add(new D3Model.Axes(this, m_data));
            }
            else
            {
                m_models.Add(new D3Model.NumberFixedAxes(this, m_data));
            }
            m_models.Add(new D3Model.ScaleLines(this, m_data));
            m_models.Add(new D3Model.ColorGuide(this, m_data));
            m_models.Add(new D3Model.ShapeMesh(this, m_data));

            // A new context starts with empty textures; Reset and GetImageNoItems render after Setup
            // alone.
            if (created)
            {
                MakeSurfaceDib();
                SetupTexture();
            }
        }

        /// <summary>
        /// Reads every view setting anew: viewport, projection, background, light and the model
        /// view, then draws the back models, the shape, the internal models and the front models.
        /// Ends with glFlush, which also completes a drawing into a bitmap.
        /// </summary>
        public virtual unsafe void Render(ModelView modelView)
        {
            // Before the first render CurrentModelView is null; the initial view is used then.
            if (modelView == null)
            {
                modelView = new ModelView();
            }
            // Kept for CurrentModelView and for the mix shading rebuild in SetupTexture.
            m_currentModelView = modelView;
            D3ViewerApplicationData applicationData = m_data.ApplicationData;

            Module.wglMakeCurrent(m_hDC, m_hglRenderingContext);
            Module.glViewport(0, 0, m_size.Width, m_size.Height);

            Module.glMatrixMode(Gl.GL_PROJECTION);
            Module.glLoadIdentity();
            // Viewport width over height; for example 800 by 600 gives about 1.333.
            double aspect = (double)m_size.Width / m_size.Height;
            if (applicationData.EnablePerspective)
            {
                // The angle is stored in radians, and gluPerspective takes degrees: π/4 becomes
                // 45.
                Module.gluPerspective(applicationData.PerspectiveAngle * 180.0 / Math.PI, aspect, D3ViewerConstants.ZNear, D3ViewerConstants.ZFar);
            }
            else
            {
                // Parallel projection shows at the eye distance what the perspective one shows.
                double top = -modelView.TranslateMatrix[2, 3] * Math.Tan(applicationData.PerspectiveAngle * 0.5);
                // Example: an eye 5 units away with a 90-degree angle gives top = 5 * tan(45°) =
                // 5, so the view spans ±5 * aspect by ±5.
                Module.glOrtho(-top * aspect, top * aspect, -top, top, D3ViewerConstants.ZNear, D3ViewerConstants.ZFar);
            }

            Color background = applicationData.BackgroundColor;
            Module.glClearColor(background.R / 255f, background.G / 255f, background.B / 255f, 1f);
            Module.glClearDepth(1.0);
            Module.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
            Module.glEnable(Gl.GL_DEPTH_TEST);
            // LEQUAL lets a later drawing at the same depth show over an earlier one.
            Module.glDepthFunc(Gl.GL_LEQUAL);

            // The light is fixed to the eye, coming from (-X, Y, -Z) as in MixShadingTexture.
            Module.glMatrixMode(Gl.GL_MODELVIEW);
            Module.glLoadIdentity();
            // A w of 0 makes this a directional light, so only the direction matters.
            float* position = stackalloc float[4];
            position[0] = (float)-applicationData.LightData.X;
            position[1] = (float)applicationData.LightData.Y;
            position[2] = (float)-applicationData.LightData.Z;
            position[3] = 0f;
            float* diffuse = stackalloc float[4];
            // Brightness is used for red, green and blue alike, so the light is grey.
            diffuse[0] = diffuse[1] = diffuse[2] = (float)applicationData.LightData.Brightness;
            diffuse[3] = 1f;
            Module.glLightfv(Gl.GL_LIGHT0, Gl.GL_POSITION, position);
            Module.glLightfv(Gl.GL_LIGHT0, Gl.GL_DIFFUSE, diffuse);
            Module.glEnable(Gl.GL_LIGHT0);
            // With colour material on, each glColor call sets ambient and diffuse, so colours from
            // SetMaterialColor are lit.
            Module.glColorMaterial(Gl.GL_FRONT_AND_BACK, Gl.GL_AMBIENT_AND_DIFFUSE);
            Module.glEnable(Gl.GL_COLOR_MATERIAL);
            // Lighting is switched on only when LightData is enabled.
            this.EnableStrictColorLight(false);

            // OpenGL takes the matrix column by column.
            ViewMatrix viewMatrix = modelView.Matrix;
            double* matrix = stackalloc double[16];
            for (int i = 0; i < 16; i++)
            {
                // Column-major order: index 1 takes row 1 of column 0, and index 4 takes row 0 of
                // column 1.
                matrix[i] = viewMatrix[i % 4, i / 4];
            }
            Module.glMultMatrixd(matrix);

            // Back models are drawn without texturing.
            Module.glDisable(Gl.GL_TEXTURE_2D);
            m_backModels.Render();
            m_shape.Render();
            // The shape leaves texturing on; the lines and guides are drawn without it.
            Module.glDisable(Gl.GL_TEXTURE_2D);
            m_models.Render();
            m_frontModels.Render();

            Module.glFlush();
        }

        /// <summary>
        /// Fills the tables from the ratios: pixel X and Y run from -ratio to +ratio, with image row
        /// 0 on the -Y side where the axes start, and the clipped heights 0..65535 run from -ratio
        /// to +ratio on Z. The tables keep the length they were allocated with.
        /// </summary>
        private void CreateLookupTables()
        {
            // Example: with 5 columns and ratioX 1 the entries are -1, -0.5, 0, 0.5 and 1.
            for (int x = 0; x < m_xTable.Length; x++)
            {
                m_xTable[x] = (2.0 * x / (m_xTable.Length - 1) - 1.0) * m_ratioX;
            }
            for (int y = 0; y < m_yTable.Length; y++)
            {
                m_yTable[y] = (2.0 * y / (m_yTable.Length - 1) - 1.0) * m_ratioY;
            }
            // With the 65536-entry table, height 0 gives -ratioZ, height 32768 gives 0, and height
            // 65535 gives just under +ratioZ.
            m_maxHeight = m_zTable.Length - 1;
            for (int z = 0; z <= m_maxHeight; z++)
            {
                m_zTable[z] = (z / 32768.0 - 1.0) * m_ratioZ;
            }
        }

        /// <summary>
        /// Rebuilds m_surfaceDib, the pseudo-colour of the clipped heights at texture size, and
        /// m_blendDib of the same size. When the surface takes its colour from the vertices,
        /// m_surfaceDib is white so the texture leaves that colour as it is.
        /// </summary>
        private void MakeSurfaceDib()
        {
            // Both images are replaced on every call, so no earlier image is kept.
            if (m_surfaceDib != null)
            {
                m_surfaceDib.Dispose();
            }
            if (m_blendDib != null)
            {
                m_blendDib.Dispose();
            }
            // m_textureWidth and m_textureHeight are set when Setup creates the context, so this
            // must run after it.
            m_blendDib = new Dib(m_textureWidth, m_textureHeight, ImageTypes.RGB24);

            // The condition is evaluated once, not per pixel.
            bool white = m_data.ApplicationData.D3DispMode == DisplayMethods.Surface && m_data.ApplicationData.SurfaceDrawingMethod == SurfaceDrawingMethods.VertexColor;
            // The callback runs per pixel and, unless white, colours the clipped height at that
            // point.
            m_surfaceDib = m_data.CreateColorDib(new Size(m_textureWidth, m_textureHeight), (x, y) => white ? Color.White : m_data.GetColor(m_data.GetClippedHeight(x, y)));
        }

        /// <summary>
        /// Sends the image of the display method to the texture; with mix shading on, the shading
        /// texture is rebuilt for the current view instead.
        /// </summary>
        private void SetupTexture()
        {
            if (m_data.ApplicationData.MixShadingData.Enabled)
            {
                // The shading texture is built from the view of the last Render, so it follows the
                // current orientation.
                m_mixShadingTexture.Update(m_currentModelView);
            }
            else
            {
                // Any other display method leaves the texture image as it was.
                switch (m_data.ApplicationData.D3DispMode)
                {
                    case DisplayMethods.Texture:
                        m_texture.SetImage(m_data.ModelData.DibTexture);
                        break;
                    case DisplayMethods.Surface:
                        m_texture.SetImage(m_surfaceDib);
                        break;
                    case DisplayMethods.Brightness:
                        m_texture.SetImage(m_data.PseudoBrightnessDib);
                        break;
                    case DisplayMethods.TextureSurfaceBlend:
                        this.MakeBlendDib();
                        m_texture.SetImage(m_blendDib);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The inverse of ModelToD3, rounded to the nearest pixel and height and clamped to the
        /// tables.
        /// </summary>
        public virtual Point3 D3ToModel(Point3D d3)
        {
            // Example: ratioX 1 and 5 columns turn X 0.5 into (0.5 + 1) * 4 / 2 = 3, and
            // m_xTable[3] is 0.5.
            int x = (int)Math.Round((d3.X / m_ratioX + 1.0) * (m_xTable.Length - 1) / 2.0);
            int y = (int)Math.Round((d3.Y / m_ratioY + 1.0) * (m_yTable.Length - 1) / 2.0);
            // Z 0 with ratioZ 1 gives (0 + 1) * 32768 = 32768, the height whose table entry is 0.
            int z = (int)Math.Round((d3.Z / m_ratioZ + 1.0) * 32768.0);

            return new Point3(
                Math.Min(Math.Max(x, 0), m_xTable.Length - 1),
                Math.Min(Math.Max(y, 0), m_yTable.Length - 1),
                Math.Min(Math.Max(z, 0), m_maxHeight));
        }

        /// <summary>
        /// The position under a control point at the middle of the depth range, from the current
        /// matrices, so it does not depend on what is drawn there.
        /// </summary>
        public virtual unsafe Point3D GetD3Position(Point point)
        {
            // Reads the matrices left in GL state by the last Render, so the answer follows the
            // view that was last drawn.
            double* model = stackalloc double[16];
            double* projection = stackalloc double[16];
            int* viewport = stackalloc int[4];
            GetMatrices(model, projection, viewport);

            // OpenGL counts rows from the bottom.
            int y = viewport[3] - 1 - point.Y;

            double objX, objY, objZ;
            // 0.5 is the middle of the default 0..1 depth range, so no depth buffer read is
            // needed.
            Module.gluUnProject(point.X, y, 0.5, model, projection, viewport, &objX, &objY, &objZ);
            return new Point3D(objX, objY, objZ);
        }

        /// <summary>
        /// The control point a position is drawn at, from the current matrices; call it while
        /// rendering.
        /// </summary>
        public virtual unsafe Point GetD2Position(Point3D point)
        {
            double* model = stackalloc double[16];
            double* projection = stackalloc double[16];
            int* viewport = stackalloc int[4];
            GetMatrices(model, projection, viewport);

            double winX, winY, winZ;
            Module.gluProject(point.X, point.Y, point.Z, model, projection, viewport, &winX, &winY, &winZ);
            // Window coordinates are truncated by the int cast, then flipped back to count rows
            // from the top.
            return new Point((int)winX, viewport[3] - 1 - (int)winY);
        }

        /// <summary>
        /// Reads the current model-view and projection matrices and the viewport.
        /// </summary>
        private static unsafe void GetMatrices(double* model, double* projection, int* viewport)
        {
            // Reads from whichever context is current, so it must be called while this renderer's
            // context is current.
            Module.glGetDoublev(Gl.GL_MODELVIEW_MATRIX, model);
            Module.glGetDoublev(Gl.GL_PROJECTION_MATRIX, projection);
            Module.glGetIntegerv(Gl.GL_VIEWPORT, viewport);
        }

        /// <summary>
        /// true draws the material colours as they are; false shades them again while the light is
        /// enabled.
        /// </summary>
        public virtual void EnableStrictColorLight([MarshalAs(UnmanagedType.U1)] bool value)
        {
            // Lighting stays off when the light is disabled, whatever value is.
            if (value || !m_data.ApplicationData.LightData.Enabled)
            {
                Module.glDisable(Gl.GL_LIGHTING);
            }
            else
            {
                Module.glEnable(Gl.GL_LIGHTING);
            }
        }
    }
}
