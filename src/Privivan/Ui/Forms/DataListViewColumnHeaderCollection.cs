using System.Collections.ObjectModel;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The columns of a data list view, in display order.
    /// </summary>
    public class DataListViewColumnHeaderCollection : Collection<DataListViewColumnHeader>
    {
        public DataListViewColumnHeaderCollection()
        {
        }

        /// <summary>Enumerates the columns; columns added while enumerating are reached as well.</summary>
        public new DataListViewColumnHeaderEnumerator GetEnumerator()
        {
            return new DataListViewColumnHeaderEnumerator(this);
        }
    }
}
