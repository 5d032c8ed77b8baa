namespace Privivan.Undo
{
	/// <summary>
	/// Used to remember the saved state of the stack.
	/// </summary>
	public sealed class SavedStateBookmark: Bookmark
	{
		/// <summary>Internal name of the bookmark.</summary>
		public const string SavedStateBookmarkName = "#savedstate#";
		#region Constructor
		/// <summary>Initializes the class.</summary>
		public SavedStateBookmark(UndoUnit objUndoUnit)
			: base(objUndoUnit, SavedStateBookmarkName)
		{
		}
		#endregion
	}
}
