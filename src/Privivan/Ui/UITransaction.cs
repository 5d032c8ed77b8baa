using System;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// A group of changes made through a <see cref="UIManager"/> that is undone and redone as one
    /// step. It is opened by <see cref="UIManager.CreateTransaction(string, EUITransactionOptions)"/>
    /// and closed once, by Commit, Cancel or Apply; disposing a transaction that is still
    /// recording cancels it, so a <c>using</c> block without a Commit rolls its changes back.
    /// <para>
    /// Required and RequiresNew both record: the undo engine nests a transaction opened inside
    /// another one, and cancelling the inner one rolls back only its own changes. Suppress records
    /// nothing; the undo controller is locked until the transaction closes.
    /// </para>
    /// </summary>
    public class UITransaction : DisposableObject
    {
        #region Fields

        private UIManager m_objUIManager;
        private readonly string m_strDescription;
        private readonly EUITransactionOptions m_intOptions;
        private EUITransactionState m_intState;
        private UndoControllerLock m_objSuppressLock;

        #endregion Fields
        #region Constructor

        /// <summary>
        /// Opens the transaction on the manager; only the manager creates transactions.
        /// </summary>
        internal UITransaction(UIManager objUIManager, string strDescription, EUITransactionOptions intOptions)
        {
            m_objUIManager = objUIManager;
            m_strDescription = strDescription;
            m_intOptions = intOptions;
            m_intState = EUITransactionState.Recording;

            if (intOptions == EUITransactionOptions.Suppress)
                m_objSuppressLock = objUIManager.UndoController.CreateLock();

            objUIManager.OpenTransactionInternal(this);
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Gets the manager the transaction was opened on; null once it is disposed.
        /// </summary>
        public UIManager UIManager
        {
            get { return m_objUIManager; }
        }

        public string Description
        {
            get { return m_strDescription; }
        }

        public EUITransactionOptions Options
        {
            get { return m_intOptions; }
        }

        #endregion Properties
        #region Methods

        public void Commit()
        {
            Apply(true);
        }

        public void Cancel()
        {
            Apply(false);
        }

        /// <summary>
        /// Commits (true) or cancels (false) the transaction. A transaction closes only once:
        /// applying it again throws.
        /// </summary>
        public void Apply(bool bCommit)
        {
            ValidateNotDisposed();

            if (m_intState != EUITransactionState.Recording)
                throw new InvalidOperationException("The transaction '" + m_strDescription + "' is already " + m_intState + "!");

            // Checked before anything changes, so a transaction closed out of turn stays open.
            m_objUIManager.ValidateInnermostInternal(this);

            m_intState = bCommit ? EUITransactionState.Committed : EUITransactionState.Canceled;

            try
            {
                m_objUIManager.CloseTransactionInternal(this, bCommit);
            }
            finally
            {
                // The lock of a suppressed transaction is released even when a listener throws.
                if (m_objSuppressLock != null)
                {
                    m_objSuppressLock.Dispose();
                    m_objSuppressLock = null;
                }
            }
        }

        public override string ToString()
        {
            return m_strDescription;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Still recording: nobody committed, so the changes are rolled back.
                    if (m_intState == EUITransactionState.Recording && m_objUIManager != null && !m_objUIManager.IsDisposed)
                        Apply(false);

                    m_objUIManager = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion Methods
    }
}
