/*
 * Applies a colour table to a wizard progress control: the selected gradient runs from white to
 * the table's ProgressCurrentColor. All other colours are left unchanged.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public static class WizardProgressControlUtility
    {
        public static void ApplyColorTable<TWizardControl>(this TWizardControl objControl, IProgressColorTable objColorTable)
            where TWizardControl : Control, IWizardProgressControl
        {
            objControl.SelectedBackGradientBeginColor = Color.White;
            objControl.SelectedBackGradientEndColor = objColorTable.ProgressCurrentColor;
        }
    }
}
