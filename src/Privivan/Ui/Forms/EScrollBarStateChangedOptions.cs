using System;
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The values of a scroll bar state that changed.
    /// </summary>
    [Flags]
    public enum EScrollBarStateChangedOptions
    {
        /// <summary>Nothing changed.</summary>
        None = 0x00,
        /// <summary>The minimum.</summary>
        Minimum = 0x01,
        /// <summary>The maximum.</summary>
        Maximum = 0x02,
        /// <summary>The value.</summary>
        Value = 0x04,
        /// <summary>The small change.</summary>
        SmallChange = 0x08,
        /// <summary>The large change.</summary>
        LargeChange = 0x10,
        /// <summary>The visibility.</summary>
        Visible = 0x20,
        /// <summary>Everything but the value.</summary>
        NotValue = Minimum | Maximum | SmallChange | LargeChange | Visible,
        /// <summary>Everything.</summary>
        All = NotValue | Value
    }
}
