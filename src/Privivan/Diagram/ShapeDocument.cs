using System;

namespace Privivan.Diagram
{
	/// <summary>
	/// A canvas document whose pages are <see cref="ShapePage">shape pages</see>; it is the
	/// document of shapes and of a <see cref="ShapeCanvasControl" />.
	/// </summary>
	[Serializable]
	public class ShapeDocument : CanvasDocument
	{
		/// <summary>
		/// Initializes a new instance of <see cref="ShapeDocument" />.
		/// </summary>
		public ShapeDocument()
		{
		}
	}
}
