/*
 * Holds a list of ToolStrip objects on ListBase, set to refuse null entries and to leave disposing
 * its items to their owners. It adds four relay methods (Merge, RevertMerge, SuspendLayout and
 * ResumeLayout). Each raises a matching event, so that subscribers holding the collection can act
 * on all of its strips at once.
 */
using System;
using System.Windows.Forms;
using Privivan.Collections;

namespace Privivan.Ui.Forms;

// ** ToolStripCollection

[Serializable]
public class ToolStripCollection : ListBase<ToolStrip>
{
    public ToolStripCollection()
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

    /// <summary>
    /// The field behind the event is NonSerialized, so the subscriber list is left out when the
    /// collection is serialized.
    /// </summary>
    [field: NonSerialized]
    public event EventHandler DoMerge;

    public void Merge()
    {
        // With no subscribers the event is null and the call does nothing. The same holds for the
        // other three relay methods.
        if (DoMerge != null)
        {
            DoMerge(this, EventArgs.Empty);
        }
    }

    [field: NonSerialized]
    public event EventHandler DoRevertMerge;

    public void RevertMerge()
    {
        if (DoRevertMerge != null)
        {
            DoRevertMerge(this, EventArgs.Empty);
        }
    }

    [field: NonSerialized]
    public event EventHandler DoSuspendLayout;

    public void SuspendLayout()
    {
        if (DoSuspendLayout != null)
        {
            DoSuspendLayout(this, EventArgs.Empty);
        }
    }

    [field: NonSerialized]
    public event EventHandler DoResumeLayout;

    public void ResumeLayout()
    {
        if (DoResumeLayout != null)
        {
            DoResumeLayout(this, EventArgs.Empty);
        }
    }

    protected override void Dispose(bool bIsDisposing)
    {
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                // Dropping all four subscriber lists releases the references the collection holds
                // to its handlers.
                DoMerge = null;
                DoRevertMerge = null;
                DoSuspendLayout = null;
                DoResumeLayout = null;
            }
        }
        base.Dispose(bIsDisposing);
    }
}
