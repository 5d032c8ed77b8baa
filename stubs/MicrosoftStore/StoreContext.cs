// Stand-in for the Microsoft Store (Windows.Services.Store), a billing host that cannot be had here.
// It answers as an unpaid trial: the licence is an active trial, and a rating request ends as if the
// user closed the store window. Only a test's own call to SetLicense may change what it answers.
using System.Threading.Tasks;

namespace Windows.Services.Store
{
	/// <summary>
	/// The store context of the running app.
	/// </summary>
	public sealed class StoreContext
	{
		private static bool s_bIsActive = true;
		private static bool s_bIsTrial = true;

		private StoreContext()
		{
		}

		public static StoreContext GetDefault()
		{
			return new StoreContext();
		}

		/// <summary>
		/// For tests only: sets the licence that the stand-in answers with.
		/// </summary>
		public static void SetLicense(bool bIsActive, bool bIsTrial)
		{
			s_bIsActive = bIsActive;
			s_bIsTrial = bIsTrial;
		}

		public Task<StoreAppLicense> GetAppLicenseAsync()
		{
			return Task.FromResult(new StoreAppLicense(s_bIsActive, s_bIsTrial));
		}

		/// <summary>
		/// There is no store window here, so the request ends as if the user closed it.
		/// </summary>
		public Task<StoreRateAndReviewResult> RequestRateAndReviewAppAsync()
		{
			return Task.FromResult(new StoreRateAndReviewResult());
		}
	}

	/// <summary>
	/// The licence of the running app.
	/// </summary>
	public sealed class StoreAppLicense
	{
		internal StoreAppLicense(bool bIsActive, bool bIsTrial)
		{
			this.IsActive = bIsActive;
			this.IsTrial = bIsTrial;
		}

		public bool IsActive { get; }

		public bool IsTrial { get; }
	}

	public sealed class StoreRateAndReviewResult
	{
		internal StoreRateAndReviewResult()
		{
		}
	}
}
