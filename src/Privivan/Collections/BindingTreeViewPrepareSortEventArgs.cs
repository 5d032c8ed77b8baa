/*
 * Carries the inputs a PrepareSort handler works with: the list view being sorted, whether more
 * than one sort description is allowed, the item properties available for sorting, and a sort
 * description collection. The constructor checks the three reference arguments and stores all four
 * values, which are then exposed read-only. SortDescriptions returns the very collection object
 * the creator passed in.
 */
using System;
using System.ComponentModel;

namespace Privivan.Collections
{
    //--------------------------------------------------------------------------------
    public class BindingTreeViewPrepareSortEventArgs : EventArgs
    {
        //--------------------------------------------------------------------------------
        private IBindingList m_objView;
        private bool m_bSupportsMultipleSortDescriptions;
        private PropertyDescriptorCollection m_objItemProperties;
        private ListSortDescriptionCollectionEx m_objSortDescriptions;

        //--------------------------------------------------------------------------------
        public BindingTreeViewPrepareSortEventArgs(
            IBindingList objView,
            bool bSupportsMultipleSortDescriptions,
            PropertyDescriptorCollection objItemProperties,
            ListSortDescriptionCollectionEx objSortDescriptions)
        {
            // The boolean is not checked. A null view, property collection or sort collection
            // throws ArgumentNullException naming that parameter, and this happens before any
            // field is set.
            if (objView == null) throw new ArgumentNullException("objView");
            if (objItemProperties == null) throw new ArgumentNullException("objItemProperties");
            if (objSortDescriptions == null) throw new ArgumentNullException("objSortDescriptions");

            m_objView = objView;
            m_bSupportsMultipleSortDescriptions = bSupportsMultipleSortDescriptions;
            m_objItemProperties = objItemProperties;
            m_objSortDescriptions = objSortDescriptions;
        }

        //--------------------------------------------------------------------------------
        public IBindingList View
        {
            get { return m_objView; }
        }

        //--------------------------------------------------------------------------------
        public bool SupportsMultipleSortDescriptions
        {
            get { return m_bSupportsMultipleSortDescriptions; }
        }

        //--------------------------------------------------------------------------------
        public PropertyDescriptorCollection ItemProperties
        {
            get { return m_objItemProperties; }
        } 

        //--------------------------------------------------------------------------------
        public ListSortDescriptionCollectionEx SortDescriptions
        {
            // This is the same instance given to the constructor, not a copy, so the code that
            // built these arguments and the handler share one object.
            get { return m_objSortDescriptions; }
        }
    }
}
