namespace Privivan.Diagram
{
	/// <summary>
	/// Why an element's visibility is updated; values up to AncestorVisibleChanged cascade to children.
	/// </summary>
	public enum ECanvasElementUpdateVisibility
	{
		VisibleChanged,
		AncestorVisibleChanged,
		AncestorSuperiorExpandCollapse
	}
}
