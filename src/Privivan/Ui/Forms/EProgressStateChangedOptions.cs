using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The values of a progress state that changed since the last update.
    /// </summary>
    [Flags]
    public enum EProgressStateChangedOptions
    {
        None = 0x00,
        Minimum = 0x01,
        Maximum = 0x02,
        Value = 0x04,
        Description = 0x08,
        Style = 0x10
    }
}
