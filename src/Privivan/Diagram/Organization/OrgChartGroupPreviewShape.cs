
/*
 * Previews org-chart groups with the swim-lane preview behavior unchanged; the constructor only
 * passes the page view and transform to its base.
 */
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;

using Privivan.Diagram.Shapes.Design;

namespace Privivan.Diagram.Organization
{
	public class OrgChartGroupPreviewShape: SwimLanePreviewShape
	{
		// Constructor
		public OrgChartGroupPreviewShape(ShapePageView objPageView, ElementTransform2D objTransform): base(objPageView, objTransform)
		{

		}
	}
}
