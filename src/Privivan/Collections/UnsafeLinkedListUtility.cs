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
    

        /// <summary>
        /// Gets the item after which <paramref name="pNewItem"/> belongs, searching forward from
        /// <paramref name="pPreviousItem"/>; the search starts again at the head when the new item
        /// sorts before that item. Equal items keep their order: the new one goes after them.
        /// </summary>
        /// <returns>The item to insert after, or null to insert at the head.</returns>
        public unsafe static T* GetInsertSortedPreviousItem<T>(
            ref T* ppInOutListHead,
            T* pPreviousItem,
            T* pNewItem,
            IUnsafeComparer<T> objComparer)
            where T : unmanaged, IUnsafeLinkedListItem<T>
        {
            if (pPreviousItem == null || objComparer.Compare(pNewItem, pPreviousItem) < 0)
            {
                if (ppInOutListHead == null || objComparer.Compare(pNewItem, ppInOutListHead) < 0)
                {
                    return null;
                }
                pPreviousItem = ppInOutListHead;
            }

            while (pPreviousItem->Next != null && objComparer.Compare(pPreviousItem->Next, pNewItem) <= 0)
            {
                pPreviousItem = pPreviousItem->Next;
            }

            return pPreviousItem;
        }

        /// <summary>
        /// Links <paramref name="pNewItem"/> after <paramref name="pPreviousItem"/>, or at the head
        /// when <paramref name="pPreviousItem"/> is null.
        /// </summary>
        public unsafe static void InsertAfter<T>(
            ref T* ppInOutListHead,
            T* pPreviousItem,
            T* pNewItem)
            where T : unmanaged, IUnsafeLinkedListItem<T>
        {
            if (pPreviousItem == null)
            {
                pNewItem->Next = ppInOutListHead;
                ppInOutListHead = pNewItem;
            }
            else
            {
                pNewItem->Next = pPreviousItem->Next;
                pPreviousItem->Next = pNewItem;
            }
        }
    }
}
