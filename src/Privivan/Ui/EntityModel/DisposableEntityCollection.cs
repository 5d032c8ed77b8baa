using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The rows of an <see cref="EntityTable"/>: the collection owns them, attaches each to the
	/// table as it comes in (before the list reports it, so the table's indexes see an attached
	/// entity) and disposes them with itself.
	/// </summary>
	public class DisposableEntityCollection : EntityCollection
	{
		public DisposableEntityCollection(EntityTable objEntityTable)
			: base(objEntityTable)
		{
		}

		protected override bool DisposeItems
		{
			get { return true; }
		}

		protected override void InsertCore(int intIndex, Entity objItem)
		{
			objItem.EntityTable = this.EntityTable;
			base.InsertCore(intIndex, objItem);
		}
	}
}
