using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of rectangle shapes.
	/// </summary>
	public class RectangleShapeDesigner : ControlShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="RectangleShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public RectangleShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}
	}
}
