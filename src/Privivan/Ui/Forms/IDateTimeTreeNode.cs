using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A tree node that stands for a point in time; <see cref="TreeViewNodeSorter"/> sorts two such
    /// nodes by their dates rather than by their texts.
    /// </summary>
    public interface IDateTimeTreeNode
    {
        DateTime DateTime { get; }
    }
}
