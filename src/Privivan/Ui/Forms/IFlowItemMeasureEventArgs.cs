using System;
using System.Drawing;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// What flow items measure themselves with: the control, the graphics and the fonts and
    /// format of its states. The args own the fonts and are disposed after the pass.
    /// </summary>
    public interface IFlowItemMeasureEventArgs : IDisposable
    {
        IFlowItemControl Control { get; }

        Graphics Graphics { get; }

        Font NormalFont { get; }

        Font SelectedFont { get; }

        Font HoverFont { get; }

        StringFormat Format { get; }

        /// <summary>Whether the item is the one under the mouse.</summary>
        bool IsHoverItem(IFlowItem objItem);

        /// <summary>Whether the control is enabled.</summary>
        bool Enabled { get; }
    }
}
