using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of time line shapes.
	/// </summary>
	public class TimelineShapeDesigner : RectangleShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="TimelineShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public TimelineShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}
	}
}
