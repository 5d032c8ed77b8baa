namespace Privivan.Undo
{
	using Privivan.Collections;

	/// <summary>
	/// A collection that contains undo events.
	/// </summary>
	public class UndoEventCollection : ListBase<UndoEvent>
	{
		/// <summary>
		/// Indicates whether null or duplicate items are allowed.
		/// </summary>
		protected override bool AllowNull
		{
			// Null items are rejected by the collection.
			get { return false; }
		}

		/// <summary>
		/// Indicates whether undo events should be disposed when removed from the collection.
		/// </summary>
		protected override bool DisposeItems
		{
			// Removing an event, or disposing the collection, disposes the event and its
			// serialized stores.
			get { return true; }
		}
	}
}
