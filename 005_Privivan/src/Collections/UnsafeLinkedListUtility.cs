namespace Privivan.Collections
{
    public static partial class UnsafeLinkedListUtility
    {
        /// <summary>
        /// Inserts the sorted.
        /// </summary>
        public unsafe static void InsertSorted<T>(
            ref T* ppInOutListHead,
            T* pNewItem,
            IUnsafeComparer<T> objComparer)
            where T : unmanaged, IUnsafeLinkedListItem<T>
        {
            // Passing the current head as the previous item starts the sorted search at the front
            // of the list.
            InsertSorted(ref ppInOutListHead, ppInOutListHead, pNewItem, objComparer);
        }

        /// <summary>
        /// Inserts the sorted.
        /// </summary>
        public unsafe static void InsertSorted<T>(
            ref T* ppInOutListHead,
            T* pPreviousItem,
            T* pNewItem,
            IUnsafeComparer<T> objComparer)
            where T : unmanaged, IUnsafeLinkedListItem<T>
        {
            // Unlike the doubly linked version, the insertion point found here is not returned to
            // the caller.
            pPreviousItem = GetInsertSortedPreviousItem(ref ppInOutListHead, pPreviousItem, pNewItem, objComparer);

            InsertAfter(ref ppInOutListHead, pPreviousItem, pNewItem);
        }
    }
}
