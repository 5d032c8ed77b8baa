using Privivan.Collections;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The cells of one row or column of a table. Only the table changes it, without notices: the
	/// cells belong to the table's children.
	/// </summary>
	public class TableShapeHeaderCellCollection : ListBase<IShape>
	{
		public TableShapeHeaderCellCollection()
		{
		}

		protected override bool AllowNull
		{
			get { return false; }
		}

		/// <summary>
		/// The cells are the table's; the list never disposes them.
		/// </summary>
		protected override bool DisposeItems
		{
			get { return false; }
		}

		internal void InsertInternal(int intIndex, IShape objCell)
		{
			this.InsertCore(intIndex, objCell);
		}

		internal void RemoveAtInternal(int intIndex)
		{
			this.RemoveCore(intIndex, this[intIndex], false);
		}

		internal void MoveInternal(int intOldIndex, int intNewIndex)
		{
			this.MoveCore(intOldIndex, intNewIndex, this[intOldIndex]);
		}
	}
}
