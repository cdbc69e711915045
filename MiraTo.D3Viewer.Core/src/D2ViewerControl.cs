/*
 * Shows a bitmap taken from viewer data in a scrollable picture box, draws a 2D model over it in
 * model array units, and forwards mouse input to a pluggable operation with positions converted to
 * model coordinates. D2ViewerControl owns the picture box and an operation manager, and SetData
 * hooks the model and application data change events so each change reloads the current 2D image
 * and resizes the picture box to it. The picture box converts between its own pixels and model
 * coordinates using the model's ImageWidth/ImageHeight and its own size, clamping screen-to-model
 * results into the model bounds. D2ControlOperationManager wraps each mouse event in
 * D2MouseEventArgs carrying that model position. SectionData separately holds parallel arrays of
 * section values and X/Y positions, with lazily computed min/max and an element-wise averaging
 * helper.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using MiraTo.D3Viewer.Core.Utility;
using MiraTo.D3Viewer.Core;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using MiraTo.D2Model;
using MiraTo.D2Model.Drawing;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core
{
    /// <summary>
    /// マウス座標系付きマウスイベント
    /// </summary>
    public class D2MouseEventArgs : MouseEventArgs
    {
        /// <summary>
        /// 座標データ
        /// </summary>
        private int m_iImageX;
        /// <summary>
        /// 座標データ
        /// </summary>
        private int m_iImageY;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="src">初期値</param>
        /// <param name="iImageX">イメージでのｘ座標</param>
        /// <param name="iImageY">イメージでのｙ座標</param>
        public D2MouseEventArgs(MouseEventArgs src, int iImageX, int iImageY)
            : base(src.Button, src.Clicks, src.X, src.Y, src.Delta)
        {
            // The base X/Y keep the pixel position from the source event, while these hold the
            // position converted to model array coordinates.
            m_iImageX = iImageX;
            m_iImageY = iImageY;
        }
        /// <summary>
        /// 座標データ(X)
        /// </summary>
        public int ImageX
        {
            get
            {
                return m_iImageX;
            }
        }
        /// <summary>
        /// 座標データ(Y)
        /// </summary>
        public int ImageY
        {
            get
            {
                return m_iImageY;
            }
        }
    }

    /// <summary>
    /// 2次元ビューワを表示するコントロール
    /// </summary>
    public class D2ViewerControl : UserControl
    {
        /// <summary>
        /// Stays null until SetData runs; drawing and both coordinate conversions read ModelData
        /// through it, so they expect SetData to have been called first.
        /// </summary>
        private D3ViewerData m_data;
        private D2ModelManager m_d2ModelManager;
        private PictureBox2DControl m_pictureBox;
        private D2ControlOperationManager m_operationManager;
        /// <summary>
        /// When true, the picture box's OnPaint skips both the bitmap and the model overlay.
        /// </summary>
        private bool m_bStopPainting;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public D2ViewerControl()
        {
            m_d2ModelManager = new D2ModelManager();
            m_pictureBox = new PictureBox2DControl();
            m_pictureBox.Owner = this;
            this.Controls.Add(m_pictureBox);
            // data_Change sizes the picture box to the full bitmap, so AutoScroll adds scrollbars
            // when the bitmap is larger than this control.
            this.AutoScroll = true;
            this.Size = new Size(D2ViewerConstants.DefaultWidth, D2ViewerConstants.DefaultHeight);
            // Created after the picture box because the manager subscribes to the picture box's
            // mouse events in its constructor.
            m_operationManager = new D2ControlOperationManager(this, m_pictureBox);
        }

        /// <summary>
        /// D3ビューワのデータ
        /// </summary>
        public D3ViewerData D3ViewerData
        {
            get
            {
                return m_data;
            }
        }

        /// <summary>
        /// D2モデルマネージャ
        /// </summary>
        public D2ModelManager D2ModelManager
        {
            get
            {
                return m_d2ModelManager;
            }
        }

        /// <summary>
        /// 表示しているイメージのサイズ
        /// </summary>
        public Size ImageViewSize
        {
            get
            {
                // Equals the bitmap size once data_Change has run; it is the output range for
                // ModelToScreen and the input range for ScreenToModel.
                return m_pictureBox.Size;
            }
        }

        /// <summary>
        /// 描画を止めているかどうか
        /// </summary>
        public bool IsStopPainting
        {
            get
            {
                return m_bStopPainting;
            }
            set
            {
                m_bStopPainting = value;
                // Invalidating makes a stop or resume show at once instead of waiting for some
                // other repaint.
                m_pictureBox.Invalidate();
            }
        }

        /// <summary>
        /// D3ViewerDataを設定する
        /// </summary>
        /// <param name="data">D3ViewerData</param>
        public void SetData(D3ViewerData data)
        {
            // Detaching from the previous data means its later changes no longer reload this
            // control's image; a newly created delegate can still be removed because delegate
            // equality compares target and method.
            if (m_data != null)
            {
                m_data.ModelData.Change -= new D3ViewerModelDataChangedEventHandler(data_Change);
                m_data.ApplicationData.Change -= new D3ViewerApplicationDataChangedEventHandler(data_Change);
            }
            m_data = data;
            m_data.ModelData.Change += new D3ViewerModelDataChangedEventHandler(data_Change);
            m_data.ApplicationData.Change += new D3ViewerApplicationDataChangedEventHandler(data_Change);
            // Runs the change handler once so the new data's current image is shown without
            // waiting for a change event.
            data_Change(this, EventArgs.Empty);
        }

        /// <summary>
        /// マウス操作を設定する
        /// </summary>
        /// <param name="operation">操作オブジェクト</param>
        public void SetOperation(ID2ViewerControlOperation operation)
        {
            m_operationManager.SetOperation(operation);
        }

        /// <summary>
        /// モデルの配列座標からスクリーン座標に変換する
        /// </summary>
        /// <param name="point">モデルの配列座標</param>
        /// <returns>スクリーン座標</returns>
        public Point ModelToScreen(Point point)
        {
            // The picture box gives a point in its own client pixels; AutoScrollPosition is zero
            // or negative when scrolled, so adding it moves the point into this control's client
            // area. Example: picture-box point (300,200) with the view scrolled 100 px right
            // (AutoScrollPosition -100,0) gives (200,200).
            return m_pictureBox.ModelToScreen(point) + new Size(this.AutoScrollPosition);
        }

        /// <summary>
        /// スクリーン座標の線をモデルの配列座標の線に変換する
        /// </summary>
        /// <param name="roi">スクリーン座標の線</param>
        /// <returns>モデルの配列座標の線</returns>
        public LineRoi ScreenToModel(LineRoi roi)
        {
            // Subtracting the negative AutoScrollPosition adds the scroll offset back, turning
            // this control's client coordinates into picture-box pixels before scaling; each end
            // point is then clamped to the model bounds.
            Point start = m_pictureBox.ScreenToModel(roi.Start - new Size(this.AutoScrollPosition));
            Point end = m_pictureBox.ScreenToModel(roi.End - new Size(this.AutoScrollPosition));
            return new LineRoi(start.X, start.Y, end.X, end.Y);
        }

        /// <summary>
        /// D2モデルをモデルの配列座標で描画する
        /// </summary>
        /// <param name="pe">描画先</param>
        public void Draw2DModel(PaintEventArgs pe)
        {
            int iWidth = m_data.ModelData.ImageWidth;
            int iHeight = m_data.ModelData.ImageHeight;
            // Scales so the model manager can draw in model array units. Example: a 512x512 model
            // shown in a 1024x768 picture box gives factors 2.0 and 1.5.
            pe.Graphics.ScaleTransform((float)ImageViewSize.Width / iWidth, (float)ImageViewSize.Height / iHeight);
            // The model is drawn within its full array extent; the transform above stretches that
            // onto the whole picture box.
            m_d2ModelManager.Draw(pe.Graphics, new Rectangle(0, 0, iWidth, iHeight));
        }

        /// <summary>
        /// データが変更された際に2D表示映像を取り直す（変更のたびに作り直されるため）
        /// </summary>
        private void data_Change(object sender, EventArgs e)
        {
            // The image is fetched again on every change, and the picture box takes the bitmap's
            // pixel size, so the overlay scale compares bitmap size with model size.
            Bitmap image = m_data.Current2DImage;
            m_pictureBox.Image = image;
            m_pictureBox.Size = image.Size;
            // Repaints with the new bitmap and the overlay drawn on top.
            m_pictureBox.Invalidate();
        }
    }

    /// <summary>
    /// 2D表示起動コントロール
    /// </summary>
    internal class PictureBox2DControl : PictureBox
    {
        /// <summary>
        /// 2D表示起動コントロール
        /// </summary>
        private D2ViewerControl m_pOwner;

        /// <summary>
        /// 2D表示起動コントロール
        /// </summary>
        public PictureBox2DControl()
        {
            // D2ViewerControl sets the owner right after construction; the conversion and paint
            // code read it.
            m_pOwner = null;

            // Double buffering, painting only in WM_PAINT and user painting, together with the
            // empty OnPaintBackground, draw the bitmap and overlay in one pass without a separate
            // background erase.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Ｄ２ビュワーコントロールのオーナー
        /// </summary>
        public D2ViewerControl Owner
        {
            get
            {
                return m_pOwner;
            }
            set
            {
                m_pOwner = value;
            }
        }

        /// <summary>
        /// モデルの配列座標からスクリーン座標に変換する
        /// </summary>
        /// <param name="point">モデルの配列座標</param>
        /// <returns>スクリーン座標</returns>
        public Point ModelToScreen(Point point)
        {
            Size sizeView = m_pOwner.ImageViewSize;

            // The model extent is passed as the input range and the view size as the output range;
            // the result is in picture-box pixels and is not clamped.
            return new CoordinateScaleConverter(0.0, m_pOwner.D3ViewerData.ModelData.ImageWidth, //Input
                                                     0.0, m_pOwner.D3ViewerData.ModelData.ImageHeight,
                                                     0.0, sizeView.Width,  //Output
                                                     0.0, sizeView.Height).Convert(point);
        }

        /// <summary>
        /// スクリーン座標からモデルの配列位置に変換する
        /// </summary>
        /// <param name="point">スクリーン座標</param>
        /// <returns>モデルの配列座標</returns>
        public Point ScreenToModel(Point point)
        {
            // 初期化チェック
            if (m_pOwner == null)
                return Point.Empty;

            // モデルのサイズを取得する
            int iWidth = m_pOwner.D3ViewerData.ModelData.ImageWidth;
            int iHeight = m_pOwner.D3ViewerData.ModelData.ImageHeight;

            // 変換
            Size sizeView = m_pOwner.ImageViewSize;
            // The ranges are swapped relative to ModelToScreen: view size is the input, model
            // extent the output.
            Point convertPoint = new CoordinateScaleConverter(0.0, sizeView.Width, //Input
                                                          0.0, sizeView.Height,
                                                          0.0, iWidth, //Output
                                                          0.0, iHeight).Convert(point);

            // 領域でクリッピング
            if (convertPoint.X < 0)
                convertPoint.X = 0;
            // Clamping keeps the result within 0..width-1 and 0..height-1, so a position past the
            // image edge reports the nearest edge pixel. Example: width 512, converted x of 512
            // becomes 511 and -3 becomes 0.
            if (convertPoint.X >= iWidth)
                convertPoint.X = iWidth - 1;
            if (convertPoint.Y < 0)
                convertPoint.Y = 0;
            if (convertPoint.Y >= iHeight)
                convertPoint.Y = iHeight - 1;

            return convertPoint;
        }


        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="pe">pe</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                // When painting is stopped, base.OnPaint is skipped as well, so neither the bitmap
                // nor the overlay is drawn.
                if (!m_pOwner.IsStopPainting)
                {
                    // The base class draws the bitmap first; the overlay must come after it so it
                    // is drawn on top.
                    base.OnPaint(pe);

                    if (this.Image != null && m_pOwner != null)
                        m_pOwner.Draw2DModel(pe);
                }
            }
            catch (Exception e)
            {
                // An exception thrown while drawing is written to debug output instead of
                // propagating out of the paint cycle.
                Debug.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// 背景描画（何もしない）
        /// </summary>
        /// <param name="pEvent"></param>
        protected override void OnPaintBackground(PaintEventArgs pEvent)
        {

        }

        #region 処理
        /// <summary>
        /// 処理
        /// </summary>
        /// <param name="str">メッセージ</param>
        protected void DebugStart(string str)
        {
        }
        /// <summary>
        /// 処理終了
        /// </summary>
        protected void DebugEnd()
        {
        }
        /// <summary>
        /// デバッグ出力
        /// </summary>
        protected void DebugWriteLine(string str)
        {
        }
        #endregion //処理


    }

    /// <summary>
    /// 操作管理者
    /// </summary>
    internal class D2ControlOperationManager
    {
        /// <summary>
        /// Current operation; while it is null every mouse handler below does nothing.
        /// </summary>
        private ID2ViewerControlOperation m_operation;
        private D2ViewerControl m_control;
        private PictureBox2DControl m_pictureBox;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public D2ControlOperationManager(D2ViewerControl control, PictureBox2DControl pictureBox)
        {
            m_control = control;
            m_pictureBox = pictureBox;

            // イベント捕捉
            m_pictureBox.MouseDown += MouseDown;
            m_pictureBox.MouseUp += MouseUp;
            m_pictureBox.MouseMove += MouseMove;
            // Wheel events are taken from the outer control, while the other events come from the
            // picture box, so wheel positions arrive in different coordinates and need the scroll
            // adjustment in MouseWheel.
            m_control.MouseWheel += MouseWheel;
            m_pictureBox.MouseEnter += MouseEnter;
            m_pictureBox.MouseLeave += MouseLeave;
        }

        /// <summary>
        /// 設定（Notfy）
        /// </summary>
        /// <param name="operation">操作オブジェクト</param>
        public void SetOperation(ID2ViewerControlOperation operation)
        {
            // The previous operation is uninitialized before being replaced and the new one is
            // initialized afterwards; passing null only uninitializes the current one.
            Uninitialize();

            m_operation = operation;

            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            if (m_operation != null)
            {
                m_operation.Initialize();
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Uninitialize()
        {
            if (m_operation != null)
            {
                m_operation.Uninitialize();
            }
        }

        /// <summary>
        /// Positions from the picture box are already in its own client pixels, which move with
        /// scrolling, so no scroll offset is applied before conversion.
        /// </summary>
        private void MouseDown(object sender, MouseEventArgs e)
        {
            if (m_operation != null)
            {
                // マウスダウン
                Point modelPoint = m_pictureBox.ScreenToModel(new Point(e.X, e.Y));
                // The wrapped event keeps button, clicks, delta and pixel position, and adds the
                // clamped model position.
                D2MouseEventArgs d2Event = new D2MouseEventArgs(e, modelPoint.X, modelPoint.Y);
                m_operation.MouseDownOnModel(sender, d2Event);
            }
        }

        private void MouseUp(object sender, MouseEventArgs e)
        {
            if (m_operation != null)
            {
                // マウスアップ
                Point modelPoint = m_pictureBox.ScreenToModel(new Point(e.X, e.Y));
                D2MouseEventArgs d2Event = new D2MouseEventArgs(e, modelPoint.X, modelPoint.Y);
                m_operation.MouseUpOnModel(sender, d2Event);
            }
        }

        private void MouseMove(object sender, MouseEventArgs e)
        {
            if (m_operation != null)
            {
                // マウス移動
                Point modelPoint = m_pictureBox.ScreenToModel(new Point(e.X, e.Y));
                D2MouseEventArgs d2Event = new D2MouseEventArgs(e, modelPoint.X, modelPoint.Y);
                m_operation.MouseMoveOnModel(sender, d2Event);
            }
        }

        /// <summary>
        /// マウスホイール
        /// </summary>
        private void MouseWheel(object sender, MouseEventArgs e)
        {
            if (m_operation != null)
            {
                // The wheel event comes from the outer control, so subtracting AutoScrollPosition
                // converts to picture-box pixels. Example: scrolled 100 px right
                // (AutoScrollPosition -100,0), mouse at (50,20) becomes (150,20).
                Point point = new Point(e.X, e.Y) - new Size(m_control.AutoScrollPosition);
                Point modelPoint = m_pictureBox.ScreenToModel(point);
                D2MouseEventArgs d2Event = new D2MouseEventArgs(e, modelPoint.X, modelPoint.Y);
                // Here the sender is the outer control, not the picture box as in the other
                // handlers.
                m_operation.MouseWheelOnModel(sender, d2Event);
            }
        }

        /// <summary>
        /// 描画に入る
        /// </summary>
        private void MouseEnter(object sender, EventArgs e)
        {
            if (m_operation != null)
            {
                // The original event arguments are not passed on; EventArgs.Empty is sent instead.
                m_operation.MouseEnterOnModel(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 描画に入つた後で出るとき
        /// </summary>
        private void MouseLeave(object sender, EventArgs e)
        {
            if (m_operation != null)
            {
                m_operation.MouseLeaveOnModel(sender, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// 公開なし：イメージの情報
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=1)]
    internal struct ImageBitInfo
    {
        /// <summary>
        /// RGBのプレーン
        /// </summary>
        public int iRGBPlane;
        /// <summary>
        /// ＲＧＢごとの色数
        /// </summary>
        public int iBitCount;
        /// <summary>
        /// データサイズ
        /// </summary>
        public int iBytes;
        /// <summary>
        /// イメージタイプ
        /// </summary>
        public int iDIBType;

        /// <summary>
        /// イメージデータ全体を取得
        /// </summary>
        /// <param name="size">サイズ</param>
        /// <returns>サイズ</returns>
        public int GetImageSize(Size size)
        {
            // Pixel count times bytes per sample times plane count. Example: 640x480 with iBytes 1
            // and iRGBPlane 3 gives 921,600.
            return size.Height * size.Width * iBytes * iRGBPlane;
        }
    };

    /// <summary>
    /// Holds a series of section values with an X and Y position for each index, kept in three
    /// parallel arrays of equal length.
    /// </summary>
    public class SectionData:ICloneable
    {
        /// <summary>
        /// Index i of all three arrays describes one sample; SetData writes all three together and
        /// Reverse reverses all three, so the indexes stay aligned.
        /// </summary>
        private int[] m_iSections;
        private int[] m_iXAxis;
        private int[] m_iYAxis;
        private bool m_bIsXTarget;
        /// <summary>
        /// int.MaxValue and int.MinValue serve as "not yet computed" markers; the first read of
        /// MinSection or MaxSection scans the values and stores the result.
        /// </summary>
        private int m_iMin;
        private int m_iMax;

        /// <summary>
        /// Element-wise mean across all inputs; the result length comes from the first input, so
        /// the array must be non-empty and no input may be longer than the first. Integer division
        /// truncates toward zero: values 3 and 4 at one index give 7/2 = 3.
        /// </summary>
        public static int[] GetAverage(SectionData[] sectionDatas)
        {
            int[] res = new int[sectionDatas[0].Count];
            res.Initialize();
            for (int i = 0; i < sectionDatas.Length; i++)
            {
                for (int j = 0; j < sectionDatas[i].Count; j++)
                {
                    res[j] = sectionDatas[i].Sections[j] + res[j];
                }
            }
            for(int i = 0 ; i < res.Length ;i++ )
            {
                res[i] = res[i]/sectionDatas.Length;
            }
            return res;
        }

        /// <summary>
        /// All three arrays get iDataCount zero-filled entries, and min/max start at their markers.
        /// </summary>
        public SectionData(int iDataCount, bool bXTarget)
        {
            m_iSections = new int[iDataCount];
            m_iSections.Initialize();
            m_iXAxis = new int[iDataCount];
            m_iXAxis.Initialize();
            m_iYAxis = new int[iDataCount];
            m_iYAxis.Initialize();
            m_bIsXTarget = bXTarget;
            m_iMax = int.MinValue;
            m_iMin = int.MaxValue;
        }

        public int Count
        {
            get
            {
                int iRet;
                if (null != m_iSections)
                {
                    iRet = m_iSections.Length;
                }
                else
                {
                    iRet = 0;
                }
                return iRet;
            }
        }

        /// <summary>
        /// Returns the stored array itself rather than a copy, so callers can change this
        /// instance's values through it.
        /// </summary>
        public int[] Sections
        {
            get { return m_iSections; }
        }

        public int[] XAxis
        {
            get { return m_iXAxis; }
        }

        public int[] YAxis
        {
            get { return m_iYAxis; }
        }

        public bool XTarget
        {
            get { return m_bIsXTarget; }
            set { m_bIsXTarget = value; }
        }

        public int MinSection
        {
            get
            {
                // The scan runs only while the marker is still in place, so later reads return the
                // stored value.
                if (int.MaxValue == m_iMin)
                {
                    for (int i = 0; i < m_iSections.Length; i++)
                    {
                        if (m_iMin > m_iSections[i])
                            m_iMin = m_iSections[i];
                    }
                }
                return m_iMin;
            }
        }

        public int MaxSection
        {
            get
            {
                if (int.MinValue == m_iMax)
                {
                    for (int i = 0; i < m_iSections.Length; i++)
                    {
                        if (m_iMax < m_iSections[i])
                            m_iMax = m_iSections[i];
                    }
                }
                return m_iMax;
            }
        }

        public virtual object Clone()
        {
            // The arrays are copied element by element, so the clone does not share storage with
            // this instance; its min/max start at the markers and are computed again on first
            // read.
            SectionData clone = new SectionData(m_iSections.Length, m_bIsXTarget);
            Array.Copy(m_iSections, clone.m_iSections, clone.m_iSections.Length);
            Array.Copy(m_iXAxis, clone.m_iXAxis, clone.m_iXAxis.Length);
            Array.Copy(m_iYAxis, clone.m_iYAxis, clone.m_iYAxis.Length);
            return clone;
        }

        public void SetData(int iIndex, int iSection, int iX, int iY)
        {
            // iIndex must be in 0..Count-1; the three arrays are written together to keep them
            // aligned.
            m_iSections[iIndex] = iSection;
            m_iXAxis[iIndex] = iX;
            m_iYAxis[iIndex] = iY;
        }

        internal void Reverse()
        {
            // Reversing changes only the order, so min and max stay valid.
            Array.Reverse(m_iSections);
            Array.Reverse(m_iXAxis);
            Array.Reverse(m_iYAxis);
        }
    }

}
