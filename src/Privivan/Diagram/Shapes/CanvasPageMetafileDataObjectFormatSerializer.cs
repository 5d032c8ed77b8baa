/*
 * Renders a canvas page carried in a CanvasPageDragData into an EMF+ dual metafile. It follows the
 * same pattern as the bitmap serializer. In write mode, support depends only on the data type;
 * reads use the base serializer.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	public sealed class CanvasPageMetafileDataObjectFormatSerializer : MetafileDataObjectFormatSerializer
	{
		public static readonly CanvasPageMetafileDataObjectFormatSerializer Default = new CanvasPageMetafileDataObjectFormatSerializer();

		public CanvasPageMetafileDataObjectFormatSerializer()
		{
		}

		public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
		{
			if (intMode == EDataObjectFormatSerializerMode.Write)
			{
				return objData is CanvasPageDragData;
			}
			return base.IsSupportedData(strFormat, objData, intMode);
		}

		public override bool TryGetMetafileFromData(MetafileDataObjectFormatArgs e)
		{
			CanvasPageDragData canvasPageDragData = e.Data as CanvasPageDragData;
			if (canvasPageDragData != null)
			{
				// A fixed cap of 8191 by 8191 is combined with the drag data's ImageMaxSize.
				// Unlike the bitmap path, the background is always transparent rather than taken
				// from e.
				SizeF maxImageSize = new SizeF(8191f, 8191f);
				SizeF imageMaxSize = canvasPageDragData.ImageMaxSize;
				// The callback creates the metafile in pixel units, at the size the export
				// computes.
				e.Metafile = CanvasPageUtility.ExportTo<Metafile>(canvasPageDragData.Page, SizeUtility.MinF(ref imageMaxSize, ref maxImageSize), canvasPageDragData.CanvasControl.Font, Color.Transparent, canvasPageDragData.PaintOptions, canvasPageDragData.BoundsScope, (SizeF szImageSize) => MetafileFactory.CreateMetafile(szImageSize, EScaleUnit.Pixel, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual, null));
				// The metafile is created for this call, so it is flagged for disposal.
				e.ShouldDispose = true;
				return true;
			}
			return false;
		}
	}
}
