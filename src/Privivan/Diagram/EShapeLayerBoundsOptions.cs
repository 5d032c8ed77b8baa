using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of the bounds of a page's shape layers.
	/// </summary>
	[Flags]
	public enum EShapeLayerBoundsOptions
	{
		None = 0,
		IncludePreviewShapes = 1,
		IncludeSelectedDragHandles = 2
	}
}
