/*
 * Provides a small design-time environment for the PropertyGridEx base while the program runs.
 * InitializeRuntimeSite installs a site whose Component is the grid itself. The site's GetService
 * hands out the grid's designer host, component-change service and UI service, each created on
 * first request and then shared, and it returns null for every other service type. A subclass
 * supplies the transaction type through CreateDesignerTransaction, which the designer host calls.
 * Dispose releases whichever of the four helpers were created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
    public abstract class ComponentPropertyGrid : PropertyGridEx
    {
        #region Fields

        /// <summary>
        /// Each helper field stays null until its lazy getter, or InitializeRuntimeSite for the
        /// site, first runs; Dispose disposes and clears only the ones that exist.
        /// </summary>
        private RuntimeComponentChangeService? m_objRuntimeComponentChangeService;
        private RuntimeSite? m_objRuntimeSite;
        private RuntimeDesignerHost? m_objRuntimeDesignerHost;
        private RuntimeUIService? m_objRuntimeUIService;

        #endregion

        #region Abstract

        /// <summary>
        /// Builds the transaction that RuntimeDesignerHost.CreateTransaction returns. The host is
        /// passed in so the transaction can reach AttachTransaction, DetachTransaction and the Fire
        /// methods. The description never arrives null or empty.
        /// </summary>
        protected abstract DesignerTransaction CreateDesignerTransaction(RuntimeDesignerHost objDesignerHost, string strDescription);

        #endregion

        #region Constructor

        public ComponentPropertyGrid()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created on first read and reused afterwards, so every GetService request for
        /// IComponentChangeService returns the same instance and handlers added to its events stay
        /// attached.
        /// </summary>
        protected RuntimeComponentChangeService ComponentChangeService
        {
            get
            {
                if (m_objRuntimeComponentChangeService == null)
                {
                    m_objRuntimeComponentChangeService = new RuntimeComponentChangeService(this);
                }

                return m_objRuntimeComponentChangeService;
            }
        }

        /// <summary>
        /// Same lazy pattern: one host per grid, which keeps the open-transaction list in one place
        /// across all GetService calls.
        /// </summary>
        protected RuntimeDesignerHost DesignerHost
        {
            get
            {
                if (m_objRuntimeDesignerHost == null)
                {
                    m_objRuntimeDesignerHost = new RuntimeDesignerHost(this);
                }

                return m_objRuntimeDesignerHost;
            }
        }

        #endregion

        #region Subclasses

        /// <summary>
        /// Must run before anything asks the grid's Site for services; the site is created once and
        /// reused on later calls.
        /// </summary>
        protected void InitializeRuntimeSite()
        {
            if (m_objRuntimeSite == null)
            {
                m_objRuntimeSite = new RuntimeSite(this);
            }

            // Comparing first skips a redundant Site assignment when the grid already carries this
            // site, for example on a second call.
            if (Site != m_objRuntimeSite)
            {
                Site = m_objRuntimeSite;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created lazily like the other services; IUIService requests made through the site
        /// receive this instance.
        /// </summary>
        protected RuntimeUIService UIService
        {
            get
            {
                if (m_objRuntimeUIService == null)
                {
                    m_objRuntimeUIService = new RuntimeUIService(this);
                }

                return m_objRuntimeUIService;
            }
        }

        #endregion

        #region Methods

        #region IDisposable Implementation

        /// <summary>
        /// Disposes the helpers only during the first explicit Dispose call.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            // IsDisposed is read before base.Dispose because the base call marks the control as
            // disposed; reading it afterwards would always give true and skip the cleanup below.
            var bWasDisposed = IsDisposed;

            base.Dispose(bIsDisposing);

            if (!bWasDisposed)
            {
                if (bIsDisposing)
                {
                    // Each helper is nulled after disposal, so a later lazy getter creates a fresh
                    // helper rather than returning a disposed one.
                    if (m_objRuntimeComponentChangeService != null)
                    {
                        m_objRuntimeComponentChangeService.Dispose();
                        m_objRuntimeComponentChangeService = null;
                    }

                    if (m_objRuntimeSite != null)
                    {
                        m_objRuntimeSite.Dispose();
                        m_objRuntimeSite = null;
                    }

                    if (m_objRuntimeDesignerHost != null)
                    {
                        m_objRuntimeDesignerHost.Dispose();
                        m_objRuntimeDesignerHost = null;
                    }

                    if (m_objRuntimeUIService != null)
                    {
                        m_objRuntimeUIService.Dispose();
                        m_objRuntimeUIService = null;
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Subclasses

        #region Runtime Service

        /// <summary>
        /// Base of every helper: it holds the grid that created it, and GetService,
        /// GetDialogOwnerWindow, ShowDialog, the site's Component and CreateTransaction all reach
        /// the grid through Owner.
        /// </summary>
        protected abstract class RuntimeService : Privivan.DisposableObject
        {
            #region Fields

            private ComponentPropertyGrid m_objOwner;

            #endregion

            #region Constructor

            protected RuntimeService(ComponentPropertyGrid objOwner)
            {
                m_objOwner = objOwner;
            }

            #endregion

            #region Properties

            public ComponentPropertyGrid Owner
            {
                get { return m_objOwner; }
            }

            #endregion

            #region Methods

            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        // After disposal Owner returns null, so members that go through Owner must
                        // not run on a disposed helper.
                        m_objOwner = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }

            #endregion
        }

        #endregion

        #region RuntimeServiceProvider

        /// <summary>
        /// Shared GetService for the site and the designer host, so both give out the same three
        /// service instances.
        /// </summary>
        protected abstract class RuntimeServiceProvider : RuntimeService, IServiceProvider
        {
            #region Constructor

            protected RuntimeServiceProvider(ComponentPropertyGrid objOwner)
                : base(objOwner)
            {
            }

            #endregion

            #region Methods

            /// <summary>
            /// Matches the requested type by exact equality, so a derived or related type falls
            /// through to null. Example: typeof(IDesignerHost) returns Owner.DesignerHost and
            /// creates it on the first request, while typeof(IHelpService) returns null, as if the
            /// service were absent.
            /// </summary>
            public virtual object GetService(System.Type? objServiceType)
            {
                if (typeof(IComponentChangeService) == objServiceType)
                {
                    return Owner.ComponentChangeService;
                }

                if (typeof(IDesignerHost) == objServiceType)
                {
                    return Owner.DesignerHost;
                }

                // The explicit null branches give the same result as the final return; they list
                // service types that are answered with no service.
                if (typeof(IDesignerEventService) == objServiceType)
                {
                    return null;
                }

                if (typeof(IEventBindingService) == objServiceType)
                {
                    return null;
                }

                if (typeof(IHelpService) == objServiceType)
                {
                    return null;
                }

                if (typeof(IUIService) == objServiceType)
                {
                    return Owner.UIService;
                }

                if (typeof(IMenuCommandService) == objServiceType)
                {
                    return null;
                }

                if (typeof(AmbientProperties) == objServiceType)
                {
                    return null;
                }

                if (typeof(IPropertyValueUIService) == objServiceType)
                {
                    return null;
                }

                if (typeof(IDictionaryService) == objServiceType)
                {
                    return null;
                }

                if (typeof(IExtenderListService) == objServiceType)
                {
                    return null;
                }

                if (typeof(ITypeDescriptorFilterService) == objServiceType)
                {
                    return null;
                }

                // Null, including for a null type, tells the caller that the service is not
                // available.
                return null;
            }

            #endregion
        }

        #endregion

        #region Runtime IUIService

        /// <summary>
        /// UI service whose working members pick the dialog owner or show a dialog; dialogs are
        /// parented to the grid.
        /// </summary>
        protected class RuntimeUIService : RuntimeService, IUIService
        {
            #region Constructor

            public RuntimeUIService(ComponentPropertyGrid objOwner)
                : base(objOwner)
            {
            }

            #endregion

            #region Methods

            /// <summary>
            /// Answers true for any component, including null.
            /// </summary>
            public bool CanShowComponentEditor(object component)
            {
                return true;
            }

            public IWin32Window GetDialogOwnerWindow()
            {
                return Owner;
            }

            public void SetUIDirty()
            {
                throw new NotImplementedException();
            }

            public bool ShowComponentEditor(object component, IWin32Window? parent)
            {
                throw new NotImplementedException();
            }

            public DialogResult ShowDialog(Form form)
            {
                // Shows the form modally with the grid as its owner and returns the form's result.
                return form.ShowDialog(Owner);
            }

            public void ShowError(Exception ex, string message)
            {
                throw new NotImplementedException();
            }

            public void ShowError(Exception ex)
            {
                throw new NotImplementedException();
            }

            public void ShowError(string message)
            {
                throw new NotImplementedException();
            }

            public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
            {
                throw new NotImplementedException();
            }

            public void ShowMessage(string message, string caption)
            {
                throw new NotImplementedException();
            }

            public void ShowMessage(string message)
            {
                throw new NotImplementedException();
            }

            public bool ShowToolWindow(Guid toolWindow)
            {
                throw new NotImplementedException();
            }

            public IDictionary Styles
            {
                get { throw new NotImplementedException(); }
            }

            #endregion
        }

        #endregion

        #region Runtime ISite

        /// <summary>
        /// Site that makes the grid its own component; service lookups go through the inherited
        /// GetService.
        /// </summary>
        protected class RuntimeSite : RuntimeServiceProvider, ISite
        {
            #region Constructor

            public RuntimeSite(ComponentPropertyGrid objOwner)
                : base(objOwner)
            {
            }

            #endregion

            #region Properties

            public IComponent Component
            {
                // The sited component is the grid itself, not the objects it displays.
                get { return Owner; }
            }

            public IContainer? Container
            {
                // No container, so the grid is not added to or named in one.
                get { return null; }
            }

            /// <summary>
            /// Reports design mode for every query.
            /// </summary>
            public bool DesignMode
            {
                get { return true; }
            }

            public string? Name
            {
                get { return null; }
                // Assignments are discarded; Name keeps returning null.
                set { }
            }

            #endregion
        }

        #endregion

        #region Runtime Designer Host

        /// <summary>
        /// Minimal IDesignerHost: it tracks open transactions in a list and raises the transaction
        /// events on request. It holds no components and no root, and Loading is always false.
        /// </summary>
        protected class RuntimeDesignerHost : RuntimeServiceProvider, IDesignerHost
        {
            #region Fields

            /// <summary>
            /// Open transactions in attach order, so the last entry is the innermost one. The list
            /// is created on first use and dropped on Dispose.
            /// </summary>
            private List<DesignerTransaction>? m_objTransactions;

            #endregion

            #region Events

            public event EventHandler? TransactionOpened;

            public event EventHandler? TransactionOpening;

            public event DesignerTransactionCloseEventHandler? TransactionClosed;

            public event DesignerTransactionCloseEventHandler? TransactionClosing;

            public event EventHandler? LoadComplete;

            public event EventHandler? Activated;

            public event EventHandler? Deactivated;

            #endregion

            #region Constructor

            public RuntimeDesignerHost(ComponentPropertyGrid objOwner)
                : base(objOwner)
            {
            }

            #endregion

            #region Properties

            /// <summary>
            /// Created on first access, so InTransaction and TransactionDescription can read the
            /// list without a null check.
            /// </summary>
            protected List<DesignerTransaction> Transactions
            {
                get
                {
                    if (m_objTransactions == null)
                    {
                        m_objTransactions = new List<DesignerTransaction>();
                    }

                    return m_objTransactions;
                }
            }

            #endregion

            #region Subclasses

            #region IDesignerHost

            public void Activate()
            {
            }

            public IContainer Container
            {
                get { return null; }
            }

            public IComponent CreateComponent(Type componentClass, string name)
            {
                throw new NotImplementedException();
            }

            public IComponent CreateComponent(Type componentClass)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Substitutes a placeholder text for a null or empty description, then lets the grid
            /// subclass build the transaction.
            /// </summary>
            public DesignerTransaction CreateTransaction(string? strDescription)
            {
                if (string.IsNullOrEmpty(strDescription))
                {
                    strDescription = "(no description)";
                }

                return Owner.CreateDesignerTransaction(this, strDescription);
            }

            /// <summary>
            /// Same as passing null, so the placeholder description is used.
            /// </summary>
            public DesignerTransaction CreateTransaction()
            {
                return CreateTransaction(null);
            }

            /// <summary>
            /// Appends without a duplicate check; InTransaction becomes true once the list is
            /// non-empty.
            /// </summary>
            public void AttachTransaction(DesignerTransaction objTransaction)
            {
                Transactions.Add(objTransaction);
            }

            public void DetachTransaction(DesignerTransaction objTransaction)
            {
                // Removes the first matching entry. A transaction that was never attached gives
                // index -1, and RemoveAt(-1) then throws ArgumentOutOfRangeException.
                var iTransactionIndex = Transactions.IndexOf(objTransaction);
                Transactions.RemoveAt(iTransactionIndex);
            }

            protected virtual void OnTransactionOpening(EventArgs e)
            {
                TransactionOpening?.Invoke(this, e);
            }

            /// <summary>
            /// The internal wrappers let other code in this assembly raise the event, while the
            /// protected virtual On method stays the point to override.
            /// </summary>
            internal void FireOnTransactionOpening(EventArgs e)
            {
                OnTransactionOpening(e);
            }

            protected virtual void OnTransactionOpened(EventArgs e)
            {
                TransactionOpened?.Invoke(this, e);
            }

            internal void FireOnTransactionOpened(EventArgs e)
            {
                OnTransactionOpened(e);
            }

            protected virtual void OnTransactionClosing(DesignerTransactionCloseEventArgs e)
            {
                TransactionClosing?.Invoke(this, e);
            }

            internal void FireOnTransactionClosing(DesignerTransactionCloseEventArgs e)
            {
                OnTransactionClosing(e);
            }

            protected virtual void OnTransactionClosed(DesignerTransactionCloseEventArgs e)
            {
                TransactionClosed?.Invoke(this, e);
            }

            internal void FireOnTransactionClosed(DesignerTransactionCloseEventArgs e)
            {
                OnTransactionClosed(e);
            }

            public void DestroyComponent(IComponent component)
            {
                throw new NotImplementedException();
            }

            public IDesigner GetDesigner(IComponent component)
            {
                throw new NotImplementedException();
            }

            public Type GetType(string typeName)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// True while at least one attached transaction has not been detached.
            /// </summary>
            public bool InTransaction
            {
                get { return Transactions.Count > 0; }
            }

            public bool Loading
            {
                get { return false; }
            }

            public IComponent? RootComponent
            {
                get { return null; }
            }

            public string? RootComponentClassName
            {
                get { return null; }
            }

            public string? TransactionDescription
            {
                get
                {
                    // Reports the description of the most recently attached transaction, so with
                    // nested transactions the innermost one wins; returns null when none is open.
                    if (Transactions.Count > 0)
                    {
                        return Privivan.Collections.ListUtility.GetLast(Transactions).Description;
                    }

                    return null;
                }
            }

            #endregion

            #region IServiceContainer

            public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
            {
                throw new NotImplementedException();
            }

            public void AddService(Type serviceType, ServiceCreatorCallback callback)
            {
                throw new NotImplementedException();
            }

            public void AddService(Type serviceType, object serviceInstance, bool promote)
            {
                throw new NotImplementedException();
            }

            public void AddService(Type serviceType, object serviceInstance)
            {
                throw new NotImplementedException();
            }

            public void RemoveService(Type serviceType, bool promote)
            {
                throw new NotImplementedException();
            }

            public void RemoveService(Type serviceType)
            {
                throw new NotImplementedException();
            }

            #endregion

            #endregion

            #region Methods

            /// <summary>
            /// Drops the transaction list and every event handler, so the host no longer holds
            /// references to subscribers.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        if (m_objTransactions != null)
                        {
                            m_objTransactions = null;
                        }

                        TransactionOpening = null;
                        TransactionOpened = null;
                        TransactionClosing = null;
                        TransactionClosed = null;
                        LoadComplete = null;
                        Activated = null;
                        Deactivated = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }

            #endregion
        }

        #endregion

        #region Runtime Component Change Service

        /// <summary>
        /// Component-change service handed out through the site. Of its seven events, only
        /// ComponentChanging and ComponentChanged have a raiser here; the public On methods let the
        /// grid or a subclass announce a change before and after setting a value.
        /// </summary>
        protected class RuntimeComponentChangeService : RuntimeService, IComponentChangeService
        {
            #region Events

            public event ComponentEventHandler? ComponentAdded;

            public event ComponentEventHandler? ComponentAdding;

            public event ComponentChangedEventHandler? ComponentChanged;

            public event ComponentChangingEventHandler? ComponentChanging;

            public event ComponentEventHandler? ComponentRemoved;

            public event ComponentEventHandler? ComponentRemoving;

            public event ComponentRenameEventHandler? ComponentRename;

            #endregion

            #region Constructor

            public RuntimeComponentChangeService(ComponentPropertyGrid objOwner)
                : base(objOwner)
            {
            }

            #endregion

            #region Methods

            #region Event Fires

            /// <summary>
            /// No event args are built when nothing is subscribed.
            /// </summary>
            public void OnComponentChanging(object objComponent, MemberDescriptor? objMember)
            {
                if (ComponentChanging != null)
                {
                    ComponentChanging(this, new ComponentChangingEventArgs(objComponent, objMember));
                }
            }

            /// <summary>
            /// The old and new values may be null and are passed through unchanged.
            /// </summary>
            public void OnComponentChanged(object objComponent, MemberDescriptor? objMember, object? objOldValue, object? objNewValue)
            {
                if (ComponentChanged != null)
                {
                    ComponentChanged(this, new ComponentChangedEventArgs(objComponent, objMember, objOldValue, objNewValue));
                }
            }

            #endregion

            /// <summary>
            /// Clears all seven event lists, so subscribers are released together with the service.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        ComponentChanging = null;
                        ComponentChanged = null;
                        ComponentAdding = null;
                        ComponentAdded = null;
                        ComponentRemoving = null;
                        ComponentRemoved = null;
                        ComponentRename = null;
                    }
                }

                base.Dispose(bIsDisposing);
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
