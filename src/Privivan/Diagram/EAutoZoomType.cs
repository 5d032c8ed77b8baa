namespace Privivan.Diagram
{
	/// <summary>
	/// How a canvas control chooses its zoom factor.
	/// </summary>
	public enum EAutoZoomType
	{
		/// <summary>
		/// No zoom is applied automatically.
		/// </summary>
		None,
		/// <summary>
		/// The zoom factor was set by the user.
		/// </summary>
		Manual,
		/// <summary>
		/// The zoom fits the page (same as FitPageWidthAndHeight).
		/// </summary>
		Page,
		/// <summary>
		/// The page width fills the view.
		/// </summary>
		FitPageWidth,
		/// <summary>
		/// The page height fills the view.
		/// </summary>
		FitPageHeight,
		/// <summary>
		/// The whole page fits the view.
		/// </summary>
		FitPageWidthAndHeight
	}
}
