using System;
using System.Drawing;
using Privivan.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// What a page view needs of the control that shows it: the canvas, the zoom factor, the font and
	/// the canvas rectangle.
	/// </summary>
	public interface ICanvasControl : ICanvas, IZoomProvider, IDisposable
	{
		/// <summary>
		/// Gets the font of the control.
		/// </summary>
		Font Font { get; }

		/// <summary>
		/// Gets the rectangle, in pixels, in which the pages are drawn.
		/// </summary>
		/// <param name="objDpiProvider">DPI provider.</param>
		Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider);

		/// <summary>
		/// Gets a value indicating whether preview shapes are drawn.
		/// </summary>
		bool ShouldRenderPreviewShapes { get; }
	}
}
