using System.Drawing;

namespace MiraTo.D2Model.Drawing
{
	/// <summary>
	/// D2ModelManager が描画する二次元モデルです。
	/// </summary>
	public interface ID2Model
	{
		/// <summary>
		/// 描画するかどうか
		/// </summary>
		bool Enabled { get; }

		/// <summary>
		/// 描画します。
		/// </summary>
		/// <param name="g">描画先</param>
		/// <param name="clipRect">描画範囲</param>
		void Draw( Graphics g, Rectangle clipRect );
	}
}
