using D3Model = MiraTo.D3Viewer.Core.D3Model;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// <see cref="ID3Model" /> の実装が返す3次元のモデルを管理します。
	/// </summary>
	public interface ID3ModelManager
	{
		/// <summary>
		/// 最上層に <see cref="ID3Model" /> を追加します。
		/// </summary>
		/// <param name="model">追加する <see cref="ID3Model" />。</param>
		void Add(D3Model.ID3Model model);

		/// <summary>
		/// 指定された位置に <see cref="ID3Model" />を追加します。
		/// </summary>
		/// <param name="index">追加先のインデックス。</param>
		/// <param name="model">追加する <see cref="ID3Model" />。</param>
		void Insert(int index, D3Model.ID3Model model);

		/// <summary>
		/// <see cref="ID3Model" />を削除します。
		/// </summary>
		/// <param name="model">削除する <see cref="ID3Model" />。</param>
		void Remove(D3Model.ID3Model model);
	}
}
