/*
 * A property grid editor for EImageCropShapeType that paints a small preview of each crop shape.
 * The preview is a black outline of the path that ImageShape.CreateCropShapePath builds, fitted
 * into the largest centred square of the value box.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;

namespace Privivan.Diagram.Shapes
{
    [Serializable]
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public sealed class ImageCropShapeTypeEditor : Privivan.ComponentModel.Design.EnumResourceEditor
    {
        public ImageCropShapeTypeEditor()
        {
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            EImageCropShapeType intValue;
            object value = e.Value;
            // Values of any other type paint nothing.
            if (value is EImageCropShapeType)
            {
                intValue = (EImageCropShapeType)value;
                System.Drawing.Graphics graphics = e.Graphics;
                RectangleF rect = ((RectangleF)(e.Bounds));
                // The bounds are deflated first, so the outline does not touch the cell edges.
                Privivan.Drawing.RectangleUtility.DeflateF(ref rect, 3f);
                // After deflating, a 14 by 7 area gives a 7 by 7 square centred in it, so the
                // shape is not stretched.
                float size = Math.Min(rect.Width, rect.Height);
                RectangleF rectShape;
                SizeF szShapeSize = new SizeF((size), (size));
                rectShape = Privivan.Drawing.LayoutUtility.GetAlignmentRectangle(ref szShapeSize, ref rect, Privivan.Drawing.EItemAlignment.Center);
                // The path is disposed after drawing.
                using (var shape = ImageShape.CreateCropShapePath(intValue, rectShape))
                {
                    System.Drawing.Drawing2D.SmoothingMode enumOldSmoothingMode = graphics.SmoothingMode;
                    // Anti-aliasing smooths the curves of a small outline. The old mode is
                    // restored because the grid reuses the Graphics.
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    graphics.DrawPath(Pens.Black, shape);
                    graphics.SmoothingMode = enumOldSmoothingMode;
                }
            }
        }
    }
}
