/*
 * Holds the viewer's display settings as private fields behind properties, and reports each change
 * through the Change event. Almost every setter stores its value and then calls FireChange with a
 * tag naming what changed. FireChange stays silent between BeginUpdate and EndUpdate, and
 * EndUpdate then sends a single Update tag. The five sub-objects for light, clipping, wireframe,
 * mix shading and brightness clipping raise their own Change events, and FieldChanged forwards
 * these under their own tags. Some setters and methods read the model data set through the
 * internal ModelData setter, so it must be assigned before they are used. Clone builds an
 * independent copy whose sub-objects report to the copy.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core {

	/// <summary>
	/// 表示画面状態を保存するクラス。
	/// </summary>
	public partial class D3ViewerApplicationData : ICloneable {

		// Change イベントを保持.
		private D3ViewerApplicationDataChangedEventHandler _change;

		//--------------------------------------------------
		// バインドフィールドの宣言
		//--------------------------------------------------
		private double m_dSliceZPos; //['SliceZPos'] // 選択中のz値（ソフト側で自動生成・復元）
		/// <summary>
		/// Starts at 1.0 from the constructor, which sets it through the D3DispScaleZ property.
		/// </summary>
		private double m_dD3DispScaleZ; //['D3DispScaleZ_Wdg'] // Z軸拡大率
		private bool m_bD3DispZLock; //['D3DispZLock_Chk'] // Z 値固定OFF/ON
		private bool m_bD3DispScaleLine; //['Axes_Wdg'] // スケール線表示OFF/ON
		private bool m_bD3DispAxes; //['Axes_Opt']
		private bool m_bD3DispArrow; //['Arrow_Wdg'] // 矢印表示OFF/ON
		private bool m_bD3AxesHideText; //['HideText_Chk'] // 目盛り等表示OFF/ON
		private bool m_axesNumberAutoMove; //['NumberAutoMove_Chk'] // 目盛り等表示OFF/ON
		private int m_graduationXDivide; //['GraduationXDivide'] // 目盛り間隔（X軸方向）
		private int m_graduationYDivide; //['GraduationYDivide'] // 目盛り間隔（Y軸方向）
		private int m_graduationZDivide; //['GraduationZDivide'] // 目盛り間隔（Z軸方向）
		private bool m_bD3RatioZLock; //['D3RatioZLock_Chk'] // Z 値強調固定OFF/ON
		private double m_dD3RatioZ; //['D3RatioZ_Wdg'] // Z 値強調比率
		private bool m_bD3RatioZOptionLock; //['D3RatioZOptionLock_Chk'] // Z 値強調固定OFF/ON
		private double m_dD3RatioZOption; //['D3RatioZOption_Wdg'] // Z 値強調比率
		private bool m_bAngleLock; //['AngleLock_Chk'] // 視線角固定OFF/ON
		private double m_dAngleX; //['Angle_X_Wdg'] // 視線角X
		private double m_dAngleY; //['Angle_Y_Wdg'] // 視線角Y
		private double m_dAngleZ; //['Angle_Z_Wdg'] // 視線角Z
		private double m_dZoom; //['Zoom_Wdg'] // 表示倍率
		private bool m_bSmoothing; //['Smoothing_Chk'] // スムージング ON/OFF
		private SmoothingMethods m_enmSmoothingMethod; //['SmoothingMethod_Opt']
		private int m_iSmoothingPoint; //['SmoothingPoint_Step'] // スムージング点数
		private DisplayMethods m_enmD3DispMode; //['D3DispMode_Opt']
		private DisplayMethods m_enmD2DispMode; //['D2DispMode_Opt']
		private Color m_clrBackgroundColor; //['BackGroundColor'] // 背景色
		private bool m_d2Visible; //['D2Visible_Chk'] // 2d 画面表示 ON/OFF
		private Color m_clrD2BackgroundColor; //['D2BackGroundColor'] // 2d 背景色
		private double m_dGraphRatioZ; //['GraphRatioZ_Wdg'] // グラフ Z量
		private bool m_bGraphRatioZOptionLock; //['GraphRatioZOption_OFF'] // グラフZ量固定 ON/OFF（コマンドオプションで使用）
		private double m_dGraphRatioZOption; //['GraphRatioZOption_Wdg'] // グラフZ量（コマンドオプションで使用）
		/// <summary>
		/// The constructor allocates three elements, and Clone copies whatever length the array has
		/// at that time.
		/// </summary>
		private bool[] m_bAnalysisPosLockFlag; //['AnalysisPosLock_Chk'] // グラフ位置固定 ON/OFF
		private int[] m_iAnalysisPosLock; //['AnalysisPosLock_Step'] // グラフ位置
		private int m_iProfileRangeMode; //['ProfileRangeMode_Opt']
		private int m_iAnalysisMultiLine; //['AnalysisMultiLine']
		private PseudoColors m_pseudoColor; //['BackScreenColor_Opt'] // 着色を、コンボから設定
		/// <summary>
		/// Stays null until a palette is assigned, and PseudoColor refuses PseudoColors.User while
		/// it is null.
		/// </summary>
		private Color[] m_pseudoPalette; //['BackScreenPalette'] // 背景パレット
		private PseudoColors m_d2PseudoColor; //// 着色を、コンボから設定
		private Color[] m_d2PseudoPalette; //['BackScreenPalette'] // 背景パレット
		/// <summary>
		/// The DivideCountX setter keeps this between 1 and the model's ImageWidth, but
		/// SetDivideLength writes it directly.
		/// </summary>
		private int m_divideCountX; //['DivideCountX'] // 水平軸方向の分割数
		private int m_divideCountY; //['DivideCountY'] // 垂直軸方向の分割数
		private bool m_invertZ; //['InvertZ_Chk'] // 高さ逆転OFF/ON
		private bool m_enablePerspective; //['Perspective'] // パースペクティブ投影Off/ON
		private bool m_meshEnable; //['SetMesh_Chk'] // メッシュ表示
		private int m_meshDivideCountX; //['MeshDivideCountX'] // メッシュ分割量
		private int m_meshDivideCountY; //['MeshDivideCountY'] // メッシュ分割量
		private Color m_meshColor; //['MeshColor'] // メッシュ表示色
		private LineRoi m_sectionProfileRoi; //['SectionProfileRoi'] // 線プロファイル
		private bool m_showSectionProfile; //['ShowSectionProfile'] // 線プロファイル表示
		private Color m_sectionProfileColor; //['SectionProfileColor'] // 線プロファイル表示色
		private D3ViewerLightData m_lightData; //['LightData'] // 環境光パラメータ
		private D3ViewerClippingData m_clippingData; //['clippingData'] // 表示カットパラメータ
		private D3ViewerWireframeData m_wireframeData; //['wireframeData'] // ワイヤーフレーム・パラメータ
		private D3ViewerMixShadingData m_mixShadingData; //['MixShadingData'] // 擬似シェーディングパラメータ
		private D3ViewerBrightnessClippingData m_brightnessClippingData; //['BrightnessClippingData'] // 輝度連動カットパラメータ
		private ColorGuideStyle m_colorGuideStyle; //['ColorGuideStyle'] // カラーガイドスタイル
		private Point m_d2ColorGuideLocation; //['D2ColorGuideLocation'] // 2D画面のカラーガイド描画開始点
		private Size m_d2ColorGuideSize; //['D2ColorGuideSize'] // 2D画面のカラーガイドサイズ
		private Font m_font; //['Font'] // フォント
		private double m_perspectiveAngle; //['PerspectiveAngle'] // パースペクティブ投影の視野角
		private bool m_expandHeightRange; //['ExpandHeightRange'] // 実測値が範囲外の場合に表示レンジを拡張する

		// サーフェス描画方法。
		private SurfaceDrawingMethods m_surfaceDrawingMethod; //['SurfaceDrawingMethod'] // サーフェス描画方法
		// テクスチャ・サーフェス混合描画でのサーフェスのブレンド率。
		private double m_textureSurfaceBlendRatio; //['TextureSurfaceBlendRatio'] // テクスチャ・サーフェス混合描画でのサーフェスのブレンド率

		/// <summary>
		/// Assigned only through the internal ModelData setter, and read by the range checks, the
		/// display-mode checks, OptimizeRatioZ, the divide-length methods and smoothing.
		/// </summary>
		private D3ViewerModelData m_modelData; // D3 モデルデータ
		/// <summary>
		/// While true, FireChange drops every change notification. It is set by BeginUpdate and
		/// cleared by EndUpdate or EndUpdateNoEvent.
		/// </summary>
		private bool m_updating; // このクラスの内部データを更新する途中であるかどうか

		/// <summary>
		/// D3ViewerApplicationData クラスのインスタンスを作成する。
		/// </summary>
		public D3ViewerApplicationData() {
			m_clrBackgroundColor = new Color();
			m_clrD2BackgroundColor = new Color();
			m_scaleColor = new Color();
			m_meshColor = new Color();
			m_sectionProfileColor = new Color();
			_change = null;
			// Set on the fields directly, so IsValidD3DispMode and IsValidD2DispMode do not run
			// here. Those checks would need model data, and none exists yet.
			m_enmD3DispMode = DisplayMethods.Surface;
			m_enmD2DispMode = DisplayMethods.Surface;
			// These assignments go through property setters and so call FireChange. The event has
			// no subscribers yet, so OnChange finds _change null and nothing is raised.
			this.D2BackgroundColor = Color.Black;
			this.D2Visible = true;
			this.D3RatioZ = 1.0;
			this.D3RatioZOption = 1.0;
			this.D3DispScaleZ = 1.0;
			this.D3DispScaleLine = true;
			this.D3DispAxes = true;
			m_bD3DispArrow = true;
			m_bD3AxesHideText = true;
			m_axesNumberAutoMove = true;
			m_graduationXDivide = D3ViewerConstants.GraduationXDivide;
			m_graduationYDivide = D3ViewerConstants.GraduationYDivide;
			m_graduationZDivide = D3ViewerConstants.GraduationZDivide;
			// Two fixed three-element arrays for the obsolete graph-position lock settings.
			m_bAnalysisPosLockFlag = new bool[3];
			m_iAnalysisPosLock = new int[3];
			m_pseudoColor = D3ViewerConstants.DefaultPseudoColor;
			m_d2PseudoColor = D3ViewerConstants.DefaultPseudoColor;
			m_divideCountX = D3ViewerConstants.DefaultDivideCount;
			m_divideCountY = D3ViewerConstants.DefaultDivideCount;
			m_enablePerspective = true;
			m_meshEnable = false;
			m_meshDivideCountX = 10;
			m_meshDivideCountY = 10;
			m_meshColor = Color.White;
			m_scaleColor = Color.White;
			m_sectionProfileRoi = MiraTo.D2Model.Roi.LineRoi.Empty;
			m_sectionProfileColor = Color.Red;
			m_lightData = new D3ViewerLightData();
			// Each sub-object's Change is routed to FieldChanged, which re-raises it on this
			// object under the tag for that sub-object.
			m_lightData.Change += new EventHandler(FieldChanged);
			m_clippingData = new D3ViewerClippingData();
			m_clippingData.Change += new EventHandler(FieldChanged);
			m_wireframeData = new D3ViewerWireframeData();
			m_wireframeData.Change += new EventHandler(FieldChanged);
			m_mixShadingData = new D3ViewerMixShadingData();
			m_mixShadingData.Change += new EventHandler(FieldChanged);
			m_brightnessClippingData = new D3ViewerBrightnessClippingData();
			m_brightnessClippingData.Change += new EventHandler(FieldChanged);
			m_colorGuideStyle = ColorGuideStyle.D3;
			m_d2ColorGuideLocation = new Point(0, 0);
			// Size built from a Point takes X as width and Y as height, so the colour guide starts
			// out 15 wide and 200 high.
			m_d2ColorGuideSize = new Size(new Point(15, 200));
			m_perspectiveAngle = D3ViewerConstants.DefaultPerspectiveAngle;

			m_surfaceDrawingMethod = SurfaceDrawingMethods.VertexColor;
			// m_textureSurfaceBlendRatio is never assigned here, so it starts at 0.0, which is
			// inside the 0..1 range its setter enforces.
			m_updating = false;
		}

		//--------------------------------------------------
		// バインドプロパティの宣言
		//--------------------------------------------------
		/// <summary>
		/// SliceZPos を取得または設定する。
		/// </summary>
		[Obsolete]
		public double SliceZPos { // ソフト側で自動生成・復元
			get { return m_dSliceZPos; }
			// Like most setters here, it does not compare with the old value, so assigning the
			// same value still raises Change.
			set {
				m_dSliceZPos = value;
				FireChange(D3ViewerApplicationChangedData.SliceZPos);
			}
		}

		/// <summary>
		/// D3DispScaleZ を取得または設定する。
		/// </summary>
		public double D3DispScaleZ { // Z軸拡大率(処理後にイベントが必要)
			get { return m_dD3DispScaleZ; }
			set {
				m_dD3DispScaleZ = value;
				FireChange(D3ViewerApplicationChangedData.D3DispScaleZ);
			}
		}

		/// <summary>
		/// D3DispZLock を取得または設定する。
		/// </summary>
		public bool D3DispZLock { // Z値固定
			get { return m_bD3DispZLock; }
			set {
				m_bD3DispZLock = value;
				FireChange(D3ViewerApplicationChangedData.D3DispZLock);
			}
		}

		/// <summary>
		/// D3DispAxes を取得または設定する。
		/// </summary>
		public bool D3DispAxes { // 座標表示ダイアログ
			get { return m_bD3DispAxes; }
			set {
				m_bD3DispAxes = value;
				// Raises the change under the D3DispScaleLine tag, the same tag the
				// D3DispScaleLine setter uses.
				FireChange(D3ViewerApplicationChangedData.D3DispScaleLine);
			}
		}

		/// <summary>
		/// D3DispScaleLine を取得または設定する。
		/// </summary>
		public bool D3DispScaleLine { // スケール線表示
			get { return m_bD3DispScaleLine; }
			set {
				m_bD3DispScaleLine = value;
				FireChange(D3ViewerApplicationChangedData.D3DispScaleLine);
			}
		}

		/// <summary>
		/// D3DispArrow を取得または設定する。
		/// </summary>
		public bool D3DispArrow { // 矢印表示
			get { return m_bD3DispArrow; }
			set {
				m_bD3DispArrow = value;
				FireChange(D3ViewerApplicationChangedData.D3DispArrow);
			}
		}

		/// <summary>
		/// D3AxesHideText を取得または設定する。
		/// </summary>
		public bool D3AxesHideText { // 目盛表示
			get { return m_bD3AxesHideText; }
			set {
				m_bD3AxesHideText = value;
				FireChange(D3ViewerApplicationChangedData.D3AxesHideText);
			}
		}

		/// <summary>
		/// Gets or sets m_axesNumberAutoMove and reports it under its own AxesNumberAutoMove tag.
		/// </summary>
		public bool AxesNumberAutoMove { // 目盛表示
			get { return m_axesNumberAutoMove; }
			set {
				m_axesNumberAutoMove = value;
				FireChange(D3ViewerApplicationChangedData.AxesNumberAutoMove);
			}
		}

		/// <summary>
		/// GraduationXDivide を取得または設定する。
		/// </summary>
		public int GraduationXDivide { // 目盛線表示間隔X
			get { return m_graduationXDivide; }
			set {
				m_graduationXDivide = value;
				FireChange(D3ViewerApplicationChangedData.GraduationXDivide);
			}
		}

		/// <summary>
		/// GraduationYDivide を取得または設定する。
		/// </summary>
		public int GraduationYDivide { // 目盛線表示間隔Y
			get { return m_graduationYDivide; }
			set {
				m_graduationYDivide = value;
				FireChange(D3ViewerApplicationChangedData.GraduationYDivide);
			}
		}

		/// <summary>
		/// GraduationZDivide を取得または設定する。
		/// </summary>
		public int GraduationZDivide { // 目盛線表示間隔Z
			get { return m_graduationZDivide; }
			set {
				m_graduationZDivide = value;
				FireChange(D3ViewerApplicationChangedData.GraduationZDivide);
			}
		}

		/// <summary>
		/// D3RatioZLock を取得または設定する。
		/// </summary>
		[Obsolete]
		public bool D3RatioZLock { // Z値強調比ロック
			get { return m_bD3RatioZLock; }
			set {
				m_bD3RatioZLock = value;
				FireChange(D3ViewerApplicationChangedData.D3RatioZLock);
			}
		}

		/// <summary>
		/// D3RatioZ を取得または設定する。
		/// </summary>
		public double D3RatioZ { // Z値強調比(処理後にイベントが必要)
			get { return m_dD3RatioZ; }
			set {
				m_dD3RatioZ = value;
				FireChange(D3ViewerApplicationChangedData.D3RatioZ);
			}
		}

		/// <summary>
		/// D3RatioZOptionLock を取得または設定する。
		/// </summary>
		[Obsolete]
		public bool D3RatioZOptionLock { // オプション設定：Z値強調比ロック
			get { return m_bD3RatioZOptionLock; }
			set {
				m_bD3RatioZOptionLock = value;
				FireChange(D3ViewerApplicationChangedData.D3RatioZOptionLock);
			}
		}

		/// <summary>
		/// D3RatioZOption を取得または設定する。
		/// </summary>
		[Obsolete]
		public double D3RatioZOption { // オプション設定：Z値強調比
			get { return m_dD3RatioZOption; }
			set {
				m_dD3RatioZOption = value;
				FireChange(D3ViewerApplicationChangedData.D3RatioZOption);
			}
		}

		/// <summary>
		/// AngleLock を取得または設定する。
		/// </summary>
		public bool AngleLock { // 観測視線固定
			get { return m_bAngleLock; }
			set {
				m_bAngleLock = value;
				FireChange(D3ViewerApplicationChangedData.AngleLock);
			}
		}

		/// <summary>
		/// AngleX を取得または設定する。
		/// </summary>
		public double AngleX { // 観測視線値X
			get { return m_dAngleX; }
			set {
				m_dAngleX = value;
				FireChange(D3ViewerApplicationChangedData.AngleX);
			}
		}

		/// <summary>
		/// AngleY を取得または設定する。
		/// </summary>
		public double AngleY { // 観測視線値Y
			get { return m_dAngleY; }
			set {
				m_dAngleY = value;
				FireChange(D3ViewerApplicationChangedData.AngleY);
			}
		}

		/// <summary>
		/// AngleZ を取得または設定する。
		/// </summary>
		public double AngleZ { // 観測視線値Z
			get { return m_dAngleZ; }
			set {
				m_dAngleZ = value;
				FireChange(D3ViewerApplicationChangedData.AngleZ);
			}
		}

		/// <summary>
		/// Zoom を取得または設定する。
		/// </summary>
		public double Zoom { // 表示倍率(処理後にイベントが必要)
			get { return m_dZoom; }
			set {
				m_dZoom = value;
				FireChange(D3ViewerApplicationChangedData.Zoom);
			}
		}

		/// <summary>
		/// Smoothing を取得または設定する。
		/// </summary>
		public bool Smoothing { // スムージング ON/OFF
			get { return m_bSmoothing; }
			set {
				m_bSmoothing = value;
				// Smoothing is recomputed before the event fires, so listeners already see the new
				// smoothed data. Nothing is recomputed when Smoothing is being turned off.
				SmoothChande();
				FireChange(D3ViewerApplicationChangedData.Smoothing);
			}
		}

		/// <summary>
		/// SmoothingMethod を取得または設定する。
		/// </summary>
		public SmoothingMethods SmoothingMethod { // スムージング方法
			get { return m_enmSmoothingMethod; }
			set {
				m_enmSmoothingMethod = value;
				// Runs a smoothing pass whenever Smoothing is on, even inside BeginUpdate, because
				// BeginUpdate only holds back events. Setting the method and the point count one
				// after another therefore smooths twice.
				SmoothChande();
				FireChange(D3ViewerApplicationChangedData.SmoothingMethod);
			}
		}

		/// <summary>
		/// SmoothingPoint を取得または設定する。
		/// </summary>
		public int SmoothingPoint { // スムージング点数
			get { return m_iSmoothingPoint; }
			set {
				m_iSmoothingPoint = value;
				SmoothChande();
				FireChange(D3ViewerApplicationChangedData.SmoothingPoint);
			}
		}

		/// <summary>
		/// D3DispMode を取得または設定する。
		/// </summary>
		public DisplayMethods D3DispMode {
			get { return m_enmD3DispMode; }
			set {
				// If the mode is rejected, the field keeps its old value and no event is raised.
				if (!this.IsValidD3DispMode(value)) {//指定されたdispModeが3Dの表示モードとして有効でなければ、例外を投げる
					throw new System.InvalidOperationException();
				}

				m_enmD3DispMode = value;
				FireChange(D3ViewerApplicationChangedData.D3DispMode);
			}
		}

		/// <summary>
		/// D2DispMode を取得または設定する。
		/// </summary>
		public DisplayMethods D2DispMode {
			get { return m_enmD2DispMode; }
			set {
				// WireFrame is always refused for 2D, and texture or brightness modes are refused
				// when the model lacks that image.
				if (!this.IsValidD2DispMode(value)) {//指定されたdispModeが、2Dの表示モードとして有効でなければ、例外を投げる
					throw new System.InvalidOperationException();
				}

				m_enmD2DispMode = value;
				FireChange(D3ViewerApplicationChangedData.D2DispMode);
			}
		}

		/// <summary>
		/// BackgroundColor を取得または設定する。
		/// </summary>
		public Color BackgroundColor { // 背景色
			get { return m_clrBackgroundColor; }
			set {
				m_clrBackgroundColor = value;
				FireChange(D3ViewerApplicationChangedData.BackgroundColor);
			}
		}

		public Color InvertedBackgroundColor {
			get {
				// The RGB channels are inverted and the result is fully opaque whatever the
				// original alpha was, so (10, 200, 255) becomes (245, 55, 0). This value is
				// computed on each read and raises no event of its own.
				return Color.FromArgb(255 - this.BackgroundColor.R, 255 - this.BackgroundColor.G, 255 - this.BackgroundColor.B);
			}
		}

		/// <summary>
		/// D2BackgroundColor を取得または設定する。
		/// </summary>
		public Color D2BackgroundColor { // 2D背景色
			get { return m_clrD2BackgroundColor; }
			set {
				m_clrD2BackgroundColor = value;
				FireChange(D3ViewerApplicationChangedData.D2BackgroundColor);
			}
		}

		/// <summary>
		/// D2Visible を取得または設定する。
		/// </summary>
		[Obsolete]
		public bool D2Visible { // 2D画面表示 ON/OFF
			get { return m_d2Visible; }
			set {
				m_d2Visible = value;
				FireChange(D3ViewerApplicationChangedData.D2Visible);
			}
		}

		/// <summary>
		/// GraphRatioZ を取得または設定する。
		/// </summary>
		[Obsolete]
		public double GraphRatioZ { // グラフZ量 (処理後にイベントが必要)
			get { return m_dGraphRatioZ; }
			set {
				m_dGraphRatioZ = value;
				FireChange(D3ViewerApplicationChangedData.GraphRatioZ);
			}
		}

		/// <summary>
		/// GraphRatioZOptionLock を取得または設定する。
		/// </summary>
		[Obsolete]
		public bool GraphRatioZOptionLock { // グラフZ量固定 ON/OFF(コマンドオプションで使用)
			get { return m_bGraphRatioZOptionLock; }
			set {
				m_bGraphRatioZOptionLock = value;
				FireChange(D3ViewerApplicationChangedData.GraphRatioZOptionLock);
			}
		}

		/// <summary>
		/// GraphRatioZOption を取得または設定する。
		/// </summary>
		[Obsolete]
		public double GraphRatioZOption { // グラフZ量(コマンドオプションで使用)
			get { return m_dGraphRatioZOption; }
			set {
				m_dGraphRatioZOption = value;
				FireChange(D3ViewerApplicationChangedData.GraphRatioZOption);
			}
		}

		/// <summary>
		/// Backing field for ScaleColor. The constructor sets it to white.
		/// </summary>
		Color m_scaleColor;
		public Color ScaleColor { // スケール表示色
			get { return m_scaleColor; }
			set {
				m_scaleColor = value;
				FireChange(D3ViewerApplicationChangedData.ScaleColor);
			}
		}

		/// <summary>
		/// AnalysisPosLockFlag を取得または設定する。
		/// </summary>
		[Obsolete]
		public bool[] AnalysisPosLockFlag { // グラフ位置固定 ON/OFF
			// Returns the internal array itself, so writing its elements changes this object
			// without going through FireChange.
			get { return m_bAnalysisPosLockFlag; }
			set {
				m_bAnalysisPosLockFlag = value;
				FireChange(D3ViewerApplicationChangedData.AnalysisPosLockFlag);
			}
		}

		/// <summary>
		/// AnalysisPosLock を取得または設定する。
		/// </summary>
		[Obsolete]
		public int[] AnalysisPosLock { // グラフ位置
			get { return m_iAnalysisPosLock; }
			set {
				// The reference is stored as given, not copied, so later changes made by the
				// caller's array show up here silently.
				m_iAnalysisPosLock = value;
				FireChange(D3ViewerApplicationChangedData.AnalysisPosLock);
			}
		}

		/// <summary>
		/// ProfileRangeMode を取得または設定する。
		/// </summary>
		[Obsolete]
		public int ProfileRangeMode {
			get { return m_iProfileRangeMode; }
			set {
				m_iProfileRangeMode = value;
				FireChange(D3ViewerApplicationChangedData.ProfileRangeMode);
			}
		}

		/// <summary>
		/// AnalysisMultiLine を取得または設定する。
		/// </summary>
		[Obsolete]
		public int AnalysisMultiLine {
			get { return m_iAnalysisMultiLine; }
			set {
				m_iAnalysisMultiLine = value;
				FireChange(D3ViewerApplicationChangedData.AnalysisMultiLine);
			}
		}

		/// <summary>
		/// PseudoColor を取得または設定する。
		/// </summary>
		public PseudoColors PseudoColor { // 着色をコンボから設定
			get { return m_pseudoColor; }
			set {
				// A user palette must exist before PseudoColors.User can be chosen. Either assign
				// PseudoPalette first or call SetPseudoPalette, which sets both at once.
				if ((value == PseudoColors.User) && (m_pseudoPalette == null)) {
					throw new System.InvalidOperationException();
				}
				m_pseudoColor = value;
				FireChange(D3ViewerApplicationChangedData.PseudoColor);
			}
		}

		/// <summary>
		/// PseudoPalette を取得または設定する。
		/// </summary>
		public Color[] PseudoPalette {
			get { return m_pseudoPalette; }
			set {
				// An empty array is always refused. Null is accepted only while PseudoColor is not
				// User, so a user palette cannot be removed while it is in use.
				if ((value != null) && (value.Length == 0)) {
					throw new System.InvalidOperationException();
				}
				if (this.PseudoColor == PseudoColors.User && value == null) {
					throw new System.InvalidOperationException();
				}
				m_pseudoPalette = value;
				FireChange(D3ViewerApplicationChangedData.PseudoPalette);
			}
		}

		/// <summary>
		/// D2PseudoColor を取得または設定する。
		/// </summary>
		public PseudoColors D2PseudoColor { // 着色をコンボから設定
			get { return m_d2PseudoColor; }
			set {
				// Same rule as PseudoColor, but checked against the 2D palette, which is
				// independent of the 3D one.
				if ((value == PseudoColors.User) && (m_d2PseudoPalette == null)) {
					throw new System.InvalidOperationException();
				}
				m_d2PseudoColor = value;
				FireChange(D3ViewerApplicationChangedData.D2PseudoColor);
			}
		}

		/// <summary>
		/// D2PseudoPalette を取得または設定する。
		/// </summary>
		public Color[] D2PseudoPalette {
			get { return m_d2PseudoPalette; }
			set {
				// Empty arrays are always refused, and null is refused while D2PseudoColor is
				// User.
				if ((value != null) && (value.Length == 0)) {
					throw new System.InvalidOperationException();
				}
				if (this.D2PseudoColor == PseudoColors.User && value == null) {
					throw new System.InvalidOperationException();
				}
				m_d2PseudoPalette = value;
				FireChange(D3ViewerApplicationChangedData.D2PseudoPalette);
			}
		}

		/// <summary>
		/// DivideCountX を取得または設定する。
		/// </summary>
		public int DivideCountX { // ポリゴン分割数
			get { return m_divideCountX; }
			set {
				// The bounds are inclusive and depend on the assigned model. With ImageWidth 512,
				// values 1 to 512 pass and 0 or 513 throw without changing anything. X and Y both
				// report under the single DivideCount tag.
				if ((value >= 1) && (value <= m_modelData.ImageWidth)) {
					m_divideCountX = value;
					FireChange(D3ViewerApplicationChangedData.DivideCount);
				} else {
					throw new OutOfRangeException(value, 1, m_modelData.ImageWidth);
				}
			}
		}

		/// <summary>
		/// DivideCountY を取得または設定する。
		/// </summary>
		public int DivideCountY { // ポリゴン分割数
			get { return m_divideCountY; }
			set {
				// Checked against ImageHeight, so this needs ModelData to have been assigned
				// first.
				if ((value >= 1) && (value <= m_modelData.ImageHeight)) {
					m_divideCountY = value;
					FireChange(D3ViewerApplicationChangedData.DivideCount);
				} else {
					throw new OutOfRangeException(value, 1, m_modelData.ImageHeight);
				}
			}
		}

		/// <summary>
		/// DivideCount を取得または設定する。
		/// 廃止済みの API。DivideCountX/Y の使用を推奨。
		/// </summary>
		[Obsolete]
		public int DivideCount {
			// Both accessors always throw, so callers must use DivideCountX and DivideCountY.
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// InvertZ を取得または設定する。
		/// </summary>
		public bool InvertZ { // 逆転表示
			get { return m_invertZ; }
			set {
				m_invertZ = value;
				FireChange(D3ViewerApplicationChangedData.InvertZ);
			}
		}

		/// <summary>
		/// 表示する Z の倍率: D3RatioZ に、InvertZ のときは -1 をかけたもの。
		/// </summary>
		internal double D3ScaleZ {
			// With D3RatioZ 2.5, this returns 2.5 normally and -2.5 when InvertZ is on. It is
			// derived on each read and has no field of its own.
			get { return (m_invertZ ? -1.0 : 1.0) * m_dD3RatioZ; }
		}

		/// <summary>
		/// EnablePerspective を取得または設定する。
		/// </summary>
		public bool EnablePerspective {
			get { return m_enablePerspective; }
			set {
				m_enablePerspective = value;
				FireChange(D3ViewerApplicationChangedData.EnablePerspective);
			}
		}

		/// <summary>
		/// MeshEnable を取得または設定する。
		/// </summary>
		public bool MeshEnable {
			get { return m_meshEnable; }
			set {
				m_meshEnable = value;
				FireChange(D3ViewerApplicationChangedData.MeshEnable);
			}
		}

		/// <summary>
		/// MeshColor を取得または設定する。
		/// </summary>
		public Color MeshColor { // MESH線カラー
			get { return m_meshColor; }
			set {
				m_meshColor = value;
				FireChange(D3ViewerApplicationChangedData.MeshColor);
			}
		}

		/// <summary>
		/// MeshDivideCountX を取得または設定する。
		/// </summary>
		public int MeshDivideCountX { // MESH線分割量
			get { return m_meshDivideCountX; }
			set {
				// Uses the same inclusive 1 to ImageWidth bound as DivideCountX, but reports under
				// the MeshDivideCount tag.
				if ((value >= 1) && (value <= m_modelData.ImageWidth)) {
					m_meshDivideCountX = value;
					FireChange(D3ViewerApplicationChangedData.MeshDivideCount);
				} else {
					throw new OutOfRangeException(value, 1, m_modelData.ImageWidth);
				}
			}
		}

		/// <summary>
		/// MeshDivideCountY を取得または設定する。
		/// </summary>
		public int MeshDivideCountY { // MESH線分割量
			get { return m_meshDivideCountY; }
			set {
				if ((value >= 1) && (value <= m_modelData.ImageHeight)) {
					m_meshDivideCountY = value;
					FireChange(D3ViewerApplicationChangedData.MeshDivideCount);
				} else {
					throw new OutOfRangeException(value, 1, m_modelData.ImageHeight);
				}
			}
		}

		/// <summary>
		/// MeshDivideCount を取得または設定する。
		/// 廃止済みの API。MeshDivideCountX/Y の使用を推奨。
		/// </summary>
		[Obsolete]
		public int MeshDivideCount {
			// Throws on every access. The X and Y properties replace it.
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		#region 輝度プロファイル属性

		/// <summary>
		/// SectionProfileRoi を取得または設定する。
		/// </summary>
		[Obsolete]
		public LineRoi SectionProfileRoi { //輝度プロファイル、縦断面属性
				// The value is stored as given and the change is reported under the
				// SectionProfileRoi tag.
				get { return m_sectionProfileRoi; }
				set {
					m_sectionProfileRoi = value;
					FireChange(D3ViewerApplicationChangedData.SectionProfileRoi);
				}
		}

		/// <summary>
		/// ShowSectionProfile を取得または設定する。
		/// </summary>
		[Obsolete]
		public bool ShowSectionProfile {
			get { return m_showSectionProfile; }
			set {
				m_showSectionProfile = value;
				FireChange(D3ViewerApplicationChangedData.ShowSectionProfile);
			}
		}

		/// <summary>
		/// SectionProfileColor を取得または設定する。
		/// </summary>
		[Obsolete]
		public Color SectionProfileColor {
			get { return m_sectionProfileColor; }
			set {
				m_sectionProfileColor = value;
				FireChange(D3ViewerApplicationChangedData.SectionProfileColor);
			}
		}
		#endregion // 輝度プロファイル属性

		/// <summary>
		/// LightData を取得する。
		/// </summary>
		public D3ViewerLightData LightData {
			// Read-only because this object owns the instance and is subscribed to its Change
			// event. Changes are made on the returned object and come back through FieldChanged.
			get { return m_lightData; }
		}

		/// <summary>
		/// ClippingData を取得する。
		/// </summary>
		public D3ViewerClippingData ClippingData {
			get { return m_clippingData; }
		}

		/// <summary>
		/// WireframeData を取得する。
		/// </summary>
		public D3ViewerWireframeData WireframeData {
			get { return m_wireframeData; }
		}

		/// <summary>
		/// MixShadingData を取得する。
		/// </summary>
		public D3ViewerMixShadingData MixShadingData {
			get { return m_mixShadingData; }
		}

		/// <summary>
		/// BrightnessClippingData を取得する。
		/// </summary>
		public D3ViewerBrightnessClippingData BrightnessClippingData {
			get { return m_brightnessClippingData; }
		}

		/// <summary>
		/// ColorGuideStyle を取得または設定する。
		/// </summary>
		public ColorGuideStyle ColorGuideStyle {
			get { return m_colorGuideStyle; }
			set {
				m_colorGuideStyle = value;
				FireChange(D3ViewerApplicationChangedData.ColorGuideStyle);
			}
		}

		/// <summary>
		/// D2ColorGuideLocation を取得または設定する。
		/// </summary>
		public Point D2ColorGuideLocation {
			get { return m_d2ColorGuideLocation; }
			set {
				m_d2ColorGuideLocation = value;
				FireChange(D3ViewerApplicationChangedData.D2ColorGuideLocation);
			}
		}

		/// <summary>
		/// D2ColorGuideSize を取得または設定する。
		/// </summary>
		public Size D2ColorGuideSize {
			get { return m_d2ColorGuideSize; }
			set {
				m_d2ColorGuideSize = value;
				FireChange(D3ViewerApplicationChangedData.D2ColorGuideSize);
			}
		}

		/// <summary>
		/// Font を取得または設定する。
		/// </summary>
		public Font Font {
			get { return m_font; }
			set {
				m_font = value;
				FireChange(D3ViewerApplicationChangedData.Font);
			}
		}

		/// <summary>
		/// PerspectiveAngle を取得または設定する。
		/// </summary>
		public double PerspectiveAngle {
			get { return m_perspectiveAngle; }
			set {
				// Accepts angles in the half-open range above 0 up to and including π. For
				// example, π/4 and π pass, while 0 and negative values throw.
				if ((value <= 0.0) || (value > System.Math.PI)) {
					throw new ArgumentException();
				}
				m_perspectiveAngle = value;
				FireChange(D3ViewerApplicationChangedData.PerspectiveAngle);
			}
		}

		/// <summary>
		/// ExpandHeightRange を取得または設定する。
		/// </summary>
		public bool ExpandHeightRange {
			get { return m_expandHeightRange; }
			set {
				m_expandHeightRange = value;
				FireChange(D3ViewerApplicationChangedData.ExpandHeightRange);
			}
		}

		/// <summary>
		/// SurfaceDrawingMethod を取得または設定する。
		/// </summary>
		public SurfaceDrawingMethods SurfaceDrawingMethod {
			get { return m_surfaceDrawingMethod; }
			set {
				m_surfaceDrawingMethod = value;
				FireChange(D3ViewerApplicationChangedData.SurfaceDrawingMethod);
			}
		}

		/// <summary>
		/// TextureSurfaceBlendRatio を取得または設定する。
		/// </summary>
		public double TextureSurfaceBlendRatio {
			get {
				return m_textureSurfaceBlendRatio;
			}
			set {
				// Both ends are inclusive, so 0.0 and 1.0 are accepted and 1.01 throws.
				if ((value < 0.0) || (value > 1.0)) {
					throw new System.ArgumentOutOfRangeException();
				}

				m_textureSurfaceBlendRatio = value;
				FireChange(D3ViewerApplicationChangedData.TextureSurfaceBlendRatio);
			}
		}

		/// <summary>
		/// Write-only and raises no event. Setting it does not recheck values that were validated
		/// against an earlier model.
		/// </summary>
		internal D3ViewerModelData ModelData {
			set {
				m_modelData = value;
			}
		}

		/// <summary>
		/// このオブジェクトのコピーを作成する。
		/// </summary>
		/// <returns>作成したコピー。</returns>
		public virtual Object Clone() {
			// The copy starts from the constructor defaults and every setting is assigned below.
			// The copy starts with no Change subscribers and no model data.
			D3ViewerApplicationData Result = new D3ViewerApplicationData();
			//Members、By Value
			Result.m_dSliceZPos = m_dSliceZPos;
			// m_updating is not copied, so a copy made during BeginUpdate starts with events
			// enabled.
			Result.m_dD3DispScaleZ = m_dD3DispScaleZ;
			Result.m_bD3DispZLock = m_bD3DispZLock;
			Result.m_bD3DispScaleLine = m_bD3DispScaleLine;
			Result.m_bD3DispAxes = m_bD3DispAxes;
			Result.m_bD3DispArrow = m_bD3DispArrow;
			Result.m_bD3AxesHideText = m_bD3AxesHideText;
			Result.m_axesNumberAutoMove = m_axesNumberAutoMove;
			Result.m_graduationXDivide = m_graduationXDivide;
			Result.m_graduationYDivide = m_graduationYDivide;
			Result.m_graduationZDivide = m_graduationZDivide;
			Result.m_bD3RatioZLock = m_bD3RatioZLock;
			Result.m_dD3RatioZ = m_dD3RatioZ;
			Result.m_bD3RatioZOptionLock = m_bD3RatioZOptionLock;
			Result.m_dD3RatioZOption = m_dD3RatioZOption;
			Result.m_bAngleLock = m_bAngleLock;
			Result.m_dAngleX = m_dAngleX;
			Result.m_dAngleY = m_dAngleY;
			Result.m_dAngleZ = m_dAngleZ;
			Result.m_dZoom = m_dZoom;
			Result.m_bSmoothing = m_bSmoothing;
			Result.m_enmSmoothingMethod = m_enmSmoothingMethod;
			Result.m_iSmoothingPoint = m_iSmoothingPoint;
			Result.m_enmD3DispMode = m_enmD3DispMode;
			Result.m_enmD2DispMode = m_enmD2DispMode;
			Result.m_clrBackgroundColor = m_clrBackgroundColor;
			// Color 構造体であり、代入できるので特殊処理しない。
			Result.m_clrD2BackgroundColor = m_clrD2BackgroundColor;
			// Color 構造体であり、代入できるので特殊処理しない。
			Result.m_d2Visible = m_d2Visible;
			Result.m_dGraphRatioZ = m_dGraphRatioZ;
			Result.m_bGraphRatioZOptionLock = m_bGraphRatioZOptionLock;
			Result.m_dGraphRatioZOption = m_dGraphRatioZOption;
			Result.m_iProfileRangeMode = m_iProfileRangeMode;
			Result.m_iAnalysisMultiLine = m_iAnalysisMultiLine;
			Result.m_pseudoColor = m_pseudoColor;
			Result.m_d2PseudoColor = m_d2PseudoColor;
			Result.m_divideCountX = m_divideCountX;
			Result.m_divideCountY = m_divideCountY;
			// Members、配列データの特殊
			Result.m_bAnalysisPosLockFlag = new bool[m_bAnalysisPosLockFlag.Length];
			// A null palette is left as the constructor's null. A non-null one gets its own array,
			// so changing the copy's elements leaves the source unchanged.
			if (m_pseudoPalette != null) {
				Result.m_pseudoPalette = this.m_pseudoPalette.Clone() as Color[];
			}
			if (m_d2PseudoPalette != null) {
				Result.m_d2PseudoPalette = this.m_d2PseudoPalette.Clone() as Color[];
			}
			// Copies element by element into an array of the source's length, so the copy does not
			// share the lock-flag array.
			for (int I1 = 0; I1 < Result.m_bAnalysisPosLockFlag.Length; I1++) {
				Result.m_bAnalysisPosLockFlag[I1] = m_bAnalysisPosLockFlag[I1];
			}
			// The position array is reallocated and filled the same way, with its length taken
			// from the source.
			Result.m_iAnalysisPosLock = new int[m_iAnalysisPosLock.Length];
			for (int I1 = 0; I1 < Result.m_iAnalysisPosLock.Length; I1++) {
				Result.m_iAnalysisPosLock[I1] = m_iAnalysisPosLock[I1];
			}
			Result.m_invertZ = m_invertZ;
			Result.m_enablePerspective = m_enablePerspective;
			Result.m_meshColor = m_meshColor;
			Result.m_meshDivideCountX = m_meshDivideCountX;
			Result.m_meshDivideCountY = m_meshDivideCountY;
			Result.m_meshEnable = m_meshEnable;
			Result.m_scaleColor = m_scaleColor;
			Result.m_sectionProfileRoi = m_sectionProfileRoi;
			Result.m_showSectionProfile = m_showSectionProfile;
			Result.m_sectionProfileColor = m_sectionProfileColor;
			// Each sub-object is cloned and subscribed to the copy's FieldChanged, so its changes
			// report to the copy and never to the original. The copy's own constructor-made
			// sub-objects are replaced here.
			Result.m_lightData = (D3ViewerLightData)m_lightData.Clone();
			Result.m_lightData.Change += new EventHandler(Result.FieldChanged);
			Result.m_clippingData = (D3ViewerClippingData)m_clippingData.Clone();
			Result.m_clippingData.Change += new EventHandler(Result.FieldChanged);
			Result.m_wireframeData = (D3ViewerWireframeData)m_wireframeData.Clone();
			Result.m_wireframeData.Change += new EventHandler(Result.FieldChanged);
			Result.m_mixShadingData = (D3ViewerMixShadingData)m_mixShadingData.Clone();
			Result.m_mixShadingData.Change += new EventHandler(Result.FieldChanged);
			Result.m_brightnessClippingData = (D3ViewerBrightnessClippingData)m_brightnessClippingData.Clone();
			Result.m_brightnessClippingData.Change += new EventHandler(Result.FieldChanged);
			Result.m_colorGuideStyle = m_colorGuideStyle;
			Result.m_d2ColorGuideLocation = m_d2ColorGuideLocation;
			Result.m_d2ColorGuideSize = m_d2ColorGuideSize;
			// A null font stays null in the copy. Otherwise the copy gets its own Font from
			// Font.Clone.
			if (m_font != null) {
				Result.m_font = (Font)(m_font.Clone());
			}
			Result.m_perspectiveAngle = m_perspectiveAngle;
			Result.m_expandHeightRange = m_expandHeightRange;
			Result.m_surfaceDrawingMethod = m_surfaceDrawingMethod;
			Result.m_textureSurfaceBlendRatio = m_textureSurfaceBlendRatio;
			return Result;
		}

		/// <summary>
		/// 指定された表示モードが、3D表示モードとして有効かどうかを判定する。
		/// </summary>
		public bool IsValidD3DispMode(DisplayMethods dispMode) {
			// Only modes that need an image are checked: texture and texture blend need
			// DibTexture, and Brightness needs DibBrightness. Every other mode, WireFrame
			// included, is valid and does not touch the model data.
			switch (dispMode) {
				case DisplayMethods.Texture:
				case DisplayMethods.TextureSurfaceBlend:
					if (m_modelData.DibTexture == null) {
						return false;
					}
					break;
				case DisplayMethods.Brightness:
					if (m_modelData.DibBrightness == null) {
						return false;
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// 指定された表示モードが、2D表示モードとして有効かどうかを判定する。
		/// </summary>
		public bool IsValidD2DispMode(DisplayMethods dispMode) {
			// Unlike the 3D check, WireFrame is always rejected here. Values not listed fall
			// through and count as valid.
			switch (dispMode) {
				case DisplayMethods.Texture:
				case DisplayMethods.TextureSurfaceBlend:
					if (m_modelData.DibTexture == null) {
						return false;
					}
					break;

				case DisplayMethods.Surface:
					break;

				case DisplayMethods.WireFrame:
					return false;

				case DisplayMethods.Brightness:
					if (m_modelData.DibBrightness == null) {
						return false;
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// Z 強調比を現在のモデルデータのサイズに合わせて最適化する。
		/// </summary>
		public void OptimizeRatioZ() {
			// Sets the Z ratio so the height range is drawn at one third of the larger XY size. X
			// 1000, Y 800 and Z 100 give 1000 / 100 / 3 ≈ 3.33.
			double maxSizeXY = System.Math.Max(m_modelData.XSizeNM, m_modelData.YSizeNM);

			// Goes through the D3RatioZ setter, so a D3RatioZ change is raised. The division is
			// floating point, so a ZSizeNM of 0 gives infinity rather than an exception.
			this.D3RatioZ = maxSizeXY / m_modelData.ZSizeNM * (1.0 / 3.0);
		}

		/// <summary>
		/// 線の間隔より分割量を計算する。
		/// </summary>
		/// <param name="xLength">X 方向の線の間隔。</param>
		/// <param name="yLength">Y 方向の線の間隔。</param>
		public void SetDivideLength(double xLength, double yLength) {
			// Truncates toward zero, so an XSize of 512 with a spacing of 100 gives 5 divisions.
			// The fields are written directly, without DivideCountX's 1 to ImageWidth check.
			m_divideCountX = ((int)(m_modelData.XSize / xLength));
			m_divideCountY = ((int)(m_modelData.YSize / yLength));
			FireChange(D3ViewerApplicationChangedData.DivideCount);
		}

		/// <summary>
		/// 分割線の間隔よりメッシュの分割量を計算する。
		/// </summary>
		/// <param name="xLength">X 方向の線の間隔。</param>
		/// <param name="yLength">Y 方向の線の間隔。</param>
		public void SetMeshDivideLength(double xLength, double yLength) {
			// Works like SetDivideLength but for the mesh counts, again skipping the range check
			// in the mesh properties.
			m_meshDivideCountX = ((int)(m_modelData.XSize / xLength));
			m_meshDivideCountY = ((int)(m_modelData.YSize / yLength));
			FireChange(D3ViewerApplicationChangedData.MeshDivideCount);
		}

		/// <summary>
		/// ユーザ定義のパレットを設定する。
		/// </summary>
		public void SetPseudoPalette(Color[] palette) {
			// Sets the palette and switches to User in one step, so the ordering rules of the
			// PseudoColor and PseudoPalette setters are avoided. Only the PseudoPalette tag is
			// raised, even though PseudoColor changes too.
			if (palette == null) {
				throw new NullReferenceException();
			}
			if (palette.Length == 0) {
				throw new ArgumentException();
			}

			// The caller's array is stored by reference, so later changes to it alter the palette
			// without raising Change.
			m_pseudoPalette = palette;
			m_pseudoColor = PseudoColors.User;
			FireChange(D3ViewerApplicationChangedData.PseudoPalette);
		}

		/// <summary>
		/// ユーザ定義のパレットを設定する。
		/// </summary>
		public void SetD2PseudoPalette(Color[] palette) {
			if (palette == null) {
				throw new NullReferenceException();
			}
			if (palette.Length == 0) {
				throw new ArgumentException();
			}

			// The same one-step switch as SetPseudoPalette, applied to the 2D palette and
			// D2PseudoColor.
			m_d2PseudoPalette = palette;
			m_d2PseudoColor = PseudoColors.User;
			FireChange(D3ViewerApplicationChangedData.D2PseudoPalette);
		}

		/// <summary>
		/// プロパティを更新する準備を行う。
		/// </summary>
		public void BeginUpdate() {
			// There is no nesting count, so a single EndUpdate ends any number of BeginUpdate
			// calls. Changes made in between are dropped, not queued.
			m_updating = true;
		}

		/// <summary>
		/// プロパティの更新を完了し、Change イベントを発生させる。
		/// </summary>
		public void EndUpdate() {
			m_updating = false; //ChangeEvent が発生したとき、FireChange メソッドで、状態を見て何もしない可能性があるのでこれを先に持ってくる必要がある
			// One Update tag stands for everything changed during the update, so listeners must
			// reread all the settings they depend on.
			FireChange(D3ViewerApplicationChangedData.Update);
		}

		/// <summary>
		/// プロパティの更新を完了する。Change イベントは発生させない。
		/// </summary>
		internal void EndUpdateNoEvent() {
			// Ends the update silently, so changes made during it are never announced.
			m_updating = false;
		}

		/// <summary>
		/// スムージングを行う。
		/// </summary>
		private void SmoothChande() {
			// Needs ModelData and its HeightData whenever Smoothing is on. When it is off, the
			// model is not touched.
			if (this.Smoothing) {
				m_modelData.HeightData.MakeSmoothedData(this.SmoothingMethod, this.SmoothingPoint);
			}
		}

		/// <summary>
		/// 配下のデータが書き換えられた時の処理
		/// </summary>
		private void FieldChanged(object sender, EventArgs e) {
			// Maps the sender to a tag by reference identity. A sender that is not one of the five
			// current sub-objects is ignored. The call still passes through FireChange, so it is
			// muted during an update.
			if (_change != null) {
				if (sender == m_lightData) {
					FireChange(D3ViewerApplicationChangedData.LightData);
				} else if (sender == m_clippingData) {
					FireChange(D3ViewerApplicationChangedData.ClippingData);
				} else if (sender == m_wireframeData) {
					FireChange(D3ViewerApplicationChangedData.WireframeData);
				} else if (sender == m_mixShadingData) {
					FireChange(D3ViewerApplicationChangedData.MixShadingData);
				} else if (sender == m_brightnessClippingData) {
					FireChange(D3ViewerApplicationChangedData.BrightnessClippingData);
				}
			}
		}

		/// <summary>
		/// 設定値が変更されたときに発生する。
		/// </summary>
		public event D3ViewerApplicationDataChangedEventHandler Change {
			// Synchronized locks on this instance, the same lock OnChange holds, so adding or
			// removing a handler waits while an event is being raised.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _change += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _change -= value; }
		}

		/// <summary>
		/// 更新中（BeginUpdate ～ EndUpdate）でなければ Change イベントを発生させる。
		/// </summary>
		private void FireChange(D3ViewerApplicationChangedData changedData) {
			// The only point where the update flag is checked. Every setter, FieldChanged and
			// EndUpdate raise events through here.
			if (!m_updating) {
				OnChange(this, new D3ViewerApplicationDataChangedEventArgs(changedData));
			}
		}

		/// <summary>
		/// Handlers run while the instance lock is held. A handler that waits on another thread
		/// which needs this object's lock will block.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected void OnChange(object sender, D3ViewerApplicationDataChangedEventArgs e) {
			if (_change != null) {
				_change(sender, e);
			}
		}
	}
}
