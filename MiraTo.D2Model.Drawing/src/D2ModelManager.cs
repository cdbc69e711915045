using System.Collections;
using System.Drawing;

namespace MiraTo.D2Model.Drawing
{
	/// <summary>
	/// Manages a collection of ID2Model objects.
	/// </summary>
	public class D2ModelManager
	{
		#region Field Variables
		/// <summary>
		/// Entries must be non-null, because Draw reads Enabled on each one.
		/// </summary>
		ArrayList	models = new ArrayList();
		#endregion

		#region Public Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public D2ModelManager()
		{
		}

		/// <summary>
		/// Adds an <see cref="ID2Model"/> to this manager.
		/// </summary>
		/// <param name="_model">The <see cref="ID2Model"/> to be added.</param>
		public void Add(ID2Model _model) { models.Add(_model); }

		/// <summary>
		/// Inserts an <see cref="ID2Model"/> into this manager.
		/// </summary>
		/// <param name="_index">The index in this manager in which to insert the element.</param>
		/// <param name="_model">The <see cref="ID2Model"/> to be added.</param>
		public void Insert(int _index, ID2Model _model) { models.Insert(_index, _model); }

		/// <summary>
		/// Removes an <see cref="ID2Model"/> from this manager.
		/// </summary>
		/// <param name="_model">The <see cref="ID2Model"/> to be removed>.</param>
		public void Remove(ID2Model _model) { models.Remove(_model); }

		/// <summary>
		/// Removes all models from this manager.
		/// </summary>
		public void Clear() { models.Clear(); }

		/// <summary>
		/// Draws all model inside _clipRect.
		/// </summary>
		/// <param name="g">The Graphics object to draw into.</param>
		/// <param name="clipRect">The clipping rectangle to draw within.</param>
		public void Draw(Graphics g, Rectangle clipRect)
		{
			// Models are drawn in list order, so later entries paint over earlier ones and Insert
			// at 0 puts a model underneath all others. Changing the list from inside a model's
			// Draw makes the enumerator throw.
			foreach (ID2Model model in models)
				if (model.Enabled)
					model.Draw(g, clipRect);
		}
		#endregion
	}
}
