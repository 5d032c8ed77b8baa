using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of table shapes.
	/// </summary>
	public class TableShapeDesigner : ContainerShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="TableShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public TableShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}
	}
}
