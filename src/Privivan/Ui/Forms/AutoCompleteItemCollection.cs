using System;
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The items an auto-complete source finds for the typed text: strings, auto-complete items
    /// or any other objects, shown by their text.
    /// </summary>
    public class AutoCompleteItemCollection : List<object>
    {
        public AutoCompleteItemCollection()
        {
        }

        public AutoCompleteItemCollection(int intCapacity) : base(intCapacity)
        {
        }

        /// <summary>
        /// Sorts the items by the text they show (<see cref="AutoCompleteUtility.GetItemText"/>),
        /// ignoring case, so items of different types sort together.
        /// </summary>
        public new void Sort()
        {
            base.Sort((objA, objB) => string.Compare(AutoCompleteUtility.GetItemText(objA), AutoCompleteUtility.GetItemText(objB), StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
