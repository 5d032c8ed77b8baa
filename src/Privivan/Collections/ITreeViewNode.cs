/*
 * Lets an object act as a tree node through removal checks, its children as an IBindingList with
 * their count, a loading-required flag and a Reset hook.
 */
using System.ComponentModel;

namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public interface ITreeViewNode
    {
        bool CanRemove { get; }
        bool CanRemoveChildNode(object objNode);

        bool SupportsChildren { get; }
        IBindingList GetChildren();
        int ChildrenCount { get; }

        bool IsLoadingRequired { get; }

        void Reset();
    }
}
