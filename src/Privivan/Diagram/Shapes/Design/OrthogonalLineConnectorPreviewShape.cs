using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Preview shown while an orthogonal line connector is dragged; it takes the segments of the
	/// source connector.
	/// </summary>
	public class OrthogonalLineConnectorPreviewShape : PreviewShape
	{
		/// <summary>
		/// Initializes a new instance of <see cref="OrthogonalLineConnectorPreviewShape" />.
		/// </summary>
		public OrthogonalLineConnectorPreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
			: base(objPageView, objTransform)
		{
		}

		/// <summary>
		/// The preview has a segment geometry, like the connector it stands for.
		/// </summary>
		protected override ElementGeometry2D CreatePreviewGeometryInstance(ElementTransform2D objTransform)
		{
			return new SegmentGeometry2D(this, objTransform);
		}

		/// <summary>
		/// Copies the source segments before the base takes the source bounds and rotation.
		/// </summary>
		public override void Attach(IShape objSourceShape)
		{
			SegmentGeometry2D objSourceGeometry = objSourceShape.Geometry as SegmentGeometry2D;
			SegmentGeometry2D objGeometry = this.Geometry as SegmentGeometry2D;
			if (objSourceGeometry != null && objGeometry != null)
			{
				objGeometry.Segments = objSourceGeometry.Segments;
			}

			base.Attach(objSourceShape);
		}
	}
}
