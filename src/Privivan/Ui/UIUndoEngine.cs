/*
 * Connects a UIManager to the undo machinery of UndoEngine. The constructor subscribes to the
 * manager's change service and transaction events, and each handler passes the event to the
 * matching base-class call, with a localized description on the "-ing" side. The serialization
 * overrides send the capture and restore of state to UISerializationStore. Transactions from
 * CreateTransaction are the manager's own, so their open and close come back through the
 * transaction handlers like any other. The manager reference is the only state; Dispose
 * unsubscribes (if the manager is still alive) and clears it.
 */
using System;
using System.Collections;
using System.ComponentModel;

using Privivan.Globalization;
using Privivan.Undo;

namespace Privivan.Ui
{
    /// <summary>
    /// The undo engine of a <see cref="UIManager"/>. It records what the manager's change service
    /// reports and groups it by the manager's transactions; the state of a changed or removed
    /// object is kept in a <see cref="UISerializationStore"/>. A fork listens to the same manager,
    /// so an undo controller context records the same changes into its own history.
    /// </summary>
    public class UIUndoEngine : UndoEngine
    {
        #region Fields

        /// <summary>
        /// The manager whose events this engine records and whose transactions it opens; set to
        /// null by Dispose(true).
        /// </summary>
        private UIManager m_objUIManager;

        #endregion Fields
        #region Constructor

