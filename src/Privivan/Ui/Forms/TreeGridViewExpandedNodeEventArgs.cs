/*
 * Event data that carries only the node inherited from TreeGridViewNodeEventArgs.
 */
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
    public sealed class TreeGridViewExpandedNodeEventArgs : TreeGridViewNodeEventArgs
    {
        public TreeGridViewExpandedNodeEventArgs(TreeGridViewNode objNode)
            : base(objNode)
        {
        }
    }
}
