using System;
namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// What data ShapeUtility.CanDropInContainer lets a container take.
	/// </summary>
	[Flags]
	public enum EShapeDropInContainerDataObjectFormatOptions
	{
		None = 0,
		/// <summary>
		/// Shapes dragged from a shape canvas.
		/// </summary>
		Shapes = 1,
		/// <summary>
		/// Data a paste handler of the canvas takes (images, files, text).
		/// </summary>
		PasteFormats = 2,
		/// <summary>
		/// Shapes, and otherwise what the canvas can paste.
		/// </summary>
		UsePreferedItems = Shapes | PasteFormats
	}
}
