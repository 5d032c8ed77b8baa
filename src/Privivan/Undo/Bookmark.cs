namespace Privivan.Undo
{
	/// <summary>
	/// Used to remember an undo unit in the stack. Useful for saving state.
	/// </summary>
	public class Bookmark
	{
		#region Constructor
		/// <summary>Initializes the class.</summary>
		public Bookmark(UndoUnit objUndoUnit, string strName)
		{
			// The undo unit is fixed at construction; BookmarkCollection.AddInternal rejects a
			// pairing with any other unit.
			this.UndoUnit = objUndoUnit;
			this.Name = strName;
		}
		#endregion

		#region Properties
		/// <summary>Gets the undo unit associated with this bookmark.</summary>
		public UndoUnit UndoUnit{ get; private set;}
		/// <summary>
		/// Name is not unique; bookmarks are keyed by reference, so two bookmarks may share a name.
		/// </summary>
		public string Name{get; private set;}
		#endregion
	}
}
