namespace Privivan.Collections
{
    /// <summary>
    /// An unmanaged item of a doubly linked list handled by <see cref="UnsafeDoublyLinkedListUtility"/>;
    /// the head has no previous item (null).
    /// </summary>
    public unsafe interface IUnsafeDoublyLinkedListItem<T> : IUnsafeLinkedListItem<T>
        where T : unmanaged
    {
        T* Previous { get; set; }
    }
}
