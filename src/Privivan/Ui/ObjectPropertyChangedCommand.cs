/*
 * Value-change command that applies old or new values through a caller-supplied setter callback,
 * which receives the component and the value. The base decides which value to apply on execute or
 * on rollback.
 */
using System;

namespace Privivan.Ui
{
    public sealed class ObjectPropertyChangedCommand<TObject, TValue> : ObjectValueChangedCommand<TObject, TValue>
    {
        public delegate void SetObjectPropertyValueCallback(TObject objComponent, TValue objValue);

        SetObjectPropertyValueCallback m_objSetValueCallback;

        public ObjectPropertyChangedCommand(IServiceProvider objServiceProvider, TObject objComponent, SetObjectPropertyValueCallback objSetValueCallback, TValue objOldValue, TValue objNewValue, string strDescription) :
            base(objServiceProvider, objComponent, objOldValue, objNewValue, strDescription)
        {
            m_objSetValueCallback = objSetValueCallback;
        }

        protected sealed override void SetValueCore(TValue objValue)
        {
            // Nothing is written once the command is disabled, the callback is cleared or the
            // component is gone.
            if (IsEnabled && m_objSetValueCallback != null && HasComponent)
            {
                m_objSetValueCallback.Invoke(Component, objValue);
            }
        }

        protected sealed override void OnEnabledChanged(EventArgs e)
        {
            // Runs when the component is disposing. Dropping the setter makes every later
            // SetValueCore a no-op.
            m_objSetValueCallback = null;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objSetValueCallback = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
