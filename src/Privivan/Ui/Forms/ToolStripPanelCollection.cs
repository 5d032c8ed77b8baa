/*
 * Holds a list of ToolStripPanel objects on ListBase, set to refuse null entries and to leave
 * disposing its items to their owners.
 */
using System.Windows.Forms;
using Privivan.Collections;

namespace Privivan.Ui.Forms;

// ** ToolStripPanelCollection

public class ToolStripPanelCollection : ListBase<ToolStripPanel>
{
    public ToolStripPanelCollection()
    {
    }

    protected override bool AllowNull
    {
        get { return false; }
    }

    protected override bool DisposeItems
    {
        get { return false; }
    }
}
