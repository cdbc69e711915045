/*
 * Keeps an image model made of comment text, lateral and height calibrations with their units,
 * texture and brightness Dib images and HeightData, and derives physical sizes from them. Most
 * setters, and Change events forwarded from the attached Dib and HeightData objects, go through
 * FireChange, which raises Change tagged with a D3ViewerModelChangedData value. Between
 * BeginUpdate and EndUpdate the updating flag suppresses those events, and EndUpdate then raises a
 * single Update. ConvertLength turns sizes in the calibration units into nanometres.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using MiraTo.D3Viewer.Core.Utility;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// D3ViewerModelData の概要の説明です。
	/// </summary>
	public partial class D3ViewerModelData : ICloneable
	{
		#region フィールド
		private string		m_strComment;
		private double		m_dRealSizePerPixX;
		private double		m_dRealSizePerPixY;
		private int			m_iImageWidth;
		private int			m_iImageHeight;
		private double		m_dCalibration;
		private string		m_strCalibrationUnit;
		private double		m_dGCalibration;
		private string		m_strGCalibrationUnit;
		private int			m_lExistMax;
		private Dib			m_dibTexture;
		private Dib			m_dibBrightness;
		private HeightData	m_heightData;
		private bool		m_updating;
		#endregion

		/// <summary>
		/// Fields are assigned directly instead of through the setters, so the copy fires no Change
		/// here and adds no subscriptions to the copied Dib and HeightData objects. The updating
		/// flag is not copied.
		/// </summary>
		public virtual object Clone() {
			D3ViewerModelData cloned = new D3ViewerModelData();

			cloned.m_strComment = (string)(ObjectUtil.Clone(m_strComment));
			cloned.m_dRealSizePerPixX = m_dRealSizePerPixX;
			cloned.m_dRealSizePerPixY = m_dRealSizePerPixY;
			cloned.m_iImageWidth = m_iImageWidth;
			cloned.m_iImageHeight = m_iImageHeight;
			cloned.m_dCalibration = m_dCalibration;
			cloned.m_strCalibrationUnit = (string)(ObjectUtil.Clone(m_strCalibrationUnit));
			cloned.m_dGCalibration = m_dGCalibration;
			cloned.m_strGCalibrationUnit = (string)(ObjectUtil.Clone(m_strGCalibrationUnit));
			cloned.m_lExistMax = m_lExistMax;
			cloned.m_dibTexture = (Dib)(ObjectUtil.Clone(m_dibTexture));
			cloned.m_dibBrightness = (Dib)(ObjectUtil.Clone(m_dibBrightness));
			cloned.m_heightData = (HeightData)(ObjectUtil.Clone(m_heightData));

			return cloned;
		}

		#region プロパティ

		public string Comment
		{
			get{ return m_strComment; }
			set {
				m_strComment = value;
				FireChange(D3ViewerModelChangedData.Comment);
			}
		}

		[Obsolete()]
		public double RealSizePerPixX
		{
			get{ return m_dRealSizePerPixX; }
			set {
				m_dRealSizePerPixX = value;
				FireChange(D3ViewerModelChangedData.RealSizePerPixX);
			}
		}

		[Obsolete()]
		public double RealSizePerPixY
		{
			get{ return m_dRealSizePerPixY; }
			set {
				m_dRealSizePerPixY = value;
				FireChange(D3ViewerModelChangedData.RealSizePerPixY);
			}
		}

		public Size ImageSize
		{
			get{
				return new Size(m_iImageWidth, m_iImageHeight);
			}
		}

		/// <summary>
		/// The ImageWidth and ImageHeight setters do not call FireChange, so changing the image
		/// size alone raises no Change.
		/// </summary>
		public int ImageWidth
		{
			get{ return m_iImageWidth; }
			set {
				m_iImageWidth = value;
			}
		}

		public int ImageHeight
		{
			get{ return m_iImageHeight; }
			set {
				m_iImageHeight = value;
			}
		}

		public double Calibration
		{
			get{ return m_dCalibration; }
			set {
				m_dCalibration = value;
				FireChange(D3ViewerModelChangedData.Calibration);
			}
		}

		public string CalibrationUnit
		{
			get{ return m_strCalibrationUnit; }
			set {
				m_strCalibrationUnit = value;
				FireChange(D3ViewerModelChangedData.CalibrationUnit);
			}
		}

		public double GCalibration
		{
			get{ return m_dGCalibration; }
			set {
				m_dGCalibration = value;
				FireChange(D3ViewerModelChangedData.GCalibration);
			}
		}

		public string GCalibrationUnit
		{
			get{ return m_strGCalibrationUnit; }
			set {
				m_strGCalibrationUnit = value;
				FireChange(D3ViewerModelChangedData.GCalibrationUnit);
			}
		}

		[Obsolete()]
		public int ExistMax
		{
			get{ return m_lExistMax; }
			set {
				m_lExistMax = value;
				FireChange(D3ViewerModelChangedData.ExistMax);
			}
		}

		public Dib DibTexture
		{
			get{ return m_dibTexture; }
			set {
				// Unsubscribing with a newly created delegate works because delegate equality
				// compares target and method, so the old image stops forwarding its changes here.
				// The new value is subscribed unconditionally, so it must not be null.
				if(m_dibTexture != null){
					m_dibTexture.Change -= new EventHandler(DibTexture_Change);
				}
				m_dibTexture = value;
				m_dibTexture.Change += new EventHandler(DibTexture_Change);
				FireChange(D3ViewerModelChangedData.DibTexture);
			}
		}

		public Dib DibBrightness
		{
			get{ return m_dibBrightness; }
			set {
				if(m_dibBrightness != null){
					m_dibBrightness.Change -= new EventHandler(DibBrightness_Change);
				}
				m_dibBrightness = value;
				m_dibBrightness.Change += new EventHandler(DibBrightness_Change);
				FireChange(D3ViewerModelChangedData.DibBrightness);
			}
		}

		public HeightData HeightData
		{
			get{ return m_heightData; }
			set {
				if(m_heightData != null){
					m_heightData.Change -= new EventHandler(HeightData_Change);
				}
				m_heightData = value;
				m_heightData.Change += new EventHandler(HeightData_Change);
				FireChange(D3ViewerModelChangedData.HeightData);
			}
		}

		/// <summary>
		/// Width in the lateral calibration unit, e.g. 512 pixels at Calibration 0.5 gives 256.
		/// YSize uses the same Calibration.
		/// </summary>
		public double XSize
		{
			get{ return ImageWidth*Calibration; }
		}

		public double YSize
		{
			get{ return ImageHeight*Calibration; }
		}

		/// <summary>
		/// GCalibration times 65535, e.g. 0.01 gives 655.35 in GCalibrationUnit.
		/// </summary>
		public double ZSize
		{
			get{ return GCalibration*65535; }
		}

		/// <summary>
		/// XSize converted by ConvertLength, e.g. 256 in "um" gives 256000. An unknown unit throws
		/// ArgumentException.
		/// </summary>
		public double XSizeNM
		{
			get{ return ConvertLength(XSize, CalibrationUnit); }
		}

		public double YSizeNM
		{
			get{ return ConvertLength(YSize, CalibrationUnit); }
		}

		public double ZSizeNM
		{
			get{ return ConvertLength(ZSize, GCalibrationUnit); }
		}
		#endregion

		#region 関数
		/// <summary>
		/// Divides by Calibration and truncates toward zero, e.g. 10.9 at Calibration 2 gives 5.45
		/// and then 5. RealToPixelY uses the same Calibration.
		/// </summary>
		public int RealToPixelX(double real)
		{
			return (int)(real/Calibration);
		}

		public int RealToPixelY(double real)
		{
			return (int)(real/Calibration);
		}

		public int RealToHeigt(double real)
		{
			return (int)(real/GCalibration);
		}

		/// <summary>
		/// Averages the heights on the image border as the base plane. The top and bottom rows take
		/// every x, and the side columns skip the corners so nothing is counted twice. For 4x3
		/// there are 8+2=10 samples, and the divisor (3+4)*2-4 is 10. The sum is an int, and the
		/// integer division truncates.
		/// </summary>
		public int DetectBasePlaneHeight()
		{
			int sum = 0;

			{
				int x = 0;
				while(x < ImageWidth){
					sum += this.HeightData.GetHeight(x, 0);
					sum += this.HeightData.GetHeight(x, ImageHeight-1);
					x++;
				}
			}
			{
				int y = 1;
				while(y < ImageHeight-1){
					sum += this.HeightData.GetHeight(0, y);
					sum += this.HeightData.GetHeight(ImageWidth-1, y);
					y++;
				}
			}

			// For a 1x1 image the divisor is (1+1)*2-4 = 0, so the integer division throws
			// DivideByZeroException.
			return sum/((ImageHeight+ImageWidth)*2-4);
		}

		/// <summary>
		/// Sets the updating flag. While it is set, FireChange raises no Change event.
		/// EndUpdate then raises a single Update change.
		/// </summary>
		public void BeginUpdate()
		{
			this.m_updating = true;
		}

		/// <summary>
		/// Clearing the flag first lets the Update event pass FireChange's check. The flag is a
		/// single bool, not a counter, so the first EndUpdate ends nested BeginUpdate calls.
		/// </summary>
		public void EndUpdate()
		{
			this.m_updating = false;
			FireChange(D3ViewerModelChangedData.Update);
		}

		/// <summary>
		/// EndUpdateだと、再度EventがFireされて意味がないため定義。
		/// </summary>
		internal void EndUpdateNoEvent()
		{
			// Only clears the flag, so changes made while updating stay unreported unless the
			// caller signals them.
			this.m_updating = false;
		}
		#endregion

		#region イベントハンドラ
		/// <summary>
		/// Each of these handlers forwards a change from an attached object as a model change
		/// tagged with that object's kind, subject to the updating flag.
		/// </summary>
		private void DibTexture_Change(object sender, EventArgs e)
		{
			FireChange(D3ViewerModelChangedData.DibTexture);
		}

		private void DibBrightness_Change(object sender, EventArgs e)
		{
			FireChange(D3ViewerModelChangedData.DibBrightness);
		}

		private void HeightData_Change(object sender, EventArgs e)
		{
			FireChange(D3ViewerModelChangedData.HeightData);
		}
		#endregion

		#region privateメソッド
		/// <summary>
		/// 更新中（BeginUpdate ～ EndUpdate）でなければ Change を発生させる。
		/// </summary>
		private void FireChange(D3ViewerModelChangedData changedData)
		{
			// While updating, both setter changes and forwarded child changes are dropped, not
			// queued.
			if (!m_updating) {
				OnChange(this, new D3ViewerModelDataChangedEventArgs(changedData));
			}
		}

		/// <summary>
		/// 長さを nm に換算する。単位は nm、um（μm、µm）、mm。
		/// </summary>
		private static double ConvertLength(double length, string unit)
		{
			// Units must match exactly, including case. A null or unrecognised unit leaves the
			// switch and throws ArgumentException with the unit as message. Example: 2.5 in "mm"
			// gives 2500000 nm.
			switch (unit) {
				case "nm":
					return length;
				case "um":
				case "\u03bcm":
				case "\u00b5m":
					return length * 1000.0;
				case "mm":
					return length * 1000000.0;
			}
			throw new ArgumentException(unit);
		}
		#endregion

		#region protectedメソッド
		protected void OnChange(object o, D3ViewerModelDataChangedEventArgs e)
		{
			// Copying the event to a local before the null check keeps a handler list that becomes
			// null in between from being invoked.
			D3ViewerModelDataChangedEventHandler handler = Change;
			if (handler != null) handler(o, e);
		}
		#endregion

		#region イベント
		public event D3ViewerModelDataChangedEventHandler Change;
		#endregion
	}
}
