/*
 * Tree view that spreads check state: checking or unchecking a node sets all its descendants the
 * same way, then rechecks its ancestors. A suspend guard keeps the cascade, which itself sets
 * Checked on other nodes, from starting nested cascades.
 */
using System.Windows.Forms;

using Privivan;

namespace Privivan.Ui.Forms
{
    public class CheckAllTreeView : TreeViewEx
    {
        private SuspendEvent m_objAfterCheckEventSuspended;

        public CheckAllTreeView()
            : base()
        {
            // Nothing to do.
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            TreeNode objNode = e.Node;
            // Setting Checked inside the cascade raises OnAfterCheck again for each changed node.
            // While the guard is suspended, those nested calls skip this block but still reach
            // base.OnAfterCheck.
            if (m_objAfterCheckEventSuspended.Perform())
            {
                m_objAfterCheckEventSuspended.Suspend();
                try
                {
                    TreeViewUtility.UpdateChildrenState(objNode);
                    TreeViewUtility.UpdateParentState(objNode);
                }
                finally
                {
                    // Resuming in finally means an exception thrown during the cascade does not
                    // leave propagation switched off.
                    m_objAfterCheckEventSuspended.Resume();
                }
            }

            base.OnAfterCheck(e);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
            }

            base.Dispose(bIsDisposing);
        }
    }
}
