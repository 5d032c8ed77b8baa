using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Designer of polygon shapes.
	/// </summary>
	public class PolygonShapeDesigner : PolyLineShapeDesigner
	{
		/// <summary>
		/// Initializes a new instance of <see cref="PolygonShapeDesigner" />.
		/// </summary>
		/// <param name="objShape">The shape designed.</param>
		public PolygonShapeDesigner(IShape objShape)
			: base(objShape)
		{
		}

		/// <summary>
		/// The preview takes the vertices of the polygon.
		/// </summary>
		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return new PolygonPreviewShape(objPageView, objTransform);
		}	}
}
