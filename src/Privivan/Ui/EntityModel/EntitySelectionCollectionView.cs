using System.Collections.Generic;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A fixed selection of the entities of an entity view: it lists only the given entities and
	/// keeps the table of its source view.
	/// </summary>
	public class EntitySelectionCollectionView : UIObject.ChildSelectionCollectionView<Entity>, IEntityCollectionView
	{
		public EntitySelectionCollectionView(IEntityCollectionView objSourceView, UIObject.EChildCollectionViewMode intMode, IList<Entity> objItems)
			: base(objSourceView, intMode, objItems)
		{
		}

		#region IEntityTableProvider Members

		public EntityTable EntityTable
		{
			get { return ((IEntityCollectionView)SourceView).EntityTable; }
		}

		#endregion

		/// <summary>
		/// The clone selects the same entities in a clone of the source view.
		/// </summary>
		protected override UIObject.IChildCollectionView CloneCore(UIObject.EChildCollectionViewMode intMode)
		{
			return new EntitySelectionCollectionView((IEntityCollectionView)SourceView.Clone(intMode), intMode, InitialItems);
		}
	}
}
