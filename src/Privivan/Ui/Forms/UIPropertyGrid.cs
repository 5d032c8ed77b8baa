/*
 * A property grid bound to a UIManager that keeps its shown values current. Assigning UIManager
 * subscribes the grid to that manager's change service, its culture manager and any scale unit
 * manager, and drops the subscriptions to the previous manager. Culture and display-unit changes
 * always ask for a refresh. Object change events ask only when the affected object is a selected
 * object, sits inside a selected multi-edit manager, or is found in the expanded grid tree. Every
 * refresh goes through m_objValueRefreshSuspended, which lets callers batch work with
 * SuspendValueRefresh and ResumeValueRefresh. Designer transactions opened by the grid are backed
 * by UI transactions from the same manager.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Reflection;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
    public class UIPropertyGrid :
		ComponentPropertyGrid,
        IUIManagerProviderComponent,
		IUIPropertyGridService
    {
        #region Constructors

        public UIPropertyGrid()
        {
		}

		#endregion

		#region Enabling

		/// <summary>
		/// RefreshValuesInternal calls Refresh only when Perform on the same SuspendEvent returns
		/// true, which is how a suspend can hold back refreshes.
		/// </summary>
		public bool SuspendValueRefresh()
		{
			return m_objValueRefreshSuspended.Suspend();
		}

		/// <summary>
		/// Refreshes only when Resume returned true and the caller asked for it, and even then the
		/// refresh still passes through Perform.
		/// </summary>
		public bool ResumeValueRefresh(bool bRefreshValues)
		{
			if (m_objValueRefreshSuspended.Resume())
			{
				if (bRefreshValues) RefreshValuesInternal();
				return true;
			}
			return false;
		}

		private bool RefreshValuesInternal()
		{
			if (m_objValueRefreshSuspended.Perform())
			{
				Refresh();
				return true;
			}
			return false;
		}

		#endregion

        #region UIManager

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIManager UIManager
        {
			get { return m_objUIManager; }
			set 
			{
				// Reassigning the current manager does nothing, which keeps each handler
				// subscribed once.
				if (value != m_objUIManager )
				{
					// Detaching runs before the field changes because the culture and scale unit
					// detach helpers find their managers through the current UIManager; after the
					// assignment they would find the new manager's services.
					if (m_objUIManager != null)
					{
                        RemoveChangeServiceListeners(m_objUIManager.ChangeService);
						DetachCultureManagerInternal();
						DetachScaleUnitManagerInternal();
					}

					m_objUIManager = value; 
					InitializeRuntimeSite();

					// Attaching runs after the assignment so the helpers resolve the new manager;
					// a null manager leaves the grid with no subscriptions.
					if (m_objUIManager != null)
                    {
                        AddChangeServiceListeners(m_objUIManager.ChangeService);
                        AttachCultureManagerInternal();
						AttachScaleUnitManagerInternal();
					}
				}
			}
		}

        private void AddChangeServiceListeners(IObjectChangeService objChangeService)
        {
            objChangeService.ObjectChanged += new ObjectChangedEventHandler(ObjectChangeServiceObjectChanged);
            objChangeService.ObjectAdded += new UIObjectAddedEventHandler(ObjectChangeServiceObjectAdded);
            objChangeService.ObjectRemoved += new UIObjectRemovedEventHandler(ObjectChangeServiceObjectRemoved);
            objChangeService.ObjectRemoving += new UIObjectRemovingEventHandler(ObjectChangeServiceObjectRemoving);
            objChangeService.ObjectMoved += new UIObjectMovedEventHandler(ObjectChangeServiceObjectMoved);
        }

        private void RemoveChangeServiceListeners(IObjectChangeService objChangeService)
        {
            // Removing with newly created delegates works because delegate equality compares
            // target and method, so each line removes the matching handler added in
            // AddChangeServiceListeners.
            objChangeService.ObjectChanged -= new ObjectChangedEventHandler(ObjectChangeServiceObjectChanged);
            objChangeService.ObjectAdded -= new UIObjectAddedEventHandler(ObjectChangeServiceObjectAdded);
            objChangeService.ObjectRemoved -= new UIObjectRemovedEventHandler(ObjectChangeServiceObjectRemoved);
            objChangeService.ObjectRemoving -= new UIObjectRemovingEventHandler(ObjectChangeServiceObjectRemoving);
            objChangeService.ObjectMoved -= new UIObjectMovedEventHandler(ObjectChangeServiceObjectMoved);
        }

        UIManager IUIManagerProvider.GetUIManager()
        {
            return UIManager;
        }

        #endregion

        #region CultureManager

        /// <summary>
        /// Null when no UIManager is set, which the attach and detach helpers treat as nothing to
        /// do.
        /// </summary>
        protected ICultureManager CultureManager
        {
            get
            {
                UIManager objUIManager = UIManager;
                return (objUIManager != null) ? objUIManager.CultureManager : null;
            }
        }

        private void AttachCultureManagerInternal()
        {
            ICultureManager objCultureManager = CultureManager;
            if (objCultureManager != null)
            {
                objCultureManager.CurrentCultureChanged += new CultureChangedEventHandler(CultureManager_CurrentCultureChanged);
            }
        }

        private void DetachCultureManagerInternal()
        {
            ICultureManager objCultureManager = CultureManager;
            if (objCultureManager != null)
            {
                objCultureManager.CurrentCultureChanged -= new CultureChangedEventHandler(CultureManager_CurrentCultureChanged);
            }
        }

        private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
        {
			RefreshValuesInternal();
        }

        #endregion

        #region ScaleUnitManager

        private void AttachScaleUnitManagerInternal()
        {
			Privivan.Drawing.IScaleUnitManager objScaleUnitManager;
			// The scale unit manager is optional: when TryGetScaleUnitManager finds none, no
			// handler is attached and display-unit changes never refresh the grid.
			if (Privivan.Drawing.ScaleUnitManagerUtility.TryGetScaleUnitManager(m_objUIManager, out objScaleUnitManager))
			{
				objScaleUnitManager.DisplayUnitChanged += new EventHandler(ScaleUnitManager_DisplayUnitChanged);
			}
        }

		private void DetachScaleUnitManagerInternal()
		{
			Privivan.Drawing.IScaleUnitManager objScaleUnitManager;
			if (Privivan.Drawing.ScaleUnitManagerUtility.TryGetScaleUnitManager(m_objUIManager, out objScaleUnitManager))
			{
				objScaleUnitManager.DisplayUnitChanged -= new EventHandler(ScaleUnitManager_DisplayUnitChanged);
			}
		}

		private void ScaleUnitManager_DisplayUnitChanged(object sender, EventArgs e)
		{
			RefreshValuesInternal();
		}

		#endregion

		#region Events

        /// <summary>
        /// Decides whether a change to objInComponent concerns what the grid shows, and maps it to
        /// the object the grid edits. Selected objects are checked in order: a direct match returns
        /// the inputs unchanged, and a selected UIMultiEditManager containing the component becomes
        /// the output, with the property found again by name on that manager. Failing both, the
        /// expanded grid tree is searched. A hit there reports the first selected object, the
        /// property found again on it and the matching grid item. With no selected objects the
        /// result is false.
        /// </summary>
        private bool TryGetTargetComponentChangingInternal(object objInComponent, PropertyDescriptor objInProperty, out object objOutComponent, out PropertyDescriptor objOutProperty, out GridItem objOutChildItem)
        {
	        objOutComponent = objInComponent;
	        objOutProperty = objInProperty;
	        objOutChildItem = null;

	        object[] objSelectedObjects = SelectedObjects;
	        if (objSelectedObjects != null)
	        {
				for (int i = 0; i < objSelectedObjects.Length; i++)
				{
					object objSelectedObject = objSelectedObjects[i];

					if (objSelectedObject != null)
					{
						if (Equals(objInComponent, objSelectedObject))
						{
							return true;
						}

						UIMultiEditManager thisMultiEditManager = objSelectedObject as UIMultiEditManager;

						// if the selected object is a MultiEditManager, refresh the properties
						// if the editor manages the "changing" object
						if (thisMultiEditManager != null &&
								thisMultiEditManager.Components.Contains(objInComponent))
						{
							// the editor is a multi edit manager e.g. the "selected object" was not the changing one, but
							// it includes it, so everything is fine and valid
							objOutComponent = thisMultiEditManager;
							if (objInProperty != null)
							{
								objOutProperty = PropertyDescriptorUtility.FindProperty(thisMultiEditManager, objInProperty.Name, false);
							}

							return true;
						}
					}
				}

				GridItem objRootGridItem;
				if (TryGetRootGridItem(out objRootGridItem))
				{
					if (IsTargetComponentSubItemChangingInternal(objInComponent, objRootGridItem, out objOutChildItem))
					{
						object objSelectedObject = objSelectedObjects[0];
						objOutComponent = objSelectedObject;
						if (objInProperty != null)
						{
							objOutProperty = PropertyDescriptorUtility.FindProperty(objSelectedObject, objInProperty.Name, false);
						}

						return true;
					}
				} 
	        }

			return false;
        }

        /// <summary>
        /// Depth-first search under objParentItem for the grid item that shows
        /// objExpectedComponent. A property item matches in any of four cases: it is flattened and
        /// its target objects include the component, its value equals the component, its value is a
        /// UIMultiEditManager containing it, or its value is a list containing it. Expandable items
        /// are searched recursively only when expanded, including non-property items such as
        /// categories, so a component under a collapsed item is not found.
        /// </summary>
        private static bool IsTargetComponentSubItemChangingInternal(object objExpectedComponent, GridItem objParentItem, out GridItem objOutChildItem)
        {
			objOutChildItem = null;

			for (int i = 0; i < objParentItem.GridItems.Count; i++ )
			{
				GridItem thisChildGridItem = objParentItem.GridItems[i];
				if (thisChildGridItem.GridItemType == GridItemType.Property)
				{
					PropertyDescriptor thisPropertyDescriptor = thisChildGridItem.PropertyDescriptor;

					if (thisPropertyDescriptor is UIFlattenPropertyDescriptor)
					{
						// A flattened descriptor must come with an IUIFlattenObject instance; any
						// other instance throws ApplicationException and ends the whole search.
						IUIFlattenObject objUIFlattenObject = PropertyGridEx.GetInstance(thisChildGridItem) as IUIFlattenObject;
						if (objUIFlattenObject == null) throw new ApplicationException("Invalid instance object!");
						IUIObject[] arrObjects = objUIFlattenObject.GetTargetObjects();
						if (arrObjects != null && arrObjects.Length > 0)
						{
							for(int j = 0; j < arrObjects.Length; j++)
							{
								if (Equals(arrObjects[j], objExpectedComponent)) 
								{
									objOutChildItem = thisChildGridItem;
									return true;
								}
							}
						}
					}

					object objCurrentValue = thisChildGridItem.Value;
					if (Equals(objCurrentValue, objExpectedComponent))
					{
						objOutChildItem = thisChildGridItem;
						return true;
					}

					UIMultiEditManager objCurrentValueAsMultiEditManager = objCurrentValue as UIMultiEditManager;

					// if the selected object is a MultiEditManager, refresh the properties
					// if the editor manages the "changing" object
					if ((objCurrentValueAsMultiEditManager != null) &&
							(objCurrentValueAsMultiEditManager.Components.Contains(objExpectedComponent)))
					{
						// the editor is a multi edit manager e.g. the "selected object" was not the changing one, but
						// it includes it, so everything is fine and valid
						objOutChildItem = thisChildGridItem;
						return true;
					}

					IList objCurrentValueAsList = objCurrentValue as IList;

					// if the type descriptor is a list, try to find the member using the object
					// formatting and the index within the collection editor
					if (objCurrentValueAsList != null)
					{
						// The component's list index picks the child row. With list [a, b, c] and
						// component b, intIndex is 1, so an expanded item with three children
						// yields its second child. A collapsed item, or one with fewer children
						// than the index, yields the list item itself.
						int intIndex = objCurrentValueAsList.IndexOf(objExpectedComponent);
						if (intIndex >= 0)
						{
							object objInstance = PropertyGridEx.GetInstance(thisChildGridItem);
							// When the converter cannot expose sub-properties, the list item
							// matches only if its descriptor is read-only. A writable one returns
							// false at once, ending the search without visiting later siblings.
							if (thisPropertyDescriptor.Converter.GetPropertiesSupported(
									new DynamicTypeDescriptorContext(objInstance,thisPropertyDescriptor)))
							{
								if (thisChildGridItem.Expanded)
								{
									GridItemCollection objChildGridItems = thisChildGridItem.GridItems;
									if (intIndex < objChildGridItems.Count)
									{
										objOutChildItem = objChildGridItems[intIndex];
									}
									else
									{
										// In this case the explorer does not show the children at all to increase performance.
										objOutChildItem = thisChildGridItem;
									}
								}
								else
								{
									objOutChildItem = thisChildGridItem;
								}

								return true;
							}
							else
							{
								// only valid if the collection is read only!
								if (thisPropertyDescriptor.IsReadOnly)
								{
									objOutChildItem = thisChildGridItem;
									return true;
								}
								else
								{
									return false;
								}
							}
						}
					}
				}
				
				// A failed recursive call leaves objOutChildItem null, and the loop moves on to
				// the next sibling.
				if (thisChildGridItem.Expandable && thisChildGridItem.Expanded)
				{
					if (IsTargetComponentSubItemChangingInternal(objExpectedComponent, thisChildGridItem, out objOutChildItem))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The grid reacts only while visible and enabled, and the mapped component, property and
		/// item are not used here. The change service listeners are removed for the refresh and
		/// restored in finally, so change events raised during the refresh are not handled and
		/// cannot start a nested refresh.
		/// </summary>
		private void ObjectChangeServiceObjectChanged(object sender, ObjectChangedEventArgs e)
		{
			object objComponent;
			PropertyDescriptor objProperty;

			GridItem objChildItem;
			if (Visible && Enabled && TryGetTargetComponentChangingInternal(e.Component, e.Property, out objComponent, out objProperty, out objChildItem))
			{
				if (m_objUIManager != null)
				{
					RemoveChangeServiceListeners(m_objUIManager.ChangeService);

					try
					{
						RefreshValuesInternal();
					}
					finally
					{
						AddChangeServiceListeners(m_objUIManager.ChangeService);
					}
				}
			}
		}

		/// <summary>
		/// Same pattern as ObjectChangeServiceObjectChanged, with no property to map.
		/// </summary>
		private void ObjectChangeServiceObjectAdded(object sender, UIObjectAddedEventArgs e)
		{
			object objComponent;
			PropertyDescriptor objProperty;

			GridItem objChildItem;
			if (Visible && Enabled && TryGetTargetComponentChangingInternal(e.UIObject, null, out objComponent, out objProperty, out objChildItem))
			{
				if (m_objUIManager != null)
				{
					RemoveChangeServiceListeners(m_objUIManager.ChangeService);

					try
					{
						RefreshValuesInternal();
					}
					finally
					{
						AddChangeServiceListeners(m_objUIManager.ChangeService);
					}
				}
			}
		}

		/// <summary>
		/// Removal is handled in two steps: the match is tested here, before the removal completes,
		/// and the flag makes the following ObjectRemoved event refresh.
		/// </summary>
		private void ObjectChangeServiceObjectRemoving(object sender, UIObjectRemovingEventArgs e)
        {
			object objComponent;
			PropertyDescriptor objProperty;

			GridItem objChildItem;
			if (Visible && Enabled && TryGetTargetComponentChangingInternal(e.UIObject, null, out objComponent, out objProperty, out objChildItem))
			{
				m_bRaiseObjectRemoved = true;
			}
        }

        /// <summary>
        /// Carries the match result from the Removing event to the Removed event.
        /// </summary>
        private bool m_bRaiseObjectRemoved;
		/// <summary>
		/// The flag is cleared before refreshing, so each matched Removing causes at most one
		/// refresh; Visible and Enabled are not checked again here.
		/// </summary>
		private void ObjectChangeServiceObjectRemoved(object sender, UIObjectRemovedEventArgs e)
		{
			if (m_bRaiseObjectRemoved)
			{
				m_bRaiseObjectRemoved = false;

				if (m_objUIManager != null)
				{
					RemoveChangeServiceListeners(m_objUIManager.ChangeService);

					try
					{
						RefreshValuesInternal();
					}
					finally
					{
						AddChangeServiceListeners(m_objUIManager.ChangeService);
					}
				}
			}
		}

		/// <summary>
		/// Same pattern as ObjectChangeServiceObjectChanged, applied to the moved object.
		/// </summary>
		private void ObjectChangeServiceObjectMoved(object sender, UIObjectMovedEventArgs e)
		{
			object objComponent;
			PropertyDescriptor objProperty;

			GridItem objChildItem;
			if (Visible && Enabled && TryGetTargetComponentChangingInternal(e.UIObject, null, out objComponent, out objProperty, out objChildItem))
			{
				if (m_objUIManager != null)
				{
					RemoveChangeServiceListeners(m_objUIManager.ChangeService);

					try
					{
						RefreshValuesInternal();
					}
					finally
					{
						AddChangeServiceListeners(m_objUIManager.ChangeService);
					}
				}
			}
		}

		#endregion

		#region Internal

		private SuspendEvent m_objValueRefreshSuspended;
		private UIMultiEditManager m_objMultiEditManager;
        private UIManager m_objUIManager;

        protected UIManager GetRequiredUIManager()
        {
            return UIManager;
        }

		/// <summary>
		/// Setting the field to null after disposing makes a second call do nothing.
		/// </summary>
		protected void DisposeMultiEditManager()
		{
			if (m_objMultiEditManager != null)
			{
				m_objMultiEditManager.Dispose();
				m_objMultiEditManager = null;
			}
		}

        #endregion

        #region RuntimeDesignerTransaction

        /// <summary>
        /// Each designer transaction opened through the grid wraps a UI transaction created with
        /// EUITransactionOptions.Required, and commit or cancel passes its outcome on to that UI
        /// transaction.
        /// </summary>
        protected override DesignerTransaction CreateDesignerTransaction(RuntimeDesignerHost objDesignerHost, string strDescription)
        {
            UITransaction objUITransaction = UIManager.CreateTransaction(strDescription, EUITransactionOptions.Required);
            return new UIRuntimeDesignerTransaction(objDesignerHost, objUITransaction, strDescription);
        }

		protected class UIRuntimeDesignerTransaction : DesignerTransaction
		{
			private RuntimeDesignerHost m_objDesignerHost;
			private UITransaction m_objUITransaction;

			/// <summary>
			/// The transaction attaches itself to the host before raising the opening and opened
			/// events, so the host already holds it when those events fire.
			/// </summary>
			public UIRuntimeDesignerTransaction(RuntimeDesignerHost objDesignerHost, UITransaction objUITransaction, string strDescription) : base(strDescription)
			{
				m_objDesignerHost = objDesignerHost;
				m_objUITransaction = objUITransaction;

				m_objDesignerHost.AttachTransaction(this);
				m_objDesignerHost.FireOnTransactionOpening(EventArgs.Empty);
				m_objDesignerHost.FireOnTransactionOpened(EventArgs.Empty);
			}

			protected RuntimeDesignerHost DesignerHost
			{
				get { return m_objDesignerHost; }
			}

			protected UITransaction UITransaction
			{
				get { return m_objUITransaction; }
			}

			protected override void OnCommit() 
			{
				Apply(true);
			}

			protected override void OnCancel()
			{
				Apply(false);
			}

			/// <summary>
			/// Commit and cancel share this path. The UI transaction is applied first, then this
			/// transaction is detached, and only then is lastTransaction taken from InTransaction.
			/// Because of that order, lastTransaction is true when the host has no other open
			/// transaction left.
			/// </summary>
			protected void Apply(bool bCommit)
			{
				m_objUITransaction.Apply(bCommit);

				RuntimeDesignerHost objDesignerHost = DesignerHost;
				objDesignerHost.DetachTransaction(this);

				DesignerTransactionCloseEventArgs e = new DesignerTransactionCloseEventArgs(bCommit, !objDesignerHost.InTransaction);
				objDesignerHost.FireOnTransactionClosing(e);
				objDesignerHost.FireOnTransactionClosed(e);
			}

			protected override void Dispose(bool bIsDisposing)
			{
				if (bIsDisposing)
				{
					m_objDesignerHost = null;
					if (m_objUITransaction != null)
					{
						m_objUITransaction.Dispose();
						m_objUITransaction = null;
					}
				}

				base.Dispose(bIsDisposing);
			}
		}

		#endregion


        #region Disposable members

        /// <summary>
        /// Guarded by IsDisposed, so a repeated call goes straight to the base. SelectedObject is
        /// cleared before the multi-edit manager is disposed. The listeners are removed before
        /// m_objUIManager is nulled because the detach helpers find the services through that
        /// field.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
	        if (!IsDisposed)
	        {
		        if (bIsDisposing)
		        {
			        SelectedObject = null;

					if (m_objMultiEditManager != null) 
					{
						m_objMultiEditManager.Dispose();
						m_objMultiEditManager = null;
					}

			        if (m_objUIManager != null)
			        {
				        RemoveChangeServiceListeners(m_objUIManager.ChangeService);
				        DetachCultureManagerInternal();
				        DetachScaleUnitManagerInternal();
				        m_objUIManager = null;
			        }
		        }
	        }

	        base.Dispose (bIsDisposing);
        }

        #endregion

        #region IUIPropertyGridService

        object[] IUIPropertyGridService.SelectedObjects
        {
            get { return base.SelectedObjects; }
            set { base.SelectedObjects = value; }
        }

        object IUIPropertyGridService.SelectedObject
        {
            get { return base.SelectedObject; }
            set { base.SelectedObject = value; }
        }

        #endregion
    }

    /// <summary>
    /// Width and Height each hold a nullable value that starts at 0, so a new attribute reports
    /// HasWidth and HasHeight as true. ClearWidth or SetWidth(null) makes HasWidth false and the
    /// Width getter return -1. Assigning Width always stores a value, and a stored -1 reads back
    /// the same as a cleared width, so only HasWidth tells them apart.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class ControlPropertiesAttribute : Attribute
    {
        public ControlPropertiesAttribute()
        {
        }

        private int? m_intWidth  = 0;
        public int Width
        {
            get { return (m_intWidth.HasValue) ? m_intWidth.Value : -1; } // return -1 here to use GetProperties or standard behaviour if undefined!
            set { SetWidth(value); }
        }

        public void SetWidth(int? intWidth)
        {
            m_intWidth = intWidth;
        }

        public void ClearWidth()
        {
            m_intWidth = null;
        }

        public bool HasWidth
        {
            get { return m_intWidth.HasValue; }
        }

        private int? m_intHeight = 0;
        public int Height
        {
            get { return (m_intHeight.HasValue) ? m_intHeight.Value : -1; } // return -1 here to use GetProperties or standard behaviour if undefined!
            set { SetHeight(value); }
        }

        public void SetHeight(int? intHeight)
        {
            m_intHeight = intHeight; 
        }

        public void ClearHeight()
        {
            m_intHeight = null;
        }

        public bool HasHeight
        {
            get { return m_intHeight.HasValue; }
        }
    }
}
