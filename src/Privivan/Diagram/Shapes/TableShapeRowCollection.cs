using Privivan.Ui;
using Privivan.Undo;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// The rows of a <see cref="TableShape" />. Adding, removing or moving a row adds, removes or
	/// moves its cells in the table.
	/// </summary>
	public class TableShapeRowCollection : UIObjectWithOwner.ChildCollection<TableShapeRow>
	{
		public TableShapeRowCollection(TableShape objOwner)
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

		protected override void InsertCore(int intIndex, TableShapeRow objItem)
		{
			// The table lays the new cells out with the old count, so it goes first.
			this.TableShape.InsertRowInternal(intIndex, objItem, EUndoRedoMode.None);
			base.InsertCore(intIndex, objItem);
		}

		protected override void RemoveCore(int intIndex, TableShapeRow objItem, bool bIsDisposing)
		{
			if (bIsDisposing == false)
				this.TableShape.RemoveRowInternal(intIndex, EUndoRedoMode.None);
			base.RemoveCore(intIndex, objItem, bIsDisposing);
		}

		protected override void MoveCore(int intOldIndex, int intNewIndex, TableShapeRow objItem)
		{
			base.MoveCore(intOldIndex, intNewIndex, objItem);
			this.TableShape.MoveRowInternal(intOldIndex, intNewIndex, objItem, EUndoRedoMode.None);
		}
	}
}
