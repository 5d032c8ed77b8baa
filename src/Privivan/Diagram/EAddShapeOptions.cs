using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// How ShapeUtility.AddShape adds new shapes to a page view.
	/// </summary>
	[Flags]
	public enum EAddShapeOptions
	{
		None = 0,
		/// <summary>
		/// The new shapes are selected.
		/// </summary>
		SelectNewShape = 1,
		/// <summary>
		/// The new shapes are added to the selection.
		/// </summary>
		SelectionAppend = 2,
		/// <summary>
		/// The selection is cleared first.
		/// </summary>
		DeselectCurrentShapes = 4,
		/// <summary>
		/// The new shapes go on top of the drop target's shapes.
		/// </summary>
		BringToFront = 8,
		/// <summary>
		/// The new shapes are moved inside the visible part of the drop target.
		/// </summary>
		EnsureVisibleInDropTarget = 16,
		/// <summary>
		/// The canvas control gets the focus.
		/// </summary>
		ActivatePageView = 32,
		/// <summary>
		/// The addition is one undoable transaction.
		/// </summary>
		SupportUndo = 64,
		/// <summary>
		/// Several shapes may be added at once (for instance several image files).
		/// </summary>
		AllowMultiple = 128,
		/// <summary>
		/// The shapes go into the given drop target as it is, without changing the selection.
		/// </summary>
		Current = 256,
		/// <summary>
		/// Default options.
		/// </summary>
		Default = SelectNewShape | DeselectCurrentShapes | BringToFront | EnsureVisibleInDropTarget | ActivatePageView,
		/// <summary>
		/// Same as Default.
		/// </summary>
		DEFAULT = Default,
		/// <summary>
		/// Default options with undo.
		/// </summary>
		DefaultSupportUndo = Default | SupportUndo
	}
}
