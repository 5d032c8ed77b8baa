namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents the event arguments associated with the TreeGridView control's
    /// CollapsingNode event.
    /// </summary>
    public sealed class TreeGridViewCollapsingNodeEventArgs : TreeGridViewNodeEventArgs
    {
        /// <summary>
        /// This field stores the value of the Cancel property.
        /// </summary>
        private bool m_bCancel;

        /// <summary>
        /// This constructor initializes a new
        /// instance of the TreeGridViewCollapsingNodeEventArgs class.
        /// </summary>
        /// <param name="objNode">The node associated with this event.</param>
        public TreeGridViewCollapsingNodeEventArgs(TreeGridViewNode objNode)
            : base(objNode)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the collapse operation
        /// should be canceled.
        /// </summary>
        /// <value>
        /// True to cancel the node collapse; otherwise, false.
        /// </value>
        /// <remarks>
        /// Set the Cancel property to true to
        /// prevent TreeGridViewNode objects from being collapsed. By
        /// default this property is set to false.
        /// </remarks>
        public bool Cancel
        {
            // Cancel defaults to false, so a handler that leaves it untouched lets the collapse
            // proceed. Any one handler that sets it to true vetoes the collapse.
            get
            {
                return (m_bCancel);
            }
            set
            {
                // No check is done here, so a later handler can reset Cancel to false and undo an
                // earlier handler's veto.
                m_bCancel = value;
            }
        }
    }
}
