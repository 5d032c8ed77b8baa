/*
 * Event data that pairs a node with a settable Cancel flag.
 */
namespace Privivan.Ui.Forms
{
    public sealed class TreeGridViewExpandingNodeEventArgs : TreeGridViewNodeEventArgs
    {
        private bool m_bCancel;

        public TreeGridViewExpandingNodeEventArgs(TreeGridViewNode objNode)
            : base(objNode)
        {
        }
        /// <summary>
        /// Starts false. The handler sets it, and the code raising the event decides what a true
        /// value stops.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return m_bCancel;
            }
            set
            {
                m_bCancel = value;
            }
        }
    }
}
