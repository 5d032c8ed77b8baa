using System;
using System.Collections.Generic;
using System.Collections;

namespace Privivan.Collections
{
    /// <summary>
    /// Extension helpers over ICollection and ICollection&lt;T&gt;. Each one reads or changes the
    /// collection passed in directly and takes no lock on it.
    /// </summary>
    public static class CollectionUtility
    {
        // NOTE: These methods are useful for all collections
        // can therefore work with interfaces instead of the generic collections

        #region AddRangeIfNotExists
        /// <summary>
        /// Adds a given collection of items to the collection if it does not contain any of these items yet.
        /// </summary>
        /// <typeparam name="T">The type of the objects in the given collection.</typeparam>
        /// <param name="objCollection">The collection to add the items to.</param>
        /// <param name="objItems">The item collection to take the items from.</param>
        public static void AddRangeIfNotExists<T>( this ICollection<T> objCollection, IEnumerable<T> objItems )
        {
            // Each item is checked against the collection as it is after the earlier adds. So an
            // item listed twice in objItems is also added only once. There is one Contains call
            // per item, which is a linear scan on list-backed collections.
            foreach( T Item in objItems )
                objCollection.TryAdd( Item );
        }
        /// <summary>
        /// Adds a given collection of items to the collection if it does not contain any of these items yet.
        /// </summary>
        /// <typeparam name="TCollection">
        /// The type of the collection elements.
        /// </typeparam>
        /// <typeparam name="TItem">
        /// The type of the given items.
        /// The type must be the same as the TCollection type, or a derivate of it.
        /// </typeparam>
        /// <param name="objCollection">The collection to add the items to.</param>
        /// <param name="objItems">The item collection to take the items from.</param>
        public static void AddRangeIfNotExists<TCollection,TItem>( this ICollection<TCollection> objCollection, IEnumerable<TItem> objItems )
            where TCollection : class
            where TItem : TCollection
        {
            // The constraint makes TItem convert to TCollection without a cast. Duplicates are
            // handled the same way as in the single-type overload.
            foreach( TItem objItem in objItems )
                objCollection.TryAdd( objItem );
        }
        /// <summary>
        /// Adds a given list of items to the collection if it does not contain any of these items yet.
        /// </summary>
        /// <typeparam name="T">The type of the objects in the given collection.</typeparam>
        /// <param name="objCollection">The collection to add the items to.</param>
        /// <param name="objItems">The item collection to take the items from.</param>
        public static void AddRangeIfNotExists<T>( this ICollection<T> objCollection, IList<T> objItems )
        {
            // An indexed loop walks the list without creating an enumerator. objItems.Count is
            // read again on every pass.
            for( var i = 0; i < objItems.Count; i++ )
            {
                var Item = objItems[i];
                objCollection.TryAdd( Item );
            }
        }
        #endregion

        #region CopyTo, RemoveRange
        /// <summary>
        /// Copies the elements of the <see cref="System.Collections.Generic.ICollection{T}"/> to an <see cref="System.Array"/>, starting at a particular System.Array index.
        /// </summary>
        /// <typeparam name="T">The generic type of the collection.</typeparam>
        /// <param name="objCollection">The collection to add the items from.</param>
        /// <param name="arrArray">The one-dimensional System.Array that is the destination of the elements copied from System.Collections.Generic.ICollection{T}.The System.Array must have zero-based indexing.</param>
        public static void CopyTo<T>( this ICollection<T> objCollection, T[] arrArray )
        {
            // Copying always starts at index 0. Under the ICollection<T> contract, CopyTo throws
            // if the array has fewer slots than Count.
            objCollection.CopyTo( arrArray, 0 );
        }
        /// <summary>
        /// Removes the given collection of items from the collection.
        /// </summary>
        /// <typeparam name="T">The type of the objects in the given collection.</typeparam>
        /// <param name="objCollection">The collection to remove the items from.</param>
        /// <param name="objItems">The item collection to take the items from.</param>
        public static void RemoveRange<T>( this ICollection<T> objCollection, IEnumerable<T> objItems )
        {
            // Remove is called once for each entry. An item listed twice removes two occurrences
            // if the collection holds two. Items that are not present are passed over, because
            // Remove then just returns false.
            foreach( T Item in objItems )
                objCollection.Remove( Item );
        }
        #endregion

