using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Threading;

namespace Privivan.Collections
{
    /// <summary>
    /// Implements a list with support for primitive manipulation (Insert, Remove, Ensure).
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof(CollectionDebuggerView))]
    [DebuggerDisplay("{GetType().Name}, Count = {Count}")]
    [System.ComponentModel.Editor(typeof(global::Privivan.ComponentModel.Design.NotImplementedEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class ListBase<T> : DisposableObject, IListBase, IList, IListBase<T>, IList<T>
    {
        #region Fields

        /// <summary>
        /// One shared zero-length array, so empty lists allocate no storage. The first growth
        /// replaces it with 4 slots.
        /// </summary>
        private static readonly T[] EmptyArray = new T[0];
        /// <summary>
        /// Only the first m_intCount slots hold items. Slots past Count are kept at default(T).
        /// </summary>
        private T[] m_arrItems;
        private int m_intCount;
        /// <summary>
        /// Not serialized. The lock object is created again on first use of SyncRoot.
        /// </summary>
        [NonSerialized] private Object m_objSyncRoot;
        /// <summary>
        /// Every mutation increments this value, and enumerators compare it to detect changes
        /// during iteration.
        /// </summary>
        private int m_intVersion;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when an item will be changed in some way.
        /// <para>
        /// Please note that this event is raised when individual items are changed.
        /// </para>
        /// </summary>
        [field: NonSerialized]
        public event ListBaseChangingEventHandler ListChanging = null;

        /// <summary>
        /// Occurs when an item was modified.
        /// <para>
        /// Please note that this event is raised when individual items are changed.
        /// </para>
        /// </summary>
        [field: NonSerialized]
        public event ListBaseChangedEventHandler ListChanged = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new list base.
        /// </summary>
        public ListBase()
        {
            m_arrItems = EmptyArray;
        }

        /// <summary>
        /// Create a new list base.
        /// </summary>
        public ListBase(
            IList<T> objList)
        {
            m_intCount = 0;
            // The array is sized to the source count up front.
            m_arrItems = new T[objList.Count];
            AddRange(objList);
        }

        /// <summary>
        /// Create a new list base.
        /// </summary>
        public ListBase(
            IEnumerable<T> objEnumerable)
        {
            m_intCount = 0;
            // 4 slots, the same as the first growth step from an empty list.
            m_arrItems = new T[4];
            AddRange(objEnumerable);
        }

        /// <summary>
        /// Create a new list base.
        /// </summary>
        public ListBase(int intCapacity)
        {
            m_intCount = 0;
            // A negative capacity throws OverflowException from the array creation. Zero gives an
            // empty array that grows to 4 on the first insert.
            m_arrItems = new T[intCapacity];
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> that represents the current <see cref="Object"/>.
        /// </returns>
        public override string ToString()
        {
            StringBuilder objBld = new StringBuilder();
            objBld.Append(base.ToString());
            objBld.Append(", Count = ");
            objBld.Append(this.Count);
            return objBld.ToString();
        }

        /// <summary>
        /// Raises the <see cref="ListChanging"/> event.
        /// </summary>
        protected virtual void OnListChanging(
            ListBaseChangingEventArgs e)
        {
            if (ListChanging != null)
            {
                ListChanging(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="ListChanged"/> event.
        /// </summary>
        protected virtual void OnListChanged(
            ListBaseChangedEventArgs e)
        {
            if (ListChanged != null)
            {
                ListChanged(this, e);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the array of items.
        /// </summary>
        /// <value>The items.</value>
        protected T[] Items
        {
            // This is the whole backing array, including unused slots past Count. Callers must
            // bound their access by Count.
            get { return m_arrItems; }
        }

        #endregion

        #region Public Methods (add, insert, remove, contains, indexof, sort, validate, etc)

        /// <summary>
        /// Copy to array
        /// </summary>
        public T[] ToArray()
        {
            return CollectionUtility.ToArray<T>((ICollection<T>)this);
        }

        #endregion

        #region Core Methods (virtual methods that modify items [Insert, Remove, Set, etc])

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether null is valid.
        /// </summary>
        /// <value><c>true</c> if [valid if null]; otherwise, <c>false</c>.</value>
        protected virtual Boolean AllowNull
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to dispose items.
        /// <para>
        /// Default value is false. This means that you have to call <see cref="RemoveAndDisposeItemAt(int)" />
        /// manually to dispose the item. If set to True, you only
        /// call <see cref="RemoveAt(int)" /> and the item gets disposed automatically.
        /// </para>
        /// </summary>
        protected virtual Boolean DisposeItems
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        public Int32 Version
        {
            get { return m_intVersion; }
            private set { m_intVersion = value; }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates an item for insert.
        /// <para>Overridable.</para>
        /// </summary>
        /// <param name="objItem">The item.</param>
        [Conditional("DEBUG")]
        protected virtual void ValidateCore(
            T objItem)
        {
        }

        #endregion

        #region Insert (and InsertCore)

        /// <summary>
        /// Inserts the item at the specified position.
        /// <para>
        /// You must use the <see cref="ListEventGuard.BeginListUpdate"/>
        /// method around this method call to prevent unnecessary repaints of the GUI.
        /// </para>
        /// </summary>
        /// <param name="intIndex">Index to insert the item at.</param>
        /// <param name="objItem">The item.</param>
        public virtual void Insert(
            Int32 intIndex,
            T objItem)
        {
            InsertWithEvent(intIndex, objItem);
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="intIndex">The index.</param>
        /// <param name="objItem">The item.</param>
        protected virtual void InsertWithEvent(
            Int32 intIndex,
            T objItem)
        {
            // ListChanging is raised before the array is touched, so handlers see the old state.
            // An exception from a handler aborts the insert.
            OnListChanging(new ListBaseChangingEventArgs(EListBaseChangedType.Insert, intIndex, objItem));

            InsertCore(intIndex, objItem);

            OnListChanged(new ListBaseChangingEventArgs(EListBaseChangedType.Insert, intIndex, objItem));
        }

        /// <summary>
        /// Inserts an item at a specific index
        /// </summary>
        /// <param name="intIndex">The index.</param>
        /// <param name="objItem">The item.</param>
        protected virtual void InsertCore(
            Int32 intIndex,
            T objItem)
        {
            // The list grows only when every slot is in use.
            if (this.Count == this.Items.Length)
            {
                this.EnsureCapacity(this.Count + 1);
            }
            // The tail is shifted right by one to open the slot. Appending (intIndex == Count)
            // skips the copy. Example: with Count 3, inserting at 1 moves items 1..2 to 2..3.
            if (intIndex < this.Count)
            {
                // Array.Copy handles overlapping source and destination correctly.
                Array.Copy(this.Items, intIndex, this.Items, intIndex + 1, this.Count - intIndex);
            }
            this.Items[intIndex] = objItem;
            m_intCount++;
            // Bumping Version makes open enumerators fail on their next step.
            this.Version++;
        }

        #endregion

        #region Add

        /// <summary>
        /// Adds the specified item to the list.
        /// <para>
        /// You must use the <see cref="ListEventGuard.BeginListUpdate"/> method
        /// around this method call to prevent unnecessary repaints of the GUI.
        /// </para>
        /// </summary>
        /// <param name="objItem">The item.</param>
        public virtual void Add(
            T objItem)
        {
            // Add goes through Insert, so overrides of Insert, InsertWithEvent and InsertCore also
            // apply to adds.
            Insert(this.Count, objItem);
        }

        /// <summary>
        /// Adds a range of items to the list.
        /// <para>
        /// You must use the <see cref="ListEventGuard.BeginListUpdate"/>
        /// method around this method call to prevent unnecessary repaints of the GUI.
        /// </para>
        /// </summary>
        /// <param name="objEnumerable">The enumerable list.</param>
        public void AddRange(
            IEnumerable<T> objEnumerable)
        {
            CollectionUtility.AddRange(this, objEnumerable);
        }

        #endregion

        #region BinarySearch

        /// <summary>
        /// Search the list
        /// </summary>
        /// <param name="objItem">The item.</param>
        public int BinarySearch(
            T objItem)
        {
            return BinarySearch(0, this.Count, objItem, null);
        }

        /// <summary>
        /// Search the list
        /// </summary>
        /// <param name="objItem">The item.</param>
        /// <param name="objComparer">The comparer.</param>
        public int BinarySearch(
            T objItem,
            IComparer<T> objComparer)
        {
            return BinarySearch(0, this.Count, objItem, objComparer);
        }

        /// <summary>
        /// Search the list
        /// </summary>
        /// <param name="intIndex">The start index.</param>
        /// <param name="intCount">The number of items.</param>
        /// <param name="objItem">The item.</param>
        /// <param name="objComparer">The comparer.</param>
        public int BinarySearch(
            Int32 intIndex,
            Int32 intCount,
            T objItem,
            IComparer<T> objComparer)
        {
            // The search runs on the raw array. The range must lie within Count and be sorted by
            // the same comparer. A null comparer uses Comparer<T>.Default. A miss returns the
            // bitwise complement of the insertion point.
            return Array.BinarySearch(this.Items, intIndex, intCount, objItem, objComparer);
        }

        #endregion

        #region Clear

        /// <summary>
        /// Messages for (added, removed), etc are fired, one for each item in the collection.
        /// <para>
        /// You must use the <see cref="ListEventGuard"/> method
        /// around this method call to prevent unnecessary repaints of the GUI.
        /// </para>
        /// </summary>
        public virtual void Clear()
        {
            this.Clear(false);
        }

        /// <summary>
        /// Clears the specified is disposing.
        /// </summary>
        /// <param name="bIsDisposing">if set to <c>true</c> [is disposing].</param>
        protected void Clear(bool bIsDisposing)
        {
            // Items are disposed only when the list is tearing down and DisposeItems is true.
            // Otherwise they are only removed.
            if (bIsDisposing && DisposeItems)
            {
                // Removing from the back means no tail shifting and keeps the remaining indices
                // valid. Each removal still raises both events.
                for (Int32 intIndex = this.Count - 1; intIndex >= 0; --intIndex)
                {
                    // The item is read before removal because RemoveCore clears its slot.
                    T objItemSafe = this[intIndex];
                    this.RemoveAtInternal(intIndex, bIsDisposing);
                    DisposeItem(objItemSafe);
                }
            }
            else
            {
                for (Int32 intIndex = this.Count - 1; intIndex >= 0; --intIndex)
                {
                    T objItemSafe = this[intIndex];
                    this.RemoveAtInternal(intIndex, bIsDisposing);
                }
            }
        }

        /// <summary>
        /// Clears and disposes all items
        /// </summary>
        public void ClearAndDisposeItems()
        {
            // Disposes items even when DisposeItems is false, still subject to ShouldDisposeItem.
            // RemoveAt is used, so overrides of it apply.
            for (Int32 intIndex = this.Count - 1; intIndex >= 0; --intIndex)
            {
                T objItemSafe = this[intIndex];
                this.RemoveAt(intIndex);
                DisposeItem(objItemSafe);
            }
        }

        #endregion

        #region Contains

        /// <summary>
        /// Determines whether the specified find contains the specified item.
        /// </summary>
        /// <param name="objFind">The find.</param>
        public virtual Boolean Contains(T objFind)
        {
            return this.ContainsCore(objFind);
        }

        /// <summary>
        /// Determines whether the specified find contains the specified item.
        /// </summary>
        /// <param name="objFind">The find.</param>
        protected virtual Boolean ContainsCore(T objFind)
        {
            // For value types objFind is never null, so only reference and nullable types take
            // this branch.
            if (objFind == null)
            {
                for (var intIndex = 0; intIndex < Count; intIndex++)
                {
                    if (this[intIndex] == null)
                    {
                        return (true);
                    }
                }

                return (false);
            }

            EqualityComparer<T> objEqualityComparer = EqualityComparer<T>.Default;

            // The scan covers only the first Count slots, so unused slots never match.
            for (var intIndex = 0; intIndex < this.Count; intIndex++)
            {
                T objItem = this[intIndex];
                if (objEqualityComparer.Equals(objItem, objFind))
                {
                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Copies the items to an array.
        /// </summary>
        /// <param name="arrArray">The array.</param>
        /// <param name="intArrayIndex">Index of the array.</param>
        public void CopyTo(
            T[] arrArray,
            Int32 intArrayIndex)
        {
            CopyToCore(arrArray, intArrayIndex);
        }

        /// <summary>
        /// Copies the items to an array.
        /// </summary>
        /// <param name="arrArray">The array.</param>
        /// <param name="intArrayIndex">Index of the array.</param>
        public void CopyTo(
            Array arrArray,
            Int32 intArrayIndex)
        {
            CopyToCore(arrArray, intArrayIndex);
        }

        /// <summary>
        /// Copies to core.
        /// </summary>
        /// <param name="arrArray">The array.</param>
        /// <param name="intArrayIndex">Index of the array.</param>
        protected void CopyToCore(
            Array arrArray,
            Int32 intArrayIndex)
        {
            // Copies exactly Count items. The destination needs room for them from intArrayIndex
            // on.
            Array.Copy(this.Items, 0, arrArray, intArrayIndex, this.Count);
        }

        /// <summary>
        /// Copies a range of the items to an array.
        /// </summary>
        /// <param name="intIndex">The start index.</param>
        /// <param name="arrArray">The array.</param>
        /// <param name="intArrayIndex">Index of the array.</param>
        /// <param name="intCount">The number of items.</param>
        public void CopyTo(
            Int32 intIndex,
            T[] arrArray,
            Int32 intArrayIndex,
            Int32 intCount)
        {
            Array.Copy(this.Items, intIndex, arrArray, intArrayIndex, intCount);
        }

        /// <summary>
        /// Ensures the capacity.
        /// </summary>
        /// <param name="intMinLength">The minimum length.</param>
        private void EnsureCapacity(int intMinLength)
        {
            if (this.Items.Length < intMinLength)
            {
                // Capacity doubles, starting at 4 from empty, and jumps straight to intMinLength
                // if doubling is not enough. Example: 0 → 4 → 8 → 16.
                int intCount = (this.Items.Length == 0) ? 4 : (this.Items.Length * 2);
                if (intCount < intMinLength)
                {
                    intCount = intMinLength;
                }
                // The Capacity setter copies the live items into the new array.
                this.Capacity = intCount;
            }
        }

        /// <summary>
        /// Returns the index of the item or -1 if it wasn't found
        /// </summary>
        /// <param name="objItem">The item.</param>
        public int IndexOf(
            T objItem)
        {
            return IndexOf(objItem, 0);
        }

        /// <summary>
        /// Returns the index of the item or -1 if it wasn't found
        /// </summary>
        /// <param name="objItem">The item.</param>
        /// <param name="intIndex">The start index.</param>
        public int IndexOf(
            T objItem,
            Int32 intIndex)
        {
            // Searches from intIndex to the end of the items. Example: with Count 5 and intIndex
            // 2, three items are searched.
            return IndexOf(objItem, intIndex, this.Count - intIndex);
        }

        /// <summary>
        /// Returns the index of the item or -1 if it wasn't found
        /// </summary>
        /// <param name="objItem">The item.</param>
        /// <param name="intIndex">The start index.</param>
        /// <param name="intCount">The number of items.</param>
        public int IndexOf(
            T objItem,
            Int32 intIndex,
            Int32 intCount)
        {
            return IndexOfCore(objItem, intIndex, intCount);
        }

        protected virtual int IndexOfCore(
            T objItem,
            Int32 intIndex,
            Int32 intCount)
        {
            // Uses the default equality of T. The count keeps unused slots out of the search.
            return Array.IndexOf(this.Items, objItem, intIndex, intCount);
        }

        /// <summary>
        /// Determines whether [is compatible object] [the specified value].
        /// </summary>
        /// <param name="objValue">The value.</param>
        private static Boolean IsCompatibleObject(
            object objValue)
        {
            // Null counts as compatible only when T is not a value type. Nullable<T> is a value
            // type, so null is rejected there as well.
            if (!(objValue is T))
            {
                if ((objValue != null) || typeof(T).IsValueType)
                {
                    return (false);
                }
            }

            return (true);
        }

        /// <summary>
        /// Gets the last index of the specified find.
        /// </summary>
        /// <param name="objItem">The find.</param>
        public int LastIndexOf(
            T objItem)
        {
            // Searches backwards from the last item across all items.
            return LastIndexOf(objItem, this.Count - 1, this.Count);
        }

        /// <summary>
        /// Gets the last index of the specified find.
        /// </summary>
        /// <param name="objItem">The find.</param>
        /// <param name="intIndex">Index of the int.</param>
        public int LastIndexOf(
            T objItem,
            Int32 intIndex)
        {
            // Searches from intIndex back to 0, which is intIndex + 1 items.
            return LastIndexOf(objItem, intIndex, intIndex + 1);
        }

        /// <summary>
        /// Gets the last index of the specified find.
        /// </summary>
        /// <param name="objItem">The find.</param>
        /// <param name="intIndex">Index of the int.</param>
        /// <param name="intCount">The int count.</param>
        public int LastIndexOf(
            T objItem,
            Int32 intIndex,
            Int32 intCount)
        {
            // An empty list can still have a non-empty backing array, where a start index of -1
            // would make Array.LastIndexOf throw.
            if (this.Count == 0)
            {
                return -1;
            }
            return Array.LastIndexOf(this.Items, objItem, intIndex, intCount);
        }

        #endregion

        #region Remove

        /// <summary>
        /// Removes item from collection
        /// </summary>
        /// <param name="objItem">The item.</param>
        bool System.Collections.Generic.ICollection<T>.Remove(
            T objItem)
        {
            return ListUtility.TryRemove(this, objItem);
        }

        /// <summary>
        /// Removes item from collection
        /// <para>You must use the <see cref="ListEventGuard.BeginListUpdate"/>
        /// method around this method call to prevent unnecessary repaints of the GUI.</para>
        /// </summary>
        /// <param name="objItem">The item.</param>
        public virtual void Remove(
            T objItem)
        {
            this.RemoveWithState(objItem, false);
        }

        /// <summary>
        /// Removes and disposes an item
        /// </summary>
        /// <param name="objItem">The item.</param>
        public void RemoveAndDisposeItem(
            T objItem)
        {
            // The item is removed before it is disposed, so the Remove events see a live item with
            // IsDisposing false.
            this.Remove(objItem);
            this.DisposeItem(objItem);
        }

        /// <summary>
        /// Removes item from collection
        /// <para>You must use the <see cref="ListEventGuard.BeginListUpdate"/>
        /// method around this method call to prevent unnecessary repaints of the GUI.</para>
        /// </summary>
        /// <param name="objItem">The item.</param>
        /// <param name="bIsDisposing">
        /// False, if just removed from the list (Item isn't disposed). True, if the item is about to be disposed.
        /// The latter means that the list doesn't have to dispose listeners (listeners are disposed), etc.
        /// </param>
        public void RemoveWithState(
            T objItem,
            Boolean bIsDisposing)
        {
            Int32 intIndex = this.IndexOf(objItem);
            if (intIndex >= 0)
            {
                RemoveWithEvent(intIndex, objItem, bIsDisposing);
            }
        }

        /// <summary>
        /// Removes an item at a specific index
        /// <para>You must use the <see cref="ListEventGuard.BeginListUpdate"/>
        /// method around this method call to prevent unnecessary repaints of the GUI.</para>
        /// </summary>
        /// <param name="intIndex">The index.</param>
        public virtual void RemoveAt(
            Int32 intIndex)
        {
            this.RemoveAtInternal(intIndex, false);
        }

        /// <summary>
        /// Removes and disposes an item at a specific index
        /// <para>You must use the <see cref="ListEventGuard.BeginListUpdate"/>
        /// method around this method call to prevent unnecessary repaints of the GUI.</para>
        /// </summary>
        /// <param name="intIndex">The index.</param>
        public void RemoveAndDisposeItemAt(
            Int32 intIndex)
        {
            // The item is read before RemoveAt because removal clears its slot.
            T objItemSafe = this[intIndex];
            this.RemoveAt(intIndex);
            this.DisposeItem(objItemSafe);
        }

        /// <summary>
        /// Same as RemoveAndDisposeItemAt, but named better
        /// </summary>
        /// <param name="intIndex">The index.</param>
        public void RemoveAtAndDisposeItem(
            Int32 intIndex)
        {
            T objItemSafe = this[intIndex];
            this.RemoveAt(intIndex);
            this.DisposeItem(objItemSafe);
        }

        /// <summary>
        /// Removes the item at the index with the given disposing state.
        /// </summary>
        /// <param name="intIndex">The index.</param>
        /// <param name="bIsDisposing">If the item is about to be disposed.</param>
        protected internal void RemoveAtInternal(
            Int32 intIndex,
            Boolean bIsDisposing)
        {
            // The item is read from the slot so the events can carry it.
            T objItemSafe = this[intIndex];
            this.RemoveWithEvent(intIndex, objItemSafe, bIsDisposing);
        }

        /// <summary>
        /// Removes at the  overridable Remove method
        /// </summary>
        /// <param name="intIndex">The index.</param>
        /// <param name="objItem">The item.</param>
        /// <param name="bIsDisposing">If the item is about to be disposed.</param>
        protected virtual void RemoveWithEvent(
            Int32 intIndex,
            T objItem,
            Boolean bIsDisposing)
        {
            // IsDisposing is passed through to both events, so handlers can skip detaching from
            // items about to be disposed.
            OnListChanging(new ListBaseChangingEventArgs(EListBaseChangedType.Remove, intIndex, objItem, bIsDisposing));

            RemoveCore(intIndex, objItem, bIsDisposing);

            OnListChanged(new ListBaseChangedEventArgs(EListBaseChangedType.Remove, intIndex, objItem, bIsDisposing));
        }

        /// <summary>
        /// Remove an item at a specific index.
        /// </summary>
        /// <param name="intIndex">The index.</param>
        protected virtual void RemoveCore(
            Int32 intIndex,
            T objItem,
            Boolean bIsDisposing)
        {
            // Count is decremented first, so Count - intIndex is the number of items after the
            // removed one. Example: with Count 5, removing at 1 gives Count 4, copies slots 2..4
            // to 1..3, and clears slot 4.
            m_intCount--;
            if (intIndex < this.Count)
            {
                Array.Copy(this.Items, intIndex + 1, this.Items, intIndex, this.Count - intIndex);
            }
            // Clearing the vacated last slot drops the array's reference to the moved item and
            // keeps slots past Count at default.
            this.Items[this.Count] = default(T);
            this.Version++;
        }

        #endregion

        #region Move

        /// <summary>
        /// Moves element from old index to new index
        /// <para>You must use the <see cref="ListEventGuard.BeginListUpdate"/>
        /// method around this method call to prevent unnecessary repaints of the GUI.</para>
        /// </summary>
        /// <param name="intOldIndex">Index of the old.</param>
        /// <param name="intNewIndex">Index of the new.</param>
        public virtual void Move(
            Int32 intOldIndex,
            Int32 intNewIndex)
        {
            MoveWithEvent(intOldIndex, intNewIndex);
        }

        protected virtual void MoveWithEvent(
            Int32 intOldIndex,
            Int32 intNewIndex)
        {
            // Moving an item onto its own index raises no events and leaves Version unchanged.
            if (intOldIndex != intNewIndex)
            {
                T objItemSafe = this[intOldIndex];
                OnListChanging(new ListBaseChangingEventArgs(EListBaseChangedType.Move, intOldIndex, intNewIndex, objItemSafe));
                
                MoveCore(intOldIndex, intNewIndex, objItemSafe);
                
                OnListChanged(new ListBaseChangingEventArgs(EListBaseChangedType.Move, intOldIndex, intNewIndex, objItemSafe));
            }
        }

        /// <summary>
        /// Moves the core.
        /// </summary>
        /// <param name="intOldIndex">Index of the old.</param>
        /// <param name="intNewIndex">Index of the new.</param>
        /// <param name="objItem">The obj item.</param>
        protected virtual void MoveCore(
            Int32 intOldIndex,
            Int32 intNewIndex,
            T objItem)
        {
            ArrayUtility.Move(this.Items, intOldIndex, intNewIndex);
            Version++;
        }

        #endregion

        /// <summary>
        /// Disposes the item.
        /// </summary>
        /// <param name="objItem">The obj item.</param>
        protected virtual void DisposeItem(
            T objItem)
        {
            // Items that are not IDisposable, including null, are skipped.
            IDisposable objDisposable = objItem as IDisposable;
            // ShouldDisposeItem lets subclasses keep items alive that they don't own.
            if ((objDisposable != null) && ShouldDisposeItem(objItem))
            {
                objDisposable.Dispose();
            }
        }

        /// <summary>
        /// Determines whether [should dispose item] [the specified obj item].
        /// </summary>
        /// <param name="objItem">The obj item.</param>
        /// <returns>
        /// 	<c>true</c> if [should dispose item] [the specified obj item]; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool ShouldDisposeItem(
            T objItem)
        {
            return true;
        }

        #endregion

        #region Order items

        /// <summary>
        /// Reverses all elements in the list (not recursive)
        /// <para>You must use the <see cref="ListEventGuard.BeginListUpdate"/>
        /// method around this method call to prevent unnecessary repaints of the GUI.</para>
        /// </summary>
        public void Reverse()
        {
            Reverse(0, this.Count);
        }

        /// <summary>
        /// Reverses the list
        /// </summary>
        /// <param name="intIndex">The start index.</param>
        /// <param name="intCount">The number of items.</param>
        public void Reverse(
            Int32 intIndex,
            Int32 intCount)
        {
            // Reversing changes the order without raising ListChanging or ListChanged; only
            // Version changes.
            Array.Reverse(this.Items, intIndex, intCount);
            this.Version++;
        }

        /// <summary>
        /// Sorts the entire list by the specified comparer.
        /// </summary>
        public virtual void Sort()
        {
            Sort(0, this.Count, null);
        }

        /// <summary>
        /// Sorts the entire list by the specified comparer.
        /// </summary>
        /// <param name="objComparer">The comparer.</param>
        public void Sort(
            IComparer<T> objComparer)
        {
            Sort(0, this.Count, objComparer);
        }

        /// <summary>
        /// Sorts the list from and including intIndex and intCount items.
        /// </summary>
        /// <param name="objComparer">The comparer.</param>
        public void Sort(
            Int32 intIndex,
            Int32 intCount,
            IComparer<T> objComparer)
        {
            // Sorting raises no list events. A null comparer uses Comparer<T>.Default. The range
            // refers to the backing array and must stay within Count.
            Array.Sort(this.Items, intIndex, intCount, objComparer);
            this.Version++;
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an IEnumerator for this ListBase.
        /// </summary>
        /// <returns>An IEnumerator for this ListBase.</returns>
        IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an IEnumerator for this ListBase.
        /// </summary>
        /// <returns>An IEnumerator for this ListBase.</returns>
        public virtual IEnumerator<T> GetEnumerator()
        {
            // The enumerator reads Version through GetVersion below to detect changes.
            return new Enumerator(this);
        }

        #endregion
        #region ICollection Members

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="arrArray">The array.</param>
        /// <param name="intArrayIndex">Index of the array.</param>
        void System.Collections.ICollection.CopyTo(
            Array arrArray,
            Int32 intArrayIndex)
        {
            try
            {
                // A destination with an incompatible element type is reported as an
                // ArgumentException on arrArray.
                Array.Copy(this.Items, 0, arrArray, intArrayIndex, Count);
            }
            catch (ArrayTypeMismatchException)
            {
                throw new ArgumentException("Invalid array type!", "arrArray");
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IList Members

        int IList.Add(
            Object objItem)
        {
            // The cast throws InvalidCastException for a wrong type. Add appends, so the new item
            // sits at Count - 1.
            this.Add((T) objItem);
            return this.Count - 1;
        }

        bool IList.Contains(
            Object objItem)
        {
            // Incompatible values return false instead of failing on the cast.
            return ListBase<T>.IsCompatibleObject(objItem) && this.Contains((T) objItem);
        }

        int IList.IndexOf(
            Object objItem)
        {
            if (ListBase<T>.IsCompatibleObject(objItem))
            {
                return this.IndexOf((T) objItem);
            }
            return -1;
        }

        void IList.Insert(
            Int32 intIndex,
            Object objItem)
        {
            // Unlike Contains, IndexOf and Remove, this casts directly. A wrong type throws
            // InvalidCastException, and null with a value-type T throws NullReferenceException.
            this.Insert(intIndex, (T) objItem);
        }

        void IList.Remove(
            Object objItem)
        {
            // Incompatible values are ignored silently.
            if (ListBase<T>.IsCompatibleObject(objItem))
            {
                this.Remove((T) objItem);
            }
        }

        #endregion

        #region TrimExcess

        /// <summary>
        /// Removes all extra items way.
        /// </summary>
        public void TrimExcess()
        {
            // The list shrinks only when it is less than 90% full. Example: at Length 10 the limit
            // is 9, so Count 8 shrinks to 8 while Count 9 keeps 10. At Count 0 the list falls back
            // to the shared empty array.
            int intLowLimit = (int) (Items.Length * 0.9f);
            if (this.Count < intLowLimit)
            {
                this.Capacity = this.Count;
            }
        }

        #endregion

        #region Debugging

        /// <summary>
        /// Debug: Verifies the type of the value.
        /// </summary>
        /// <param name="objValue">The value.</param>
        [Conditional("DEBUG")]
        private static void VerifyValueType(
            Object objValue)
        {
            // [Conditional("DEBUG")] removes calls to this method from non-DEBUG builds.
            if (!IsCompatibleObject(objValue))
            {
                String strValueType = objValue.GetType().AssemblyQualifiedName;
                String strRequiredType = typeof(T).AssemblyQualifiedName;
                throw new ArgumentException(
                    String.Format("The value (type: '{0}') must be an instance of '{1}'!", strValueType, strRequiredType));
            }
        }
        #endregion

        #region Capacity etc (Properties)

        /// <summary>
        /// Gets or sets the capacity.
        /// </summary>
        /// <value>The capacity.</value>
        [global::Privivan.Ui.Serialization.UISerializableProperty(
            global::Privivan.Ui.Serialization.EUISerializationVisibility.Hidden)]
        [System.ComponentModel.DefaultValue(0)]
        public int Capacity
        {
            get { return this.Items.Length; }
            set { SetCapacity(value); }
        }

        /// <summary>
        /// Sets the capacity.
        /// </summary>
        /// <param name="value">The value.</param>
        private void SetCapacity(int value)
        {
            // Setting the current length does not reallocate.
            if (value != this.Items.Length)
            {
                if (value > 0)
                {
                    T[] objArray = new T[value];
                    if (this.Count > 0)
                    {
                        // Only the live items are copied. A positive value below Count makes
                        // Array.Copy throw before the array is replaced.
                        Array.Copy(this.Items, 0, objArray, 0, this.Count);
                    }
                    m_arrItems = objArray;
                }
                else
                {
                    // Zero or a negative value switches to the shared empty array.
                    m_arrItems = EmptyArray;
                }
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return m_intCount; }
        }

        /// <summary>
        /// Gets or sets the obj item.
        /// </summary>
        public T this[
            int intIndex]
        {
            get { return this.Items[intIndex]; }
            // Setting through the indexer raises no list events; only Version changes.
            set { SetItemCore(intIndex, value); }
        }

        /// <summary>
        /// Sets the item core.
        /// </summary>
        /// <param name="intIndex">Index of the int.</param>
        /// <param name="objItem">The obj item.</param>
        protected virtual void SetItemCore(
            int intIndex,
            T objItem)
        {
            this.Items[intIndex] = objItem;
            this.Version++;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Specifies if the add/delete items in the collection are thread-safe.
        /// </summary>
        /// <value>
        /// Always returns false
        /// </value>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Specifies an object to use in taking locks for thread-safety.
        /// <para>Used only when IsSynchronized is true.
        /// The ListBase implementation of this creates the object on first use and returns the same object afterwards.</para>
        /// </summary>
        public object SyncRoot
        {
            get
            {
                if (m_objSyncRoot == null)
                {
                    // CompareExchange makes all concurrent first callers get the same object. A
                    // losing thread's object is discarded.
                    Interlocked.CompareExchange(ref m_objSyncRoot, new object(), null);
                }
                return m_objSyncRoot;
            }
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Always returns false.
        /// </summary>
        /// <returns>false</returns>
        public bool IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Gets if the Collection is read-only.
        /// </summary>
        /// <value>
        /// <c>false</c> for this class.</value>
        bool IList.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the obj item.
        /// </summary>
        object IList.this[
            int intIndex]
        {
            get { return this[intIndex]; }
            set { this[intIndex] = (T) value; }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Dispose managed and unmanaged resources
        /// </summary>
        protected override void Dispose(Boolean bIsDisposing)
        {
            if (IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    // Clear(true) raises Remove events with IsDisposing true, and disposes items
                    // only if DisposeItems is true.
                    Clear(true);
                    m_arrItems = null;
                    m_objSyncRoot = null;

                    // Events
                    ListChanging = null;
                    // Handlers are released after Clear, so subscribers still receive the Remove
                    // notifications raised during teardown.
                    ListChanged = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

        #region Nested Types

        /// <summary>Enumerator for the list.</summary>
        [Serializable]
        public class Enumerator : global::Privivan.Collections.Enumerator<T>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ListBase&lt;T&gt;.Enumerator"/> class.
            /// </summary>
            /// <param name="objList">The obj list.</param>
            public Enumerator(ListBase<T> objList)
                : base (objList)
            {
            }

            /// <summary>
            /// Gets the version.
            /// </summary>
            /// <param name="objList">The obj list.</param>
            protected sealed override int GetVersion(IList<T> objList)
            {
                // Lets the shared enumerator base detect changes through the list's Version.
                return (((ListBase<T>)objList).Version);
            }
        }
        #endregion
    }
}
