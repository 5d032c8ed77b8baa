using System.Drawing;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The colors of a step progress display: the current step, the other steps, their border
    /// and the text.
    /// </summary>
    public interface IProgressColorTable
    {
        Color ProgressCurrentColor { get; }

        Color ProgressNormalColor { get; }

        Color ProgressBorderColor { get; }

        Color ProgressForeColor { get; }
    }
}
