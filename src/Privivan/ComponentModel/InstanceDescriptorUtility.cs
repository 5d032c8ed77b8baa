/*
 * Finds an InstanceDescriptor for a value by trying three sources in order, and the first success
 * wins. It tries the value itself as a provider, then a provider service obtained from the value
 * as a service provider, and finally a type converter to InstanceDescriptor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace Privivan.ComponentModel
{
	public static class InstanceDescriptorUtility
	{
		public static Boolean TryGetInstanceDescriptor(ITypeDescriptorContext objContext, Object objValue, out InstanceDescriptor objOutInstanceDescriptor)
		{
			var objInstanceDescriptorProvider = objValue as IInstanceDescriptorProvider;

			if (objInstanceDescriptorProvider != null)
			{
				if (objInstanceDescriptorProvider.TryGetInstanceDescriptor(out objOutInstanceDescriptor) == true)
				{
					return true;
				}
			}

			var objServiceProvider = objValue as IServiceProvider;

			if (objServiceProvider != null)
			{
				if (objServiceProvider.TryGetService(out IInstanceDescriptorProvider objService) == true)
				{
					if (objService.TryGetInstanceDescriptor(out objOutInstanceDescriptor) == true)
					{
						return true;
					}
				}
			}

			// Invariant culture, so the descriptor does not depend on the current culture.
			if (TypeConverterUtility.TryConvertTo(objContext, CultureInfo.InvariantCulture, objValue, out objOutInstanceDescriptor) == true)
			{
				return true;
			}

			objOutInstanceDescriptor = null;

			return false;
		}
	}
}
