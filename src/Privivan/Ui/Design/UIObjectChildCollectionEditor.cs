/*
 * Shows a modal editor for the child collection of a UI object. EditValue opens a UI transaction,
 * locks the undo history with a controller context, opens a view over the collection, and shows a
 * dialog made by CreateDialogInstance. The dialog is initialized with the item types and the
 * sorted, optionally browsable-only item properties. The transaction is applied with whether the
 * dialog returned OK, after the view and context are disposed. Virtual members let subclasses
 * change the item types, the property set and its order, and how items are created, initialized
 * and approved for removal.
 */
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Globalization;
using Privivan.Reflection;
using Privivan.Undo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Design
{
    public abstract class UIObjectChildCollectionEditor : UITypeEditor, IUIObjectChildCollectionEditor
    {
        protected UIObjectChildCollectionEditor()
            : base()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext objContext)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Subclasses override this to supply a derived dialog; the manager is passed so that
        /// dialog can depend on it.
        /// </summary>
        protected virtual UIObjectChildCollectionEditorDialog CreateDialogInstance(UIManager objUIManager)
        {
            return new UIObjectChildCollectionEditorDialog();
        }

        public sealed override object EditValue(ITypeDescriptorContext objContext, IServiceProvider objServiceProvider, object value)
        {
            // Without an editor service nothing is shown and the value comes back unchanged.
            IWindowsFormsEditorService objEditorService = objServiceProvider.GetService<IWindowsFormsEditorService>();
            if (objEditorService != null)
            {
                UIObject.IChildCollectionViewProvider objProvider = value as UIObject.IChildCollectionViewProvider;
                UIManager objUIManager = objContext.GetRequiredUIServiceProvider().GetRequiredUIManager();
                // The description is taken from the context before the transaction exists, so the
                // transaction is created already carrying it.
                string strUndoItemDescription = objUIManager.UndoEngine.GetChangeItemDescription(objContext, objUIManager.CultureManager);
                using (UITransaction objTransaction = objUIManager.CreateTransaction(strUndoItemDescription))
                {
                    // Stays false unless the dialog returns OK, so cancelling or closing the
                    // dialog still reaches Apply, but with false.
                    bool blnApply = false;
                    // The context lasts only while the dialog is open and locks the undo history
                    // outside it.
                    using (UndoControllerContext objUndoControllerContext = objUIManager.UndoController.CreateContext("Edit items", EUndoControllerContextLockMode.All))
                    {
                        // The view is opened with every edit allowed and disposed before the transaction is
                        // applied.
                        using (UIObject.IChildCollectionView objView = objProvider.CreateDefaultView(UIObject.EChildCollectionViewMode.All))
                        {
                            using (UIObjectChildCollectionEditorDialog objDialog = this.CreateDialogInstance(objUIManager))
                            {
                                Type[] objItemTypes = GetItemTypesInternal(objView);
                                PropertyDescriptorCollection objItemProperties = GetItemPropertiesInternal(objView);
                                // Falls back to "List" when there is no context or the context has
                                // no property descriptor.
                                string strTitle = objContext != null && objContext.PropertyDescriptor != null ? objContext.PropertyDescriptor.DisplayName : "List";

                                // The owner is the object whose property is being edited, or null
                                // when that object is not an IUIObject.
                                IUIObject objOwner = objContext != null ? objContext.Instance as IUIObject : null;
                                // The editor passes itself so the dialog gets the item types, the
                                // properties, the undo context and the view together.
                                objDialog.Initialize(this, objUIManager, objUndoControllerContext, objOwner, objView, objItemTypes, objItemProperties, strTitle);

                                blnApply = (objEditorService.ShowDialog(objDialog) == System.Windows.Forms.DialogResult.OK);
                            }
                        }
                    }
                    // Runs only after the dialog, view and undo context using blocks have ended,
                    // so all three are disposed before the transaction is applied.
                    objTransaction.Apply(blnApply);
                }
            }
            // The same reference is returned in every case, so the caller never receives a
            // replacement object.
            return value;
        }

        private Type[] GetItemTypesInternal(UIObject.IChildCollectionView objView)
        {
            return GetItemTypes(objView);
        }

        /// <summary>
        /// Returns a one-element array holding the view's item type, and throws ArgumentException
        /// when the view cannot report one.
        /// </summary>
        public virtual Type[] GetItemTypes(UIObject.IChildCollectionView objView)
        {
            Type objItemType;
            if (objView.TryGetItemType(out objItemType))
                return new Type[] { objItemType };

            throw new ArgumentException(
                string.Format("Unable to get the item type of the list of type '{0}'!", objView.GetType().FullName),
                "objItems"
            );
        }

        /// <summary>
        /// The default is true, so only browsable properties reach the dialog unless a subclass
        /// returns false.
        /// </summary>
        public virtual bool ShouldFilterProperties(UIObject.IChildCollectionView objView)
        {
            return true;
        }

        public virtual PropertyDescriptorCollection GetItemProperties(UIObject.IChildCollectionView objView)
        {
            return objView.GetItemProperties(null);
        }

        private PropertyDescriptorCollection GetItemPropertiesInternal(UIObject.IChildCollectionView objView)
        {
            PropertyDescriptorCollection objItemProperties = this.GetItemProperties(objView);
            // With filtering, for example five properties of which two are Browsable(false), three
            // are copied into a new list, sorted, and wrapped in a read-only collection.
            if (ShouldFilterProperties(objView))
            {
                var items = new List<PropertyDescriptor>(objItemProperties.Count);
                int intCount = objItemProperties.Count;
                for (int i = 0; i < intCount; i++)
                {
                    PropertyDescriptor objItemProperty = objItemProperties[i];
                    if (objItemProperty.IsBrowsable)
                    {
                        items.Add(objItemProperty);
                    }
                }
                items.Sort(new PropertyDescriptorComparer(this.ItemPropertiesSortOptions));
                return new PropertyDescriptorCollection(items.ToArray(), true);
            }
            else
            {
                objItemProperties.Sort(new PropertyDescriptorComparer(this.ItemPropertiesSortOptions));
                return objItemProperties;
            }
        }

        /// <summary>
        /// Both branches of GetItemPropertiesInternal sort with these options.
        /// </summary>
        protected virtual EPropertyDescriptorCompareOptions ItemPropertiesSortOptions
        {
            get
            {
                return EPropertyDescriptorCompareOptions.Default;
            }
        }

        /// <summary>
        /// Creates an instance of the requested type, initializes it with an index equal to the
        /// view's current count, and adds it to the event's results.
        /// </summary>
        public virtual void OnAddNewItem(UIObjectChildCollectionEditor.AddNewItemEventArgs e)
        {
            UIManager objUIManager = e.UIManager;
            IUIObject objItem = this.CreateItemInstance(objUIManager, e.ItemType);
            // A view holding three items passes index 3, the position just past the last item.
            this.InitializeItemInstance(e.UIManager, e.View, objItem, e.View.Count);
            e.Results.Add(objItem);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the manager creates an object that is not an
        /// IUIObject.
        /// </summary>
        protected IUIObject CreateItemInstance(UIManager objUIManager, Type objItemType)
        {
            return (IUIObject)objUIManager.CreateInstance(objItemType);
        }

        /// <summary>
        /// The default ignores the view and index and only lets the manager initialize the object;
        /// overrides can use them.
        /// </summary>
        protected virtual void InitializeItemInstance(UIManager objUIManager, UIObject.IChildCollectionView objView, IUIObject objItem, int intIndex)
        {
            objUIManager.InitializeObject(objItem);
        }

        /// <summary>
        /// The default permits removal of any item.
        /// </summary>
        public virtual bool CanRemoveItemInstance(UIManager objUIManager, IUIObject objItem)
        {
            return true;
        }

        /// <summary>
        /// Bundles the owner window, manager, edited instance, view and item type for one add
        /// request, and collects the created items in Results.
        /// </summary>
        public class AddNewItemEventArgs : EventArgs, IUIManagerProvider
        {
            public AddNewItemEventArgs(System.Windows.Forms.IWin32Window objOwner, UIManager objUIManager, IUIObject objInstance, UIObject.IChildCollectionView objView, Type objItemType)
                : base()
            {
                this.Owner = objOwner;
                this.UIManager = objUIManager;
                this.Instance = objInstance;
                this.View = objView;
                this.ItemType = objItemType;
            }

            public System.Windows.Forms.IWin32Window Owner { get; private set; }

            public UIManager UIManager { get; private set; }
            UIManager IUIManagerProvider.GetUIManager() { return this.UIManager; }

            public IUIObject Instance { get; private set; }

            public UIObject.IChildCollectionView View { get; private set; }

            public Type ItemType { get; private set; }

            public bool Cancel { get; set; }

            private List<IUIObject> m_objResults;
            /// <summary>
            /// The list is created on first access with capacity one, and every later access
            /// returns that same list.
            /// </summary>
            public List<IUIObject> Results
            {
                get
                {
                    if (m_objResults == null)
                        m_objResults = new List<IUIObject>(1);
                    return m_objResults;
                }
            }
        }
    }
}
