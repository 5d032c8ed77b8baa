using System;
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// How a fixed size control sizes itself: which dimension it keeps and how it follows its content.
    /// </summary>
    [Flags]
    public enum EFixedSizeControlStyle
    {
        /// <summary>The control is sized freely.</summary>
        None = 0x00,
        /// <summary>The width is fixed (ControlStyles.FixedWidth); the height follows the content.</summary>
        FixedWidth = 0x01,
        /// <summary>The height is fixed (ControlStyles.FixedHeight).</summary>
        FixedHeight = 0x02,
        /// <summary>The control sets its own height from its content.</summary>
        Height = FixedHeight,
        /// <summary>The control adjusts its height to its content.</summary>
        AdjustHeight = FixedHeight,
        /// <summary>The control keeps the size it was given.</summary>
        Latch = 0x04,
        /// <summary>The control keeps its desired (preferred) size.</summary>
        FixDesiredSize = 0x08,
        /// <summary>The height is fixed and the width follows it at the content's aspect ratio.</summary>
        FixHeightRetainAspectRatio = 0x10
    }
}
