namespace Privivan.Diagram
{
	/// <summary>
	/// How a mouse drag extends the text selection.
	/// </summary>
	public enum ETomTextEditorSelectionType
	{
		None,
		Position
	}
}
