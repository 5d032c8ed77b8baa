/*
 * Extension helpers that fetch the object change service from a service provider and announce a
 * property change through it. RaiseObjectChangeEvent reads the context's current property value.
 * Only when that value is itself a service provider does it fetch the service and fire a changing
 * and then a changed notification, passing the same value as old and new and the None mode.
 */
using Privivan.ComponentModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Privivan.Undo;

namespace Privivan.Ui
{
    public static class ObjectChangeServiceUtility
    {
        public static IObjectChangeService GetObjectChangeService(this IServiceProvider objServiceProvider)
        {
            return objServiceProvider.GetService<IObjectChangeService>();
        }
        public static IObjectChangeService GetRequiredObjectChangeService(this IServiceProvider objServiceProvider)
        {
            return objServiceProvider.GetRequiredService<IObjectChangeService>();
        }
        public static void RaiseObjectChangeEvent(this ITypeDescriptorContext objContext)
        {
            object instance = objContext.Instance;
            // The property's value, not the context instance, serves as the service provider. A
            // value that is not one makes the call a no-op.
            object value = (objContext.PropertyDescriptor.GetValue(instance));
            if (value is IServiceProvider objServiceProvider)
            {
                IObjectChangeService objObjectChangeService = objServiceProvider.GetRequiredObjectChangeService();
                if (objObjectChangeService != null)
                {
                    objObjectChangeService.FireObjectChanging(new ObjectChangingEventArgs(objContext.Instance, objContext.PropertyDescriptor, EUndoRedoMode.None));
                    objObjectChangeService.FireObjectChanged(new ObjectChangedEventArgs(objContext.Instance, objContext.PropertyDescriptor, value, value, EUndoRedoMode.None));
                }
            }
        }
    }
}
