/*
 * Holds 3D models in a list and renders the enabled ones in list order, so Insert at index 0 makes
 * a model render before all others.
 */
using System.Collections.Generic;
using D3Model = MiraTo.D3Viewer.Core.D3Model;

namespace MiraTo.D3Viewer.Core
{
	/// <summary>
	/// <see cref="ID3ModelManager" /> の実装です。リストの順に描画するので、後から追加したモデルが最上層になります。
	/// </summary>
	internal class D3ModelManager : ID3ModelManager
	{
		private List<D3Model.ID3Model> m_models = new List<D3Model.ID3Model>();

		public void Add(D3Model.ID3Model model)
		{
			m_models.Add(model);
		}

		public void Insert(int index, D3Model.ID3Model model)
		{
			m_models.Insert(index, model);
		}

		public void Remove(D3Model.ID3Model model)
		{
			// Removes only the first occurrence of the model, and does nothing if it is not in the
			// list.
			m_models.Remove(model);
		}

		/// <summary>
		/// 有効なモデルだけを描画します。
		/// </summary>
		public void Render()
		{
			foreach (D3Model.ID3Model model in m_models)
			{
				if (model.Enabled)
				{
					model.Render();
				}
			}
		}
	}
}
