using System.Drawing;
using System.Drawing.Imaging;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// What flow items paint themselves with: the measure args plus the clip and the brushes of
    /// the item states, and the gray scale attributes of a disabled control.
    /// </summary>
    public interface IFlowItemPaintEventArgs : IFlowItemMeasureEventArgs
    {
        RectangleF Clip { get; }

        Brush NormalBrush { get; }

        Brush SelectedBrush { get; }

        Brush HoverBrush { get; }

        ImageAttributes GrayScale { get; }
    }
}
