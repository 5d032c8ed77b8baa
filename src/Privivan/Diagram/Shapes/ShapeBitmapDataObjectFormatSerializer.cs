/*
 * Renders dragged shapes into a bitmap for data-object formats. In rendering mode only
 * ShapeDragData counts as supported; other modes defer to the base serializer. The export uses a
 * size cap chosen by format name and a new bitmap with the requested pixel format and background
 * color.
 */
using System.Drawing;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
    public sealed class ShapeBitmapDataObjectFormatSerializer : BitmapDataObjectFormatSerializer
    {
        public static readonly ShapeBitmapDataObjectFormatSerializer Default = new ShapeBitmapDataObjectFormatSerializer();

        public ShapeBitmapDataObjectFormatSerializer() : base()
        {
        }

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // In rendering mode the base check is skipped entirely, so only ShapeDragData counts.
            if (intMode == EDataObjectFormatSerializerMode.ForRendering) return objData is ShapeDragData;
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        public override bool TryGetBitmapFromData(BitmapDataObjectFormatArgs e)
        {
            ShapeDragData objData = e.Data as ShapeDragData;
            if (objData != null)
            {
                IShape[] arrShapes = objData.Shapes;
                string strFormat = e.Format;
                // The BMP limits are the default. The following checks replace them for PNG, JFIF
                // or Tiff, each with BitmapFactory's limits for that format.
                SizeF szMaximumImageSize = new SizeF(BitmapFactory.BmpMaxWidth, BitmapFactory.BmpMaxHeight);
                if (DataObjectFormatSerializer.IsFormatEqual("PNG", strFormat)) szMaximumImageSize = new SizeF(BitmapFactory.PngMaxWidth, BitmapFactory.PngMaxHeight);
                if (DataObjectFormatSerializer.IsFormatEqual("JFIF", strFormat)) szMaximumImageSize = new SizeF(BitmapFactory.JpegMaxWidth, BitmapFactory.JpegMaxHeight);
                if (DataObjectFormatSerializer.IsFormatEqual("Tiff", strFormat)) szMaximumImageSize = new SizeF(BitmapFactory.TiffMaxWidth, BitmapFactory.TiffMaxHeight);
                // The export callback receives the size it needs and creates the target bitmap
                // with the pixel format requested in e.
                e.Bitmap = ShapeUtility.ExportTo<IShape, Bitmap>(arrShapes, szMaximumImageSize, objData.CanvasControl.Font, e.BackColor, objData.PaintOptions, szImageSize => BitmapFactory.CreateBitmap(szImageSize, e.PixelFormat));
                // The bitmap is created here for this request, so the args are marked to dispose
                // it.
                e.ShouldDispose = true;
                return true;
            }
            return false;
        }
    }
}
