using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A column of a data list view: a list view column header that the designer edits in a
    /// <see cref="DataListViewColumnHeaderCollection"/>.
    /// </summary>
    public class DataListViewColumnHeader : ColumnHeader
    {
        public DataListViewColumnHeader()
        {
        }
    }
}
