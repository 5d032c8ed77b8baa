namespace Privivan.Ui.Forms
{
	/// <summary>
	/// The property grid of a window as a UI service: what it shows, and when it refreshes the
	/// values it shows. <see cref="UIPropertyGrid"/> registers itself under this type.
	/// </summary>
	public interface IUIPropertyGridService : IUIService
	{
		/// <summary>
		/// Gets or sets the objects the grid shows; null shows none.
		/// </summary>
		object[] SelectedObjects { get; set; }

		/// <summary>
		/// Gets or sets the single object the grid shows.
		/// </summary>
		object SelectedObject { get; set; }

		/// <summary>
		/// Holds back value refreshes until the matching <see cref="ResumeValueRefresh"/>.
		/// </summary>
		bool SuspendValueRefresh();

		/// <summary>
		/// Ends one <see cref="SuspendValueRefresh"/>; refreshes the values once the last one ends
		/// if <paramref name="bRefreshValues"/> is true.
		/// </summary>
		bool ResumeValueRefresh(bool bRefreshValues);

		/// <summary>
		/// Expands the properties marked to be shown expanded.
		/// </summary>
		void ExpandInitialProperties();
	}
}
