using System;
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Options of a control drawing context.
    /// </summary>
    [Flags]
    public enum EControlDrawingContextOptions
    {
        /// <summary>No options.</summary>
        None = 0x00,
        /// <summary>The context disposes its graphics with itself.</summary>
        DisposeGraphics = 0x01,
        /// <summary>Preview shapes are rendered as well.</summary>
        RenderPreviewShapes = 0x02
    }
}
