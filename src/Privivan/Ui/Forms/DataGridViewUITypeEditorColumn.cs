/*
 * Provides a grid column whose cells edit one named property of each item in the grid's bound list
 * through a cached PropertyEntry. The column lazily gets the CurrencyManager for the grid's
 * DataSource and DataMember and uses the row index directly as the list position. It keeps one
 * PropertyEntry per list item in a dictionary that is created on the first lookup. GetValue and
 * TryGetPropertyDescriptor both go through TryGetPropertyEntry, and fall back to the list's item
 * properties when no row item is available. The manager subscription and the cache are dropped
 * together when the grid changes, when the list resets or when the column is disposed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms.VisualStyles;

using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Reflection;
using Privivan.ComponentModel;
using Privivan.Collections;

namespace Privivan.Ui.Forms
{
    #region DataGridViewUITypeEditorColumn
    /// <summary>
    /// Every cell comes from the DataGridViewUITypeEditorCell template passed to the base
    /// constructor, while the per-item entries are kept here on the column rather than on the
    /// cells.
    /// </summary>
    public class DataGridViewUITypeEditorColumn : DataGridViewColumn
    {
        /// <summary>
        /// Shared by the field initializer and the DefaultValue attribute, so the designer treats
        /// true as the unchanged value.
        /// </summary>
        public const bool DefaultRequireBrowsableDataProperty = true;

        private ICultureManager m_objCultureManager;
        private IScaleUnitManager m_objScaleUnitManager;
        private static readonly object s_objPropertyEntriesLock = new object();
        /// <summary>
        /// Maps each list item to its PropertyEntry. It is null until the first TryGetPropertyEntry
        /// and is reset to null by DisposeItems. Keys compare with the items' own Equals and
        /// GetHashCode, so equal items share one entry.
        /// </summary>
        private Dictionary<object, PropertyEntry> m_objLookup;
        private bool m_bRequireBrowsableDataProperty = DefaultRequireBrowsableDataProperty;
        /// <summary>
        /// Cached manager for the grid's bound list, with this column subscribed to its
        /// ListChanged. It is set only by the CurrencyManager getter and cleared only by
        /// DisposeItems.
        /// </summary>
        private CurrencyManager m_objCurrencyManager;
        #region Constructor

        public DataGridViewUITypeEditorColumn() : base(new DataGridViewUITypeEditorCell())
        {
            // SortMode here is the hiding property declared below, whose DefaultValue attribute
            // matches this Automatic setting.
            SortMode = DataGridViewColumnSortMode.Automatic;
            // The text layout defaults are only stored on the column: left aligned, multiline and
            // no scroll bars.
            TextAlign = HorizontalAlignment.Left;
            Multiline = true;
            ScrollBars = ScrollBars.None;
        }
        #endregion


        #region Public properties

        [Browsable(false)]
        public Type CustomEditor { get; set; }      // The CustomEditor property value to use when creating new PropertyEntry objects

        [Browsable(false)]
        public Type CustomConverter { get; set; }   // The CustomConverter property value to use when creating new PropertyEntry objects

        [Browsable(false)]
        public HorizontalAlignment TextAlign { get; set; }
        
        [Browsable(false)]
        public bool Multiline { get; set; }
        
        [Browsable(false)]
        public ScrollBars ScrollBars { get; set; }
        #endregion


        protected override void OnDataGridViewChanged()
        {
            // The cached manager and entries belong to the previous grid's data source, so they
            // are dropped here and the next CurrencyManager access binds to the new grid.
            base.OnDataGridViewChanged();
            DisposeItems();
        }
        
        [Browsable(false)]
        [DefaultValue(DefaultRequireBrowsableDataProperty)]
        public bool RequireBrowsableDataProperty
        {
            get { return m_bRequireBrowsableDataProperty; }
            set
            {
                m_bRequireBrowsableDataProperty = value;
            }
        }
        /// <summary>
        /// Hidden from the property grid and from designer serialization, and cleared by Dispose.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICultureManager CultureManager
        {
            get { return m_objCultureManager; }
            set
            {
                // The reference is replaced only when it differs, and the setter raises no
                // notification.
                if (value != m_objCultureManager)
                {
                    m_objCultureManager = value;
                }
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IScaleUnitManager ScaleUnitManager
        {
            get { return m_objScaleUnitManager; }
            set
            {
                if (value != m_objScaleUnitManager)
                {
                    m_objScaleUnitManager = value;
                }
            }
        }
        #region CurrencyManager Management
        [Browsable(false)]
        protected CurrencyManager CurrencyManager
        {
            get
            {
                // A null result is not cached, so a grid without a DataSource is retried on every
                // access until one is bound.
                if (m_objCurrencyManager == null)
                {
                    DataGridView objDataGridView = DataGridView;
                    if (objDataGridView != null)
                    {
                        object objDataSource = objDataGridView.DataSource;
                        if (objDataSource != null)
                        {

                            
                            // The binding context is keyed on the data source plus the grid's
                            // DataMember, so the manager tracks the same list as the grid rows.
                            m_objCurrencyManager = objDataGridView.BindingContext[objDataSource, objDataGridView.DataMember] as CurrencyManager;
                            // The cast yields null when the binding context returns a manager that
                            // is not a CurrencyManager, and then no handler is attached. The
                            // handler is attached once per cached manager because DisposeItems
                            // detaches it before clearing the field.
                            if (m_objCurrencyManager != null)
                            {
                                m_objCurrencyManager.ListChanged += CurrencyManager_ListChanged;
                            }
                        }
                    }
                }
                return m_objCurrencyManager;
            }
        }
        private void CurrencyManager_ListChanged(object sender, global::System.ComponentModel.ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemDeleted:

                    // The deleted item is read from the UIListChangedEventArgs and used as the
                    // cache key.
                    UIListChangedEventArgs objListChangedEventArgs = (UIListChangedEventArgs)e;

                    // Remove it from the lookup collection
                    if (m_objLookup != null)
                    {
                        object objDeletedItem = objListChangedEventArgs.Item;
                        PropertyEntry objPropertyEntry = null;
                        // Only that item's entry is dropped. Entries for the remaining items stay
                        // valid because they are keyed by item, not by row position.
                        if (m_objLookup.TryGetValue(objDeletedItem, out objPropertyEntry))
                        {
                            m_objLookup.Remove(objDeletedItem);
                        }
                    }
                    break;

                case ListChangedType.Reset:

                    // Cleanup
                    DisposeItems();
                    break;
            }
        }
        #endregion


        #region PropertyEntry Management
        /// <summary>
        /// Returns the entry for the list item at the given row, creating and caching it on the
        /// first request. It returns false with a null entry when there is no manager or the index
        /// is outside 0..Count-1. For example, with 3 items, row 3 returns false.
        /// </summary>
        public bool TryGetPropertyEntry(DataGridView objGrid, int intRowIndex, out PropertyEntry objOutPropertyEntry)
        {
            objOutPropertyEntry = null;
            CurrencyManager objCurrencyManager = CurrencyManager;

            if (objCurrencyManager != null && intRowIndex >= 0 && intRowIndex < objCurrencyManager.Count)
            {
                object objItem = objCurrencyManager.List[intRowIndex];
                if (m_objLookup == null)
                {
                    m_objLookup = new Dictionary<object, PropertyEntry>();
                }
                if (m_objLookup.TryGetValue(objItem, out objOutPropertyEntry) == false)   // Not found
                {
                    // Create new entry
                    objOutPropertyEntry = CreatePropertyEntry(objGrid, intRowIndex, objItem);
                    // Cached so that later calls for the same item reuse this entry instead of
                    // searching for the property again.
                    m_objLookup.Add(objItem, objOutPropertyEntry);
                }
                return true;
            }
            return false;
        }
        #endregion

        

        #region GetValue

        /// <summary>
        /// Returns the bound value for a row. That is the cached entry's Value for an in-range row,
        /// otherwise the default value of the property's type, or null when there is no grid or no
        /// property descriptor can be obtained.
        /// </summary>
        public object GetValue(int intRowIndex)
        {
            // Get the DataGridView grid
            DataGridView objGrid = DataGridView;
            if (objGrid != null)
            {
                // This test skips the entry lookup for the new-row placeholder unless it is the
                // current row. Every other row, and any negative index, passes the test.
                if (objGrid.AllowUserToAddRows == false ||
                    intRowIndex < 0 ||
                    intRowIndex != objGrid.NewRowIndex ||
                    intRowIndex == objGrid.CurrentCellAddress.Y)
                {
                    // Columns that are neither bound nor in a virtual-mode grid have no list item
                    // to read, so they go straight to the default value.
                    if (IsDataBound || objGrid.VirtualMode)
                    {
                        if (intRowIndex >= 0)
                        {
                            CurrencyManager objCurrencyManager = CurrencyManager;

                            if (objCurrencyManager != null && intRowIndex >= 0 && intRowIndex < objCurrencyManager.Count)
                            {
                                // Try to find the corresponding PropertyEntry
                                PropertyEntry objPropertyEntry = null;
                                if (TryGetPropertyEntry(objGrid, intRowIndex, out objPropertyEntry))
                                {
                                    return objPropertyEntry.Value;
                                }
                            }
                        }
                    }
                }
                PropertyDescriptor objProperty = null;
                // For a row beyond Count, the descriptor comes from the list's item properties,
                // and the default value of its type is returned.
                if (TryGetPropertyDescriptor(objGrid, intRowIndex, out objProperty) == true)
                {
                    return ReflectionUtility.GetDefaultValue(objProperty.PropertyType, null, null);
                }
            }
            return null;
        }


        #endregion

        /// <summary>
        /// Looks the property up on the item first. If it is not found there, it searches the item
        /// properties of the DataSource when that is an IList, and this list lookup is
        /// case-sensitive.
        /// </summary>
        private static PropertyDescriptor FindPropertyByName(DataGridView objGrid, object objOwner, string strPropertyName)
        {
            PropertyDescriptor objProperty = PropertyDescriptorUtility.FindProperty(objOwner, strPropertyName, false);
            if (objProperty == null)
            {
                IList objList = objGrid.DataSource as IList;
                if (objList != null)
                {
                    objProperty = ListUtility.GetItemProperties(objList).Find(strPropertyName, false);
                }
            }
            return objProperty;
        }
        /// <summary>
        /// Prefers the descriptor held by the row's cached entry. Out-of-range rows fall back to
        /// the list-level lookup.
        /// </summary>
        public bool TryGetPropertyDescriptor(DataGridView objGrid, int intRowIndex, out PropertyDescriptor objOutProperty)
        {
            CurrencyManager objCurrencyManager = CurrencyManager;
            if (objCurrencyManager != null && intRowIndex >= 0 && intRowIndex < objCurrencyManager.Count)
            {
                PropertyEntry objPropertyEntry = null;
                if (TryGetPropertyEntry(objGrid, intRowIndex, out objPropertyEntry))
                {
                    objOutProperty = objPropertyEntry.PropertyDescriptor;
                    return true;
                }
            }
            // The null literal cannot convert to int, so this calls the private object overload
            // rather than recursing.
            return TryGetPropertyDescriptor(objGrid, null, out objOutProperty);
        }
        /// <summary>
        /// With an item, this returns true together with whatever FindPropertyByName found. Without
        /// an item, it indexes the DataSource's item properties by DataPropertyName. It returns
        /// false when the column is unbound or the DataSource is not an IList.
        /// </summary>
        private bool TryGetPropertyDescriptor(DataGridView objGrid, object objItem, out PropertyDescriptor objOutProperty)
        {
            objOutProperty = null;
            if (IsDataBound == true)
            {
                string strDataPropertyName = DataPropertyName;

                if (objItem != null)
                {
                    // Try to find the property on the item, or on its list
                    objOutProperty = FindPropertyByName(objGrid, objItem, strDataPropertyName);
                    return true;
                }
                else
                {
                    IList objList = objGrid.DataSource as IList;
                    if (objList != null)
                    {
                        PropertyDescriptorCollection objProperties = ListUtility.GetItemProperties(objList);
                        objOutProperty = objProperties[strDataPropertyName];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds an entry that binds the item's DataPropertyName property together with the
        /// column's CustomConverter and CustomEditor. An unbound column throws
        /// ApplicationException, and a bound column with a null item returns null.
        /// </summary>
        private PropertyEntry CreatePropertyEntry(DataGridView objGrid, int intRowIndex, object objItem)
        {
            DataGridViewRow objRow = objGrid.Rows[intRowIndex];
            object objOwner = objItem;

            if (IsDataBound == true)
            {
                string strDataPropertyName = DataPropertyName;
                if (objOwner != null)
                {
                    PropertyDescriptor objProperty = FindPropertyByName(objGrid, objOwner, strDataPropertyName);
                    
                    return new PropertyEntry(objOwner, objProperty, null, CustomConverter, CustomEditor, null);
                }
            }
            else
            {
                throw new ApplicationException("Unable to bind the column to the property '" + DataPropertyName + "'!");
            }
            return null;
        }
        #region Public properties

        /// <summary>
        /// Passes straight through to the base. The attributes only keep it out of the property
        /// grid and designer serialization.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// Redeclared only to attach the Automatic default that the constructor sets.
        /// </summary>
        [DefaultValue(DataGridViewColumnSortMode.Automatic)]
        public new DataGridViewColumnSortMode SortMode
        {
            get { return base.SortMode; }
            set { base.SortMode = value; }
        }
        #endregion

        #region Object overrides
        /// <summary>
        /// Produces text such as "DataGridViewUITypeEditorCell { Name=Amount, Index=2 }", with the
        /// index formatted in the current culture.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder objStringBuilder = new System.Text.StringBuilder(100);
            objStringBuilder.Append(typeof(DataGridViewUITypeEditorCell).Name);
            objStringBuilder.Append(" { Name=");
            objStringBuilder.Append(Name);
            objStringBuilder.Append(", Index=");
            objStringBuilder.Append(Index.ToString(System.Globalization.CultureInfo.CurrentCulture));
            objStringBuilder.Append(" }");
            return objStringBuilder.ToString();
        }
        #endregion

        /// <summary>
        /// Detaches the ListChanged handler before forgetting the manager, so the old list stops
        /// calling into this column. The entries are released by dropping the dictionary, not
        /// disposed one by one.
        /// </summary>
        protected void DisposeItems()
        {
            if (m_objCurrencyManager != null)
            {
                m_objCurrencyManager.ListChanged -= CurrencyManager_ListChanged;
                m_objCurrencyManager = null;
            }
            if (m_objLookup != null)
            {
                m_objLookup = null;
            }
        }
        /// <summary>
        /// Also disposes the current CellTemplate and clears the editor, converter and manager
        /// references before the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            DisposeItems();
            CustomEditor = null;
            CustomConverter = null;
            DataGridViewCell objCellTemplate = CellTemplate;

            if (objCellTemplate != null)
            {
                objCellTemplate.Dispose();
                objCellTemplate = null;
            }
            m_objCultureManager = null;
            m_objScaleUnitManager = null;
            base.Dispose(bIsDisposing);
        }
    }
    #endregion
}