        public UIUndoEngine(UIManager objUIManager)
        {
            m_objUIManager = objUIManager;

            // Subscribing here means the engine records from the moment it is built; every
            // subscription in AttachEvents has a matching removal in DetachEvents, and the two
            // lists must be kept in step when an event is added.
            AttachEvents();
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Read on each event rather than cached, so every description is built with the culture
        /// manager the UIManager has at the time of the change.
        /// </summary>
        private ICultureManager CultureManager
        {
            get { return m_objUIManager.CultureManager; }
        }

        #endregion Properties
        #region Events

        private void AttachEvents()
        {
            IObjectChangeService objChangeService = m_objUIManager.ChangeService;

            // Each kind of change arrives as an "-ing"/"-ed" pair; the "-ing" handlers build the
            // undo description and pass the position data known before the change, and the "-ed"
            // handlers pass the outcome.
            objChangeService.ObjectAdding += ChangeService_ObjectAdding;
            objChangeService.ObjectAdded += ChangeService_ObjectAdded;
            objChangeService.ObjectRemoving += ChangeService_ObjectRemoving;
            objChangeService.ObjectRemoved += ChangeService_ObjectRemoved;
            objChangeService.ObjectMoving += ChangeService_ObjectMoving;
            objChangeService.ObjectMoved += ChangeService_ObjectMoved;
            objChangeService.ObjectChanging += ChangeService_ObjectChanging;
            objChangeService.ObjectChanged += ChangeService_ObjectChanged;
            objChangeService.ObjectEndEdit += ChangeService_ObjectEndEdit;
            objChangeService.CommandExecuting += ChangeService_CommandExecuting;
            objChangeService.CommandExecuted += ChangeService_CommandExecuted;

            // These two bracket the changes above: opening and closing a manager transaction is
            // what opens and closes an undo unit here.
            m_objUIManager.TransactionOpened += UIManager_TransactionOpened;
            m_objUIManager.TransactionClosed += UIManager_TransactionClosed;
        }

        private void DetachEvents()
        {
            // Must remove exactly the handlers AttachEvents added; a handler left attached keeps
            // the manager holding a reference to this engine and calling it after disposal.
            IObjectChangeService objChangeService = m_objUIManager.ChangeService;

            objChangeService.ObjectAdding -= ChangeService_ObjectAdding;
            objChangeService.ObjectAdded -= ChangeService_ObjectAdded;
            objChangeService.ObjectRemoving -= ChangeService_ObjectRemoving;
            objChangeService.ObjectRemoved -= ChangeService_ObjectRemoved;
            objChangeService.ObjectMoving -= ChangeService_ObjectMoving;
            objChangeService.ObjectMoved -= ChangeService_ObjectMoved;
            objChangeService.ObjectChanging -= ChangeService_ObjectChanging;
            objChangeService.ObjectChanged -= ChangeService_ObjectChanged;
            objChangeService.ObjectEndEdit -= ChangeService_ObjectEndEdit;
            objChangeService.CommandExecuting -= ChangeService_CommandExecuting;
            objChangeService.CommandExecuted -= ChangeService_CommandExecuted;

            m_objUIManager.TransactionOpened -= UIManager_TransactionOpened;
            m_objUIManager.TransactionClosed -= UIManager_TransactionClosed;
        }

        private void UIManager_TransactionOpened(object sender, UITransactionEventArgs e)
        {
            // A suppressed transaction records nothing, so it opens no undo unit either.
            if (e.Transaction.Options != EUITransactionOptions.Suppress)
                OnTransactionOpening(e.Transaction, e.Transaction.Description);
        }

        private void UIManager_TransactionClosed(object sender, UITransactionCloseEventArgs e)
        {
            // Checked on close as well as on open, so the two stay paired: a suppressed
            // transaction never reached OnTransactionOpening, so it must not reach
            // OnTransactionClosed either.
            if (e.Transaction.Options != EUITransactionOptions.Suppress)
            {
                // An add, remove, move, change or command that threw between its "-ing" and "-ed"
                // notices left its event open; a cancel ends it (each "-ed" follows its "-ing"), so
                // the rollback of what was recorded can run.
                if (e.Committed == false && CurrentEvent != EObjectChangeEvent.None)
                    ValidateAndSetEvent(CurrentEvent + 1);

                OnTransactionClosed(e.Transaction, e.Committed);
            }
        }

        private void ChangeService_ObjectAdding(object sender, UIObjectAddingEventArgs e)
        {
            // The description is built before the object is added; GetAddItemDescription and the
            // other description helpers take the culture manager so the text is localized.
            OnComponentAdding(GetAddItemDescription(e.UIObject, CultureManager), e.UIObject);
        }

        private void ChangeService_ObjectAdded(object sender, UIObjectAddedEventArgs e)
        {
            OnComponentAdded(e.UIObject, e.List, e.Index);
        }

        private void ChangeService_ObjectRemoving(object sender, UIObjectRemovingEventArgs e)
        {
            // The list and the index are taken while the object is still in the list, which is the
            // position an undo of the remove needs.
            OnComponentRemoving(GetRemoveItemDescription(e.UIObject, CultureManager), e.UIObject, e.List, e.Index);
        }

        private void ChangeService_ObjectRemoved(object sender, UIObjectRemovedEventArgs e)
        {
            OnComponentRemoved(e.UIObject);
        }

        private void ChangeService_ObjectMoving(object sender, UIObjectMovingEventArgs e)
        {
            // Both places are passed: Index is where the object was and NewIndex where it goes, so
            // a move from 0 to 2 records 0 and 2 and can be reversed from 2 to 0.
            OnComponentMoving(GetMoveItemDescription(e.UIObject, e.Index, e.NewIndex, CultureManager), e.UIObject, e.List, e.Index, e.NewIndex);
        }

        private void ChangeService_ObjectMoved(object sender, UIObjectMovedEventArgs e)
        {
            OnComponentMoved(e.UIObject, e.List, e.Index, e.NewIndex);
        }

        private void ChangeService_ObjectChanging(object sender, ObjectChangingEventArgs e)
        {
            OnComponentChanging(GetChangeItemDescription(e.Component, e.Property, CultureManager), e.Component, e.Property);
        }

        private void ChangeService_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            OnComponentChanged(e.Component, e.Property, e.OldValue, e.NewValue);
        }

        private void ChangeService_ObjectEndEdit(object sender, UIObjectEndEditEventArgs e)
        {
            // An end of edit counts as a change of the whole object, so no property is named and
            // null is passed.
            OnComponentEndEdit(GetChangeItemDescription(e.UIObject, null, CultureManager), e.UIObject, e.List, e.Index);
        }

        private void ChangeService_CommandExecuting(object sender, UICommandExecutingEventArgs e)
        {
            // A command supplies its own description; no localized one is built for it here.
            OnCommandExecuting(e.Command.Description, e.Command);
        }

