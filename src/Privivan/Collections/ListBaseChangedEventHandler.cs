namespace Privivan.Collections
{
    /// <summary>
    /// Handles the <see cref="ListBase{T}.ListChanged"/> event.
    /// </summary>
    public delegate void ListBaseChangedEventHandler(object sender, ListBaseChangedEventArgs e);
}
