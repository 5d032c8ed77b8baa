/*
 * Carries the details of a pending tree change to TreeChanging handlers: the kind of change, the
 * affected node, the list and index it concerns, the changed property and the undo mode. Every
 * constructor first sets the kind and undo mode through the two-argument one, then fills only what
 * its change kind needs; the rest stay null, or 0 for NewIndex.
 */
using System;
using System.ComponentModel;
using Privivan.Undo;

namespace Privivan.Collections
{
	public class BindingTreeViewChangingEventArgs : EventArgs
	{
		public BindingTreeViewChangingEventArgs(EBindingTreeViewChangeType intChangingType, EUndoRedoMode intUndoState)
		{
			this.ChangingType	= intChangingType;
			this.UndoState			= intUndoState;
		}

		public BindingTreeViewChangingEventArgs(
			EBindingTreeViewChangeType intChangingType, object objNode,
			EUndoRedoMode intUndoState)
			: this(intChangingType, intUndoState)
		{
			this.Node	= objNode;
		}

		public BindingTreeViewChangingEventArgs(EBindingTreeViewChangeType intChangingType,
			IBindingList objNewParentView, int intNewIndex,
			EUndoRedoMode intUndoState)
			: this(intChangingType, intUndoState)
		{
			this.NewParentView	= objNewParentView;
			this.NewIndex	= intNewIndex;
		}

		/// <summary>
		/// Used for ItemAdd and ItemDelete, with the list that changed and the index from its
		/// ListChangedEventArgs.
		/// </summary>
		public BindingTreeViewChangingEventArgs(EBindingTreeViewChangeType intChangingType,
			IBindingList objNewParentView, int intNewIndex,
			object objNode,
			EUndoRedoMode intUndoState)
			: this(intChangingType, intUndoState)
		{
			this.NewParentView	= objNewParentView;
			this.NewIndex	= intNewIndex;
			this.Node		= objNode;
		}

		/// <summary>
		/// Used for ItemChange; a null descriptor means the whole item changed rather than a single
		/// tree property.
		/// </summary>
		public BindingTreeViewChangingEventArgs(EBindingTreeViewChangeType intChangingType,
			IBindingList objNewParentView, int intNewIndex,
			PropertyDescriptor objPropertyDescriptor, object objNode,
			EUndoRedoMode intUndoState)
			: this(intChangingType, intUndoState)
		{
			this.NewParentView	= objNewParentView;
			this.NewIndex			= intNewIndex;
			this.PropertyDescriptor	= objPropertyDescriptor;
			this.Node				= objNode;
		}

		public EBindingTreeViewChangeType ChangingType { get; private set; }
		public PropertyDescriptor PropertyDescriptor { get; private set; }
		public object Node { get; private set; }

		public int NewIndex { get; private set; }
		public object OldParent { get; private set; }
		public object NewParent { get; private set; }
		public IBindingList NewParentView { get; private set; }
		public EUndoRedoMode UndoState { get; private set; }
	}
}
