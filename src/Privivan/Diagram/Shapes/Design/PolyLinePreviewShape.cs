using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while a poly-line shape is dragged, resized or rotated; it takes the vertices of
	/// the source shape.
	/// </summary>
	public class PolyLinePreviewShape : PreviewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="PolyLinePreviewShape" />.
		/// </summary>
		public PolyLinePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}

		/// <summary>
		/// The preview has a poly-line geometry, like the shape it stands for.
		/// </summary>
		protected override ElementGeometry2D CreatePreviewGeometryInstance(ElementTransform2D objTransform)
		{
			return new PolyLineGeometry2D(this, objTransform);
		}

		/// <summary>
		/// Copies the source vertices before the base takes the source bounds and rotation.
		/// </summary>
		public override void Attach(IShape objSourceShape)
		{
			PolyLineGeometry2D objSourceGeometry = objSourceShape.Geometry as PolyLineGeometry2D;
			PolyLineGeometry2D objGeometry = this.Geometry as PolyLineGeometry2D;
			if (objSourceGeometry != null && objGeometry != null)
			{
				objGeometry.Vertices = objSourceGeometry.Vertices;
			}

			base.Attach(objSourceShape);
		}
	}
}
