using Privivan.Ui;
using Privivan.Undo;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The columns of a <see cref="TableShape" />. Adding, removing or moving a column adds, removes or
	/// moves its cells in the table.
	/// </summary>
	public class TableShapeColumnCollection : UIObjectWithOwner.ChildCollection<TableShapeColumn>
	{
		public TableShapeColumnCollection(TableShape objOwner)
			: base(objOwner)
		{
		}

		/// <summary>
		/// Gets the table.
		/// </summary>
		public TableShape TableShape
		{
			get { return (TableShape)this.Owner; }
		}

		protected override void InsertCore(int intIndex, TableShapeColumn objItem)
		{
			// The table lays the new cells out with the old count, so it goes first.
			this.TableShape.InsertColumnInternal(intIndex, objItem, EUndoRedoMode.None);
			base.InsertCore(intIndex, objItem);
		}

		protected override void RemoveCore(int intIndex, TableShapeColumn objItem, bool bIsDisposing)
		{
			if (bIsDisposing == false)
				this.TableShape.RemoveColumnInternal(intIndex, EUndoRedoMode.None);
			base.RemoveCore(intIndex, objItem, bIsDisposing);
		}

		protected override void MoveCore(int intOldIndex, int intNewIndex, TableShapeColumn objItem)
		{
			base.MoveCore(intOldIndex, intNewIndex, objItem);
			this.TableShape.MoveColumnInternal(intOldIndex, intNewIndex, objItem, EUndoRedoMode.None);
		}
	}
}
