namespace Privivan.Collections
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;

    /// <summary>
    /// The ListSortDescriptionCollectionEx class.
    /// </summary>
    public class ListSortDescriptionCollectionEx : System.Collections.Generic.List<System.ComponentModel.ListSortDescription>
    {
        /// <summary>
        /// Initializes a new instance of the ListSortDescriptionCollectionEx class.
        /// </summary>
        public ListSortDescriptionCollectionEx()
        {

        }

        /// <summary>
        /// Gives the first match by property name, case ignored, with its position; intIndex stays
        /// -1 when nothing matches.
        /// </summary>
        private ListSortDescription FindItem(string strPropertyName, out int intIndex)
        {
            if (string.IsNullOrEmpty(strPropertyName))
            {
                // An empty name throws the same exception as null, so every lookup by name needs a
                // non-empty name.
                throw new ArgumentNullException("strPropertyName");
            }
            intIndex = -1;
            for (int inti = 0; (inti < this.Count); inti++)
            {
                ListSortDescription objCurrItem = this[inti];
                // Each entry must have a PropertyDescriptor, otherwise the lookup throws on the
                // null reference.
                if (string.Equals(objCurrItem.PropertyDescriptor.Name, strPropertyName, StringComparison.OrdinalIgnoreCase))
                {
                    intIndex = inti;
                    return objCurrItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Determines whether [contains] [the specified prop name].
        /// </summary>
        /// <param name="strPropertyName">Prop name to search for.</param>
        /// <returns>
        /// 	<c>true</c> the item is inside the collection; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(string strPropertyName)
        {
            int intIndex = 0;
            // Goes through the same lookup, so a null or empty name throws instead of returning
            // false.
            return (FindItem(strPropertyName, out intIndex) != null);
        }

        /// <summary>
        /// Then item with the property name.
        /// </summary>
        /// <param name="strPropertyName">Name of the property.</param>
        /// <returns>
        ///	<see cref="ListSortDescription"/> item or <c>null</c> if not inside this collection.
        /// </returns>
        public ListSortDescription this[string strPropertyName]
        {
            get
            {
                int intIndex = 0;
                return FindItem(strPropertyName, out intIndex);
            }
        }

        /// <summary>
        /// Index of the item or -1 if no item was found.
        /// </summary>
        /// <param name="strPropertyName">Name of the property.</param>
        /// <returns></returns>
        public int IndexOf(string strPropertyName)
        {
            int intIndex = 0;
            FindItem(strPropertyName, out intIndex);
            // Returns -1 when not found, as set by FindItem.
            return intIndex;
        }
    }
}
