namespace Privivan.Undo
{
	using Privivan.Collections;

	/// <summary>
	/// A collection that contains undo units.
	/// </summary>
	public class UndoUnitCollection : ListBase<UndoUnit>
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
		/// Indicates whether undo units should be disposed when removed from the collection.
		/// </summary>
		protected override bool DisposeItems
		{
			// Removing a unit disposes it together with its events.
			get { return true; }
		}
	}
}
