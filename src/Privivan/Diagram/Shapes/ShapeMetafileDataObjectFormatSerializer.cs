/*
 * Renders dragged shapes into a metafile for data-object formats. It supports only ShapeDragData
 * in rendering mode. The export uses a fixed 8191 by 8191 cap, a transparent background and a dual
 * EMF+ metafile measured in pixels. The metafile is created for each request, so the args are
 * marked to dispose it.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
    public sealed class ShapeMetafileDataObjectFormatSerializer : MetafileDataObjectFormatSerializer
    {
        public static readonly ShapeMetafileDataObjectFormatSerializer Default = new ShapeMetafileDataObjectFormatSerializer();

        public ShapeMetafileDataObjectFormatSerializer() : base()
        {
        }

        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // In rendering mode the base check is skipped entirely.
            if (intMode == EDataObjectFormatSerializerMode.ForRendering) return objData is ShapeDragData;
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        public override bool TryGetMetafileFromData(MetafileDataObjectFormatArgs e)
        {
            ShapeDragData objData = e.Data as ShapeDragData;
            if (objData != null)
            {
                IShape[] arrShapes = objData.Shapes;
                SizeF szMaximumImageSize = new SizeF(8191F, 8191F);
                // The factory callback receives the export size and builds a pixel-based metafile
                // with no reference device.
                e.Metafile = ShapeUtility.ExportTo<IShape, Metafile>(arrShapes, szMaximumImageSize, objData.CanvasControl.Font, Color.Transparent, objData.PaintOptions, szImageSize2 => MetafileFactory.CreateMetafile(szImageSize2, EScaleUnit.Pixel, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual, null));
                e.ShouldDispose = true;
                return true;
            }
            return false;
        }
    }
}
