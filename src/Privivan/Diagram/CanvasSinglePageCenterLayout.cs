/*
 * Single-page canvas layout that centres the page content. Content bounds are the page's layer
 * bounds, taken with transformed path bounds, and each layout pass aligns the content to the
 * middle centre of the control.
 */
using System.Drawing;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Ui.Forms;

namespace Privivan.Diagram {
	public class CanvasSinglePageCenterLayout : CanvasSinglePageLayout {
		public CanvasSinglePageCenterLayout() {
		}

		public override RectangleF GetContentBoundsInScaleUnits( CanvasPageView objPageView, EShapeLayerBoundsOptions intOptions ) {
			ShapePageView objShapePageView = (ShapePageView)objPageView;
			return objShapePageView.Page.Layers.GetBounds( objShapePageView, EElementBoundType2D.TransformedPathBounds, intOptions );
		}

		protected override void OnContentLayout( ContentLayoutEventArgs e, CanvasControl objCanvasControl ) {
			Graphics objGraphics = e.Drawing.Graphics;
			ApplyContentLayout( ContentAlignment.MiddleCenter, objCanvasControl, objGraphics );
		}
	}
}
