using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// What a change of a canvas element asks of its document and views.
	/// </summary>
	[Flags]
	public enum ECanvasElementChangeOptions
	{
		None = 0,
		/// <summary>
		/// Marks the document modified.
		/// </summary>
		UpdateDocumentModified = 1,
		/// <summary>
		/// Repaints the element.
		/// </summary>
		ElementInvalidate = 2,
		Invalidate = 4,
		CanvasInvalidate = 8,
		Repaint = 16,
		InvalidationRequired = 32,
		SuppressRepaint = 64,
		ElementPerformLayout = 128,
		CanvasPerformLayout = 256,
		AffectsContainerLayout = 512,
		RequestLayout = 1024,
		LayoutPerformed = 2048,
		Layout = 4096,
		UpdateBounds = 8192,
		UpdateView = 16384,
		RefreshView = 32768,
		ElementChanged = 65536,
		ElementStatusChanged = 131072,
		DocumentChanged = 262144,
		ClearCache = 524288,
		Child = 1048576,
		PropagateToParent = 2097152,
		Normalize = 4194304,
		Undoable = 8388608,
		UndoableRedone = 16777216
	}
}
