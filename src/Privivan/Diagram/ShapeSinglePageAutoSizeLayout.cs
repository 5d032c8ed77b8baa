using System.Drawing;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram
{
	/// <summary>
	/// Shows the selected shape page alone: the area shown grows with the shapes that lie beyond
	/// the paper, so they can be scrolled to, and it lies aligned in the canvas when smaller.
	/// </summary>
	public class ShapeSinglePageAutoSizeLayout : CanvasSinglePageLayout
	{
		public ShapeSinglePageAutoSizeLayout()
		{
		}

		/// <summary>
		/// The bounds of the shapes of all layers of the page. The cast throws unless the page view
		/// is a <see cref="ShapePageView"/>.
		/// </summary>
		public override RectangleF GetContentBoundsInScaleUnits(CanvasPageView objPageView, EShapeLayerBoundsOptions intOptions)
		{
			ShapePageView objShapePageView = (ShapePageView)objPageView;

			return objShapePageView.Page.Layers.GetBounds(objShapePageView, EElementBoundType2D.TransformedPathBounds, intOptions);
		}
	}
}
