using System;

namespace Privivan
{
	/// <summary>
	/// Typed access to the services of an <see cref="IServiceProvider"/>.
	/// </summary>
	public static class ServiceProviderUtility
	{
		/// <summary>
		/// Gets the service of type <typeparamref name="T"/>; default (null) when the provider is
		/// null or has no such service.
		/// </summary>
		public static T GetService<T>(this IServiceProvider objServiceProvider)
		{
			if (objServiceProvider != null)
			{
				object objService = objServiceProvider.GetService(typeof(T));
				if (objService is T)
					return (T)objService;
			}

			return default(T);
		}

		/// <summary>
		/// Gets the service of type <typeparamref name="T"/>; returns false when the provider is
		/// null or has no such service.
		/// </summary>
		public static bool TryGetService<T>(this IServiceProvider objServiceProvider, out T objOutService)
		{
			objOutService = GetService<T>(objServiceProvider);
			return objOutService != null;
		}

		/// <summary>
		/// Gets the service of type <typeparamref name="T"/>; throws when the provider is null or
		/// has no such service.
		/// </summary>
		public static T GetRequiredService<T>(this IServiceProvider objServiceProvider)
		{
			if (objServiceProvider == null)
				throw new ArgumentNullException("objServiceProvider");

			T objService;
			if (TryGetService<T>(objServiceProvider, out objService) == false)
				throw new InvalidOperationException(String.Format("The service '{0}' is not available!", typeof(T).FullName));

			return objService;
		}
	}
}
