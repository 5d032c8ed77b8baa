using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A list view item or subitem that stands for a point in time; <see cref="ListViewItemSorter"/>
    /// sorts two such items of the sorted column by their dates rather than by their texts.
    /// </summary>
    public interface IDateTimeListViewItem
    {
        DateTime DateTime { get; }
    }
}
