using System.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// The element that hosts a <see cref="TomTextEditor" />: it lays out, repaints, shows the caret,
	/// and holds the focus and the mouse capture for the editor.
	/// </summary>
	public interface ITomTextEditorHost
	{
		/// <summary>
		/// Lays out the host.
		/// </summary>
		void PerformLayout();

		/// <summary>
		/// Repaints a rectangle of the text, or the whole host when null.
		/// </summary>
		void Invalidate(RectangleF? rcInvalidate);

		/// <summary>
		/// Creates the caret with the given height.
		/// </summary>
		void CreateCaret(CanvasPageView objPageView, Graphics objGraphics, float fltHeightInScaleUnits);

		/// <summary>
		/// Shows or hides the caret.
		/// </summary>
		void ShowCaret(bool bVisible);

		/// <summary>
		/// Moves the caret to a location in text coordinates.
		/// </summary>
		void SetCaretLocation(PointF pntLocation);

		/// <summary>
		/// Destroys the caret.
		/// </summary>
		void DestroyCaret();

		/// <summary>
		/// Gives the host the keyboard focus of the page view.
		/// </summary>
		void Focus(CanvasPageView objPageView);

		/// <summary>
		/// Gets a value indicating whether the host has the keyboard focus of the page view.
		/// </summary>
		bool IsFocused(CanvasPageView objPageView);

		/// <summary>
		/// Sets or releases the mouse capture of the page view for the host.
		/// </summary>
		void SetMouseCapture(CanvasPageView objPageView, bool bCapture);

		/// <summary>
		/// Gets a value indicating whether the host has the mouse capture of the page view.
		/// </summary>
		bool HasMouseCapture(CanvasPageView objPageView);
	}
}
