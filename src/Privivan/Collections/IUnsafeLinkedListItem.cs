namespace Privivan.Collections
{
    /// <summary>
    /// An unmanaged item of a singly linked list handled by <see cref="UnsafeLinkedListUtility"/>;
    /// the last item has no next item (null).
    /// </summary>
    public unsafe interface IUnsafeLinkedListItem<T>
        where T : unmanaged
    {
        T* Next { get; set; }
    }
}
