namespace Privivan.Diagram
{
	/// <summary>
	/// Which parents are grown to hold a shape's bounds.
	/// </summary>
	public enum EShapeParentBoundsScope
	{
		Parent,
		All
	}
}
