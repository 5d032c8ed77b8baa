/*
 * Finds an IScaleUnitManager from whatever context a caller holds. A type descriptor context is
 * passed through TypeDescriptorContextUtility to a UI service provider, and a service provider is
 * asked for the service directly. The object overload tries the object itself, then a service
 * provider, then a type descriptor context, and the Required variants throw
 * InvalidOperationException when nothing is found. Also declares a list type for EScaleUnit values
 * and a ScaleUnitConverter preset to friendly-name resources.
 */
using System;
using System.ComponentModel;

using Privivan.Reflection;

namespace Privivan.Drawing
{
	/// <summary>
	/// Convenience class to wrap the logic to find an IScaleUnitManager from a given context.
	/// </summary>
	public static class ScaleUnitManagerUtility
	{
		public static bool TryGetScaleUnitManager(this ITypeDescriptorContext objContext, out IScaleUnitManager objOutScaleUnitManager)
		{
			if (TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out IServiceProvider objUIServiceProvider))
			{
				// The static type IServiceProvider selects the service-provider overload rather
				// than this one, so this call does not recurse.
				if (TryGetScaleUnitManager(objUIServiceProvider, out objOutScaleUnitManager))
				{
					return true;
				}
			}

			objOutScaleUnitManager = null;
			return false;
		}

		public static IScaleUnitManager GetRequiredScaleUnitManager(this ITypeDescriptorContext objContext)
		{
			if (TryGetScaleUnitManager(objContext, out IScaleUnitManager objOutScaleUnitManager))
			{
				return objOutScaleUnitManager;
			}
			throw new InvalidOperationException("Unable to get the 'IScaleUnitManager'!");
		}

		public static bool TryGetScaleUnitManager(this IServiceProvider objServiceProvider, out IScaleUnitManager objOutScaleUnitManager)
		{
			objOutScaleUnitManager = ServiceProviderUtility.GetService<IScaleUnitManager>(objServiceProvider);
			return objOutScaleUnitManager != null;
		}

		public static IScaleUnitManager GetRequiredScaleUnitManager(this IServiceProvider objServiceProvider)
		{
			if (TryGetScaleUnitManager(objServiceProvider, out IScaleUnitManager objOutScaleUnitManager))
			{
				return objOutScaleUnitManager;
			}
			throw new InvalidOperationException("Unable to get the 'IScaleUnitManager'!");
		}

		public static bool TryGetScaleUnitManager(object objContext, out IScaleUnitManager objOutScaleUnitManager)
		{
			// first attempt to cast 'objContext' as a IScaleUnitManager?
			if (objContext is IScaleUnitManager objScaleUnitManager)
			{
				objOutScaleUnitManager = objScaleUnitManager;
				return true;
			}

			// then attempt to cast as a service provider
			if (objContext is IServiceProvider objServiceProvider)
			{
				if (TryGetScaleUnitManager(objServiceProvider, out objOutScaleUnitManager))
				{
					return true;
				}
			}

			// then attempt to cast as a component descriptor
			if (objContext is ITypeDescriptorContext objTypeDescriptorContext)
			{
				// ITypeDescriptorContext also implements IServiceProvider, so such a context has
				// already had its own GetService tried above; this step adds the UI service
				// provider lookup.
				if (TryGetScaleUnitManager(objTypeDescriptorContext, out objOutScaleUnitManager))
				{
					return true;
				}
			}

			objOutScaleUnitManager = null;

			// otherwise? no luck!
			return false;
		}
	}

	public class ScaleUnitCollection : System.Collections.Generic.List<EScaleUnit>
	{
		public ScaleUnitCollection() { }
		public ScaleUnitCollection(int intCapacity) : base(intCapacity) { }
	}

	public sealed class FriendlyNameScaleUnitConverter : ScaleUnitConverter
	{
		/// <summary>
		/// Passes the FriendlyName resource option to the base converter; Default offers one shared
		/// instance.
		/// </summary>
		public FriendlyNameScaleUnitConverter() : base(Resource.EStringResourceOptions.FriendlyName) { }

		public static readonly FriendlyNameScaleUnitConverter Default = new FriendlyNameScaleUnitConverter();
	}
}
