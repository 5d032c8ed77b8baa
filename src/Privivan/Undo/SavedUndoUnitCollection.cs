namespace Privivan.Undo
{
	/// <summary>
	/// A collection that contains saved undo events.
	/// </summary>
	public class SavedUndoUnitCollection : UndoUnitCollection
	{
		/// <summary>
		/// Indicates whether undo units should be disposed when removed from the collection.
		/// </summary>
		protected override bool DisposeItems
		{
			// Removed saved units are disposed together with all their events.
			get { return true; }
		}
	}
}
