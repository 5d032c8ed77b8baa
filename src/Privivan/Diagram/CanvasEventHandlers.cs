
namespace Privivan.Diagram
{
	/// <summary>
	/// Handler of <see cref="CanvasDocument" />'s element changing events.
	/// </summary>
	public delegate void CanvasDocumentElementChangingEventHandler(object sender, CanvasDocumentElementChangingEventArgs e);

	/// <summary>
	/// Handler of <see cref="CanvasDocument" />'s element changed events.
	/// </summary>
	public delegate void CanvasDocumentElementChangedEventHandler(object sender, CanvasDocumentElementChangedEventArgs e);

	/// <summary>
	/// Handler of the bounds changed events of a visual element.
	/// </summary>
	public delegate void CanvasElementBoundsChangedEventHandler(object sender, CanvasElementBoundsChangedEventArgs e);

	/// <summary>
	/// Handler of the child and descendant bounds changed events of a canvas element.
	/// </summary>
	public delegate void CanvasElementChildBoundsChangedEventHandler(object sender, CanvasElementChildBoundsChangedEventArgs e);

	/// <summary>
	/// Handler of the descendant child changed event of a canvas element.
	/// </summary>
	public delegate void CanvasElementChildChangeEventHandler(object sender, CanvasElementChildChangeEventArgs e);

	/// <summary>
	/// Handler of the parent and ancestor bounds changed events of a canvas element.
	/// </summary>
	public delegate void CanvasElementParentBoundsChangedEventHandler(object sender, CanvasElementParentBoundsChangedEventArgs e);

	/// <summary>
	/// Handler of the ancestor parent changed event of a canvas element.
	/// </summary>
	public delegate void CanvasElementParentChangeEventHandler(object sender, CanvasElementParentChangeEventArgs e);

	/// <summary>
	/// Handler of the canvas mouse events of a canvas control.
	/// </summary>
	public delegate void CanvasElementMouseEventHandler(object sender, CanvasElementMouseEventArgs e);

	/// <summary>
	/// Handler of the page layout changed event of a page layer.
	/// </summary>
	public delegate void CanvasPageLayoutChangedEventHandler(object sender, CanvasPageLayoutChangedEventArgs e);

	/// <summary>
	/// Handler of the DragEnter, DragOver and DragDrop events of a drop target element.
	/// </summary>
	public delegate void DropTargetElementDragEventHandler(object sender, DropTargetElementDragEventArgs e);

	/// <summary>
	/// Handler of the DragLeave event of a drop target element.
	/// </summary>
	public delegate void DropTargetElementEventHandler(object sender, DropTargetElementEventArgs e);

	/// <summary>
	/// Handler of the GiveFeedback event of a drop target element.
	/// </summary>
	public delegate void DropTargetElementGiveFeedbackEventHandler(object sender, DropTargetElementGiveFeedbackEventArgs e);

	/// <summary>
	/// Handler of the selected shapes changed event of a shape canvas control.
	/// </summary>
	public delegate void SelectedShapesChangedEventHandler(object sender, SelectedShapesChangedEventArgs e);

	/// <summary>
	/// Handler of the in-place editor changing event of a shape canvas control.
	/// </summary>
	public delegate void ShapeInPlaceEditorChangingEventHandler(object sender, ShapeInPlaceEditorChangingEventArgs e);
}
