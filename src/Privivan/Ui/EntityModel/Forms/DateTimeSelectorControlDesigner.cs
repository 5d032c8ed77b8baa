/*
 * Removes every resize handle from the base designer's selection rules and keeps its other rules,
 * so the designed control cannot be resized on a design surface.
 */
namespace Privivan.Ui.EntityModel.Forms
{
    using System.ComponentModel.Design;
    using System.Windows.Forms.Design;

    internal class DateTimeSelectorControlDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                return (base.SelectionRules & ~SelectionRules.AllSizeable);
            }
        }
    }
}
