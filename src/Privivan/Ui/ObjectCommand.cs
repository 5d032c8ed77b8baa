/*
 * Abstract base for undoable commands that act on one component. The constructor stores the
 * component and subscribes to its Disposing event when it is an IDisposableObject and to its
 * Disposed event when it is an IComponent. Either event unsubscribes, turns the command off,
 * notifies the derived class through OnEnabledChanged and clears the component. Derived classes
 * read IsEnabled, HasComponent and Component to decide whether to act. The undo engine receives
 * the component and a null list from the sealed overrides.
 */
using Privivan.Undo;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

namespace Privivan.Ui
{
    [DebuggerDisplay("{GetType().Name}, Description = {DescriptionCore}, State = {State}, Enabled = {IsEnabled}")]
    public abstract class ObjectCommand<TObject> : UICommand
    {
        TObject m_objComponent;
        bool m_bIsEnabled;
        string m_strDescription;

        protected ObjectCommand(IServiceProvider objServiceProvider, TObject objComponent, string strDescription):
            base(objServiceProvider)
        {
            m_objComponent = objComponent;
            // AddListeners is virtual and runs here, so an override executes before the derived
            // class's constructor body has assigned its own fields.
            AddListeners();
            m_bIsEnabled = true;
            m_strDescription = strDescription;
        }

        protected virtual void AddListeners()
        {
            if (HasComponent)
            {
                TObject objComponent = Component;

                IDisposableObject objDisposableObject = objComponent as IDisposableObject;
                if (objDisposableObject != null)
                {
                    objDisposableObject.Disposing += Component_Disposing;
                }

                IComponent objComponentObject = objComponent as IComponent;
                if (objComponentObject != null)
                {
                    objComponentObject.Disposed += Component_Disposing;
                }
            }
        }
        protected virtual void RemoveListeners()
        {
            if (HasComponent)
            {
                TObject objComponent = Component;

                IDisposableObject objDisposableObject = objComponent as IDisposableObject;
                if (objDisposableObject != null)
                {
                    objDisposableObject.Disposing -= Component_Disposing;
                }

                IComponent objComponentObject = objComponent as IComponent;
                if (objComponentObject != null)
                {
                    objComponentObject.Disposed -= Component_Disposing;
                }
            }
        }

        protected bool IsEnabled
        {
            get { return m_bIsEnabled; }
        }

        protected void Component_Disposing(object sender, EventArgs e)
        {
            // The null check makes the handler act once even if both the Disposing and Disposed
            // paths reach it. Unsubscribing first stops further calls.
            if (m_objComponent != null)
            {
                RemoveListeners();

                m_bIsEnabled = false;
                // Raised before the component is cleared, so a derived handler still sees
                // HasComponent true and Component set.
                OnEnabledChanged(EventArgs.Empty);
                m_objComponent = default(TObject);
            }
        }
        protected abstract void OnEnabledChanged(EventArgs e);

        protected bool HasComponent
        {
            get { return m_objComponent != null; }
        }

        protected TObject Component
        {
            get { return m_objComponent; }
        }
        protected sealed override object GetComponentCore(UndoEngine objUndoEngine)
        {
            return Component;
        }

        protected sealed override IList GetListCore(UndoEngine objUndoEngine)
        {
            // Commands built on this base report no list to the undo engine.
            return null;
        }

        protected sealed override string DescriptionCore
        {
            get { return m_strDescription; }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {

                    // Dispose unsubscribes and clears the component like the disposing handler,
                    // but does not raise OnEnabledChanged.
                    if (m_objComponent != null)
                    {
                        RemoveListeners();
                        m_objComponent = default(TObject);
                    }
                    m_bIsEnabled = false;
                    m_strDescription = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

    }
}
