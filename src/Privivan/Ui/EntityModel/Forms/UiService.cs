/*
 * Acts as a hub for UI code: it lazily creates and keeps a UIManager, clipboard, printing and
 * async services, a color table and tool-strip renderers, and disposes the manager and services it
 * created. The first read of UIManager runs OnRegisterServices, which puts this object and factory
 * delegates for the other services into the manager's collection, so GetService resolves through
 * the manager and builds services on demand. Forms and components receive the hub by being created
 * through CreateInstance or passed to Initialize. The dialog helpers wrap editing in UI
 * transactions applied with true only on OK, and ApplyChangesAsync runs ApplyChanges through a
 * load manager while a flag blocks overlapping saves.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Runtime;
using Privivan.Ui.Forms;
using Privivan.Undo;
using Privivan.Net;
using System.Reflection;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel.Forms
{
    public class UiService : DisposableObject, IUIService, IApplicationService, IServiceProvider, IUIManagerProvider
    {
        #region Fields

        private UIManager m_objUIManager;
        private ClipboardService m_objClipboardService;
        private PrintingService m_objPrintingService;

        /// <summary>
        /// Cached drawing objects; on dispose they are only dropped, not disposed.
        /// </summary>
        private UiProfessionalColorTable m_objColorTable;
        private ToolStripRenderer m_objToolStripRenderer;
        private ToolStripTransparentRenderer m_objToolStripTransparentRenderer;

        /// <summary>
        /// Created on first read of AsyncService; its invoke pool backs CreateInvokeManager and
        /// CreateAsyncLoadManager.
        /// </summary>
        private Privivan.Ui.AsyncService m_objAsyncService;

        /// <summary>
        /// Read and written only through SafeSignal; set by a successful ApplyChangesAsync start
        /// and cleared when its completion callback finishes.
        /// </summary>
        private int m_bIsSaving;
        #endregion

        #region Events

        /// <summary>
        /// ShowNormalForm creates no form itself; it only raises this event with the requested
        /// type, mode and options.
        /// </summary>
        [field: NonSerialized]
        public event UiShowFormEventHandler ShowForm;
        #endregion

        #region Public Methods

        public UiService() {
        }

        /// <summary>
        /// Uses the parameterless constructor, then passes this service to the new object through
        /// Initialize before returning it.
        /// </summary>
        public T CreateInstance<T>() where T : IUiServiceConsumer, new() {
            T objItem = new T();
            Initialize(objItem);
            return objItem;
        }

        /// <summary>
        /// Run-time variant of CreateInstance&lt;T&gt;; if the created object is not an
        /// IUiServiceConsumer, the cast throws InvalidCastException.
        /// </summary>
        public IUiServiceConsumer CreateInstance(Type objType) {
            IUiServiceConsumer objItem = (IUiServiceConsumer)ObjectFactory.CreateInstance(objType, BindingFlags.Instance | BindingFlags.Public);
            Initialize(objItem);
            return objItem;
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Disposes the clipboard, printing and async services and then the UIManager, but only
        /// those actually created; setting ShowForm to null detaches every subscriber.
        /// </summary>
        protected override void Dispose(bool bIsDisposing) {
            if (IsDisposed == false) {
                if (bIsDisposing) {
                    if (m_objClipboardService != null) {
                        m_objClipboardService.Dispose();
                        m_objClipboardService = null;
                    }
                    if (m_objPrintingService != null) {
                        m_objPrintingService.Dispose();
                        m_objPrintingService = null;
                    }
                    if (m_objAsyncService != null) {
                        m_objAsyncService.Dispose();
                        m_objAsyncService = null;
                    }
                    if (m_objUIManager != null) {
                        m_objUIManager.Dispose();
                        m_objUIManager = null;
                    }
                    m_objColorTable = null;
                    m_objToolStripRenderer = null;
                    m_objToolStripTransparentRenderer = null;

                    ShowForm = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
        #endregion Protected Methods

        #region Properties

        #region UIManager
        /// <summary>
        /// The Has properties read the backing field without triggering lazy creation, unlike the
        /// matching service getters.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasClipboardService {
            get { return m_objClipboardService != null; }
        }

        /// <summary>
        /// Created on first read and bound to UIManager, so this getter also creates the manager
        /// and registers its services if neither exists yet.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IClipboardService ClipboardService {
            get {
                if (m_objClipboardService == null) {
                    m_objClipboardService = new ClipboardService(UIManager);
                }
                return m_objClipboardService;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasPrintingService {
            get { return m_objPrintingService != null; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPrintingService PrintingService {
            get {
                if (m_objPrintingService == null) {
                    m_objPrintingService = new PrintingService();
                }
                return m_objPrintingService;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasAsyncService {
            get { return m_objAsyncService != null; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Privivan.Ui.AsyncService AsyncService {
            get {
                if (m_objAsyncService == null) {
                    m_objAsyncService = new Privivan.Ui.AsyncService();
                }
                return m_objAsyncService;
            }
        }

        public Privivan.Runtime.IAsyncInvokeManager CreateInvokeManager() {
            return AsyncService.AsyncInvokePool.CreateInvokeManager();
        }

        /// <summary>
        /// Each call returns a new load manager tied to the given control but sharing this
        /// service's single invoke pool.
        /// </summary>
        public IAsyncLoadManager CreateAsyncLoadManager(Control objControl) {
            return new AsyncLoadManager(AsyncService.AsyncInvokePool, objControl);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasChanges {
            // Returns false while no UIManager exists, so asking does not create one.
            get { return m_objUIManager != null && m_objUIManager.HasChanges; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasUIManager {
            get { return m_objUIManager != null; }
        }

        /// <summary>
        /// The field is assigned before OnRegisterServices runs, so registration code that reads
        /// UIManager gets this same instance instead of recursing, and registration happens once
        /// per manager.
        /// </summary>
        public UIManager UIManager {
            get {
                if (m_objUIManager == null) {
                    m_objUIManager = CreateUIManagerInstance();
                    OnRegisterServices(m_objUIManager.Services);
                }
                return m_objUIManager;
            }
        }

        UIManager IUIManagerProvider.GetUIManager() {
            return UIManager;
        }

        /// <summary>
        /// Override to supply a UIManager subclass; it is called only from the UIManager getter,
        /// once.
        /// </summary>
        protected virtual UIManager CreateUIManagerInstance() {
            return new UIManager();
        }

        /// <summary>
        /// Registers this object under both UiService and IApplicationService, and the other
        /// services as delegates built on first resolution; UiDataService's override calls this
        /// base first.
        /// </summary>
        protected virtual void OnRegisterServices(UIServiceCollection objServices) {
            objServices.Add<UiService>(this);
            objServices.Add<IApplicationService>(this);
            objServices.Add<IClipboardService>(delegate() { return ClipboardService; });
            objServices.Add<IPrintingService>(delegate() { return PrintingService; });
            objServices.Add<IAsyncService>(delegate() { return AsyncService; });
        }

        /// <summary>
        /// Delegates to the UIManager, creating it and registering services on the first call.
        /// </summary>
        public object GetService(Type objServiceType) {
            return UIManager.GetService(objServiceType);
        }

        #endregion

        #region ColorTable
        public virtual string ApplicationName {
            get { return ApplicationUtility.Title; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool HasColorTable {
            get { return m_objColorTable != null; }
        }

        /// <summary>
        /// Built once through CreateColorTableInstance; both renderers are constructed from this
        /// table, so an override of the factory changes their colors too.
        /// </summary>
        public Privivan.Ui.Forms.UiProfessionalColorTable ColorTable {
            get {
                if (m_objColorTable == null) {
                    m_objColorTable = CreateColorTableInstance();
                }
                return m_objColorTable;
            }
        }

        /// <summary>
        /// The base returns a BlueLunaProfessionalColorTable; override to supply another palette.
        /// </summary>
        protected virtual Privivan.Ui.Forms.UiProfessionalColorTable CreateColorTableInstance() {
            return new BlueLunaProfessionalColorTable();
        }

        public ToolStripRenderer ToolStripRenderer {
            get {
                if (m_objToolStripRenderer == null) {
                    m_objToolStripRenderer = new ToolStripProfessionalRenderer(ColorTable);
                }
                return m_objToolStripRenderer;
            }
        }

        public ToolStripRenderer ToolStripTransparentRenderer {
            get {
                if (m_objToolStripTransparentRenderer == null) {
                    m_objToolStripTransparentRenderer = new ToolStripTransparentRenderer(ColorTable);
                }
                return m_objToolStripTransparentRenderer;
            }
        }

        #endregion ColorTable

        #region IUISaveAll Members
        /// <summary>
        /// Does nothing here; UiDataService overrides it, and ApplyChangesAsync passes it as the
        /// work delegate to the load manager.
        /// </summary>
        public virtual void ApplyChanges(object objState) {
            
        }

        /// <summary>
        /// True from a successful ApplyChangesAsync start until its completion delegate has
        /// finished, callback included.
        /// </summary>
        public bool IsSaving {
            get { return SafeSignal.Get(ref m_bIsSaving); }
        }

        /// <summary>
        /// If SafeSignal.TrySet does not succeed because another save holds the flag, nothing runs
        /// and null is returned, so callers can receive null.
        /// </summary>
        public AsyncInvoke ApplyChangesAsync(IAsyncLoadManager objLoadManager, object objState, MethodInvoker objCallback) {
            if (SafeSignal.TrySet(ref m_bIsSaving, true)) {
                // The undo controller stays locked for the whole save; the lock is released in the
                // completion delegate's finally through SendAlways.
                UndoControllerLock objLock = UIManager.UndoController.CreateLock();

                // The first delegate is the work that calls ApplyChanges, and the second is the
                // completion delegate.
                return objLoadManager.BeginInvoke(
                    delegate() { ApplyChanges(objState); },
                    delegate() {
                        try {
                            AsyncInvokeContext objContext = AsyncInvokeContext.Current;
                            try {
                                // Calls EndInvoke if it hasn't been called yet; an abort returns
                                // early, skipping the undo commit but still running both finally
                                // blocks, and any other exception from it propagates after them.
                                if (objContext.EndInvokeCalled == false) {
                                    try {
                                        objContext.EndInvoke();
                                    }
                                    catch (AsyncInvokeAbortedException) {
                                        return;
                                    }
                                }
                                // Undo changes are committed only when the end call did not fail.
                                objContext.SendAlways(delegate() { UIManager.UndoController.ApplyChanges(); });
                            }
                            finally {
                                // The lock is released and the caller's callback runs even on
                                // failure or abort; the callback is invoked directly, not through
                                // SendAlways.
                                objContext.SendAlways(delegate() { objLock.Dispose(); });
                                if (objCallback != null) {
                                    objCallback();
                                }
                            }
                        }
                        finally {
                            // Cleared last, in the outermost finally, so IsSaving stays true until
                            // the callback has returned.
                            SafeSignal.Set(ref m_bIsSaving, false);
                        }
                    });
            }
            return null;
        }
        #endregion
        #endregion Public Properties

        #region IUIManager Members

        /// <summary>
        /// The single point where consumers receive this service; both CreateInstance overloads and
        /// the dialog in ShowEditDialog pass through it.
        /// </summary>
        public void Initialize(IUiServiceConsumer objItem) {
            objItem.InitializeUiService(this);
        }

        /// <summary>
        /// The dialog is created wired to this service and disposed in finally, whether showing it
        /// returns or throws.
        /// </summary>
        public DialogResult ShowDialog<T>(IWin32Window objOwnerForm, bool bUseTransaction) where T : Form, IDisposable, ILoadableControl, IUiServiceConsumer, new() {
            T objItem = CreateInstance<T>();
            try {
                return ShowDialog(objItem, objOwnerForm, bUseTransaction);
            }
            finally {
                if (objItem != null) {
                    objItem.Dispose();
                }
            }
        }

        /// <summary>
        /// With bUseTransaction the dialog runs inside a UITransaction whose Apply receives true
        /// only for OK, so Cancel passes false; data loading is started before ShowDialog blocks.
        /// </summary>
        public DialogResult ShowDialog<T>(T objDialog, IWin32Window objOwnerForm, bool bUseTransaction) where T : Form, IDisposable, ILoadableControl, IUiServiceConsumer {
            if (bUseTransaction) {
                using (UITransaction objTransaction=UIManager.CreateTransaction("Edit properties")) {
                    objDialog.LoadDataAsync();
                    DialogResult intResult = objDialog.ShowDialog(objOwnerForm);
                    objTransaction.Apply(intResult == DialogResult.OK);
                    return intResult;
                }
            }
            else {
                objDialog.LoadDataAsync();
                return objDialog.ShowDialog(objOwnerForm);
            }
        }

        public void ShowNormalForm<T>(EUiShowFormMode intMode, EUiShowFormOptions intOptions=EUiShowFormOptions.None) where T : Form, IUiServiceConsumer, new() {
            OnShowForm(new UiShowFormEventArgs(typeof(T), intMode, intOptions));
        }

        /// <summary>
        /// Virtual; an override that skips the base call keeps ShowForm subscribers from receiving
        /// the request.
        /// </summary>
        protected virtual void OnShowForm(UiShowFormEventArgs e) {
            if (ShowForm != null) {
                ShowForm(this, e);
            }
        }

        /// <summary>
        /// Nests a transaction, a selection view over the chosen items, a binding source, an undo
        /// context locked in All mode, and the dialog; each is disposed inner-first before the
        /// transaction is applied with the OK result.
        /// </summary>
        public bool ShowEditDialog<T>(IWin32Window objOwnerForm, UIObject.IChildCollectionView objView, IList objSelectedItems, EEditDialogOptions intOptions) where T : RendazoPropertiesEditor, new() {
            // Count is read only when AddNew is absent, so options None with an empty list throw,
            // while AddNew with an empty ObjectList, as from ShowNewDialog, passes.
            if (((intOptions & EEditDialogOptions.AddNew) != EEditDialogOptions.AddNew) && objSelectedItems.Count < 1) {
                throw new ArgumentException("Invalid number of selected items!", "objSelectedItems");
            }
            if (objView.AllowEdit == false) {
                throw new ArgumentException("Not allowed to edit any items in the view!", "objView");
            }
            using (UITransaction objTransaction = UIManager.CreateTransaction("Edit items")) {
                try {
                    bool bApply;
                    using (UIObject.IChildMultiEditSelectionCollectionView objCollection = objView.CreateSelectionView(UIObject.EChildCollectionViewMode.Default, objSelectedItems)) {
                        using (UIObject.ChildBindingSource objBindingSource = new UIObject.ChildBindingSource(objCollection)) {
                            // The binding source starts at the first item of the selection view
                            // the dialog edits.
                            objBindingSource.Position = 0;
                            using (Undo.UndoControllerContext objContext = UIManager.UndoController.CreateContext("Edit items", Undo.EUndoControllerContextLockMode.All)) {
                                try {
                                    using (RendazoEditDialog objDialog = CreateInstance<RendazoEditDialog>()) {
                                        objDialog.InitializeDialog(typeof(T), objContext, objBindingSource, intOptions);
                                        objDialog.LoadDataAsync();
                                        bApply = objDialog.ShowDialog(objOwnerForm) == DialogResult.OK;
                                    }
                                }
                                catch (Exception e) {
                                    // PreserveStackTrace keeps the original trace on rethrow, and
                                    // the using blocks still dispose every scope.
                                    throw ExceptionUtility.PreserveStackTrace(e);
                                }
                            }
                        }
                    }

                    // Runs only after the undo context, binding source and selection view are
                    // disposed; bApply is true only when the dialog returned OK.
                    objTransaction.Apply(bApply);
                    return bApply;
                }
                catch (Exception e) {
                    throw ExceptionUtility.PreserveStackTrace(e);
                }
            }
        }

        /// <summary>
        /// Checks AllowNew, then unwraps wrapper views recursively to their SourceView, so the
        /// check repeats at each level and new items target the innermost view.
        /// </summary>
        public bool ShowNewDialog<T>(IWin32Window objOwnerForm, UIObject.IChildCollectionView objView) where T : RendazoPropertiesEditor, new() {
            if (objView.AllowNew == false) {
                throw new ArgumentException("New items can not be added to the list!", "objView");
            }
            UIObject.IChildWrapperCollectionView objWrapper = objView as UIObject.IChildWrapperCollectionView;
            if (objWrapper != null) {
                return ShowNewDialog<T>(objOwnerForm, objWrapper.SourceView);
            }
            // An empty list together with AddNew satisfies the selection check in ShowEditDialog.
            return ShowEditDialog<T>(objOwnerForm, objView, new Privivan.Collections.ObjectList(), EEditDialogOptions.AddNew);
        }

        #endregion IUIManager Members

        #region IUIService Members
        /// <summary>
        /// Any exception while opening the URL is shown in an error dialog owned by objOwner
        /// instead of reaching the caller.
        /// </summary>
        public void OpenUrl(IWin32Window objOwner, string strUrl) {
            try {
                HttpProtocolUtility.OpenUrl(strUrl);
            }
            catch (Exception objException) {
                WindowsApplicationUtility.ShowExceptionDialog(objOwner, objException, "Open URL", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion
    }
}
