namespace Privivan.Collections
{
    /// <summary>
    /// Handles the <see cref="ListBase{T}.ListChanging"/> event.
    /// </summary>
    public delegate void ListBaseChangingEventHandler(object sender, ListBaseChangingEventArgs e);
}
