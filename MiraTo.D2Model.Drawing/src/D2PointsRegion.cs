/*
 * Renders a region given as pixel points. The points are grouped into horizontal runs, the runs
 * are painted white on black into a bitmap the size of their bounding box, and black is made
 * transparent. A color matrix then tints the white to Color, with alpha taken from Transparency.
 * The same runs answer IsIncluded hit tests. Changing Color, Transparency or the points rebuilds
 * the image attributes or bitmap at once, unless BeginUpdate was called; EndUpdate then rebuilds
 * both.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Diagnostics;
using System.Collections;

namespace MiraTo.D2Model.Drawing
{
	public class D2PointsRegion : ID2Model, IDisposable
	{
		int iWidth;
		int iHeight;
		
		bool bEnabled = true;
		ArrayList lineList = null;
		System.Drawing.Color color = Color.Empty;
		int iTransparency = 0;
		ImageAttributes imageAttr = new ImageAttributes();
		Bitmap bmp = null;
		/// <summary>
		/// Bounding box of the points in drawing coordinates; the bitmap covers exactly this box
		/// and is drawn at its position, and it stays empty when no points were given.
		/// </summary>
		Rectangle rectBounds;
		/// <summary>
		/// Set between BeginUpdate and EndUpdate to defer rebuilding the bitmap and the color
		/// matrix.
		/// </summary>
		bool bUpdate = false;

		public D2PointsRegion( Size size)
			: this( size.Width, size.Height)
		{}
		public D2PointsRegion(int iWidth, int iHeight)
			: this( iWidth, iHeight, null, Color.Empty)
		{}
		public D2PointsRegion( int iWidth, int iHeight, D2Model.PointS[] points, Color c)
		{
			System.Diagnostics.Debug.Assert( iWidth > 0);
			System.Diagnostics.Debug.Assert( iHeight > 0);
			this.iWidth = iWidth;
			this.iHeight = iHeight;

			// Color.Empty equals the field's starting value, so with the two shorter constructors
			// the setter does nothing and imageAttr keeps no color matrix.
			this.Color = c;
			CreateRegion( points);
		}

		#region プロパティ
		public bool Enabled
		{
			set{ this.bEnabled = value;}
			get{ return this.bEnabled;}
		}

		public System.Drawing.Color Color
		{
			set
			{
				if( this.color != value)
				{
					this.color = value;
					if( !bUpdate) SetImageAttr();
				}
			}
			get{ return this.color;}
		}

		public int Transparency
		{
			set
			{
				Debug.Assert( value >= 0 && value <= 100);
				if( this.iTransparency != value)
				{
					this.iTransparency = value;
					if( !bUpdate) SetImageAttr();
				}
			}
			get{ return this.iTransparency;}
		}
		#endregion


		#region Dispose
		public void Dispose()
		{
			DisposeImageAttr();
			DisposeBitmap();
		}
		#endregion
		
		#region 描画
		public void Draw( System.Drawing.Graphics g, Rectangle clipRect)
		{
			if( this.rectBounds.IsEmpty) return;

			// After BeginUpdate without EndUpdate the bitmap can be missing, so it is built on
			// demand here.
			if( this.bmp == null && this.lineList != null)
			{
				CreateBitmapFromLineList();
			}

			if( this.bmp != null)
			{
				Rectangle destRect = new Rectangle( rectBounds.Left, rectBounds.Top,
					rectBounds.Width, rectBounds.Height);
				g.DrawImage( this.bmp, destRect, 0, 0, this.bmp.Width, this.bmp.Height, GraphicsUnit.Pixel, imageAttr);
			}
		}
		#endregion

		#region 領域の作成
		public void CreateRegion( D2Model.PointS[] points)
		{
			rectBounds = MiraTo.D2Model.Drawing.D2Utility.GetBounds( points,
				this.iWidth, this.iHeight);
			CreateLineList( points);
			if( !this.bUpdate) CreateBitmapFromLineList();
		}
		#endregion

		#region ピクセル内包チェック
		public bool IsIncluded( System.Drawing.Point point)
		{
			return MiraTo.D2Model.Drawing.D2Utility.IsIncluded( point, this.lineList);
		}
		#endregion

		#region 更新開始、終了
		public void BeginUpdate()
		{
			bUpdate = true;
		}
		public void EndUpdate()
		{
			bUpdate = false;
			SetImageAttr();
			CreateBitmapFromLineList();
		}
		#endregion

		#region 作成メソッド
		private void CreateLineList( D2Model.PointS[] pointsArray)
		{
			if( lineList != null)
				lineList.Clear();

			this.lineList = MiraTo.D2Model.Drawing.D2Utility.GetLineList( pointsArray);
		}

		private void CreateBitmapFromLineList()
		{
			DisposeBitmap();
			if( rectBounds.IsEmpty) return;
			
			this.bmp = MiraTo.D2Model.Drawing.D2Utility.CreateBitmapFromLineList( 
				lineList, rectBounds.Width, rectBounds.Height, Color.Black, Color.White, rectBounds);
			this.bmp.MakeTransparent( Color.Black);
		}

		private void SetImageAttr()
		{
			DisposeImageAttr();

			imageAttr = new ImageAttributes();
			ColorMatrix mtx = new ColorMatrix();

			float r = this.color.R / 255.0F;
			float g = this.color.G / 255.0F;
			float b = this.color.B / 255.0F;
			// Transparency is a percentage: 30 gives alpha 0.7, 100 gives 0.
			float a = (100 - this.iTransparency) / 100.0F;

			// Scaling the white run pixels by these factors yields the region color; for Color
			// (255, 128, 0) a white pixel becomes (255, 128, 0) at alpha a, while the background
			// is already transparent.
			mtx.Matrix00 = r;
			mtx.Matrix11 = g;
			mtx.Matrix22 = b;
			mtx.Matrix33 = a;
			mtx.Matrix44 = 1.0F;
			imageAttr.SetColorMatrix( mtx);
		}
		#endregion

		#region 破棄メソッド
		private void DisposeBitmap()
		{
			if( this.bmp != null)
			{
				this.bmp.Dispose();
				this.bmp = null;
			}
		}

		private void DisposeImageAttr()
		{
			if( this.imageAttr != null)
			{
				this.imageAttr.Dispose();
				this.imageAttr = null;
			}
		}
		#endregion
	}
}
