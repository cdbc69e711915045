using System;

using MiraTo.D2Model.Drawing;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// 「D2ViewerControl」の動作を担うクラスの定義を行います。
	/// </summary>
	public interface ID2ViewerControlOperation
	{
		/// <summary>
		/// 環境を初期化が行われた後に呼びだれます。
		/// </summary>
		void Initialize();

		/// <summary>
		/// 環境の初期化が行われる前に呼びだれます。
		/// </summary>
		void Uninitialize();

		/// <summary>
		/// モデル上でマウスのボタンが押されたときに呼びだされます。
		/// </summary>
		/// <param name="sender">イベント発生源。</param>
		/// <param name="e">イベント引数。</param>
		void MouseDownOnModel(object sender, D2MouseEventArgs e);

		/// <summary>
		/// モデル上でマウスのボタンが離されたときに呼びだされます。
		/// </summary>
		/// <param name="sender">イベント発生源。</param>
		/// <param name="e">イベント引数。</param>
		void MouseUpOnModel(object sender, D2MouseEventArgs e);

		/// <summary>
		/// モデル上でマウスのポインター位置が変更されたときに呼びだされます。
		/// </summary>
		/// <param name="sender">イベント発生源。</param>
		/// <param name="e">イベント引数。</param>
		void MouseMoveOnModel(object sender, D2MouseEventArgs e);

		/// <summary>
		/// モデル上でマウスのホイールが動いたときに呼びだされます。
		/// </summary>
		/// <param name="sender">イベント発生源。</param>
		/// <param name="e">イベント引数。</param>
		void MouseWheelOnModel(object sender, D2MouseEventArgs e);

		/// <summary>
		/// モデルの領域へマウスのポインター位置が進入したときに呼びだされます。
		/// </summary>
		/// <param name="sender">イベント発生源。</param>
		/// <param name="e">イベント引数。</param>
		void MouseEnterOnModel(object sender, EventArgs e);

		/// <summary>
		/// モデルの領域からマウスのポインター位置が退出したときに呼びだされます。
		/// </summary>
		/// <param name="sender">イベント発生源。</param>
		/// <param name="e">イベント引数。</param>
		void MouseLeaveOnModel(object sender, EventArgs e);
	}
}
