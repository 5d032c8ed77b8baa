namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents the event arguments associated with the TreeGridView control's
    /// CollapsedNode event.
    /// </summary>
    public sealed class TreeGridViewCollapsedNodeEventArgs : TreeGridViewNodeEventArgs
    {
        /// <summary>
        /// This constructor initializes a new
        /// instance of the TreeGridViewCollapsedNodeEventArgs class.
        /// </summary>
        /// <param name="objNode">The node associated with this event.</param>
        public TreeGridViewCollapsedNodeEventArgs(TreeGridViewNode objNode)
            : base(objNode)
        {
        }
    }
}
