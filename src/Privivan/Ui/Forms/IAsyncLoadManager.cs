using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Runs the background loads of one control. Each load gets a context of the manager's current
	/// version; starting another load moves the version on, so the results of an older load are
	/// recognised as outdated.
	/// </summary>
	public interface IAsyncLoadManager : IAsyncTaskProvider
	{
		/// <summary>
		/// Shared lock for synchronising a control's code with its background loading.
		/// </summary>
		object Lock { get; }

		/// <summary>
		/// Makes every context created so far outdated.
		/// </summary>
		void NextVersion();

		/// <summary>
		/// Creates a context of the current version.
		/// </summary>
		IAsyncLoadContext CreateContext();

		/// <summary>
		/// Loads the control's data: OnBeforeLoadData now, OnLoadData in the background, then, if
		/// the load is still current and the control alive, OnBindData and OnLoadDataCompleted on
		/// this thread.
		/// </summary>
		void LoadDataAsync(ILoadableControl objControl);
	}
}
