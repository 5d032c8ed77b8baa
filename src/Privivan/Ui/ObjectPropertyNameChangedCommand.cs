/*
 * Value-change command that writes old or new values into a property found by name on the
 * component, using the property descriptor utility.
 */
using Privivan.ComponentModel;
using System;

namespace Privivan.Ui
{
    public sealed class ObjectPropertyNameChangedCommand<TObject, TValue> : ObjectValueChangedCommand<TObject, TValue>
    {
        string m_strPropertyName;

        public ObjectPropertyNameChangedCommand(IServiceProvider objServiceProvider, TObject objComponent, string strPropertyName, TValue objOldValue, TValue objNewValue, string strDescription) :
            base(objServiceProvider, objComponent, objOldValue, objNewValue, strDescription)
        {
            m_strPropertyName = strPropertyName;
        }

        protected sealed override void SetValueCore(TValue objValue)
        {
            if (!string.IsNullOrEmpty(m_strPropertyName) && HasComponent)
            {
                // The descriptor is resolved by name on each write, and its SetValue receives the
                // component and the value.
                PropertyDescriptorUtility.GetProperty(Component, m_strPropertyName, false).SetValue(Component, objValue);
            }
        }

        protected sealed override void OnEnabledChanged(EventArgs e)
        {
            // Clearing the name on disable is what stops later writes. Unlike the callback
            // version, this override does not test IsEnabled.
            m_strPropertyName = null;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_strPropertyName = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
