/*
 * Designer for SystemIconControl that removes all resize handles and keeps the base's other
 * selection rules.
 */
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
    public class SystemIconControlDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                return base.SelectionRules & ~SelectionRules.AllSizeable;
            }
        }
    }
}
