/*
 * Provides a base dialog for editing the records of a UIObject.ChildBindingSource one at a time
 * or, where the source supports it, all together in multi-edit mode. InitializeDialog must run
 * first to store the undo context, binding source and options; OnBindData then subscribes to
 * undo-state, position and list events and applies the AddNew and MultiEdit options. Those events
 * feed a fixed set of virtual hooks for the current item, window title, and undo, navigation and
 * multi-edit menus, which derived dialogs override. Most command handlers first run
 * ContainerControlUtility.PerformValidation, then validate the current values before saving,
 * moving, inserting or removing, and Dispose detaches every handler again.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

using Privivan.Runtime;

using Privivan.Ui;
using Privivan.Ui.Forms;

using Privivan.Undo;

using Privivan.Resource;

using Privivan.ComponentModel;

using Privivan.Collections;

using Privivan.Globalization;

namespace Privivan.Ui.EntityModel.Forms
{
    /// <summary>
    /// The OnUpdate hooks and OnUpdateWindowTitle are empty here, so a derived dialog sees no menu
    /// or title changes unless it overrides them.
    /// </summary>
    public class RendazoDialog : RendazoForm
    {   private UIObject m_objCurrentItem;
        /// <summary>
        /// Assigned once in InitializeDialog; Dispose removes its PositionChanged and ListChanged
        /// handlers and sets it to null.
        /// </summary>
        private UIObject.ChildBindingSource m_objBindingSource;
        /// <summary>
        /// Kept as an int so SafeSignal can set and read it; InitializeDialog uses it to refuse a
        /// second initialization.
        /// </summary>
        private int m_bIsInitialized;
        /// <summary>
        /// Set to true by OnSaveAndCloseClick when the whole-source validation fails; it is not
        /// reset anywhere in this class.
        /// </summary>
        private int m_intForceValidation;
        private System.ComponentModel.IContainer components;
        private Privivan.Ui.Forms.ResourceString resFormClose;
        private Privivan.Ui.Forms.ResourceString resFormCloseCaption;
        private Privivan.Ui.Forms.ResourceString resMultiEditDescription;
        private Privivan.Ui.Forms.ResourceString resEditDescription;
        private Privivan.Ui.Forms.ResourceString resEditDescriptionNone;
        private Privivan.Ui.Forms.ResourceString resMultiEditModeDescription;
        private Privivan.Ui.Forms.ResourceString resEditModeDescriptionNormal;
        private Privivan.Ui.Forms.ResourceString resNavigateInvalidRecord;
        private Privivan.Ui.Forms.ResourceString resNavigateInvalidRecordCaption;
        private Privivan.Ui.Forms.ResourceString resDeleteItem;
        private Privivan.Ui.Forms.ResourceString resDeleteItemCaption;
        private Privivan.Ui.Forms.ResourceString resDeleteItemTransactionDescription;
        /// <summary>
        /// Holds the localized strings that InitializeComponent loads through ApplyResources and
        /// that the message boxes and descriptions use.
        /// </summary>
        private Privivan.Ui.Forms.ResourceStringContainer resourceStrings;

        public RendazoDialog()
        {   // The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();
        }








        /// <summary>
        /// Initializes this dialog. MUST be called prior to OnBindData().
        /// </summary>
        public virtual void InitializeDialog(UndoControllerContext objUndoContext, UIObject.ChildBindingSource objBindingSource, EEditDialogOptions intOptions)
        {   if (!SafeSignal.TrySet(ref m_bIsInitialized, true))
            {   throw new ApplicationException("Already initialized!");
            }
            // Reached only when the TrySet above succeeded; a second call throws before any of
            // these values can be replaced.
            UndoContext = objUndoContext;
            m_objBindingSource = objBindingSource;
            Options = intOptions;
        }

        protected bool IsInitialized
        {   get { return SafeSignal.Get(ref m_bIsInitialized); }
        }

        protected bool ForceValidation
        {   get { return SafeSignal.Get(ref m_intForceValidation); }
            set { SafeSignal.Set(ref m_intForceValidation, value); }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped from builds
        /// without DEBUG, so the check runs only in debug builds.
        /// </summary>
        [Conditional ( "DEBUG" )]
        protected void ValidateInitialized()
        {   if (!IsInitialized) { throw new ApplicationException("The dialog is not initialized!"); }
        }







        protected UIObject.ChildBindingSource BindingSource
        {   get { return m_objBindingSource; }
        }

        /// <summary>
        /// Calls to this method are also compiled only into DEBUG builds.
        /// </summary>
        [Conditional ( "DEBUG" )]
        private void ValidateBindingSource()
        {   if (BindingSource == null) { throw new ApplicationException("No binding source has been specified!"); }
        }

        /// <summary>
        /// Set by InitializeDialog and cleared in Dispose after its StateChanged handler is
        /// removed.
        /// </summary>
        protected Privivan.Undo.UndoControllerContext UndoContext { get; private set; }
        protected EEditDialogOptions Options { get; private set; }

        [Conditional ( "DEBUG" )]
        private void ValidateUndoContext()
        {   if (UndoContext == null) { throw new ApplicationException("No undo context has been specified!"); }
        }



        /// <summary>
        /// Called to bind data.
        /// Derived classes overriding this method must call this base method.
        /// </summary>
        protected override void OnBindData(EventArgs e)
        {	base.OnBindData(e);
            // UndoContext and BindingSource are dereferenced without checks, so InitializeDialog
            // must already have run. Handlers are attached before the AddNew option is applied, so
            // list and position events from that insertion already reach the dialog.
            UndoContext.StateChanged += UndoContext_StateChanged;
            BindingSource.PositionChanged += BindingSource_PositionChanged;
            BindingSource.ListChanged += BindingSource_ListChanged;
            // Enables the undo context and refreshes the undo and navigation hooks once, so they
            // show the initial state before any event fires.
            UndoContext.Enabled = true;
            OnUndoStateChanged();

            // With AddNew, a record is inserted through the same path as the insert command,
            // including its transaction and move to the new item.
            if ((Options & EEditDialogOptions.AddNew) == EEditDialogOptions.AddNew) { OnInsertNewItemClick(); }

            // Multi-edit needs both the flag and more than one item. For example, MultiEdit with
            // Count 1 takes the else branch and removes multi-edit, so the single record is edited
            // normally.
            if ((Options & EEditDialogOptions.MultiEdit) == EEditDialogOptions.MultiEdit && BindingSource.Count > 1) { BindingSource.ApplyMultiEdit(); }
            else { BindingSource.RemoveMultiEdit(); }

            // Runs after position and mode are settled, so the tracked item and multi-edit UI
            // match the final state.
            OnInitializeCurrentItem();
            OnInitializeMultiEdit();
        }

        /// <summary>
        /// The default version commits the pending edit and always accepts it. Overrides can return
        /// false to block closing, deleting and, through ValidateValues, navigation and saving.
        /// </summary>
        protected virtual bool ValidateControl()
        {	BindingSource.EndEdit();
            return true;
        }

        /// <summary>
        /// Uses CurrentUICulture. The virtual overload below falls back to ValidateControl and
        /// ignores the culture unless it is overridden.
        /// </summary>
        protected bool ValidateValues() { return ValidateValues(System.Globalization.CultureInfo.CurrentUICulture); }
        protected virtual bool ValidateValues(System.Globalization.CultureInfo objCulture)
        {   return ValidateControl();
        }


        /// <summary>
        /// Only additions, deletions and resets are handled; other change types are ignored. A
        /// Reset also reloads the current item, because the whole list may have changed.
        /// </summary>
        private void BindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {	switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                case ListChangedType.ItemDeleted:
                    OnUndoStateChanged();
                    OnUpdateWindowTitle();
                    OnInitializeMultiEdit();
                    break;
                case ListChangedType.Reset:
                    OnUndoStateChanged();
                    OnInitializeCurrentItem();
                    OnUpdateWindowTitle();
                    OnInitializeMultiEdit();
                    break;
            }
        }

        /// <summary>
        /// Copies the source's current mode into the dialog. When multi-edit is supported,
        /// SetMultiEdit with the unchanged state makes no change to the source but still refreshes
        /// the menus, so the hook runs twice.
        /// </summary>
        protected virtual void OnInitializeMultiEdit()
        {   if (BindingSource.SupportsMultiEdit)
            {   SetMultiEdit(BindingSource.IsMultiEdit);
            }
            OnUpdateMultiEditMenus();
        }

        /// <summary>
        /// Stellt den Mehrfachbearbeitungsmodus ein.
        /// </summary>
        /// <param name="bMultiEdit">True, um auf Mehrfachbearbeitung einzustellen</param>
        protected virtual void SetMultiEdit(bool bMultiEdit)
        {   if (BindingSource.SupportsMultiEdit)
            {   if (bMultiEdit)
                {   if (!BindingSource.IsMultiEdit) { BindingSource.ApplyMultiEdit(); }
                }
                else if (BindingSource.IsMultiEdit)
                {	CurrentItem = null;
                    // CurrentItem was cleared just before this, which detaches
                    // Item_PropertyChanged from the item in use before multi-edit is removed.
                    BindingSource.RemoveMultiEdit();
                }
            }
            // The menus are refreshed even when the source does not support multi-edit.
            OnUpdateMultiEditMenus();
        }






        /// <summary>
        /// Eventhandling beim Bearbeiten der Eigenschaften eingestellt wird.
        /// </summary>
        protected UIObject CurrentItem
        {	get { return m_objCurrentItem; }
            // The old item is detached before the new one is attached, so only one item drives
            // title updates. Setting the same item again detaches it and reattaches it, so the
            // handler is never added twice.
            set
            {	if (CurrentItem != null) { CurrentItem.UIPropertyChanged -= Item_PropertyChanged; }
                m_objCurrentItem = value;
                if (value != null) { value.UIPropertyChanged += Item_PropertyChanged; }
            }
        }

        /// <summary>
        /// The cast throws when Current is not a UIObject. A null Current simply clears the tracked
        /// item.
        /// </summary>
        protected virtual void OnInitializeCurrentItem()
        {	CurrentItem = (UIObject)BindingSource.Current;
        }



        /// <summary>
        /// In normal mode the one-based position and count are formatted into resEditDescription:
        /// with Count 5 and the current item at index 2, the arguments are 3 and 5. It throws if
        /// the current item is null or not in the list.
        /// </summary>
        protected string GetEditDescription()
        {   if (BindingSource.SupportsMultiEdit && BindingSource.IsMultiEdit) { return string.Format(resMultiEditDescription, BindingSource.MultiEditCount); }
            else if (BindingSource.Count > 0)
            {   object objCurrent = BindingSource.Current;
                if (objCurrent == null) { throw new ApplicationException("The current item is null!"); }
                int intPosition = BindingSource.IndexOf(objCurrent);
                if (intPosition < 0) { throw new ApplicationException("The current item was not found in the list!"); }
                return string.Format(resEditDescription, intPosition + 1, this.BindingSource.Count);
            }
            else { return resEditDescriptionNone; }
        }

        /// <summary>
        /// Follows the same path as GetEditDescription with the mode strings, but an empty list
        /// returns the resEditModeDescriptionNormal template unformatted.
        /// </summary>
        protected string GetModeDescription()
        {   if (BindingSource.SupportsMultiEdit && BindingSource.IsMultiEdit) { return string.Format(resMultiEditModeDescription, BindingSource.MultiEditCount); }
            else if (BindingSource.Count > 0)
            {   object objCurrent = BindingSource.Current;
                if (objCurrent == null) { throw new ApplicationException("The current item is null!"); }
                int intPosition = BindingSource.IndexOf(objCurrent);
                if (intPosition < 0) { throw new ApplicationException("The current item was not found in the list!"); }
                return string.Format(resEditModeDescriptionNormal, intPosition + 1, this.BindingSource.Count);
            }
            else { return resEditModeDescriptionNormal; }
        }



        private void BindingSource_PositionChanged(object sender, EventArgs e)
        {   OnPositionChanged();
        }

        /// <summary>
        /// The order is: undo and navigation hooks, then the tracked item, then the title, then the
        /// multi-edit state. Insert and delete call this directly when PositionChanged would not
        /// fire.
        /// </summary>
        protected virtual void OnPositionChanged()
        {   OnUndoStateChanged();
            OnInitializeCurrentItem();
            OnUpdateWindowTitle();
            OnInitializeMultiEdit();
        }




        /// <summary>
		/// Aktualisiert die Menüs.
		/// </summary>
        protected void UpdateAllMenus()
        {   OnUpdateUndoAndSaveMenus();
            // Refreshes all three menu groups; it is not called by the event handlers here.
            OnUpdateNavigationMenus();
            OnUpdateMultiEditMenus();
        }

        /// <summary>
        /// Aktualisiert die Zustände und Texte des Navigationsbereiches.
        /// </summary>
        protected virtual void OnUpdateNavigationMenus()
        {
        }


        /// <summary>
        /// Aktualisiert die Zustände und Texte des Aktions- und Speichern-Bereiches.
        /// </summary>
        protected virtual void OnUpdateUndoAndSaveMenus()
        {
        }

        /// <summary>
        /// Called by SetMultiEdit and OnInitializeMultiEdit after every mode check.
        /// </summary>
        protected virtual void OnUpdateMultiEditMenus()
        {
        }


        private void UndoContext_StateChanged(object sender, EventArgs e)
        {	OnUndoStateChanged();
        }

        /// <summary>
        /// Called for undo-context state changes and also for list and position changes, because
        /// navigation and save availability depend on both.
        /// </summary>
        protected virtual void OnUndoStateChanged()
        {	OnUpdateUndoAndSaveMenus();
            OnUpdateNavigationMenus();
        }



        /// <summary>
        /// Property changes on the tracked item only refresh the title; the menus are not touched.
        /// </summary>
        private void Item_PropertyChanged(object sender, UIObjectChangedEventArgs e)
        {	OnUpdateWindowTitle();
        }



        protected virtual void OnUpdateWindowTitle()
        {
        }



        /// <summary>
        /// When there is no current item, ValidateValues is skipped. Otherwise the edit is
        /// committed and the whole source is validated across all properties and nested objects. A
        /// failure moves to the record holding the first exception result and reports it in the
        /// culture from UiService. Success closes with OK, which keeps OnFormClosing from asking
        /// about unsaved changes.
        /// </summary>
        protected void OnSaveAndCloseClick()
        {	ContainerControlUtility.PerformValidation(this);
            if (CurrentItem == null || ValidateValues())
            {	BindingSource.EndEdit();
                var validationResult = BindingSource.Validate(EValidationPropertyOptions.AllProperties | EValidationPropertyOptions.TraverseObjects, System.Globalization.CultureInfo.CurrentCulture);
                if (validationResult != null && validationResult.Failed)
                {   ForceValidation = true;
                    // Indexing with [0] requires a failed result to produce at least one exception
                    // validation result.
                    var exceptionValidationResult = ValidationUtility.GetExceptionValidationResults(validationResult)[0];
                    var objComponent = exceptionValidationResult.ValidatorResult.Component;
                    int intIndex = BindingSource.IndexOf(objComponent);
                    // If the failing component is not one of the list's items, the index is out of
                    // bounds and the position stays unchanged.
                    if (CollectionUtility.IsIndexInBounds(BindingSource, intIndex)) { BindingSource.Position = intIndex; }
                    var objCulture = CultureManagerUtility.GetRequiredCulture(UiService);
                    MessageBox.Show(this, exceptionValidationResult.ToString(objCulture), "Non-UI Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    OnUpdateUndoAndSaveMenus();
                }
                else
                {   DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else { OnUpdateUndoAndSaveMenus(); }
        }

        /// <summary>
        /// Sets Cancel before Close, but OnFormClosing can still stop the close when the undo
        /// context has changes and the user does not answer Yes.
        /// </summary>
        protected void OnCloseClick()
        {	ContainerControlUtility.PerformValidation(this);
            if (ValidateControl())
            {	DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        protected void OnUndoClick()
        {	Privivan.Ui.Forms.ContainerControlUtility.PerformValidation(this);
            // The using block disposes the object returned by WaitCursor.Show even if Undo throws.
            // The save and undo menus are refreshed afterwards.
            using (Privivan.Ui.Forms.WaitCursor.Show(this)) { UndoContext.Undo(null); }
            OnUpdateUndoAndSaveMenus();
        }

        protected void OnRedoClick()
        {	Privivan.Ui.Forms.ContainerControlUtility.PerformValidation(this);
            // Mirrors OnUndoClick for redo.
            using (Privivan.Ui.Forms.WaitCursor.Show(this)) { UndoContext.Redo(null); }
            OnUpdateUndoAndSaveMenus();
        }




        /// <summary>
        /// A prompt appears only when ValidateControl passes, the result is not OK and the undo
        /// context has changes; any answer but Yes cancels. If ValidateControl returns false, the
        /// condition short-circuits and the close goes ahead without a prompt.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {	ContainerControlUtility.PerformValidation(this);

            if (ValidateControl() && DialogResult != DialogResult.OK && UndoContext.HasChanges &&
                DialogResult.Yes != MessageBox.Show(this, resFormClose, resFormCloseCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question)) { e.Cancel = true; }
            base.OnFormClosing(e);
        }





        /// <summary>
        /// On an empty list or failed validation the position stays where it is, but the navigation
        /// hooks are refreshed either way. The next three handlers follow the same pattern.
        /// </summary>
        protected void OnNavigateFirstItemClick()
        {	Privivan.Ui.Forms.ContainerControlUtility.PerformValidation(this);
            if (BindingSource.Count > 0 && ValidateValues()) { BindingSource.MoveFirst(); }
            OnUpdateNavigationMenus();
        }

        protected void OnNavigatePreviousItemClick()
        {	Privivan.Ui.Forms.ContainerControlUtility.PerformValidation(this);
            if (BindingSource.Count > 0 && ValidateValues()) { BindingSource.MovePrevious(); }
            OnUpdateNavigationMenus();
        }

        protected void OnNavigateNextItemClick()
        {	Privivan.Ui.Forms.ContainerControlUtility.PerformValidation(this);
            if (BindingSource.Count > 0 && ValidateValues()) { BindingSource.MoveNext(); }
            OnUpdateNavigationMenus();
        }

        protected void OnNavigateLastItemClick()
        {	Privivan.Ui.Forms.ContainerControlUtility.PerformValidation(this);
            if (BindingSource.Count > 0 && ValidateValues()) { BindingSource.MoveLast(); }
            OnUpdateNavigationMenus();
        }

        /// <summary>
        /// Null, empty and non-numeric text return false without a message. For example, "3" goes
        /// to Navigate(3), which targets index 2. PerformValidation runs twice on this path,
        /// because the int overload also calls it.
        /// </summary>
        protected bool Navigate(String strRecordNumber)
        {	Privivan.Ui.Forms.ContainerControlUtility.PerformValidation(this);

            int intNumber;
            return !string.IsNullOrEmpty(strRecordNumber) && int.TryParse(strRecordNumber, out intNumber) && Navigate(intNumber);
        }

        /// <summary>
        /// Record numbers are one-based. With Count 4, an input of 5 becomes index 4 and 0 becomes
        /// -1; both show the invalid-record message and return false.
        /// </summary>
        protected bool Navigate(int intRecordNumber)
        {	Privivan.Ui.Forms.ContainerControlUtility.PerformValidation(this);

            intRecordNumber--;
            if (intRecordNumber < 0 || intRecordNumber >= BindingSource.Count)
            {	MessageBox.Show(this, resNavigateInvalidRecord, resNavigateInvalidRecordCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            else if (ValidateValues())
            {	BindingSource.Position = intRecordNumber;
                return true;
            }
            else { return false; }
        }




        /// <summary>
        /// With no current item, validation is skipped. The insert throws when AllowNew is false.
        /// OnAddNew runs inside a UI transaction named "Insert", which is committed even if the
        /// override added nothing.
        /// </summary>
        protected void OnInsertNewItemClick()
        {	ContainerControlUtility.PerformValidation(this);

            if (CurrentItem == null || ValidateValues())
            {	if (!(BindingSource.AllowNew)) { throw new ApplicationException("Not allowed to add new item!"); }

                var args = new AddNewEventArgs(this, BindingSource);
                using (Privivan.Ui.UITransaction objTransaction = UiService.UIManager.CreateTransaction("Insert"))
                {   OnAddNew(args);
                    objTransaction.Commit();
                }
                // When the new item is already at the current position, PositionChanged will not
                // fire, so OnPositionChanged is called directly to refresh the hooks.
                if (args.IsNewItem)
                {	int intNewIndex = BindingSource.IndexOf(args.Item);
                    // A new item missing from the list is treated as an error rather than silently
                    // ignored.
                    if (intNewIndex < 0) { throw new ApplicationException("Index of new item is '" + intNewIndex + "'!"); }
                    if (BindingSource.Position != intNewIndex) { BindingSource.Position = intNewIndex; }
                    else { OnPositionChanged(); }
                }
            }
            OnUpdateNavigationMenus();
        }

        /// <summary>
        /// Passed to OnAddNew so an override can show the dialog and decide whether to create a
        /// record. Item stays null, and IsNewItem false, unless AddNew is called.
        /// </summary>
        public class AddNewEventArgs : EventArgs
        {   private Form m_objDialog;
            private Privivan.Ui.UIObject.ChildBindingSource m_objBindingSource;

            public AddNewEventArgs(Form objDialog, Privivan.Ui.UIObject.ChildBindingSource objBindingSource)
            {   m_objBindingSource = objBindingSource;
                m_objDialog = objDialog;
            }

            /// <summary>
            /// Makes the owning dialog visible and processes pending window messages through
            /// Application.DoEvents.
            /// </summary>
            public void ShowDialog()
            {   if (m_objDialog != null)
                {   m_objDialog.Visible = true;
                    Application.DoEvents();
                }
            }

            public object Item { get; private set; }

            public bool IsNewItem
            {   get { return Item != null; }
            }

            private Privivan.Ui.UIObject.ChildBindingSource BindingSource { get { return m_objBindingSource; } }

            /// <summary>
            /// EndEdit commits the new item straight away, so it is already part of the list when
            /// the insert handler looks up its index.
            /// </summary>
            public object AddNew()
            {   Item = BindingSource.AddNew();
                BindingSource.EndEdit();
                return Item;
            }
        }

        /// <summary>
        /// By default a record is always created; overrides can skip e.AddNew() to cancel.
        /// </summary>
        protected virtual void OnAddNew(AddNewEventArgs e)
        {   e.AddNew();
        }

        /// <summary>
        /// By default the current record is always removed; overrides can skip e.RemoveCurrent() to
        /// keep it.
        /// </summary>
        protected virtual void OnRemoveCurrent(RemoveCurrentEventArgs e)
        {   e.RemoveCurrent();
        }

        /// <summary>
        /// Item is the record that was current when the arguments were built, so overrides can
        /// inspect it before removing it.
        /// </summary>
        public class RemoveCurrentEventArgs : EventArgs
        {   public RemoveCurrentEventArgs(Privivan.Ui.UIObject.ChildBindingSource objBindingSource, object objItem)
            {   BindingSource = objBindingSource;
                Item = objItem;
            }

            public Privivan.Ui.UIObject.ChildBindingSource BindingSource { get; private set; }

            public object Item { get; private set; }

            /// <summary>
            /// A second call throws. IsRemoved tells the delete handler whether an override
            /// actually removed the record.
            /// </summary>
            public void RemoveCurrent()
            {   if (IsRemoved) { throw new ApplicationException("The current item has already been removed!"); }
                BindingSource.RemoveCurrent();
                IsRemoved = true;
            }

            public bool IsRemoved { get; private set; }
        }

        /// <summary>
        /// Checks run in this order: ValidateControl, then the confirmation, then Count &gt; 0. The
        /// question is therefore asked even for an empty list, after which nothing is removed. A
        /// disallowed removal throws.
        /// </summary>
        protected void OnDeleteCurrentItemClick()
        {	ContainerControlUtility.PerformValidation(this);

            if (ValidateControl() && DialogResult.Yes == MessageBox.Show(this, resDeleteItem, resDeleteItemCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) && BindingSource.Count > 0)
            {   if (!(BindingSource.AllowRemove)) { throw new ApplicationException("Not allowed to remove item!"); }
                var args = new RemoveCurrentEventArgs(BindingSource, BindingSource.Current);
                using (Privivan.Ui.UITransaction objTransaction = UiService.UIManager.CreateTransaction(resDeleteItemTransactionDescription))
                {   OnRemoveCurrent(args);
                    objTransaction.Commit();
                }
                // Called directly so the hooks, tracked item and title follow the removal whether
                // or not PositionChanged fired.
                if (args.IsRemoved) { OnPositionChanged(); }
            }
            OnUpdateNavigationMenus();
        }





        /// <summary>
        /// Only a ToolStripMenuItem or ToolStripButton is accepted. Its Checked value is inverted
        /// to pick the new mode, so an unchecked control turns multi-edit on.
        /// </summary>
        protected void OnMultiEditClick(object sender)
        {	if (sender == null) { throw new ArgumentNullException("sender"); }

            ContainerControlUtility.PerformValidation(this);

            bool bChecked = false;
            if (sender is ToolStripMenuItem) { bChecked = ((ToolStripMenuItem)sender).Checked; }
            else if (sender is ToolStripButton) { bChecked = ((ToolStripButton)sender).Checked; }
            else { throw new ArgumentException("Invalid sender type!"); }

            bChecked = !bChecked;

            SetMultiEdit(bChecked);
        }




        #region overrides and implementation


        /// <summary>
        /// Called when disposing.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {	if (bIsDisposing)
            {	if (components != null)
                {	components.Dispose();
                    components = null;
                }

                // Detaching the handlers keeps the item, undo context and binding source from
                // calling into the disposed form; each reference is then cleared.
                if (m_objCurrentItem != null) { m_objCurrentItem.UIPropertyChanged -= Item_PropertyChanged; m_objCurrentItem = null; }

                if (UndoContext != null) { UndoContext.StateChanged -= UndoContext_StateChanged; UndoContext = null; }
                if (m_objBindingSource != null)
                {   m_objBindingSource.PositionChanged -= BindingSource_PositionChanged;
                    m_objBindingSource.ListChanged -= BindingSource_ListChanged;
                    m_objBindingSource = null;
                }
            }

            // The base Dispose runs last, after this dialog's own subscriptions are released.
            base.Dispose(bIsDisposing);
        }
        #endregion


        #region Windows Forms Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {   this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (RendazoDialog));
            this.resourceStrings = new Privivan.Ui.Forms.ResourceStringContainer(this.components);
            this.resFormClose = new Privivan.Ui.Forms.ResourceString();
            this.resFormCloseCaption = new Privivan.Ui.Forms.ResourceString();
            this.resMultiEditDescription = new Privivan.Ui.Forms.ResourceString();
            this.resEditDescription = new Privivan.Ui.Forms.ResourceString();
            this.resEditDescriptionNone = new Privivan.Ui.Forms.ResourceString();
            this.resMultiEditModeDescription = new Privivan.Ui.Forms.ResourceString();
            this.resEditModeDescriptionNormal = new Privivan.Ui.Forms.ResourceString();
            this.resNavigateInvalidRecord = new Privivan.Ui.Forms.ResourceString();
            this.resNavigateInvalidRecordCaption = new Privivan.Ui.Forms.ResourceString();
            this.resDeleteItem = new Privivan.Ui.Forms.ResourceString();
            this.resDeleteItemCaption = new Privivan.Ui.Forms.ResourceString();
            this.resDeleteItemTransactionDescription = new Privivan.Ui.Forms.ResourceString();
            this.SuspendLayout();
            // 
            // resourceStrings
            // 
            this.resourceStrings.Items.Add(this.resFormClose);
            this.resourceStrings.Items.Add(this.resFormCloseCaption);
            this.resourceStrings.Items.Add(this.resMultiEditDescription);
            this.resourceStrings.Items.Add(this.resEditDescription);
            this.resourceStrings.Items.Add(this.resEditDescriptionNone);
            this.resourceStrings.Items.Add(this.resMultiEditModeDescription);
            this.resourceStrings.Items.Add(this.resEditModeDescriptionNormal);
            this.resourceStrings.Items.Add(this.resNavigateInvalidRecord);
            this.resourceStrings.Items.Add(this.resNavigateInvalidRecordCaption);
            this.resourceStrings.Items.Add(this.resDeleteItem);
            this.resourceStrings.Items.Add(this.resDeleteItemCaption);
            this.resourceStrings.Items.Add(this.resDeleteItemTransactionDescription);
            // 
            // resFormClose
            // 
            resources.ApplyResources(this.resFormClose, "resFormClose");
            // 
            // resFormCloseCaption
            // 
            resources.ApplyResources(this.resFormCloseCaption, "resFormCloseCaption");
            // 
            // resMultiEditDescription
            // 
            resources.ApplyResources(this.resMultiEditDescription, "resMultiEditDescription");
            // 
            // resEditDescription
            // 
            resources.ApplyResources(this.resEditDescription, "resEditDescription");
            // 
            // resEditDescriptionNone
            // 
            resources.ApplyResources(this.resEditDescriptionNone, "resEditDescriptionNone");
            // 
            // resMultiEditModeDescription
            // 
            resources.ApplyResources(this.resMultiEditModeDescription, "resMultiEditModeDescription");
            // 
            // resEditModeDescriptionNormal
            // 
            resources.ApplyResources(this.resEditModeDescriptionNormal, "resEditModeDescriptionNormal");
            // 
            // resNavigateInvalidRecord
            // 
            resources.ApplyResources(this.resNavigateInvalidRecord, "resNavigateInvalidRecord");
            // 
            // resNavigateInvalidRecordCaption
            // 
            resources.ApplyResources(this.resNavigateInvalidRecordCaption, "resNavigateInvalidRecordCaption");
            // 
            // resDeleteItem
            // 
            resources.ApplyResources(this.resDeleteItem, "resDeleteItem");
            // 
            // resDeleteItemCaption
            // 
            resources.ApplyResources(this.resDeleteItemCaption, "resDeleteItemCaption");
            // 
            // resDeleteItemTransactionDescription
            // 
            resources.ApplyResources(this.resDeleteItemTransactionDescription, "resDeleteItemTransactionDescription");
            // 
            // RendazoDialog
            // 
            resources.ApplyResources(this, "$this");
            this.MinimizeBox = false;
            this.Name = "RendazoDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
