namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The scroll bar an event is about.
    /// </summary>
    public enum EScrollBarType
    {
        /// <summary>No scroll bar.</summary>
        None = 0,
        /// <summary>The horizontal scroll bar.</summary>
        Horizontal = 1,
        /// <summary>The vertical scroll bar.</summary>
        Vertical = 2
    }
}
