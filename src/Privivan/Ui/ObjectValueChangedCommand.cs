/*
 * Base for commands that switch a component between a stored old value and a new value. Execute
 * applies the new value and rollback the old one, both through the derived SetValueCore. For
 * example, with old 1 and new 2, executing sets 2 and rolling back sets 1 again.
 */
using System;

namespace Privivan.Ui
{
    public abstract class ObjectValueChangedCommand<TObject, TValue> : ObjectCommand<TObject>
    {
        TValue m_objOldValue;
        TValue m_objNewValue;

        protected ObjectValueChangedCommand(IServiceProvider objServiceProvider, TObject objComponent, TValue objOldValue, TValue objNewValue, string strDescription) :
            base(objServiceProvider, objComponent, strDescription)
        {
            m_objOldValue = objOldValue;
            m_objNewValue = objNewValue;
        }

        void SetValueInternal(TValue objValue)
        {
            // A Windows Forms control must be changed on the thread that created its handle.
            // Off-thread writes are therefore marshaled with Control.Invoke, which blocks until
            // SetValueCore has run.
            if (Component is System.Windows.Forms.Control objControl && objControl.InvokeRequired)
            {
                objControl.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    SetValueCore(objValue);
                }));
            }
            else
            {
                SetValueCore(objValue);
            }
        }
        protected sealed override void ExecuteCore(UICommandExecuteEventArgs e)
        {
            // Skipped when the command is disabled, when the component has been cleared, or when
            // it is disposing or disposed.
            if (IsEnabled && HasComponent && !DisposeUtility.IsDisposingOrDisposed(Component))
            {
                SetValueInternal(m_objNewValue);
            }
        }

        protected sealed override void RollbackCore(UICommandExecuteEventArgs e)
        {
            if (IsEnabled && HasComponent && !DisposeUtility.IsDisposingOrDisposed(Component))
            {
                SetValueInternal(m_objOldValue);
            }
        }

        protected abstract void SetValueCore(TValue objValue);

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objOldValue = default(TValue);
                    m_objNewValue = default(TValue);
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
