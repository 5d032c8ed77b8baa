namespace Privivan.Collections
{
    public static partial class UnsafeDoublyLinkedListUtility
    {
        /// <summary>
        /// Inserts the item sorted.
        /// </summary>
        /// <typeparam name="T">The type of the objects.</typeparam>
        /// <param name="ppInOutListHead">The p in out list head.</param>
        /// <param name="pNewItem">The new item.</param>
        /// <param name="objComparer">The obj comparer.</param>
        public unsafe static void InsertSorted<T>(ref T* ppInOutListHead, T* pNewItem, IUnsafeComparer<T> objComparer)
            where T : unmanaged, IUnsafeDoublyLinkedListItem<T>
        {
            // The head is passed both by ref and as the starting item, so the sorted search begins
            // at the front of the list and the head may be replaced.
            InsertSorted<T>(ref ppInOutListHead, ppInOutListHead, pNewItem, objComparer);
        }

        /// <summary>
        /// Inserts the item sorted.
        /// </summary>
        /// <typeparam name="T">The type of the objects.</typeparam>
        /// <param name="ppInOutListHead">The p in out list head.</param>
        /// <param name="pInOutPreviousItem">The p in out previous item.</param>
        /// <param name="pNewItem">The new item.</param>
        /// <param name="objComparer">The obj comparer.</param>
        public unsafe static void InsertSorted<T>(
            ref T* ppInOutListHead,
            ref T* pInOutPreviousItem,
            T* pNewItem,
            IUnsafeComparer<T> objComparer)
            where T : unmanaged, IUnsafeDoublyLinkedListItem<T>
        {
            // The search begins at pInOutPreviousItem rather than at the head. When items are
            // inserted in ascending order, each search can resume where the last one ended.
            pInOutPreviousItem = UnsafeLinkedListUtility.GetInsertSortedPreviousItem(ref ppInOutListHead, pInOutPreviousItem, pNewItem, objComparer);
            InsertAfter(ref ppInOutListHead, pInOutPreviousItem, pNewItem);
            // The caller's cursor is left on the new item, so the next call with the same variable
            // continues from the item just inserted.
            pInOutPreviousItem = pNewItem;
        }

        /// <summary>
        /// Inserts the item sorted.
        /// </summary>
        /// <typeparam name="T">The type of the objects.</typeparam>
        /// <param name="ppInOutListHead">The p in out list head.</param>
        /// <param name="pPreviousItem">The p previous item.</param>
        /// <param name="pNewItem">The new item.</param>
        /// <param name="objComparer">The obj comparer.</param>
        public unsafe static void InsertSorted<T>(
            ref T* ppInOutListHead,
            T* pPreviousItem,
            T* pNewItem,
            IUnsafeComparer<T> objComparer)
            where T : unmanaged, IUnsafeDoublyLinkedListItem<T>
        {
            // pPreviousItem is a local copy here, so the cursor advanced by the ref overload is
            // discarded. Use the ref overload to keep it.
            InsertSorted(ref ppInOutListHead, ref pPreviousItem, pNewItem, objComparer);
        }
    

        /// <summary>
        /// Links <paramref name="pNewItem"/> after <paramref name="pPreviousItem"/>, or at the head
        /// when <paramref name="pPreviousItem"/> is null, keeping both directions linked.
        /// </summary>
        public unsafe static void InsertAfter<T>(
            ref T* ppInOutListHead,
            T* pPreviousItem,
            T* pNewItem)
            where T : unmanaged, IUnsafeDoublyLinkedListItem<T>
        {
            T* pNextItem = (pPreviousItem == null) ? ppInOutListHead : pPreviousItem->Next;

            pNewItem->Previous = pPreviousItem;
            pNewItem->Next = pNextItem;

            if (pNextItem != null)
            {
                pNextItem->Previous = pNewItem;
            }

            if (pPreviousItem == null)
            {
                ppInOutListHead = pNewItem;
            }
            else
            {
                pPreviousItem->Next = pNewItem;
            }
        }
    }
}
