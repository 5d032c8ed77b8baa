using System;
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The dimensions a layout pass of a fixed size control has updated.
    /// </summary>
    [Flags]
    public enum EFixedSizeLayoutOptions
    {
        /// <summary>Nothing updated.</summary>
        None = 0x00,
        /// <summary>The width is updated.</summary>
        Width = 0x01,
        /// <summary>The height is updated.</summary>
        Height = 0x02,
        /// <summary>Width and height are updated.</summary>
        Size = Width | Height
    }
}
