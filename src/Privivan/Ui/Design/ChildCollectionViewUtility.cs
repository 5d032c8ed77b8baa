using System;
using System.Collections;
using Privivan.Collections;

namespace Privivan.Ui.Design
{
    /// <summary>
    /// Helpers for the views the designers edit.
    /// </summary>
    public static class ChildCollectionViewUtility
    {
        /// <summary>
        /// The type of the items of the view: T of the <see cref="UIObject.ChildCollectionViewBase{T}"/>
        /// it derives from, else the item type of a typed collection it implements; false when
        /// neither is found.
        /// </summary>
        public static bool TryGetItemType(this UIObject.IChildCollectionView objView, out Type objOutItemType)
        {
            for (Type objType = objView.GetType(); objType != null; objType = objType.BaseType)
            {
                if (objType.IsGenericType && (objType.GetGenericTypeDefinition() == typeof(UIObject.ChildCollectionViewBase<>)))
                {
                    objOutItemType = objType.GetGenericArguments()[0];
                    return true;
                }
            }
            return ((ICollection)objView).TryGetGenericItemType(out objOutItemType);
        }
    }
}
