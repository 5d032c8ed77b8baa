/*
 * Makes a tool strip button act like a radio button within a named group. A click checks it, and
 * once it is checked, every other ToolStripGroupToggleButton on the same parent strip whose
 * GroupName matches, ignoring case, is unchecked. CheckOnClick is forced off, so clicks never
 * toggle a checked button back off.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Privivan;
using Privivan.Ui;

namespace Privivan.Ui.Forms;

// ** ToolStripGroupToggleButton

public class ToolStripGroupToggleButton : ToolStripButton
{
    private string m_strGroupName;

    public ToolStripGroupToggleButton()
    {
        base.CheckOnClick = false;
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new bool CheckOnClick
    {
        // The hiding property always reports false and has no setter, matching the value set in
        // the constructor.
        get { return false; }
    }

    public string GroupName
    {
        get { return m_strGroupName; }
        set { m_strGroupName = value; }
    }

    protected override void OnCheckedChanged(EventArgs e)
    {
        if (Checked)
        {
            ToolStrip objParentToolStrip = Parent;
            if (objParentToolStrip != null)
            {
                objParentToolStrip.SuspendLayout();
                try
                {
                    for (int i = 0; i < objParentToolStrip.Items.Count; i++)
                    {
                        ToolStripItem objItem = objParentToolStrip.Items[i];
                        if ((object)objItem != (object)this)
                        {
                            // string.Equals returns true for two null names, so buttons with no
                            // GroupName form one group together.
                            if ((objItem is ToolStripGroupToggleButton objButton) && string.Equals(GroupName, objButton.GroupName, StringComparison.OrdinalIgnoreCase) &&
                                objButton.Checked)
                            {
                                objButton.Checked = false;
                            }
                        }
                    }
                }
                finally
                {
                    // ResumeLayout(false) ends the suspension without forcing an immediate layout
                    // pass.
                    objParentToolStrip.ResumeLayout(false);
                }
            }
        }
        base.OnCheckedChanged(e);
    }

    protected override void OnClick(EventArgs e)
    {
        // Clicking an already checked button leaves it checked, so clicks alone cannot leave a
        // group with nothing checked.
        if (!Checked)
        {
            Checked = true;
        }
        base.OnClick(e);
    }
}
