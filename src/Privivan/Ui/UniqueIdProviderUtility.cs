using System;

namespace Privivan.Ui
{
	/// <summary>
	/// Finds the unique ID provider (<see cref="IUniqueIdProvider"/>) among the services of a
	/// service provider, such as a UI manager or a serialization context.
	/// </summary>
	public static class UniqueIdProviderUtility
	{
		/// <summary>
		/// Throws when the service provider has no unique ID provider.
		/// </summary>
		public static IUniqueIdProvider GetUniqueIdProvider(this IServiceProvider objServiceProvider)
		{
			return ServiceProviderUtility.GetRequiredService<IUniqueIdProvider>(objServiceProvider);
		}

		/// <summary>
		/// Forgets the registered ids of the provider, so a new document starts its ids afresh.
		/// </summary>
		public static void ResetUniqueId(this IServiceProvider objServiceProvider)
		{
			GetUniqueIdProvider(objServiceProvider).ResetUniqueId();
		}
	}
}
