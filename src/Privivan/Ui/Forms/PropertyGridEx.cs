/*
 * Extends the standard PropertyGrid with a fixed categorized sort, a toolbar hidden by default, a
 * selection that survives Refresh, and helpers that expand or collapse items by attribute,
 * category name or depth. After each value change the edited object is validated, and a failure is
 * stored against its grid item and reported. ValidateGridItemValue then pulls the selection back
 * and blocks focus loss until the value passes. Selecting a property caps the edit box's length
 * from StringMaximumLengthAttribute, and Delete is swallowed on read-only properties that cannot
 * be reset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Privivan.ComponentModel;
using System.Globalization;
using Privivan.Collections;

namespace Privivan.Ui.Forms
{
    public class PropertyGridEx : System.Windows.Forms.PropertyGrid
    {
        #region Fields

        /// <summary>
        /// Holds at most one entry, because OnPropertyValueChanged clears the map before storing
        /// and only stores under the changed item. It is also cleared when the selected objects
        /// change.
        /// </summary>
        private Dictionary<GridItem, Exception> m_lstInvalidValueExceptions = new Dictionary<GridItem, Exception>();
        /// <summary>
        /// Set while a validation dialog is open, so focus and selection changes caused by the
        /// dialog neither open a second dialog nor fail validation.
        /// </summary>
        private bool m_bMessageBoxVisible = false;

        #endregion

        #region Constructor

        public PropertyGridEx()
            : base()
        {
            this.ToolStripRenderer = new ToolStripTransparentRenderer();
            // Set on base because the PropertySort declared below throws on assignment.
            base.PropertySort = System.Windows.Forms.PropertySort.Categorized;

            this.ToolbarVisible = false;
        }

        #endregion

        #region Properties

        [DefaultValue(false)]
        public override bool ToolbarVisible
        {
            get { return base.ToolbarVisible; }
            set { base.ToolbarVisible = value; }
        }

        /// <summary>
        /// Hides the inherited property and rejects every assignment, so the sort stays Categorized
        /// through this type.
        /// </summary>
        [DefaultValue(PropertySort.Categorized)]
        public new PropertySort PropertySort
        {
            get { return base.PropertySort; }
            set { throw new NotSupportedException(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ToolStripRenderer Renderer
        {
            get { return this.ToolStripRenderer; }
            set { this.ToolStripRenderer = value; }
        }

        /// <summary>
        /// Only the two stock renderer types, or types derived from them, map to Professional or
        /// System; any other renderer, and null, reads as Custom.
        /// </summary>
        public ToolStripRenderMode RenderMode
        {
            get
            {
                var objRenderer = this.ToolStripRenderer;

                if (objRenderer != null)
                {
                    if (objRenderer is ToolStripProfessionalRenderer)
                    {
                        return ToolStripRenderMode.Professional;
                    }
                    else if (objRenderer is ToolStripSystemRenderer)
                    {
                        return ToolStripRenderMode.System;
                    }
                }

                return ToolStripRenderMode.Custom;
            }
            set
            {
                // Custom and ManagerRenderMode throw. Professional installs a new professional
                // renderer, and every other value, System included, installs a system renderer.
                switch (value)
                {
                    case ToolStripRenderMode.Custom:
                        throw new NotSupportedException("Use Renderer Property Instead!");
                    case ToolStripRenderMode.ManagerRenderMode:
                        throw new NotSupportedException();
                    case ToolStripRenderMode.Professional:
                        this.Renderer = new ToolStripProfessionalRenderer();
                        break;
                    default:
                        this.Renderer = new ToolStripSystemRenderer();
                        break;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Climbs Parent links from the selected item to the top. Returns false when nothing is
        /// selected or an item throws ObjectDisposedException; in that case the out value may still
        /// hold an item reached before the failure, so callers use it only after a true result.
        /// </summary>
        protected bool TryGetRootGridItem(out GridItem? objOutRootGridItem)
        {
            objOutRootGridItem = this.SelectedGridItem;

            if (objOutRootGridItem != null)
            {
                try
                {
                    GridItem objParent;

                    while (true)
                    {
                        objParent = null;

                        try
                        {
                            objParent = objOutRootGridItem.Parent;
                        }
                        catch (ObjectDisposedException)
                        {
                            return false;
                        }

                        if (objParent == null)
                        {
                            break;
                        }

                        objOutRootGridItem = objParent;
                    }

                    return true;
                }
                catch (ObjectDisposedException)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Gives the item's parent. Returns false with null for a top-level item or for one that
        /// throws ObjectDisposedException.
        /// </summary>
        protected bool TryGetParentGridItem(GridItem objGridItem, out GridItem? objOutParentGridItem)
        {
            objOutParentGridItem = null;

            try
            {
                objOutParentGridItem = objGridItem.Parent;
                return (objOutParentGridItem != null);
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Mono's grid builds its items anew on a refresh and selects its default property. The
        /// labels from the root down to the selected item find that item again among the new
        /// ones, so the selection stays where it was, as Windows' grid keeps it.
        /// </summary>
        public override void Refresh()
        {
            // Labels are inserted at the front, so the list runs from the top level down to the
            // selected item. Example: selecting Width inside Size inside category Layout gives
            // [Layout, Size, Width]; the root item itself is never added.
            var lstLabels = new List<string>();
            var objGridItem = this.SelectedGridItem;
            while (objGridItem != null && objGridItem.GridItemType != GridItemType.Root)
            {
                lstLabels.Insert(0, objGridItem.Label);
                // On failure the out value is null, which also ends the loop.
                TryGetParentGridItem(objGridItem, out objGridItem);
            }

            base.Refresh();

            // Nothing is restored when no item was selected or when the rebuilt tree has no
            // reachable root.
            if (lstLabels.Count > 0 && TryGetRootGridItem(out objGridItem))
            {
                foreach (var strLabel in lstLabels)
                {
                    var objParent = objGridItem;
                    objGridItem = null;
                    // At each level the first child with the same label wins, so duplicate labels
                    // resolve to the earliest one.
                    foreach (GridItem objChild in objParent.GridItems)
                    {
                        if (objChild.Label == strLabel)
                        {
                            objGridItem = objChild;
                            break;
                        }
                    }

                    if (objGridItem == null)
                    {
                        // A label that no longer exists stops the walk and leaves whatever
                        // selection the base refresh produced.
                        return;
                    }
                }

                // Assigning only on a difference avoids a selection change to the same item.
                if (objGridItem != this.SelectedGridItem)
                {
                    this.SelectedGridItem = objGridItem;
                }
            }
        }

        /// <summary>
        /// Does nothing when there are no selected objects or no reachable root; layout is
        /// suspended during the walk and resumed even if expanding throws.
        /// </summary>
        public void ExpandInitialProperties()
        {
            var selectedObjects = this.SelectedObjects;

            if (selectedObjects != null && selectedObjects.Length > 0)
            {
                if (TryGetRootGridItem(out var objGridItem))
                {
                    this.SuspendLayout();

                    try
                    {
                        ExpandInitialPropertiesInternal(objGridItem);
                    }
                    finally
                    {
                        this.ResumeLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk that returns whether anything at or below objParent was expanded. A
        /// category opens only when something inside it opened, so categories without marked
        /// properties keep their state, and other item types are skipped without descending.
        /// Example: category Layout holding a Size property marked true opens both Layout and Size.
        /// </summary>
        private static bool ExpandInitialPropertiesInternal(GridItem objParent)
        {
            var bExpanded = false;

            for (var i = 0; i < objParent.GridItems.Count; ++i)
            {
                var objChild = objParent.GridItems[i];
                switch (objChild.GridItemType)
                {
                    case GridItemType.Property:
                        {
                            if (objChild.Expandable)
                            {
                                // AttributeCollection returns the attribute's static Default for
                                // properties that lack the attribute; its InitialExpanded is
                                // false, so unmarked properties fall through.
                                if (objChild.PropertyDescriptor.Attributes[typeof(PropertyGridExpandedPropertyAttribute)] is PropertyGridExpandedPropertyAttribute attribute && !attribute.IsDefaultAttribute() && attribute.InitialExpanded)
                                {
                                    if (objChild.Expanded == false)
                                    {
                                        objChild.Expanded = true;
                                    }

                                    // Children are searched only under properties opened here, so
                                    // a marked property nested inside an unmarked one is not
                                    // reached.
                                    ExpandInitialPropertiesInternal(objChild);
                                    bExpanded = true;
                                }
                            }
                            break;
                        }
                    case GridItemType.Category:
                        {
                            if (objChild.Expandable)
                            {
                                if (ExpandInitialPropertiesInternal(objChild))
                                {
                                    if (objChild.Expanded == false)
                                    {
                                        objChild.Expanded = true;
                                    }

                                    bExpanded = true;
                                }
                            }

                            break;
                        }
                }
            }

            return bExpanded;
        }

        /// <summary>
        /// Looks only at the root's direct children, where categories sit in categorized sort. The
        /// first expandable category whose label matches, ignoring case, is changed; an unknown
        /// name changes nothing.
        /// </summary>
        private void ExpandCategoryInternal(string strCategoryName, bool bExpanded)
        {
            GridItem? objParent;
            if (TryGetRootGridItem(out objParent))
            {
                for (var i = 0; i < objParent.GridItems.Count; ++i)
                {
                    var objChild = objParent.GridItems[i];
                    if (objChild.GridItemType == GridItemType.Category && string.Equals(objChild.Label, strCategoryName, System.StringComparison.OrdinalIgnoreCase) && objChild.Expandable)
                    {
                        // Already in the wanted state, so there is nothing to set.
                        if (objChild.Expanded == bExpanded)
                        {
                            break;
                        }

                        objChild.Expanded = bExpanded;
                        return;
                    }
                }
            }
        }

        public void ExpandCategory(string strCategoryName)
        {
            ExpandCategoryInternal(strCategoryName, true);
        }

        public void CollapseCategory(string strCategoryName)
        {
            ExpandCategoryInternal(strCategoryName, false);
        }

        /// <summary>
        /// Levels count from 0 for the root's children. Expanding opens every expandable item from
        /// level 0 through intLevel; collapsing closes only the items exactly at intLevel and
        /// leaves shallower ones open.
        /// </summary>
        public void ExpandLevel(int intLevel)
        {
            ExpandLevelInternal(intLevel, true);
        }

        public void CollapseLevel(int intLevel)
        {
            ExpandLevelInternal(intLevel, false);
        }

        private void ExpandLevelInternal(int intLevel, bool bExpand)
        {
            if (TryGetRootGridItem(out var objParent))
            {
                this.SuspendLayout();

                try
                {
                    ExpandLevelInternal(intLevel, 0, objParent, bExpand);
                }
                finally
                {
                    this.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Recursive worker. Example with intLevel 1 in categorized sort: expanding opens each
        /// category (level 0) and each expandable property inside it (level 1), while collapsing
        /// leaves the categories open and closes those properties. A negative level matches
        /// nothing, but expanding still opens level 0 because bExpand alone passes the test.
        /// </summary>
        private static void ExpandLevelInternal(int intLevel, int intCurrentLevel, GridItem objParent, bool bExpand)
        {
            var bMatchLevel = intLevel == intCurrentLevel;

            for (var i = 0; i < objParent.GridItems.Count; ++i)
            {
                var objChild = objParent.GridItems[i];
                if (objChild.Expandable)
                {
                    if (bMatchLevel || bExpand)
                    {
                        if (objChild.Expanded != bExpand)
                        {
                            objChild.Expanded = bExpand;
                        }
                    }

                    // Descends only through expandable children and stops at the target level, so
                    // deeper items are never touched.
                    if (intCurrentLevel < intLevel)
                    {
                        ExpandLevelInternal(intLevel, intCurrentLevel + 1, objChild, bExpand);
                    }
                }
            }
        }

        #region Events

        protected override void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
        {
            // While a stored invalid value is pending, the base handler, and with it the
            // SelectedGridItemChanged event, is skipped.
            if (ValidateGridItemValue(false))
            {
                base.OnSelectedGridItemChanged(e);

                var objFocusedControl = this.ActiveControl;
                if (objFocusedControl != null)
                {
                    var objSelectedGridItem = this.SelectedGridItem;

                    if (objSelectedGridItem != null && objSelectedGridItem.GridItemType == GridItemType.Property)
                    {
                        // The focused child is expected to contain the grid's edit TextBox, and it
                        // throws if none is found. Mono's grid view holds it one level deeper, inside
                        // its own text box control.
                        if (objFocusedControl.Controls.Count > 0)
                        {
                            var objEditControls = objFocusedControl.Controls;
                            if (ListUtility.TryGetItemByType<UserControl>(objEditControls, out var objEditControl))
                            {
                                objEditControls = objEditControl.Controls;
                            }

                            if (!ListUtility.TryGetItemByType<TextBox>(objEditControls, out var objTextBox))
                            {
                                throw new System.ApplicationException("Unable to find the textbox!");
                            }

                            // A property without the attribute gets 0, which TextBox treats as no
                            // explicit limit, replacing any earlier cap on that box.
                            var iMaxLength = 0;
                            var objPropertyDescriptor = objSelectedGridItem.PropertyDescriptor;
                            if (objPropertyDescriptor != null)
                            {
                                // The cast yields null when the collection returns no attribute; a
                                // default instance is filtered out by IsDefaultAttribute.
                                var objStringMaximumLengthAttribute = (StringMaximumLengthAttribute)objPropertyDescriptor.Attributes[typeof(Privivan.ComponentModel.StringMaximumLengthAttribute)];
                                if (objStringMaximumLengthAttribute != null && !objStringMaximumLengthAttribute.IsDefaultAttribute())
                                {
                                    iMaxLength = objStringMaximumLengthAttribute.Maximum;
                                }

                                objTextBox.MaxLength = iMaxLength;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the object that owns the changed property and records a failing validator's
        /// exception against the changed item.
        /// </summary>
        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            // Earlier failures are dropped first, so only the latest edit can block leaving the
            // item.
            m_lstInvalidValueExceptions.Clear();

            base.OnPropertyValueChanged(e);

            var objChangedItem = e.ChangedItem;
            if (objChangedItem != null && objChangedItem.GridItemType == GridItemType.Property)
            {
                var objPropertyDescriptor = objChangedItem.PropertyDescriptor;

                if (objPropertyDescriptor != null)
                {
                    if (m_lstInvalidValueExceptions.ContainsKey(objChangedItem))
                    {
                        m_lstInvalidValueExceptions.Remove(objChangedItem);
                    }

                    var objPropertyGridEntry = objChangedItem.Parent;

                    if (objPropertyGridEntry != null)
                    {
                        // The parent item's Value is the object that gets validated; when it is
                        // null nothing is validated.
                        var objComponent = objPropertyGridEntry.Value;

                        if (objComponent != null)
                        {
                            var objPropertyValidationResult = ValidationUtility.ValidateCurrentPropertyValue(objComponent, EValidationPropertyOptions.AllProperties, objPropertyDescriptor, CultureInfo.CurrentCulture);

                            if (objPropertyValidationResult.Failed)
                            {
                                for (var i = 0; i < objPropertyValidationResult.ValidatorResults.Count; ++i)
                                {
                                    var objPropertyValidationValidatorResult = objPropertyValidationResult.ValidatorResults[i];
                                    if (objPropertyValidationValidatorResult.Failed)
                                    {
                                        // When several validators fail, each exception is shown in
                                        // turn and the last one stays stored.
                                        m_lstInvalidValueExceptions[objChangedItem] = objPropertyValidationValidatorResult.Exception;
                                        ShowException(objPropertyValidationValidatorResult.Exception);

                                        // Re-selects the changed item so that the value which
                                        // failed stays selected.
                                        objChangedItem.Select();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads, by reflection, the public Instance property of the grid item's runtime type; an
        /// item type without that property raises ApplicationException.
        /// </summary>
        protected static object GetInstance(GridItem objGridItem)
        {
            var objType = objGridItem.GetType();
            var objPropertyInfo = objType.GetProperty("Instance", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            if (objPropertyInfo == null)
            {
                throw new System.ApplicationException("Unable to get the instance property!");
            }

            return objPropertyInfo.GetValue(objGridItem, null);
        }

        /// <summary>
        /// Swallows an unmodified Delete on a read-only property whose value cannot be reset; every
        /// other key, including Delete with Ctrl, Shift or Alt, goes to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys intKeyData)
        {
            if ((intKeyData & System.Windows.Forms.Keys.KeyCode) == System.Windows.Forms.Keys.Delete)
            {
                if ((intKeyData & System.Windows.Forms.Keys.Control) == 0)
                {
                    if ((intKeyData & System.Windows.Forms.Keys.Shift) == 0)
                    {
                        if ((intKeyData & System.Windows.Forms.Keys.Alt) == 0)
                        {
                            var objSelectedGridItem = this.SelectedGridItem;
                            if (objSelectedGridItem != null)
                            {
                                if (objSelectedGridItem.GridItemType == GridItemType.Property)
                                {
                                    var objProperyDescriptor = objSelectedGridItem.PropertyDescriptor;

                                    if (objProperyDescriptor != null)
                                    {
                                        if (objProperyDescriptor.IsReadOnly)
                                        {
                                            var objInstance = GetInstance(objSelectedGridItem);
                                            // When GetInstance returns null, the key is passed on
                                            // to the base.
                                            if (objInstance != null)
                                            {
                                                if (!objProperyDescriptor.CanResetValue(objInstance))
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return base.ProcessCmdKey(ref msg, intKeyData);
        }

        /// <summary>
        /// Cancelling keeps focus in the grid while an invalid value is stored.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);

            if (!ValidateGridItemValue(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns false while a stored failure exists, except when a dialog is already open. On
        /// focus loss it always reports the failure again and re-selects the item; on a selection
        /// change it reports only when the selection moved off the failing item, but returns false
        /// in both cases.
        /// </summary>
        private bool ValidateGridItemValue(bool bControlLostFocus)
        {
            if (!m_bMessageBoxVisible)
            {
                foreach (var objPair in m_lstInvalidValueExceptions)
                {
                    if (bControlLostFocus || !ReferenceEquals(this.SelectedGridItem, objPair.Key))
                    {
                        ShowException(objPair.Value);
                        objPair.Key.Select();
                    }

                    // Returning inside the loop means only the first entry is examined, and the
                    // map never holds more than one.
                    return false;
                }
            }

            return true;
        }

        private void ShowException(Exception ex)
        {
            if (!m_bMessageBoxVisible)
            {
                // The flag stays set for the whole modal dialog, so validation triggered while the
                // dialog has focus passes and no second dialog opens.
                m_bMessageBoxVisible = true;
                WindowsApplicationUtility.ShowExceptionDialog(this, ex, "Validation", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                m_bMessageBoxVisible = false;
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        protected override void OnSelectedObjectsChanged(EventArgs e)
        {
            // Stored failures refer to items of the previously selected objects, so they are
            // dropped before the base handles the change.
            m_lstInvalidValueExceptions.Clear();
            base.OnSelectedObjectsChanged(e);
        }

        #endregion

        #region IDisposable Implementation

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Releases the stored grid items and exceptions.
                    m_lstInvalidValueExceptions = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion

        #endregion
    }
}
