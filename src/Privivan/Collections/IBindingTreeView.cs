/*
 * The contract a control binds to in order to show hierarchical data. Every node is passed as a
 * plain object, and the view answers questions about it: its children as an IBindingList, its
 * parent, level and index, and whether it can be removed, expanded or drawn with an image. Expand
 * state, loading through an IAsyncInvokeProvider and sorting are also driven through the view. The
 * TreeChanging, TreeChanged and PrepareSort events report changes and let handlers take part in
 * sort setup. The view is disposable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Runtime;

namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public interface IBindingTreeView : IDisposable
    {
        //--------------------------------------------------------------------------------
        bool IsFixedSize { get; }
        bool IsReadOnly { get; }
        bool AllowNew { get; }
        bool AllowEdit { get; }
        bool AllowRemove { get; }

        /// <summary>
        /// Takes the node as an untyped object, as do all per-node members below.
        /// </summary>
        bool CanRemove(object objNode);

        //--------------------------------------------------------------------------------
        IBindingList GetRootChildren();
        int GetRootChildrenCount();

        //--------------------------------------------------------------------------------
        bool SupportsChildren(object objNode);
        IBindingList GetChildren(object objNode);
        int GetChildrenCount(object objNode);

        object GetParent(object objNode);
        int GetLevel(object objNode);
        int GetIndex(object objNode);

        //--------------------------------------------------------------------------------
        bool SupportsImage(BindingTreeViewImageEventArgs e);
        Size GetImageSize(BindingTreeViewImageEventArgs e);
        void PaintImage(BindingTreeViewPaintImageEventArgs e);

        //--------------------------------------------------------------------------------
        bool IsVisible(object objNode);
        bool Expand(object objNode);
        bool Collapse(object objNode);
        bool IsExpanded(object objNode);
        bool CanExpand(object objNode);
        bool CanCollapse(object objNode);
        void ExpandLevel(int intLevel);
        void ExpandAll();
        void CollapseAll();
        void Reset();

        //--------------------------------------------------------------------------------
        bool IsLoadingRequired(object objNode);
        void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes, object objNode);
        void EnsureLoadedAsync(IAsyncInvokeProvider objInvokes);

        //--------------------------------------------------------------------------------
        bool SupportsSorting { get; }
        bool IsSorted { get; }
        /// <summary>
        /// Uses the standard ListSortDescriptionCollection, while PrepareSort handlers receive a
        /// ListSortDescriptionCollectionEx.
        /// </summary>
        ListSortDescriptionCollection SortDescriptions { get; }
        void ApplySort(ListSortDescriptionCollection objSortDescriptions);
        void RemoveSort();

        //--------------------------------------------------------------------------------
        BindingTreeViewPropertyCollection Properties { get; }
        /// <summary>
        /// A BindingTreeViewPropertyDescriptor can be built from each BindingTreeViewProperty in
        /// Properties, taking its data property name and read-only flag.
        /// </summary>
        PropertyDescriptorCollection GetChildrenProperties();

        //--------------------------------------------------------------------------------
        event BindingTreeViewChangingEventHandler TreeChanging;
        event BindingTreeViewChangedEventHandler TreeChanged;
        /// <summary>
        /// Handlers receive BindingTreeViewPrepareSortEventArgs carrying the view, the item
        /// properties and the sort descriptions.
        /// </summary>
        event BindingTreeViewPrepareSortEventHandler PrepareSort;
    }
}
