using System;
using System.Diagnostics;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// A list of entities of one <see cref="EntityTable"/>, such as the result of a query; it does
	/// not own them, so they are not disposed with it (<see cref="DisposableEntityCollection"/>
	/// holds the table's own rows). Its default view is an <see cref="EntityCollectionView"/>.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Count = {Count}")]
	public class EntityCollection : UIObjectChildCollection<Entity>
	{
		public EntityCollection(EntityTable objEntityTable)
			: base(objEntityTable)
		{
		}

		/// <summary>
		/// Gets the table the entities belong to.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public EntityTable EntityTable
		{
			get { return (EntityTable)this.Owner; }
		}

		protected override bool DisposeItems
		{
			get { return false; }
		}

		protected override UIObject.IChildCollectionView CreateDefaultViewCore(UIObject.EChildCollectionViewMode intMode)
		{
			return new EntityCollectionView(this, intMode);
		}
	}
}
