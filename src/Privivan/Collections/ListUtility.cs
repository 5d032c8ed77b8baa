using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace Privivan.Collections
{
    /// <summary>
    /// Helpers for lists.
    /// </summary>
    public static class ListUtility
    {
        #region TryRemove, RemoveLast, Move

        /// <summary>
        /// Removes the first item equal to <paramref name="objItem"/>; returns false if there is
        /// none. It removes by index, so lists whose Remove is built on it can use it.
        /// </summary>
        public static bool TryRemove<T>(this IList<T> objList, T objItem)
        {
            int intIndex = objList.IndexOf(objItem);
            if (intIndex < 0)
            {
                return false;
            }

            objList.RemoveAt(intIndex);
            return true;
        }

        /// <summary>
        /// Removes the last item.
        /// </summary>
        public static void RemoveLast<T>(IList<T> objList)
        {
            objList.RemoveAt(objList.Count - 1);
        }

        /// <summary>
        /// Moves the item at <paramref name="intOldIndex"/> to <paramref name="intNewIndex"/>; the
        /// items between shift by one. An array is moved in place.
        /// </summary>
        public static void Move<T>(IList<T> objList, int intOldIndex, int intNewIndex)
        {
            T[] arrItems = objList as T[];
            if (arrItems != null)
            {
                ArrayUtility.Move(arrItems, intOldIndex, intNewIndex);
                return;
            }

            if (intOldIndex != intNewIndex)
            {
                T objItem = objList[intOldIndex];
                objList.RemoveAt(intOldIndex);
                objList.Insert(intNewIndex, objItem);
            }
        }

        #endregion

        #region AddRange, ToArray

        /// <summary>
        /// Adds the items one by one.
        /// </summary>
        public static void AddRange<T>(IList<T> objList, IEnumerable<T> objItems)
        {
            CollectionUtility.AddRange(objList, objItems);
        }

        /// <summary>
        /// Copies the items into an array of another item type; each item is cast, so an item that
        /// is not a <typeparamref name="TResult"/> throws InvalidCastException.
        /// </summary>
        public static TResult[] ToArray<T, TResult>(IList<T> objList)
        {
            TResult[] arrResult = new TResult[objList.Count];
            for (int intIndex = 0; intIndex < arrResult.Length; intIndex++)
            {
                arrResult[intIndex] = (TResult)(object)objList[intIndex];
            }
            return arrResult;
        }

        #endregion

        #region GetFirst, GetLast, TryGetItemByType

        /// <summary>
        /// Gets the first item, or default (null) when there is none.
        /// </summary>
        public static T GetFirst<T>(IEnumerable<T> objItems)
        {
            foreach (T objItem in objItems)
            {
                return objItem;
            }
            return default(T);
        }

        /// <summary>
        /// Gets the last item, or default (null) when there is none.
        /// </summary>
        public static T GetLast<T>(IEnumerable<T> objItems)
        {
            IList<T> objList = objItems as IList<T>;
            if (objList != null)
            {
                return (objList.Count > 0) ? objList[objList.Count - 1] : default(T);
            }

            T objLast = default(T);
            foreach (T objItem in objItems)
            {
                objLast = objItem;
            }
            return objLast;
        }

        /// <summary>
        /// Gets the first item that is a <typeparamref name="TResult"/>.
        /// </summary>
        public static bool TryGetItemByType<TResult>(IEnumerable objItems, out TResult objOutItem)
        {
            foreach (object objItem in objItems)
            {
                if (objItem is TResult)
                {
                    objOutItem = (TResult)objItem;
                    return true;
                }
            }

            objOutItem = default(TResult);
            return false;
        }

        /// <summary>
        /// Gets the first item that is a <typeparamref name="TResult"/>.
        /// </summary>
        public static bool TryGetItemByType<T, TResult>(IEnumerable<T> objItems, out TResult objOutItem)
        {
            return TryGetItemByType<TResult>((IEnumerable)objItems, out objOutItem);
        }

        #endregion

        #region EqualItems, GetItemProperties, ToString

        /// <summary>
        /// Gets whether both lists hold equal items in the same order; two null lists are equal.
        /// </summary>
        public static bool EqualItems<T>(IList<T> objFirst, IList<T> objSecond)
        {
            if (objFirst == null || objSecond == null)
            {
                return objFirst == null && objSecond == null;
            }

            if (objFirst.Count != objSecond.Count)
            {
                return false;
            }

            EqualityComparer<T> objComparer = EqualityComparer<T>.Default;
            for (int intIndex = 0; intIndex < objFirst.Count; intIndex++)
            {
                if (objComparer.Equals(objFirst[intIndex], objSecond[intIndex]) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the properties of the items of the list, as data binding sees them (from
        /// <see cref="ITypedList"/>, the item type, or the first item).
        /// </summary>
        public static PropertyDescriptorCollection GetItemProperties(IList objList)
        {
            return ListBindingHelper.GetListItemProperties(objList);
        }

        /// <summary>
        /// Writes the items separated by ", ", each formatted with <paramref name="strFormat"/>
        /// where it is <see cref="IFormattable"/>; a null item is written as an empty string.
        /// </summary>
        public static string ToString<T>(IList<T> objList, string strFormat, IFormatProvider objFormatProvider)
        {
            StringBuilder objBuilder = new StringBuilder();
            for (int intIndex = 0; intIndex < objList.Count; intIndex++)
            {
                if (intIndex > 0)
                {
                    objBuilder.Append(", ");
                }

                object objItem = objList[intIndex];
                IFormattable objFormattable = objItem as IFormattable;
                if (objFormattable != null)
                {
                    objBuilder.Append(objFormattable.ToString(strFormat, objFormatProvider));
                }
                else if (objItem != null)
                {
                    objBuilder.Append(objItem.ToString());
                }
            }
            return objBuilder.ToString();
        }

        #endregion
    }
}
