/*
 * Design-time property editor for Brush2D values that draws a preview swatch and declares a
 * drop-down editing style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Privivan.Drawing.Design
{
    public class Brush2DEditor : UITypeEditor
    {
        public Brush2DEditor() : base()
        {
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // The base painting runs first, then only a Brush2D value is filled over the whole
            // preview bounds; any other value, including null, is left as the base painted it.
            base.PaintValue(e);
            Graphics objGraphics = e.Graphics;
            if (e.Value is Brush2D objBrush)
            {
                RectangleF rcBounds = e.Bounds;
                objGraphics.FillRectangle(objBrush, ref rcBounds);
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = provider.GetService<IWindowsFormsEditorService>();
            // Without the Windows Forms editor service no drop-down can be shown, so the incoming
            // value is returned unchanged.
            if (editorService == null)
            {
                return value;
            }
            return null;
        }
    }
}
