namespace Privivan.Diagram
{
	/// <summary>
	/// Stage of a parent or child change.
	/// </summary>
	public enum ECanvasElementParentChildChangeType
	{
		Adding,
		Added,
		Removing,
		Removed
	}
}
