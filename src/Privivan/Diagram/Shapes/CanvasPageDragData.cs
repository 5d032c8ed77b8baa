/*
 * Carries a canvas page and its control through drag and clipboard transfers, where the bitmap and
 * metafile serializers read it to render the page. By default connectors are painted and the image
 * is capped at BmpMaxSize.
 */
using System.Drawing;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes
{
	public class CanvasPageDragData
	{
		public CanvasControl CanvasControl { get; private set; }

		public CanvasPage Page { get; private set; }

		public EShapeExportPaintOptions PaintOptions { get; set; } = EShapeExportPaintOptions.Connectors;

		public EShapeParentBoundsScope BoundsScope { get; set; }

		public SizeF ImageMaxSize { get; set; } = Privivan.Drawing.BitmapFactory.BmpMaxSize.ToSizeF();

		public CanvasPageDragData(CanvasControl objCanvasControl, CanvasPage objPage)
		{
			CanvasControl = objCanvasControl;
			Page = objPage;
		}
	}
}
