using System;
using System.Collections;
using System.ComponentModel;

namespace Privivan.Reflection
{
    /// <summary>
    /// Reaches the UI services from a type descriptor context. The UI service provider of a context
    /// is the object the context describes (a UI object reaches its manager through its site), else
    /// the described property where it provides them (a member row of a size or point); for
    /// several objects described at once, the first of them that provides services. The context
    /// itself is not asked.
    /// </summary>
    public static class TypeDescriptorContextUtility
    {
        public static bool TryGetUIServiceProvider(this ITypeDescriptorContext objContext, out IServiceProvider objOutServiceProvider)
        {
            objOutServiceProvider = null;

            if (objContext == null)
                return false;

            object objInstance = objContext.Instance;

            objOutServiceProvider = objInstance as IServiceProvider ?? objContext.PropertyDescriptor as IServiceProvider;

            if (objOutServiceProvider == null && objInstance is IEnumerable && !(objInstance is string))
            {
                foreach (object objItem in (IEnumerable)objInstance)
                {
                    objOutServiceProvider = objItem as IServiceProvider;

                    if (objOutServiceProvider != null)
                        break;
                }
            }

            return objOutServiceProvider != null;
        }

        /// <summary>
        /// Throws when the described object provides no services.
        /// </summary>
        public static IServiceProvider GetRequiredUIServiceProvider(this ITypeDescriptorContext objContext)
        {
            IServiceProvider objServiceProvider;

            if (!TryGetUIServiceProvider(objContext, out objServiceProvider))
                throw new InvalidOperationException("The context describes no object that provides UI services!");

            return objServiceProvider;
        }

        /// <summary>
        /// The service from the UI service provider of the context; null when there is none.
        /// </summary>
        public static object GetUIService(this ITypeDescriptorContext objContext, Type objServiceType)
        {
            IServiceProvider objServiceProvider;

            if (TryGetUIServiceProvider(objContext, out objServiceProvider))
                return objServiceProvider.GetService(objServiceType);

            return null;
        }
    }
}
