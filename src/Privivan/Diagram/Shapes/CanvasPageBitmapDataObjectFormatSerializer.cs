/*
 * Renders a canvas page carried in a CanvasPageDragData into a bitmap. In write mode, support
 * depends only on the data type; other modes defer to the base serializer. The exported image size
 * is bounded both by the drag data's ImageMaxSize and by a limit that depends on the format.
 */
using System.Drawing;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
	public sealed class CanvasPageBitmapDataObjectFormatSerializer : BitmapDataObjectFormatSerializer
	{
		public static readonly CanvasPageBitmapDataObjectFormatSerializer Default = new CanvasPageBitmapDataObjectFormatSerializer();

		public CanvasPageBitmapDataObjectFormatSerializer()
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

		public override bool TryGetBitmapFromData(BitmapDataObjectFormatArgs e)
		{
			CanvasPageDragData canvasPageDragData = e.Data as CanvasPageDragData;
			if (canvasPageDragData != null)
			{
				string format = e.Format;
				// The BMP limits are the default. The names PNG, JFIF and Tiff replace them with
				// that format's limits, and any other format name keeps the BMP limits.
				SizeF maxImageSize = new SizeF(BitmapFactory.BmpMaxWidth, BitmapFactory.BmpMaxHeight);
				if (DataObjectFormatSerializer.IsFormatEqual("PNG", format))
				{
					maxImageSize = new SizeF(BitmapFactory.PngMaxWidth, BitmapFactory.PngMaxHeight);
				}
				if (DataObjectFormatSerializer.IsFormatEqual("JFIF", format))
				{
					maxImageSize = new SizeF(BitmapFactory.JpegMaxWidth, BitmapFactory.JpegMaxHeight);
				}
				if (DataObjectFormatSerializer.IsFormatEqual("Tiff", format))
				{
					maxImageSize = new SizeF(BitmapFactory.TiffMaxWidth, BitmapFactory.TiffMaxHeight);
				}
				SizeF imageMaxSize = canvasPageDragData.ImageMaxSize;
				// The export receives a factory callback, so the bitmap is created at the size the
				// export computes and in the pixel format that e requests. The background comes
				// from e.BackColor.
				e.Bitmap = CanvasPageUtility.ExportTo<Bitmap>(canvasPageDragData.Page, SizeUtility.MinF(ref imageMaxSize, ref maxImageSize), canvasPageDragData.CanvasControl.Font, e.BackColor, canvasPageDragData.PaintOptions, canvasPageDragData.BoundsScope, (SizeF szImageSize) => BitmapFactory.CreateBitmap(ref szImageSize, e.PixelFormat));
				// The bitmap is freshly created for this call, so it is flagged for disposal.
				e.ShouldDispose = true;
				return true;
			}
			// Any data other than a page returns false and leaves e.Bitmap unset.
			return false;
		}
	}
}
