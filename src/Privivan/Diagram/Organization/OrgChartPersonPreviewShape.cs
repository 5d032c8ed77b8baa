/*
 * Previews org-chart people as rectangles, reusing the rectangle preview base and supplying only
 * the geometry it builds.
 */
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;

namespace Privivan.Diagram.Organization
{
	public class OrgChartPersonPreviewShape: RectanglePreviewShape
	{
		// Constructor
		public OrgChartPersonPreviewShape(ShapePageView objPageView, ElementTransform2D objTransform): base(objPageView, objTransform)
		{

		}


		// Geometry
		protected override ElementGeometry2D CreatePreviewGeometryInstance(ElementTransform2D objTransform)
		{
			// Each call builds a new rectangle geometry bound to this shape and the given
			// transform.
			return new RectangleGeometry2D(this, objTransform);
		}
	}
}
