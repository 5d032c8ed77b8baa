using System;
using System.Collections.Generic;

using Privivan.Undo;

namespace Privivan.Ui
{
   public delegate IUIService UIServiceCallback();

    public delegate void UITransactionOpenEventHandler(object sender, UITransactionEventArgs e);

    /// <summary>
    /// Close handlers get UITransactionCloseEventArgs, a separate type from the
    /// UITransactionEventArgs passed on open.
    /// </summary>
    public delegate void UITransactionCloseEventHandler(object sender, UITransactionCloseEventArgs e);

    /// <summary>
    /// The manager UI objects are sited in. It hands each object a site through which the object
    /// reaches the manager's services: the services registered in <see cref="Services"/>, the
    /// manager itself, its change service, its undo controller (with the undo engine) and its
    /// culture manager. The undo controller is there from the start, so it records every change
    /// made through the manager; the other built-in services are created on first use.
    /// <para>
    /// Changes are grouped by transactions (<see cref="CreateTransaction(string, EUITransactionOptions)"/>);
    /// transactions nest, and one is closed before the one it was opened in.
    /// </para>
    /// </summary>
    public class UIManager : DisposableObject, IUISiteManager, IServiceProvider
    {
        #region Fields

        private UIServiceCollection m_objServices;
        private ObjectChangeService m_objChangeService;
        private UndoController m_objUndoController;
        private UICultureManager m_objCultureManager;
        private readonly List<UITransaction> m_lstTransactions = new List<UITransaction>();

        #endregion Fields
        #region Events

        /// <summary>
        /// Raised after a transaction opened.
        /// </summary>
        [field: NonSerialized]
        public event UITransactionOpenEventHandler TransactionOpened;

        /// <summary>
        /// Raised after a transaction was committed or cancelled.
        /// </summary>
        [field: NonSerialized]
        public event UITransactionCloseEventHandler TransactionClosed;

        #endregion Events
        #region Constructor

        public UIManager()
        {
            m_objUndoController = new UndoController(new UIUndoEngine(this));
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Services registered by the host; they are looked up before the built-in ones.
        /// </summary>
        public UIServiceCollection Services
        {
            get
            {
                if (m_objServices == null)
                    m_objServices = new UIServiceCollection();

                return m_objServices;
            }
        }

        public IObjectChangeService ChangeService
        {
            get
            {
                if (m_objChangeService == null)
                    m_objChangeService = new ObjectChangeService();

                return m_objChangeService;
            }
        }

        /// <summary>
        /// The undo controller; it records through a <see cref="UIUndoEngine"/> of this manager.
        /// Null once the manager is disposed.
        /// </summary>
        public UndoController UndoController
        {
            get { return m_objUndoController; }
        }

        /// <summary>
        /// False once the manager is disposed.
        /// </summary>
        public bool HasUndoController
        {
            get { return m_objUndoController != null; }
        }

        public UndoEngine UndoEngine
        {
            get { return UndoController.UndoEngine; }
        }

        public IUICultureManager CultureManager
        {
            get
            {
                if (m_objCultureManager == null)
                    m_objCultureManager = new UICultureManager(this);

                return m_objCultureManager;
            }
        }

        public bool HasCultureManager
        {
            get { return m_objCultureManager != null; }
        }

        /// <summary>
        /// Tells whether the undo history holds changes that are not saved.
        /// </summary>
        public bool HasChanges
        {
            get { return HasUndoController && m_objUndoController.HasChanges; }
        }

        /// <summary>
        /// The innermost open transaction, or null.
        /// </summary>
        public UITransaction CurrentTransaction
        {
            get { return m_lstTransactions.Count > 0 ? m_lstTransactions[m_lstTransactions.Count - 1] : null; }
        }

        public bool InTransaction
        {
            get { return m_lstTransactions.Count > 0; }
        }

        #endregion Properties
        #region Transactions

        public UITransaction CreateTransaction(string strDescription)
        {
            return CreateTransaction(strDescription, EUITransactionOptions.Required);
        }

        public UITransaction CreateTransaction(string strDescription, EUITransactionOptions intOptions)
        {
            ValidateNotDisposed();

            return new UITransaction(this, strDescription, intOptions);
        }

        internal void OpenTransactionInternal(UITransaction objTransaction)
        {
            m_lstTransactions.Add(objTransaction);

            OnTransactionOpened(new UITransactionEventArgs(objTransaction));
        }

        /// <summary>
        /// Transactions close innermost first; closing one that another was opened in throws.
        /// </summary>
        internal void ValidateInnermostInternal(UITransaction objTransaction)
        {
            if (CurrentTransaction != objTransaction)
                throw new InvalidOperationException("The transaction '" + objTransaction.Description + "' is not the innermost open transaction!");
        }

        internal void CloseTransactionInternal(UITransaction objTransaction, bool bCommit)
        {
            ValidateInnermostInternal(objTransaction);

            m_lstTransactions.RemoveAt(m_lstTransactions.Count - 1);

            OnTransactionClosed(new UITransactionCloseEventArgs(objTransaction, bCommit));
        }

        protected virtual void OnTransactionOpened(UITransactionEventArgs e)
        {
            if (TransactionOpened != null)
                TransactionOpened(this, e);
        }

        protected virtual void OnTransactionClosed(UITransactionCloseEventArgs e)
        {
            if (TransactionClosed != null)
                TransactionClosed(this, e);
        }

        #endregion Transactions
        #region Objects

        /// <summary>
        /// Creates an object of the type with its public parameterless constructor; the caller
        /// initializes it.
        /// </summary>
        public object CreateInstance(Type objType)
        {
            return Activator.CreateInstance(objType);
        }

        public IUISite CreateUISiteInstance(IUIObject objUIObject)
        {
            return new UISite(this, objUIObject);
        }

        #endregion Objects
        #region Services

        /// <summary>
        /// Looks in the registered services first, then answers the manager itself and its
        /// change service, undo controller, undo engine and culture manager; null otherwise.
        /// </summary>
        public object GetService(Type objServiceType)
        {
            IUIService objService;

            if (m_objServices != null && m_objServices.TryGetValue(objServiceType, out objService))
                return objService;

            if (objServiceType.IsInstanceOfType(this))
                return this;

            if (objServiceType.IsAssignableFrom(typeof(ObjectChangeService)))
                return ChangeService;

            if (objServiceType.IsAssignableFrom(typeof(UndoController)))
                return UndoController;

            if (objServiceType.IsAssignableFrom(typeof(UIUndoEngine)))
                return UndoEngine;

            if (objServiceType.IsAssignableFrom(typeof(UICultureManager)))
                return CultureManager;

            return null;
        }

        #endregion Services
        #region Dispose

        /// <summary>
        /// Open transactions are cancelled, innermost first, before the services go.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    for (int intIndex = m_lstTransactions.Count - 1; intIndex >= 0; intIndex--)
                    {
                        if (intIndex < m_lstTransactions.Count)
                            m_lstTransactions[intIndex].Dispose();
                    }

                    m_lstTransactions.Clear();

                    if (m_objUndoController != null)
                    {
                        m_objUndoController.Dispose();
                        m_objUndoController = null;
                    }

                    if (m_objCultureManager != null)
                    {
                        m_objCultureManager.Dispose();
                        m_objCultureManager = null;
                    }

                    if (m_objChangeService != null)
                    {
                        m_objChangeService.Dispose();
                        m_objChangeService = null;
                    }

                    m_objServices = null;

                    TransactionOpened = null;
                    TransactionClosed = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion Dispose
    }
}
