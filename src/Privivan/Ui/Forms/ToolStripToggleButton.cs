/*
 * Makes a tool strip button flip its Checked state on each click when CheckOnClick is off. With
 * CheckOnClick on, the base button does the toggling.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms;

// ** ToolStripToggleButton

[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
public class ToolStripToggleButton : ToolStripButton
{
    public ToolStripToggleButton()
    {
    }

    protected override void OnClick(EventArgs e)
    {
        if (!CheckOnClick)
        {
            Checked = !Checked;
        }
        base.OnClick(e);
    }
}
