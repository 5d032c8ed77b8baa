using System.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// An element that shows only part of its client area (for instance a container shape that
	/// clips its children).
	/// </summary>
	public interface IContainerElement
	{
		/// <summary>
		/// Gets the visible part of the client area, relative to the element.
		/// </summary>
		/// <param name="objGraphics">Graphics of the canvas control.</param>
		/// <param name="objPageView">Page view.</param>
		/// <param name="rcOutVisibleRelativeBounds">The visible relative bounds.</param>
		bool TryGetVisibleRelativeBounds(Graphics objGraphics, CanvasPageView objPageView, out RectangleF rcOutVisibleRelativeBounds);
	}
}
