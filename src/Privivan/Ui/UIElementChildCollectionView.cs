namespace Privivan.Ui
{
	/// <summary>
	/// The view of the children of a <see cref="IUIElement"/> (a <see cref="UIElementChildCollection"/>),
	/// typed by the kind of child it shows. Adding, removing and moving go through the owner
	/// collection inside a UI transaction, as for any <see cref="UIObjectChildCollectionView{T}"/>;
	/// derived views narrow what they allow (insert, move, sorting).
	/// </summary>
	public class UIElementChildCollectionView<T> : UIObjectChildCollectionView<T> where T : class, IUIElement
	{
		#region Constructors

		public UIElementChildCollectionView(UIElementChildCollection objOwner, UIObject.EChildCollectionViewMode intMode)
			: base(objOwner, intMode)
		{
		}

		#endregion Constructors
	}
}
