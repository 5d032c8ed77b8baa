using Privivan.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// A canvas that shows a selected page through a transform from page pixels to its client
	/// area (see <see cref="CanvasUtility" />).
	/// </summary>
	public interface ICanvas
	{
		/// <summary>
		/// Gets the page the canvas shows.
		/// </summary>
		CanvasPage SelectedPage { get; }

		/// <summary>
		/// Gets the transform from page pixels to the canvas client area (layout offset, scroll and zoom).
		/// </summary>
		/// <param name="objDpiProvider">DPI provider.</param>
		Matrix2D GetTransform(IDpiProvider objDpiProvider);
	}
}
