using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while a polygon shape is dragged, resized or rotated.
	/// </summary>
	public class PolygonPreviewShape : PolyLinePreviewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="PolygonPreviewShape" />.
		/// </summary>
		public PolygonPreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}

		/// <summary>
		/// The preview has a closed polygon geometry.
		/// </summary>
		protected override ElementGeometry2D CreatePreviewGeometryInstance(ElementTransform2D objTransform)
		{
			return new PolygonGeometry2D(this, objTransform);
		}
	}
}
