/*
 * Event-argument type that derives from BindingTreeViewChangingEventArgs and adds no members of
 * its own. Each of its five constructors passes its arguments unchanged, and in the same order, to
 * the matching base constructor, so the base class stores and exposes every value.
 */
using System.ComponentModel;
using Privivan.Undo;

namespace Privivan.Collections
{
    public class BindingTreeViewChangedEventArgs : BindingTreeViewChangingEventArgs
    {
        /// <summary>
        /// Takes only the change type and undo mode; node, parent list and index are left to the
        /// base constructor.
        /// </summary>
        public BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType intChangingType, EUndoRedoMode intUndoState) : base(intChangingType, intUndoState)
        {
        }

        public BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType intChangingType, object objNode, EUndoRedoMode intUndoState) : base(intChangingType, objNode, intUndoState)
        {
        }

        /// <summary>
        /// Supplies the new parent list and the index in it, but no node object.
        /// </summary>
        public BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType intChangingType, IBindingList objNewParentView, int intNewIndex, EUndoRedoMode intUndoState) : base(intChangingType, objNewParentView, intNewIndex, intUndoState)
        {
        }

        public BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType intChangingType, IBindingList objNewParentView, int intNewIndex, object objNode, EUndoRedoMode intUndoState) : base(intChangingType, objNewParentView, intNewIndex, objNode, intUndoState)
        {
        }

        /// <summary>
        /// The fullest overload, which adds a PropertyDescriptor to the parent list, index and
        /// node.
        /// </summary>
        public BindingTreeViewChangedEventArgs(EBindingTreeViewChangeType intChangingType, IBindingList objNewParentView, int intNewIndex, PropertyDescriptor objPropertyDescriptor, object objNode, EUndoRedoMode intUndoState) : base(intChangingType, objNewParentView, intNewIndex, objPropertyDescriptor, objNode, intUndoState)
        {
        }
    }
}
