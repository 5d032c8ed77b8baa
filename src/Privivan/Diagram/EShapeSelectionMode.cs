namespace Privivan.Diagram
{
	/// <summary>
	/// What the selected shapes are taken for (see SelectedShapeCollection.GetSafeSelectedShapes).
	/// </summary>
	public enum EShapeSelectionMode
	{
		/// <summary>
		/// Every selected shape whose ancestors are not selected too.
		/// </summary>
		All,
		/// <summary>
		/// Only those of them that may be copied.
		/// </summary>
		Copy,
		/// <summary>
		/// Only those of them that are not locked.
		/// </summary>
		Delete
	}
}
