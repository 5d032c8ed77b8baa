using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// What CanvasPageView.Draw paints of a page.
	/// </summary>
	[Flags]
	public enum ECanvasPageViewPaintOptions
	{
		None = 0,
		/// <summary>
		/// The page background (paper and border).
		/// </summary>
		Background = 1,
		/// <summary>
		/// The page and the content of its layers.
		/// </summary>
		Paint = 2,
		/// <summary>
		/// What is drawn over the content (selection trackers, drop feedback).
		/// </summary>
		PostPaint = 4,
		/// <summary>
		/// Everything.
		/// </summary>
		Default = Background | Paint | PostPaint
	}
}
