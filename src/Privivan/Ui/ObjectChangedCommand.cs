/*
 * Undoable command that runs one caller-supplied callback on the component when executed and
 * another when rolled back. The ObjectCommand base tracks the component. When the component is
 * disposed, the base calls OnEnabledChanged, which here drops both callbacks.
 */
using System;

namespace Privivan.Ui
{
    public sealed class ObjectChangedCommand<TObject> : ObjectCommand<TObject>
    {
        public delegate void ObjectChangedCallback(TObject objItem);

        ObjectChangedCallback m_objExecuteCallback;
        ObjectChangedCallback m_objRollbackCallback;

        public ObjectChangedCommand(IServiceProvider objServiceProvider, TObject objComponent, ObjectChangedCallback objExecuteCallback, ObjectChangedCallback objRollbackCallback, string strDescription) :
            base(objServiceProvider, objComponent, strDescription)
        {
            m_objExecuteCallback = objExecuteCallback;
            m_objRollbackCallback = objRollbackCallback;
        }

        /// <summary>
        /// Called by the base once the component is disposing. With the callbacks gone, later
        /// execute and rollback calls do nothing.
        /// </summary>
        protected sealed override void OnEnabledChanged(EventArgs e)
        {
            m_objExecuteCallback = null;
            m_objRollbackCallback = null;
        }

        protected sealed override void ExecuteCore(UICommandExecuteEventArgs e)
        {
            // Every guard must pass: the command is enabled, the component is present and not
            // disposing or disposed, and the callback is set. Otherwise the call is silently
            // skipped.
            if (IsEnabled && HasComponent && !DisposeUtility.IsDisposingOrDisposed(Component) && m_objExecuteCallback != null)
            {
                m_objExecuteCallback.Invoke(Component);
            }
        }

        protected sealed override void RollbackCore(UICommandExecuteEventArgs e)
        {
            if (IsEnabled && HasComponent && !DisposeUtility.IsDisposingOrDisposed(Component) && m_objRollbackCallback != null)
            {
                m_objRollbackCallback.Invoke(Component);
            }
        }

        /// <summary>
        /// Releases the callbacks so the command stops referencing the caller's delegates before
        /// the base clears the component.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objExecuteCallback = null;
                    m_objRollbackCallback = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
