namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A view of entities that all belong to one <see cref="EntityTable"/>.
	/// </summary>
	public interface IEntityCollectionView : UIObject.IChildCollectionView, IEntityTableProvider
	{
	}
}
