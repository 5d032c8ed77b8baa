using System;
namespace Privivan.Ui.Forms.Shadow
{
    /// <summary>
    /// How a shadow follows the size of its window.
    /// </summary>
    [Flags]
    public enum EShadowResizeMode
    {
        /// <summary>The shadow keeps its size.</summary>
        None = 0x00,
        /// <summary>The shadow follows the width.</summary>
        Width = 0x01,
        /// <summary>The shadow follows the height.</summary>
        Height = 0x02,
        /// <summary>The shadow follows width and height.</summary>
        All = Width | Height
    }
}
