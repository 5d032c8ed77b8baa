using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The color table of the program's tool strips, menus and progress displays: the
    /// professional colors of Windows Forms plus the progress colors, which follow the system
    /// colors unless a derived table sets its own.
    /// </summary>
    public class UiProfessionalColorTable : ProfessionalColorTable, IProgressColorTable
    {
        public UiProfessionalColorTable()
        {
        }

        /// <summary>The color of the current step: the system highlight color.</summary>
        public virtual Color ProgressCurrentColor => SystemColors.Highlight;

        /// <summary>The color of the other steps: the system dark control color.</summary>
        public virtual Color ProgressNormalColor => SystemColors.ControlDark;

        /// <summary>The border color of the steps: the system darkest control color.</summary>
        public virtual Color ProgressBorderColor => SystemColors.ControlDarkDark;

        /// <summary>The text color of the progress: the system control text color.</summary>
        public virtual Color ProgressForeColor => SystemColors.ControlText;
    }
}
