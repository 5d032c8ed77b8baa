using System;
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The paste settings that are set.
    /// </summary>
    [Flags]
    public enum EDataObjectFormatPasteSettingsFields
    {
        /// <summary>None is set.</summary>
        None = 0x00,
        /// <summary>The mouse location.</summary>
        MouseLocation = 0x01,
        /// <summary>The z-order.</summary>
        ZOrder = 0x02
    }
}
