namespace Privivan.Diagram
{
	/// <summary>
	/// The kind of change made to a canvas element.
	/// </summary>
	public enum ECanvasElementChangeType
	{
		Changed,
		Content,
		Apperance,
		Properties,
		Layout,
		Spatial,
		PositionAndSize,
		Visual,
		Encompassing,
		BoundsChanging,
		Bounds,
		Rendering,
		Paint,
		Style,
		Focus,
		ItemInserted,
		ItemRemoved,
		Misc
	}
}