        #region TryGetGenericItemType
        /// <summary>
        /// Reports the type argument of the first ICollection&lt;&gt; interface among those
        /// GetInterfaces returns; for example, a List&lt;int&gt; gives typeof(int). The out value
        /// stays null when false is returned. GetInterfaces promises no order, so a type that
        /// implements ICollection&lt;&gt; for two arguments may report either one.
        /// </summary>
        public static bool TryGetGenericItemType( this ICollection objList, out Type objOutItemType )
        {
            objOutItemType = null;

            foreach( var objInterface in objList.GetType().GetInterfaces() )
            {
                if( objInterface.IsGenericType )
                {
                    var Def = objInterface.GetGenericTypeDefinition();
                    // Comparing the open generic definition matches ICollection<X> for every X.
                    if( typeof( ICollection<> ) == Def )
                    {
                        var ItemTypes = objInterface.GetGenericArguments();
                        objOutItemType = ItemTypes[0];
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region IsIndexInBounds
        /// <summary>
        /// Valid indices run from 0 to Count - 1, so an empty collection accepts no index.
        /// </summary>
        public static bool IsIndexInBounds( this ICollection objCollection, int intIndex )
        {
            return intIndex >= 0 && intIndex < objCollection.Count;
        }
        /// <summary>
        /// Same rule as the non-generic overload, using the generic Count.
        /// </summary>
        public static bool IsIndexInBounds2<T>( this ICollection<T> objCollection, int intIndex )
        {
            return intIndex >= 0 && intIndex < objCollection.Count;
        }
        #endregion

        #region IsRangeInBounds
        /// <summary>
        /// The start must itself be a valid index, so a start equal to Count is rejected even when
        /// intCount is 0. Example: with Count 5, start 2 and count 3 pass (2 + 3 = 5), while count
        /// 4 fails.
        /// </summary>
        public static bool IsRangeInBounds( this ICollection objCollection, int intStartIndex, int intCount )
        {
            if( !objCollection.IsIndexInBounds( intStartIndex ) )
                return false;
            if( intCount < 0 )
                return false;
            if( intStartIndex + intCount > objCollection.Count )
                return false;
            return true;
        }
        /// <summary>
        /// Same checks as the non-generic overload.
        /// </summary>
        public static bool IsRangeInBounds2<T>( this ICollection<T> objCollection, int intStartIndex, int intCount )
        {
            if( !objCollection.IsIndexInBounds2( intStartIndex ) )
                return false;
            if( intCount < 0 )
                return false;
            if( intStartIndex + intCount > objCollection.Count )
                return false;
            return true;
        }
        #endregion

        #region AdjustIndex
        /// <summary>
        /// Adjusts the given index so it is within bounds of a zero based collection with the specified count.
        /// </summary>
        /// <param name="objCollection">The collection to check the index against.</param>
        /// <param name="intIndex">The index to adjust.</param>
        /// <returns>The adjusted index.</returns>
        public static int AdjustIndex( this ICollection objCollection, int intIndex )
        {
            // Returns the clamped index. The ref overload's flag saying whether the index changed
            // is dropped.
            AdjustIndex( objCollection, ref intIndex );
            return intIndex;
        }
        /// <summary>
        /// Adjusts the given index so it is within bounds of a zero based collection with the specified count.
        /// </summary>
        /// <param name="objCollection">The collection to check the index against.</param>
        /// <param name="intInOutIndex">
        /// The index to adjust.
        /// </param>
        public static bool AdjustIndex( this ICollection objCollection, ref int intInOutIndex )
        {
            // if non-adjusted value is negative, clamp to zero
            if( intInOutIndex < 0 )
            {
                // The result is false whenever the index had to be moved and true only when it was
                // already in range.
                intInOutIndex = 0;
                return false;
            }
            // if the non-adjusted index is too large, clamp
            if( intInOutIndex >= objCollection.Count )
            {
                // Clamps to the last index; for example, Count 3 and index 7 give 2.
                intInOutIndex = objCollection.Count - 1;
                return false;
            }

            return true;
        }
        #endregion

        #region ToArray
        /// <summary>
        /// CopyTo is skipped for an empty collection. The array is new, so later changes to the
        /// collection do not reach it.
        /// </summary>
        public static T[] ToArray<T>( this ICollection<T> objCollection )
        {
            var Count = objCollection.Count;
            var Array = new T[Count];
            if( Count > 0 )
                objCollection.CopyTo( Array, 0 );
            return Array;
        }
        public static object[] ToArray( this ICollection objCollection )
        {
            // Uses the non-generic overload with T set to object.
            return ToArray<object>( objCollection );
        }
        /// <summary>
        /// ICollection.CopyTo throws when an element cannot be stored in a T[].
        /// </summary>
        public static T[] ToArray<T>( this ICollection objCollection )
        {
            var Count = objCollection.Count;
            var Array = new T[Count];
            if( Count > 0 )
                objCollection.CopyTo( Array, 0 );
            return Array;
        }
        #endregion

        #region AddFirst, AddLast
        /// <summary>
        /// Builds and returns a new array and leaves the collection unchanged. Example: {a, b} with
        /// x gives {x, a, b}.
        /// </summary>
        public static T[] AddFirst<T>( this ICollection<T> objCollection, T objItem )
        {
            var Array = new T[objCollection.Count + 1];
            Array[0] = objItem;
            objCollection.CopyTo( Array, 1 );
            return Array;
		}
        /// <summary>
        /// Same as AddFirst but appends: {a, b} with x gives {a, b, x}. Count is read twice, so the
        /// collection must not change during the call.
        /// </summary>
        public static T[] AddLast<T>( this ICollection<T> objCollection, T objItem )
        {
            var Array = new T[objCollection.Count + 1];
            objCollection.CopyTo( Array, 0 );
            Array[objCollection.Count] = objItem;
            return Array;
        }
        #endregion

        #region AddRange
        /// <summary>
        /// Adds a collection of items to the collection.
        /// </summary>
        /// <typeparam name="T">The type of the objects in the given collection.</typeparam>
        /// <param name="objCollection">The collection to add the items to.</param>
        /// <param name="objItems">The item collection to take the items from.</param>
        public static void AddRange<T>( this ICollection<T> objCollection, IEnumerable<T> objItems )
        {
            // A plain Add, so duplicates are kept unless the collection itself refuses them.
            foreach( T Item in objItems )
                objCollection.Add( Item );
		}
        /// <summary>
        /// Adds a given collection of items to the collection.
        /// </summary>
        /// <typeparam name="TCollection">
        /// The type of the collection elements.
        /// </typeparam>
        /// <typeparam name="TItem">
        /// The type of the given items.
        /// The type must be the same as the TCollection type, or a derivate of it.
        /// </typeparam>
        /// <param name="objCollection">The collection to add the items to.</param>
        /// <param name="objItems">The item collection to take the items from.</param>
        public static void AddRange<TCollection, TItem>( this ICollection<TCollection> objCollection, IEnumerable<TItem> objItems )
            where TCollection : class
            where TItem : TCollection
        {
            foreach( TItem objItem in objItems )
                objCollection.Add( objItem );
        }
        /// <summary>
        /// Adds a given list of items to the collection.
        /// </summary>
        /// <typeparam name="T">The type of the objects in the given collection.</typeparam>
        /// <param name="objCollection">The collection to add the items to.</param>
        /// <param name="objItems">The item list to take the items from.</param>
        public static void AddRange<T>( this ICollection<T> objCollection, IList<T> objItems )
        {
            // An indexed loop with no enumerator. Duplicates are kept as in the enumerable
            // overload.
            for( var i = 0; i < objItems.Count; i++ )
            {
                var Item = objItems[i];
                objCollection.Add( Item );
            }
        }
        #endregion

        #region CloneAddRange
        /// <summary>
        /// Every element is cloned first, so the collection receives copies and never the
        /// originals.
        /// </summary>
        public static void CloneAddRange<T>( this ICollection<T> objCollection, IEnumerable<T> objEnumerable )
            where T : ICloneable
        {
            foreach( T Item in objEnumerable )
                objCollection.CloneAdd( Item );
        }
        #endregion

        #region Contains
        /// <summary>
        /// Matches with object ==, which compares references, not Equals.
        /// </summary>
        public static bool Contains( this ICollection objCollection, object objFind )
        {
            if( objCollection.Count > 0 )
            {
                foreach( var objItem in objCollection )
                {
                    if( objItem == objFind )
                        return true;
                }
            }

            return false;
        }
        #endregion

        #region ContainsAll, ContainsAny
        /// <summary>
        /// An empty objItems gives true.
        /// </summary>
        public static bool ContainsAll<T>( this ICollection<T> objCollection, IEnumerable<T> objItems )
        {
            foreach( var objItem in objItems )
            {
                if( !objCollection.Contains( objItem ) )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// An empty objItems gives false.
        /// </summary>
        public static bool ContainsAny<T>( this ICollection<T> objCollection, IEnumerable<T> objItems )
        {
            foreach( var objItem in objItems )
            {
                if( objCollection.Contains( objItem ) )
                    return true;
            }

            return false;
        }
        #endregion

        #region TryAdd, CloneAdd
        /// <summary>
        /// Tries to add an item to the collection.
        /// Adding is successfull, if the item is not already in the collection.
        /// </summary>
        /// <returns>True is returned, if the item was not already in this collection and has been added.</returns>
        public static bool TryAdd<T>( this ICollection<T> objCollection, T objItem )
        {
            // Contains and Add are two separate calls, with nothing holding the collection between
            // them.
            if( !objCollection.Contains( objItem ) )
            {
                objCollection.Add( objItem );
                return true;
            }

            return false;
        }
        public static void CloneAdd<T>( this ICollection<T> objCollection, T objItem )
            where T : ICloneable
        {
            // The result of Clone is cast back to T. The cast throws InvalidCastException if Clone
            // returns an object of another type.
            var CloneItem = (T)objItem.Clone();
            objCollection.Add( CloneItem );
        }
        #endregion

    }
}
