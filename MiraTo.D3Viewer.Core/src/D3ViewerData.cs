/*
 * Holds one measured image for the 3D viewer: model data (size, texture, brightness and 16-bit
 * heights), analysed data, display settings, optional format-dependent data, and images derived
 * from them. The derived images are the 2D display picture, kept as a Dib and a Bitmap, and a
 * pseudo-coloured brightness picture. The properties build them lazily, and ModelData_Changed and
 * ApplicationData_Changed rebuild them; both handlers are subscribed to the change events of the
 * model and the display settings. Heights are read through GetHeight and stretched to 0..65535 by
 * GetClippingParams, whose limits come from Z clipping, brightness clipping and, with
 * ExpandHeightRange, the maximum found by FindMaxHeight. FreezeResources and RestoreResources drop
 * and rebuild the derived images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core {
    public partial class D3ViewerData : ICloneable, IDisposable {
        public event EventHandler Change;


        #region メンバ変数


        string m_fileName;                              // 解析画像ファイル名
        D3ViewerModelData m_modelData;                  // モデルデータ
        D3ViewerAnalyzedData m_analyzedData;            // 解析データ
        D3ViewerApplicationData m_applicationData;      // アプリケーションデータ
        IFormatDependentData m_fdd;                     // フォーマット依存データ
        /// <summary>
        /// A zero width means the derived images use the model image size instead. Every
        /// constructor that takes no d2ImageSize leaves it at zero.
        /// </summary>
        Size m_d2ImageSize;                             // 2D画像のサイズ


        // 2D表示映像イメージ
        // 2D画面上で色や大きさを変更しても、この映像には反映しない
        Dib m_currentD2Dib = null;                      // 2D表示映像のDib


        // 2D表示映像のイメージコントロール
        Bitmap m_currentD2Image = null;


        // 高さデータ以外を押し出し表現した映像を作製する用
        Dib m_pseudoBrightnessDib = null;

        // 高さデータの最大値
        int m_maxHeight;
        

        #endregion


        //--------------------------------
        // 各表示画像情報を指定することで、D3ViewerDataを生成する
        //--------------------------------
        public D3ViewerData(Size size, Dib dibTexture, Dib dibBrightness, Size d2ImageSize, bool suspendUpdate) {

            m_d2ImageSize = d2ImageSize;
            Change = null;

            Initialize();


            // Both the model and the display settings are batched here, while the other
            // constructors batch only the model data.
            BeginUpdate();
            try {


                // データ生成
                // 今回は高さデータ以外を全て0とする
                // --> 移動後、初めて表示するときにPythonを呼び出して、生成する
                //     そのときは、位置データと輝度データには今回の値を利用する
                ModelData.ImageWidth = size.Width;
                ModelData.ImageHeight = size.Height;
                if (dibTexture != null) {
                    ModelData.DibTexture = dibTexture;
                }
                if (dibBrightness != null) {
                    ModelData.DibBrightness = dibBrightness;
                }

                // 高さデータはすべて0の値にしたものを作成する
                Dib pDib = new Dib(size, ImageTypes.Gray16);
                ModelData.HeightData = new HeightData(pDib);    

                // 新しい表示法に変更
                ApplicationData.D3DispMode = DisplayMethods.Surface;


            } finally {

                // With suspendUpdate true, the batch opened above stays open, so the caller must
                // call EndUpdate itself to finish it.
                if (!suspendUpdate) { 
                    EndUpdate();
                }

            }




        }



        /// <summary>
        /// Matches the previous constructor with suspendUpdate false, except that only the model
        /// data is batched. The display-mode change below is therefore outside the batch.
        /// </summary>
        public D3ViewerData(Size size, Dib dibTexture, Dib dibBrightness, Size d2ImageSize) {

            m_d2ImageSize = d2ImageSize;
            Change = null;

            Initialize();


            ModelData.BeginUpdate();
            try {

                // データ生成
                // 今回は高さデータ以外を全て0とする
                // --> 移動後、初めて表示するときにPythonを呼び出して、生成する
                //     そのときは、位置データと輝度データには今回の値を利用する
                ModelData.ImageWidth = size.Width;
                ModelData.ImageHeight = size.Height;
                if (dibTexture != null) {
                    ModelData.DibTexture = dibTexture;
                }
                if (dibBrightness != null) {
                    ModelData.DibBrightness = dibBrightness;
                }

                // 高さデータはすべて0の値にしたものを作成する
                Dib pDib = new Dib(size, ImageTypes.Gray16);
                ModelData.HeightData = new HeightData(pDib);    

                // 新しい表示法に変更
                ApplicationData.D3DispMode = DisplayMethods.Surface;


            } finally {

                ModelData.EndUpdate();

            }

        }

        /// <summary>
        /// m_d2ImageSize stays at zero here, so the derived images take the model image size.
        /// </summary>
        public D3ViewerData(Size size, Dib dibTexture, Dib dibBrightness) {

            Change = null;
            Initialize();


            ModelData.BeginUpdate();
            try {
                // データ生成
                // 今回は高さデータ以外を全て0とする
                // --> 移動後、初めて表示するときにPythonを呼び出して、生成する
                //     そのときは、位置データと輝度データには今回の値を利用する
                ModelData.ImageWidth = size.Width;
                ModelData.ImageHeight = size.Height;
                if (dibTexture != null) {
                    ModelData.DibTexture = dibTexture;
                }
                if (dibBrightness != null) {
                    ModelData.DibBrightness = dibBrightness;
                }

                // 高さデータはすべて0の値にしたものを作成する
                Dib pDib = new Dib(size, ImageTypes.Gray16);
                ModelData.HeightData = new HeightData(pDib);

                // 新しい表示法に変更
                ApplicationData.D3DispMode = DisplayMethods.Surface;

            }
            finally {

                ModelData.EndUpdate();

            }

        }

        [Obsolete("このコンストラクタは使用しないでください。")]
        public D3ViewerData(Size size) {

            Change = null;
            Initialize();

            ModelData.BeginUpdate();
            try {
                // 高さだけを持つD3ViewerData（テスト用に作った）


                ModelData.ImageWidth = size.Width;
                ModelData.ImageHeight = size.Height;


                // 高さデータはすべて0の値にしたものを作成する
                Dib pDib = new Dib(size, ImageTypes.Gray16);
                ModelData.HeightData = new HeightData(pDib);
                

                // 新しい表示法に変更
                ApplicationData.D3DispMode = DisplayMethods.Surface;


            }
            finally {

                ModelData.EndUpdate();

            }


        }


        //--------------------------------
        // 空のデータを生成する（読み込み側が各値を設定する）
        //--------------------------------
        internal D3ViewerData() {
            // Only the sub-objects and their subscriptions are created. Until the reader sets a
            // positive width and height, ModelData_Changed skips every change.
            Change = null;
            Initialize();
        }


        //--------------------------------
        // 各データを生成し、変更の通知を受け取る
        //--------------------------------
        void Initialize() {
            // Each call creates fresh sub-objects. The display settings get a reference to the
            // same model data, and this object subscribes to both change events, which is how
            // later edits rebuild the derived images.
            m_modelData = new D3ViewerModelData();
            m_analyzedData = new D3ViewerAnalyzedData();
            m_applicationData = new D3ViewerApplicationData();
            m_applicationData.ModelData = m_modelData;
            m_modelData.Change += new D3ViewerModelDataChangedEventHandler(ModelData_Changed);
            m_applicationData.Change += new D3ViewerApplicationDataChangedEventHandler(ApplicationData_Changed);
        }



        //--------------------------------
        // デストラクタ
        //--------------------------------
        public virtual void Dispose() {

            // Releases the model's texture, brightness image and heights, the 2D bitmap, the
            // format-dependent data and the two cached Dibs. The references are then dropped, so
            // afterwards ModelData, AnalyzedData and ApplicationData return null.
            if (ModelData != null) {
                if (ModelData.DibTexture    != null) { ModelData.DibTexture.Dispose();   }
                if (ModelData.DibBrightness != null) { ModelData.DibBrightness.Dispose();}
                if (ModelData.HeightData    != null) { ModelData.HeightData.Dispose();   }
                DisposeCurrentD2Image(); 
            }

            if (m_fdd != null) { m_fdd.Dispose();                    }
            m_modelData = null;
            m_applicationData = null;
            m_analyzedData = null;

            if (m_currentD2Dib != null) {
		        m_currentD2Dib.Dispose();
		        m_currentD2Dib = null;
            }
	    
            if (m_pseudoBrightnessDib != null) {
		        m_pseudoBrightnessDib.Dispose();
		        m_pseudoBrightnessDib = null;
	        }
        }





        #region プロパティ



        //--------------------------------
        // 解析画像ファイル名のアクセッサ
        //--------------------------------
        public string FileName {
            get {
                return m_fileName;
            }

            set {
                m_fileName = value;
            }
        }

        //--------------------------------
        // モデルデータのアクセッサ
        //--------------------------------
        public D3ViewerModelData ModelData {
            get { return m_modelData;       }
        }


        //--------------------------------
        // 解析データのアクセッサ
        //--------------------------------
        public D3ViewerAnalyzedData AnalyzedData {
            get { return m_analyzedData; }

        }


        //--------------------------------
        // アプリケーションデータのアクセッサ
        //--------------------------------
        public D3ViewerApplicationData ApplicationData {
            get { return m_applicationData; }
        }
        
        //--------------------------------
        // フォーマット依存データのアクセッサ
        //--------------------------------
        public IFormatDependentData FormatDependentData {
            get {
                return m_fdd;
            }

            set {
                m_fdd = value;
            }
        }


        //--------------------------------
        // クリッピング後の高さ範囲の実寸(nm)
        //--------------------------------
        public unsafe double ClippedZSizeNM {
            get {
                double ratio;
                // Only the ratio is needed, so the min and max outputs are passed as null.
                // Dividing by the stretch ratio gives the real height covered by the kept range;
                // for example, ZSizeNM 100 with ratio 6.5535 gives about 15.26 nm.
                GetClippingParams(null, null, &ratio);
                return ModelData.ZSizeNM / ratio;
            }
        }


        //--------------------------------
        // 2D表示映像のDibアクセッサ
        //--------------------------------
        public Dib Current2DDib {
            get {
                // Both lazy properties call CreateD2Image, which builds the Dib and the Bitmap
                // together, so reading one also fills the other.
                if (m_currentD2Dib == null) { CreateD2Image(); }
                return m_currentD2Dib;
            }
        }


        //--------------------------------
        // 2D表示映像アクセッサ
        //--------------------------------
        public Bitmap Current2DImage {
            get {
                if (m_currentD2Image == null) { CreateD2Image(); }
                return m_currentD2Image;
            }
        }

        //--------------------------------
        // 2次元押し出し画像を計算して返すアクセッサ
        //--------------------------------
        public Dib PseudoBrightnessDib {
            get {
                if (m_pseudoBrightnessDib == null) {
                    // Built at the 2D size, or at the model size when none was given, using the 3D
                    // colour settings. It is kept until a change handler or FreezeResources drops
                    // it.
                    m_pseudoBrightnessDib = CreatePseudoBrightnessDib(false);
                }
                return m_pseudoBrightnessDib;
            }
        }


        //******************** 高さのアドレスデータ ********************
        // アドレスだけのIntPtrで宣言してある、メモリを直接に触れない
        // スムージング中はスムージング済みデータのアドレスを返す
        // ***************************************************************
        internal IntPtr Height {
            get
             {
                // While smoothing is on, every height read goes to the smoothed buffer. This
                // includes GetHeight, FindMaxHeight and the clipped images.
                if (ApplicationData.Smoothing) {
                    return ModelData.HeightData.SmoothedData;

                }
                return ModelData.HeightData.Data;
            }
        
        }



        #endregion


        //--------------------------------
        // インスタンスの複製生成を行う
        //--------------------------------
        public virtual object Clone() {
            // サイズ
            Size size = ModelData.ImageSize;
            // The size-only constructor builds a zero-height object whose model, analysed and
            // application data are then replaced by clones; its zero heights are released here.
            D3ViewerData d3vdata = new D3ViewerData(size);
            d3vdata.m_modelData.HeightData.Dispose();
            
            // 解析画像ファイル名
            d3vdata.m_fileName = this.m_fileName;
		    
            // モデルデータ
            d3vdata.m_modelData = (D3ViewerModelData)this.m_modelData.Clone();
            // Each copied sub-object is subscribed to the copy's own handlers, so edits to the
            // copy rebuild the copy's images and not this object's.
            d3vdata.m_modelData.Change += new D3ViewerModelDataChangedEventHandler(d3vdata.ModelData_Changed);

            // 解析データ
            d3vdata.m_analyzedData = (D3ViewerAnalyzedData)this.m_analyzedData.Clone();
            
            // アプリケーションデータ
            d3vdata.m_applicationData = (D3ViewerApplicationData)this.m_applicationData.Clone();
            d3vdata.m_applicationData.Change += new D3ViewerApplicationDataChangedEventHandler(d3vdata.ApplicationData_Changed);
            d3vdata.m_d2ImageSize = this.m_d2ImageSize;

            // アプリケーションデータの中にモデルデータを取り替える　【こっち使っている】
	        d3vdata.m_applicationData.ModelData = d3vdata.m_modelData;
	        // The format-dependent data is cloned only when present; otherwise the copy keeps
	        // null, as the size-only constructor leaves it.
	        if (m_fdd != null) { d3vdata.m_fdd = (IFormatDependentData)this.m_fdd.Clone() ;   }

            // The images and the maximum made from the zero heights are dropped and made again
            // from the copied data.
            d3vdata.FreezeResources();
            d3vdata.FindMaxHeight();
            return d3vdata;
        }

        //************************ 高さデータを取る *************************
        // x, yの高さを取る
        // *******************************************************************
        public unsafe int GetHeight(int x, int y) {
            // Heights are 16-bit values stored with rows bottom-up, so y is flipped: with width 4
            // and height 3, (x 1, y 0) reads element (3 - 0 - 1) * 4 + 1 = 9. Callers must keep x
            // in 0..ImageWidth-1 and y in 0..ImageHeight-1, since the pointer is read directly.
            ushort* pData = (ushort*)this.Height.ToPointer();
            return *(pData + ((ModelData.ImageHeight - y - 1) * ModelData.ImageWidth + x));

        }


        //************************ クリッピングした高さを取る *************************
        // 高さを min ～ max に収め、その範囲を 0 ～ 65535 に伸ばす
        // *******************************************************************
        public unsafe int GetClippedHeight(int x, int y) {
            int min, max;
            double ratio;
            // With min 1000 and max 11000 the ratio is 6.5535. A height of 6000 gives (6000 -
            // 1000) * 6.5535 = 32767.5, truncated to 32767. A height of 500 is first raised to
            // 1000 and gives 0, and 20000 is lowered to 11000 and gives 65535.
            GetClippingParams(&min, &max, &ratio);
            int height = Math.Min(Math.Max(GetHeight(x, y), min), max);
            return (int)((height - min) * ratio);
        }


        //--------------------------------
        ////色を返す
        //--------------------------------
        public Color GetColor(double height) {
            // Built-in colour maps are delegated to D3Utility. The user palette is indexed by the
            // height scaled to its last entry, so height must be in 0..1: with 256 entries, 0.5
            // gives index 127 and 1.0 gives 255.
            if (ApplicationData.PseudoColor != PseudoColors.User) {
                return D3Utility.GetColor(ApplicationData.PseudoColor, height);
            } else {
                int index = (int)((ApplicationData.PseudoPalette.Length - 1) * height);
                return ApplicationData.PseudoPalette[index];
            }
        }

        public Color GetColor(int height) {
            // Maps the 16-bit span onto 0..1, so 65535 gives 1.0 and thus the last palette entry.
            return GetColor(height / 65535.0);
        }

        //2D
        public Color GetD2Color(double height) {
            // Follows the same rule as GetColor, but uses the 2D colour map and palette.
            if (ApplicationData.D2PseudoColor != PseudoColors.User) {
                return D3Utility.GetColor(ApplicationData.D2PseudoColor, height);
            } else {
                int index = (int)((ApplicationData.D2PseudoPalette.Length - 1) * height);
                return ApplicationData.D2PseudoPalette[index];
            }
        }



        //--------------------------------
        //2DImegeを再作成する必要が有るかどうかをチェックする
        //--------------------------------
        public bool IsNeedsCreateD2Image(D3ViewerApplicationChangedData changedData) {
            // Update and a change of 2D mode always rebuild. Other settings count only for the
            // modes whose picture reads them: colours and palettes for Surface and Brightness,
            // height clipping and ExpandHeightRange for Surface, and brightness clipping for
            // Brightness. Texture mode is rebuilt only by the first two cases.
            switch (changedData) {
                case D3ViewerApplicationChangedData.Update:                 // 更新
                
                case D3ViewerApplicationChangedData.D2DispMode:				// 2D表示方法
                    return true;
                
                case D3ViewerApplicationChangedData.D2PseudoColor:			// 2D表示色
                    return ApplicationData.D2DispMode == DisplayMethods.Surface || ApplicationData.D2DispMode == DisplayMethods.Brightness;
                
                
                case D3ViewerApplicationChangedData.D2PseudoPalette:		// 2D表示色ﾊﾟﾚｯﾄ
                    return ApplicationData.D2DispMode == DisplayMethods.Surface || ApplicationData.D2DispMode == DisplayMethods.Brightness;
                
                
                
                case D3ViewerApplicationChangedData.ClippingData:			// クリッピング
                    return ApplicationData.D2DispMode == DisplayMethods.Surface;
                
                
                case D3ViewerApplicationChangedData.BrightnessClippingData:		// 明度クリッピング
                    return ApplicationData.D2DispMode == DisplayMethods.Brightness;
                
                case D3ViewerApplicationChangedData.ExpandHeightRange:			// 高さを実際の高さの範囲に動的にクリッピングする
                    return ApplicationData.D2DispMode == DisplayMethods.Surface;
                default:
                    return false;
            }
        }

        //--------------------------------
        // 高さデータが存在しないかどうかを取得する
        //--------------------------------
        public bool IsNotHeightExists() {
            // Returns true only when the format-dependent data is exactly OlsFormatDependentData
            // and reports no heights; GetType().Equals excludes derived types. With no such data
            // the result is false.
            if (FormatDependentData == null) {
                return false; 
            }

            if ((!FormatDependentData.GetType().Equals(typeof(OlsFormatDependentData)))) {
                return false; 
            }

            return !((OlsFormatDependentData)FormatDependentData).HeightExists; 
        }

        //--------------------------------
        // リソースを外部に渡す前に実行する
        //--------------------------------
        public void FreezeResources() {

            // Drops the bitmap and both cached Dibs. The lazy properties or RestoreResources later
            // rebuild them from the current data.
            if (m_currentD2Image != null) {
                m_currentD2Image.Dispose();
                m_currentD2Image = null;
            }

            if(m_currentD2Dib != null) {
                m_currentD2Dib.Dispose();
                m_currentD2Dib = null;
            }

            if(m_pseudoBrightnessDib != null) {
                m_pseudoBrightnessDib.Dispose();
                m_pseudoBrightnessDib = null;
            }
        }

        //--------------------------------
        // 外部からリソースが返ってきた後実行する
        //--------------------------------
        public void RestoreResources() {

            // CreateD2Image rebuilds the 2D Dib together with the Bitmap, so this one check covers
            // both.
            if (m_currentD2Image == null) {
                CreateD2Image();
            }


            if (m_pseudoBrightnessDib == null) {
                m_pseudoBrightnessDib = CreatePseudoBrightnessDib(false);
            }
        }

        //--------------------------------
        // 複数データ編集に開始を宣言する
        //--------------------------------
        public void BeginUpdate() {
            // Each call must be paired with EndUpdate. The model and the display settings enter
            // and leave the batch together, model first.
            ModelData.BeginUpdate();
            ApplicationData.BeginUpdate();
        }


        //--------------------------------
        // 複数データ編集の終了を宣言し、それぞれ更新を通知する
        //--------------------------------
        public void EndUpdate() {
            ModelData.EndUpdate();
            ApplicationData.EndUpdate();
        }




        //--------------------------------
        // 押し出し画像を作成する
        //--------------------------------
        Dib CreatePseudoBrightnessDib(bool is2D) {
            Size size = new Size();
            // A zero width in m_d2ImageSize selects the model image size; CreateD2Image makes the
            // same choice.
            if (m_d2ImageSize.Width == 0) {
                size = ModelData.ImageSize;
            } else {
                size = m_d2ImageSize;
            }
            return CreatePseudoBrightnessDib(size, is2D);
        }


        //--------------------------------
        // 押し出し画像を作成する　D3ViewerImage.RotationImageから移動してきた
        //--------------------------------
        internal Dib CreatePseudoBrightnessDib(Size resolution) {
            // Always uses the 3D colour settings.
            return CreatePseudoBrightnessDib(resolution, false);
        }


        //--------------------------------
        // 押し出し画像を作成する
        // 明度（高さデータが無いときはクリッピングした高さ）を擬似カラーで塗る
        //--------------------------------
        Dib CreatePseudoBrightnessDib(Size resolution, bool is2D) {
            // CreateColorDib passes model coordinates to this lambda. When the file has no
            // heights, the level is the clipped height scaled from 0..65535. Otherwise it is the
            // red plane of the brightness image scaled from 0..255, so 255 gives 1.0. is2D selects
            // the 2D or the 3D colour map.
            return CreateColorDib(resolution, (x, y) => {
                double level;
                if (IsNotHeightExists()) {
                    level = GetClippedHeight(x, y) / 65535.0;
                } else {
                    level = ModelData.DibBrightness.GetPixel(x, y, Dib.Plane.R) / 255.0;
                }
                return is2D ? GetD2Color(level) : GetColor(level);
            });
        }


        //--------------------------------
        // 高さを2D表示色で塗った画像を作成する
        //--------------------------------
        Dib MakeSurfaceDib() {
            // Drawn at the model image size; CreateD2Image resizes it when the 2D size differs.
            return CreateColorDib(ModelData.ImageSize, (x, y) => GetD2Color(GetClippedHeight(x, y) / 65535.0));
        }


        //--------------------------------
        // 指定した解像度の RGB24 の画像を、画素に当たるモデル座標の色で塗る
        //--------------------------------
        internal unsafe Dib CreateColorDib(Size resolution, Func<int, int, Color> colorAt) {
            // Each output pixel takes the colour of the model pixel found by truncating division.
            // With a model 512 wide and resolution 256, output x 10 samples model x 512 * 10 / 256
            // = 20; at resolution 1024, output x 3 samples model x 1. Rows are written
            // resolution.Width * 3 bytes apart, one byte per channel.
            Dib dib = new Dib(resolution, ImageTypes.RGB24);
            byte* pBits = (byte*)dib.DibBits.ToPointer();
            for (int y = 0; y < resolution.Height; y++) {
                int modelY = ModelData.ImageHeight * y / resolution.Height;
                for (int x = 0; x < resolution.Width; x++) {
                    Color c = colorAt(ModelData.ImageWidth * x / resolution.Width, modelY);
                    // Dib の行は下から並ぶ
                    byte* p = pBits + ((resolution.Height - y - 1) * resolution.Width + x) * 3;
                    p[(int)Dib.Plane.R] = c.R;
                    p[(int)Dib.Plane.G] = c.G;
                    p[(int)Dib.Plane.B] = c.B;
                }
            }
            return dib;
        }


        //--------------------------------
        // 新しい2D表示映像を作製する
        //--------------------------------
        void CreateD2Image() {

            // The previous Dib is released here; the previous Bitmap is released later by
            // SetCurrentD2Image.
            if (m_currentD2Dib != null) {
                m_currentD2Dib.Dispose();
                m_currentD2Dib = null;
            }


            Size size = new Size();
            if (m_d2ImageSize.Width == 0) {
                size = ModelData.ImageSize;
            } else {
                size = m_d2ImageSize;
            }

            //----------------------------------------
            // 表示モードによって表示する画像を切り替える
            //----------------------------------------
            switch (ApplicationData.D2DispMode) {
                // Texture mode scales the texture to the target size, Surface is drawn at the
                // model size, and Brightness at the target size. Any other mode throws
                // InvalidOperationException and leaves m_currentD2Dib null.
                case DisplayMethods.Texture:						// 明度データ

                    m_currentD2Dib = D3Utility.Resize(ModelData.DibTexture, size);
                    break;

                case DisplayMethods.Surface:						// 高さデータ
                    m_currentD2Dib = MakeSurfaceDib();
                    break;

                case DisplayMethods.Brightness:					// 押し出し
                    m_currentD2Dib = CreatePseudoBrightnessDib(true);
                    break;

                default:
                    throw new InvalidOperationException();
            }

            // テクスチャが存在しない場合などは、大きさが一致しないことになるため
            if (size == m_currentD2Dib.Size) {

                SetCurrentD2Image(m_currentD2Dib.CreateBitmap());

            } else {

                // When the Dib has another size, a resized copy feeds the Bitmap and is then
                // disposed. The Bitmap thus always has the chosen 2D size while m_currentD2Dib
                // keeps its own; for example, a 512 x 512 Surface Dib with a 256 x 256 2D size
                // yields a 256 x 256 Bitmap.
                Dib temp = D3Utility.Resize(m_currentD2Dib, size);
                SetCurrentD2Image(temp.CreateBitmap());
                temp.Dispose();
            }

        }

        //--------------------------------
        // Bitmapを設定する
        //--------------------------------
        void SetCurrentD2Image(Bitmap pBitmap) {
            // This object owns the bitmap it stores, so the previous one is released before the
            // new one is taken.
            DisposeCurrentD2Image();
            m_currentD2Image = pBitmap;
        }

        //--------------------------------
        // Bitmapを開放する
        //--------------------------------
        void DisposeCurrentD2Image() {
            if (m_currentD2Image != null) {
                m_currentD2Image.Dispose();
                m_currentD2Image = null;
            }
        }


        //--------------------------------
        // 各データが変更された時に呼ばれる
        //--------------------------------
        void ModelData_Changed(object sender, D3ViewerModelDataChangedEventArgs e) {
            // Changes are ignored until the model has a positive width and height, so no image is
            // built while the size is unset.
            if (ModelData.ImageWidth > 0 && ModelData.ImageHeight > 0) {

                switch (e.ChangedData) {
                    case D3ViewerModelChangedData.Update:         //更新
                        // The maximum is found before any image is built, because the clipped
                        // heights those images use depend on it when ExpandHeightRange is on.
                        FindMaxHeight();
                        // The pseudo-brightness Dib is rebuilt only when a brightness image
                        // exists, since it samples that image whenever the file has heights.
                        if (ModelData.DibBrightness != null) {
                            
                            if (m_pseudoBrightnessDib != null) {
                                m_pseudoBrightnessDib.Dispose();
                                m_pseudoBrightnessDib = null;
                            }
                            m_pseudoBrightnessDib = CreatePseudoBrightnessDib(false);

                        }

                        CreateD2Image();
                        break;

                    case D3ViewerModelChangedData.DibTexture:					// テクスチャ                        
                        if (this.ApplicationData.D2DispMode == DisplayMethods.Texture) {
                            CreateD2Image();
                        }
                        break;

                    case D3ViewerModelChangedData.DibBrightness:					// 輝度ﾃｸｽﾁｬ

                        if (m_pseudoBrightnessDib != null) {
                            m_pseudoBrightnessDib.Dispose();
                            m_pseudoBrightnessDib = null;
                        }
                        // The pseudo-brightness Dib is rebuilt whatever the modes are, but the 2D
                        // picture only when it shows Brightness.
                        m_pseudoBrightnessDib = CreatePseudoBrightnessDib(false);

                        if (ApplicationData.D2DispMode == DisplayMethods.Brightness) {
                            CreateD2Image();
                        }
                        break;

                    case D3ViewerModelChangedData.HeightData:					// 高さデータ
                        // New heights need a new maximum before the Surface picture is redrawn
                        // from them.
                        FindMaxHeight();
                        if (this.ApplicationData.D2DispMode == DisplayMethods.Surface) {
                            CreateD2Image();
                        }
                        break;

                }
            }
        }


        //--------------------------------
        // 各表示パラメータが変更された時に呼ばれる
        //--------------------------------
        void ApplicationData_Changed(object sender, D3ViewerApplicationDataChangedEventArgs e) {
            
            // Every corner of the new clipping rectangle must lie inside the image: X1 and X2 in
            // 0..ImageWidth-1, and Y1 and Y2 in 0..ImageHeight-1. Otherwise the handler throws
            // ArgumentOutOfRangeException to the code that raised the change, before any image is
            // rebuilt.
            if (e.ChangedData == D3ViewerApplicationChangedData.ClippingData) {
	        	if (ApplicationData.ClippingData.X1 < 0) { throw new ArgumentOutOfRangeException(); }
	        	if (ModelData.ImageWidth <= ApplicationData.ClippingData.X1) { throw new ArgumentOutOfRangeException(); }
	        	if (ApplicationData.ClippingData.X2 < 0) { throw new ArgumentOutOfRangeException(); }
	        	if (ModelData.ImageWidth <= ApplicationData.ClippingData.X2) { throw new ArgumentOutOfRangeException(); }
	        	if (ApplicationData.ClippingData.Y1 < 0) { throw new ArgumentOutOfRangeException(); }
	        	if (ModelData.ImageHeight <= ApplicationData.ClippingData.Y1) { throw new ArgumentOutOfRangeException(); }
	        	if (ApplicationData.ClippingData.Y2 < 0) { throw new ArgumentOutOfRangeException(); }
	        	if (ModelData.ImageHeight <= ApplicationData.ClippingData.Y2) { throw new ArgumentOutOfRangeException(); }
            }


            // 高さ範囲を実際の値がに広げるオプションの場合処理を分岐させる
            if (e.ChangedData == D3ViewerApplicationChangedData.ExpandHeightRange) {
                // The maximum is refreshed first because GetClippingParams caps max at
                // m_maxHeight, and the 2D rebuild below must use the new value.
                FindMaxHeight();

                if (ModelData.DibBrightness != null) {
      
		        	if (m_pseudoBrightnessDib != null) {
		        		m_pseudoBrightnessDib.Dispose();
		        		m_pseudoBrightnessDib = null;
		        	}
		        	m_pseudoBrightnessDib = CreatePseudoBrightnessDib(false);

	        	}
            }            

            // 画像を再作製する
            if(IsNeedsCreateD2Image(e.ChangedData)) {
                CreateD2Image();
            }



            // 放し出し画像を再作製する必要がある場合
	        if(ModelData.DibBrightness != null) {
		        // For 3D mode, colour, palette, brightness-clipping and update changes, the
		        // pseudo-brightness Dib is rebuilt only while the 3D view shows Brightness. Every
		        // other change keeps the cached Dib.
		        switch(e.ChangedData)
		        {
		        case D3ViewerApplicationChangedData.Update:				// 更新
		        case D3ViewerApplicationChangedData.D3DispMode:			// 3D表示方法
		        case D3ViewerApplicationChangedData.PseudoColor:			// 3D表示色
		        case D3ViewerApplicationChangedData.PseudoPalette:				// 3D表示色パレット
		        case D3ViewerApplicationChangedData.BrightnessClippingData:		// 明度クリッピング
			        if (ApplicationData.D3DispMode == DisplayMethods.Brightness) {
		
					        if (m_pseudoBrightnessDib != null) {
						        m_pseudoBrightnessDib.Dispose();
						        m_pseudoBrightnessDib = null;
					        }
					        m_pseudoBrightnessDib = CreatePseudoBrightnessDib(false);
				        }
				        break;
		        }
	        }





        }



        /// <summary>
        /// With ExpandHeightRange on, every pixel is scanned through GetHeight (the smoothed
        /// heights when smoothing is on) for the largest value; heights spanning 0..40000 give
        /// 40000. With it off, the maximum is the full 65535, which leaves the clipping range
        /// unchanged.
        /// </summary>
        void FindMaxHeight() {
            if (ApplicationData.ExpandHeightRange) {

                m_maxHeight = 0;


                for (int x = 0; x < ModelData.ImageWidth; x++) {
                    for (int y = 0; y < ModelData.ImageHeight; y++) {
                        m_maxHeight = Math.Max(m_maxHeight, GetHeight(x, y));
                    }
                }
            } else {
                m_maxHeight = ushort.MaxValue;

            }
        }



        /// <summary>
        /// Writes the kept height range and its stretch ratio to whichever pointers are not null.
        /// The range starts as 0..65535, and Z clipping replaces it with MinZ..MaxZ, with max
        /// capped at 65535. For files without heights, brightness clipping then replaces min and
        /// can lower max, and ExpandHeightRange lowers max to m_maxHeight. For example, MinZ 1000,
        /// MaxZ 50000 and m_maxHeight 11000 give 1000..11000.
        /// </summary>
        unsafe void GetClippingParams(int* _min, int* _max, double* _ratio) {
            int max = ushort.MaxValue;
            int min = 0;
            if (ApplicationData.ClippingData.ClipZ) {
                max = Math.Min(ushort.MaxValue, ApplicationData.ClippingData.MaxZ);
                min = ApplicationData.ClippingData.MinZ;
            }

            // 高さデータをシュミレートデータでなく実際に読み込んだ結果の場合
            if (IsNotHeightExists() && this.ApplicationData.BrightnessClippingData.Clip) {
                max = Math.Min(max, this.ApplicationData.BrightnessClippingData.Max);
                min = this.ApplicationData.BrightnessClippingData.Min;
            }
            if (ApplicationData.ExpandHeightRange) {
                max = Math.Min(max, m_maxHeight);

            }


            // The ratio stretches the kept range to the full 16-bit span; with min 1000 and max
            // 11000 it is 65535 / 10000 = 6.5535. When max equals min every height is clamped to
            // min and the ratio stays 1.
            double ratio = (max == min) ? 1.0 : ushort.MaxValue / (double)(max - min);


            if (_min != null) {
            *_min = min;
            }
            if (_max != null) {
            *_max = max;
            }
            if (_ratio != null) {
            *_ratio = ratio;
            }
        }
    }
}
