using Privivan.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// A control whose zoom can be set to a factor or to an automatic fit.
	/// </summary>
	public interface IAutoZoomProviderControl : IAutoZoomProvider
	{
		/// <summary>
		/// Zooms to the factor, or fits the page when intAutoZoomType names a fit.
		/// </summary>
		void Zoom(EAutoZoomType intAutoZoomType, float fltZoomFactor, EZoomOptions intOptions);

		/// <summary>
		/// Suspends the control's layout.
		/// </summary>
		void SuspendLayout();

		/// <summary>
		/// Resumes the control's layout.
		/// </summary>
		void ResumeLayout();

		/// <summary>
		/// Begins a batch of updates.
		/// </summary>
		void BeginUpdate();

		/// <summary>
		/// Ends a batch of updates.
		/// </summary>
		void EndUpdate();
	}
}
