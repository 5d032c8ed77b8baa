using System;
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The margins of a text box to set (EC_LEFTMARGIN, EC_RIGHTMARGIN).
    /// </summary>
    [Flags]
    public enum ETextBoxMargins
    {
        /// <summary>No margin.</summary>
        None = 0x00,
        /// <summary>The left margin.</summary>
        Left = 0x01,
        /// <summary>The right margin.</summary>
        Right = 0x02,
        /// <summary>Both margins.</summary>
        Both = Left | Right
    }
}
