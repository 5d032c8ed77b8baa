/*
 * Finds an ICultureManager from a type descriptor context, a service provider or any object, then
 * resolves the culture to use from it. Context lookups go through the context's UI service
 * provider, and service provider lookups ask for the ICultureManager service. The
 * GetRequiredCulture overloads prefer the manager's CurrentCulture, then the caller's default.
 * Most of them fall back to the thread's current culture, but the service provider overload with
 * an explicit default returns that default as given. GetRequiredCultureManager throws when no
 * manager is found.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Privivan.Reflection;

namespace Privivan.Globalization
{
    /// <summary>
    /// Extension methods for ICultureManager.
    /// </summary>
    public static class CultureManagerUtility
    {
        #region Resolve From ITypeDescriptorContext

        /// <summary>
        /// Succeeds only when the context yields a UI service provider that supplies a manager;
        /// otherwise the out value is reset to null.
        /// </summary>
        public static bool TryGetCultureManager(ITypeDescriptorContext objContext, out ICultureManager objOutCultureManager)
        {
            IServiceProvider objServiceProvider;
            if (TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out objServiceProvider))
            {
                if (TryGetCultureManager(objServiceProvider, out objOutCultureManager))
                {
                    return true;
                }
            }

            objOutCultureManager = null;
            return false;
        }

        public static ICultureManager GetRequiredCultureManager(this ITypeDescriptorContext objContext)
        {
            ICultureManager objCultureManager;
            if (TryGetCultureManager(objContext, out objCultureManager))
            {
                return objCultureManager;
            }

            // This context variant throws ApplicationException, while the service provider variant
            // throws InvalidOperationException.
            throw new ApplicationException("Unable to get ICultureManager!");
        }

        #endregion

        #region Resolve From IServiceProvider

        public static bool TryGetCultureManager(IServiceProvider objServiceProvider, out ICultureManager objOutCultureManager)
        {
            // The out value is whatever the service lookup returns, and success simply means a
            // non-null result.
            objOutCultureManager = ServiceProviderUtility.GetService<ICultureManager>(objServiceProvider);
            return objOutCultureManager != null;
        }

        public static ICultureManager GetRequiredCultureManager(this IServiceProvider objServiceProvider)
        {
            ICultureManager objCultureManager;
            if (TryGetCultureManager(objServiceProvider, out objCultureManager))
            {
                return objCultureManager;
            }

            throw new InvalidOperationException("Unable to get ICultureManager!");
        }

        #endregion

        #region Resolve From Generic

        /// <summary>
        /// Tries the object itself as a manager, then as a service provider, then as a type
        /// descriptor context. An ITypeDescriptorContext is also an IServiceProvider, so it is
        /// first asked directly for the service and only afterwards through its UI service
        /// provider.
        /// </summary>
        public static bool TryGetCultureManager(object objContext, out ICultureManager objOutCultureManager)
        {
            // ICultureManager?
            objOutCultureManager = objContext as ICultureManager;
            if (null != objOutCultureManager)
            {
                return true;
            }

            // IServiceProvider? Resolve from object.Site, IEmbeddableControl.RuntimeSite, etc
            var objServiceProvider = objContext as IServiceProvider;
            if (null != objServiceProvider && TryGetCultureManager(objServiceProvider, out objOutCultureManager))
            {
                return true;
            }

            // ITypeDescriptorContext?
            var objTypeDescriptorContext = objContext as ITypeDescriptorContext;
            if (null != objTypeDescriptorContext && TryGetCultureManager(objTypeDescriptorContext, out objOutCultureManager))
            {
                return true;
            }

            objOutCultureManager = null;
            return false;
        }

        #endregion

        #region CurrentCulture

        public static CultureInfo GetRequiredCulture(this ICultureManager objCultureManager)
        {
            return GetRequiredCulture(objCultureManager, DefaultCulture);
        }

        public static CultureInfo GetRequiredCulture(this ICultureManager objCultureManager, CultureInfo objDefaultCulture)
        {
            CultureInfo objCulture = objCultureManager.CurrentCulture;
            if (null != objCulture)
            {
                return objCulture;
            }

            // A null CurrentCulture falls through to the default, and a null default falls through
            // to the thread's current culture, so this never returns null.
            return objDefaultCulture ?? DefaultCulture;
        }

        public static CultureInfo GetRequiredCulture(this IServiceProvider objServiceProvider)
        {
            return GetRequiredCulture(objServiceProvider, DefaultCulture);
        }

        public static CultureInfo GetRequiredCulture(this IServiceProvider objServiceProvider, CultureInfo objDefaultCulture)
        {
            ICultureManager objCultureManager;
            if (TryGetCultureManager(objServiceProvider, out objCultureManager))
            {
                return GetRequiredCulture(objCultureManager, objDefaultCulture);
            }

            // Fall back for a default
            return objDefaultCulture;
        }

        /// <summary>
        /// Starts from the caller's default and replaces it with the manager-based result when a UI
        /// service provider is found. It then substitutes DefaultCulture for null, so no provider
        /// plus a null default yields the thread's current culture.
        /// </summary>
        public static CultureInfo GetRequiredCulture(this ITypeDescriptorContext objContext, CultureInfo objDefaultCulture)
        {
            // This is the default case if we use the context
            CultureInfo objCulture = objDefaultCulture;

            IServiceProvider objServiceProvider;
            if (TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out objServiceProvider))
            {
                objCulture = GetRequiredCulture(objServiceProvider, objDefaultCulture);
            }
            // Fall back for a default

            if (objCulture == null)
            {
                objCulture = DefaultCulture;
            }

            return objCulture;
        }

        // Returns the default culture
        public static CultureInfo DefaultCulture
        {
            get
            {
                // Read on every access, so it reflects the calling thread's culture at that moment
                // rather than a cached value.
                return CultureInfo.CurrentCulture;
            }
        }
        #endregion
    }
}