        private void ChangeService_CommandExecuted(object sender, UICommandExecutedEventArgs e)
        {
            OnCommandExecuted(e.Command);
        }

        #endregion Events
        #region Serialization

        /// <summary>
        /// The fork subscribes to the manager in its constructor just like this engine, so it
        /// records independently until it is disposed.
        /// </summary>
        public override UndoEngine Fork()
        {
            return new UIUndoEngine(m_objUIManager);
        }

        /// <summary>
        /// Every store this engine creates is a UISerializationStore, which is why the methods
        /// below cast without checking; a store from another engine makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public override ISerializationStore CreateStore()
        {
            return new UISerializationStore();
        }

        public override void SerializeAdd(ISerializationStore objStore, object objComponent)
        {
            ((UISerializationStore)objStore).SerializeAdd(objComponent);
        }

        /// <summary>
        /// Captures all properties of the object, whereas SerializeMemberAbsolute captures the one
        /// member given.
        /// </summary>
        public override void SerializeAbsolute(ISerializationStore objStore, object objComponent)
        {
            ((UISerializationStore)objStore).SerializeProperties(objComponent);
        }

        public override void SerializeMemberAbsolute(ISerializationStore objStore, object objComponent, PropertyDescriptor objMember)
        {
            ((UISerializationStore)objStore).SerializeMemberAbsolute(objComponent, objMember);
        }

        /// <summary>
        /// Only the add needs the manager; the index goes in as the wanted position and comes back
        /// as the store leaves it.
        /// </summary>
        public override void DeserializeAdd(ISerializationStore objStore, UndoUnitContext objContext, IList objList, ref int intInOutIndex)
        {
            ((UISerializationStore)objStore).DeserializeAdd(objContext, m_objUIManager, objList, ref intInOutIndex);
        }

        /// <summary>
        /// The index is out only: the store reports the position the object was removed from.
        /// </summary>
        public override void DeserializeRemove(ISerializationStore objStore, UndoUnitContext objContext, IList objList, out int intOutIndex)
        {
            ((UISerializationStore)objStore).DeserializeRemove(objContext, objList, out intOutIndex);
        }

        public override void DeserializeProperties(ISerializationStore objStore, UndoUnitContext objContext)
        {
            ((UISerializationStore)objStore).DeserializeProperties(objContext);
        }

        #endregion Serialization
        #region Transactions

        /// <summary>
        /// Opens a transaction on the manager, so every engine of the manager records it.
        /// </summary>
        public override object CreateTransaction(string strTransactionName)
        {
            // The returned object is the UITransaction that CloseTransaction casts back; its
            // opening reaches UIManager_TransactionOpened like any other manager transaction.
            return m_objUIManager.CreateTransaction(strTransactionName, EUITransactionOptions.RequiresNew);
        }

        public override void CloseTransaction(object objTransaction, bool bTransactionCommit)
        {
            UITransaction objUITransaction = (UITransaction)objTransaction;

            try
            {
                // Commits or rolls back as asked; the finally disposes the transaction even when
                // Apply throws.
                objUITransaction.Apply(bTransactionCommit);
            }
            finally
            {
                objUITransaction.Dispose();
            }
        }

        #endregion Transactions
        #region Components

        /// <summary>
        /// Takes the site from a removed object. The object itself stays alive: a redo of its add
        /// sites it again.
        /// </summary>
        public override void DestroyComponent(object objComponent)
        {
            // Anything that is not an IUIObject is left as it is.
            IUIObject objUIObject = objComponent as IUIObject;

            if (objUIObject != null)
                m_objUIManager.DestroyObject(objUIObject);
        }

        #endregion Components
        #region Dispose

        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed guard makes a second Dispose skip the detach, while base.Dispose
            // still runs every time.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objUIManager != null)
                    {
                        // A disposed manager's change service is not touched; the reference is
                        // dropped either way.
                        if (!m_objUIManager.IsDisposed)
                            DetachEvents();

                        m_objUIManager = null;
                    }
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion Dispose
    }
}
