using System;
using System.Drawing;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// The selection state of a shape page view that shapes, designers and tools work with:
	/// selected shapes, keyboard focus, hover and drop target status and the drag modifiers.
	/// </summary>
	public interface IShapeSelectionService
	{
		/// <summary>
		/// Raised when the selected shapes change.
		/// </summary>
		event EventHandler SelectedShapesChanged;

		/// <summary>
		/// Gets the selected shapes.
		/// </summary>
		SelectedShapeCollection SelectedShapes { get; }

		/// <summary>
		/// Gets a value indicating whether any shape is selected.
		/// </summary>
		bool HasSelectedShapes { get; }

		/// <summary>
		/// Suspends the selected shapes changed event; true when this call began the suspension.
		/// </summary>
		bool SuspendSelectedShapesChangedEvent();

		/// <summary>
		/// Resumes the selected shapes changed event; true when this call ended the suspension.
		/// </summary>
		bool ResumeSelectedShapesChangedEvent(bool bRaiseSelectedShapesChanged);

		/// <summary>
		/// Gets a value indicating whether a click adds to the selection.
		/// </summary>
		bool AllowMultiselect { get; }

		/// <summary>
		/// Gets a value indicating whether a drag selects with a rectangle.
		/// </summary>
		bool AllowMultiselectRectangle { get; }

		/// <summary>
		/// Gets a value indicating whether a drag snaps to the grid or to other shapes.
		/// </summary>
		bool ShouldSnapToGridOrObjects { get; }

		/// <summary>
		/// Gets a value indicating whether a resize keeps the aspect ratio.
		/// </summary>
		bool ShouldLockAspectRatio { get; }

		/// <summary>
		/// Gets the offset that snapping added to the current drag, in page units.
		/// </summary>
		PointF DragSnapPageOffset { get; }

		/// <summary>
		/// Gets the hit test border, in zoomed scale units.
		/// </summary>
		float GetHitTestBorderInZoomedScaleUnits(IDpiProvider objDpiProvider);

		/// <summary>
		/// Gets the element that has the keyboard focus, or null.
		/// </summary>
		IVisualElement KeyboardFocusItem { get; }

		/// <summary>
		/// Gets a value indicating whether the element has the keyboard focus.
		/// </summary>
		bool HasKeyboardFocus(IVisualElement objItem);

		/// <summary>
		/// Gives the keyboard focus to an element (null takes it away).
		/// </summary>
		void SetKeyboardFocusItem(IVisualElement objFocusItem, bool bIsHandled = false);

		/// <summary>
		/// Gets a value indicating whether the mouse is over the element.
		/// </summary>
		bool IsHoverItem(IVisualElement objElement);

		/// <summary>
		/// Gets a value indicating whether the element is the current drop target.
		/// </summary>
		bool IsDropTarget(IDropTargetElement objElement);

		/// <summary>
		/// Gets a value indicating whether the shape is the sink of a connection drag.
		/// </summary>
		bool IsSink(IShape objShape);

		/// <summary>
		/// Gets a value indicating whether a shape is being resized or rotated.
		/// </summary>
		bool IsResizeOrRotate { get; }

		/// <summary>
		/// Gets a value indicating whether shapes are hidden by the system (for instance while they
		/// are edited in place).
		/// </summary>
		bool HasSystemHiddenShapes { get; }

		/// <summary>
		/// Gets the shapes hidden by the system.
		/// </summary>
		SystemHiddenShapeCollection SystemHiddenShapes { get; }
	}
}
