using System;
namespace Privivan.Calculation
{
	/// <summary>
	/// Options of running a calculation of an AsyncCalculationEngine.
	/// </summary>
	[Flags]
	public enum EAsyncCalculationOptions
	{
		None = 0,
		/// <summary>
		/// Run the calculation now (the default of an update).
		/// </summary>
		Execute = 1,
		/// <summary>
		/// Run even when the engine would not calculate on its own (for instance in manual mode).
		/// </summary>
		Overwrite = 2,
		/// <summary>
		/// On resume, run only when an update was requested while suspended.
		/// </summary>
		RespectSuspendChanges = 4,
		/// <summary>
		/// The calculation may run on a worker thread.
		/// </summary>
		AllowAsyncCalculation = 8,
		/// <summary>
		/// The calculation updates the location and size of what it lays out.
		/// </summary>
		UpdateLocationAndSize = 16,
		/// <summary>
		/// The calculation also brings the result into the page view.
		/// </summary>
		MoveToPageView = 32
	}
}
