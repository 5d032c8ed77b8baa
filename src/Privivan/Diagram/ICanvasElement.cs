using System;
using System.Drawing;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Ui;

namespace Privivan.Diagram
{
	/// <summary>
	/// A graphical element located on a <see cref="CanvasPage">document canvas</see>: its bounds,
	/// visibility, layout, transforms and the change notices it sends to its document.
	/// </summary>
	public interface ICanvasElement : IUIElement, ITransformContainer
	{
		/// <summary>
		/// Raised when <see cref="Visible" /> changes.
		/// </summary>
		event EventHandler VisibleChanged;

		/// <summary>
		/// Raised when the effective <see cref="Visibility" /> changes.
		/// </summary>
		event EventHandler VisibilityChanged;

		/// <summary>
		/// Raised when the bounds of a direct child change.
		/// </summary>
		event CanvasElementChildBoundsChangedEventHandler ChildBoundsChanged;

		/// <summary>
		/// Raised when the bounds of any descendant change.
		/// </summary>
		event CanvasElementChildBoundsChangedEventHandler DescendantBoundsChanged;

		/// <summary>
		/// Raised when a child is added to or removed from any descendant.
		/// </summary>
		event CanvasElementChildChangeEventHandler DescendantChildChanged;

		/// <summary>
		/// Raised when the bounds of the parent change.
		/// </summary>
		event CanvasElementParentBoundsChangedEventHandler ParentBoundsChanged;

		/// <summary>
		/// Raised when the bounds of any ancestor change.
		/// </summary>
		event CanvasElementParentBoundsChangedEventHandler AncestorBoundsChanged;

		/// <summary>
		/// Raised when the parent of any ancestor changes.
		/// </summary>
		event CanvasElementParentChangeEventHandler AncestorParentChanged;

		/// <summary>
		/// Gets or sets the parent element.
		/// </summary>
		new ICanvasElement Parent { get; set; }

		/// <summary>
		/// Gets the document the element belongs to, or null.
		/// </summary>
		CanvasDocument Document { get; }

		/// <summary>
		/// Gets or sets the position of the top-left corner.
		/// </summary>
		PointF Location { get; set; }

		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		SizeF Size { get; set; }

		/// <summary>
		/// Gets a value indicating whether the element has bounds.
		/// </summary>
		bool SupportsBounds { get; }

		/// <summary>
		/// Gets the bounds (location and size).
		/// </summary>
		RectangleF Bounds { get; }

		/// <summary>
		/// Gets the bounds with a positive width and height.
		/// </summary>
		RectangleF NormalizedBounds { get; }

		/// <summary>
		/// Gets the bounds moved to the origin.
		/// </summary>
		RectangleF RelativeBounds { get; }

		/// <summary>
		/// Gets the normalized bounds moved to the origin.
		/// </summary>
		RectangleF RelativeNormalizedBounds { get; }

		/// <summary>
		/// Gets or sets the element's own visible flag.
		/// </summary>
		bool Visible { get; set; }

		/// <summary>
		/// Gets the effective visibility (own flag, ancestors, containers).
		/// </summary>
		ECanvasElementVisibility Visibility { get; }

		/// <summary>
		/// Recomputes the effective visibility and passes the update to the children.
		/// </summary>
		void UpdateVisibility(ECanvasElementUpdateVisibility intOptions);

		/// <summary>
		/// Gets a value indicating whether the element passes the filter of a hit test.
		/// </summary>
		bool CheckHitTestOptions(EVisualElementHitTestOptions intOptions);

		/// <summary>
		/// Gets the rectangle to invalidate in order to repaint the element.
		/// </summary>
		RectangleF GetInvalidateRectangle(IDpiProvider objDpiProvider, CanvasPageView objPageView);

		/// <summary>
		/// Gets a value indicating whether the element has a transform.
		/// </summary>
		bool SupportsTransform { get; }

		/// <summary>
		/// Gets the element's transform.
		/// </summary>
		Matrix2D GetTransform();

		/// <summary>
		/// Gets the inverse of the element's transform.
		/// </summary>
		Matrix2D GetInverseTransform();

		/// <summary>
		/// Gets a value indicating whether the element has a client transform.
		/// </summary>
		bool SupportsClientTransform { get; }

		/// <summary>
		/// Gets the element's client transform.
		/// </summary>
		Matrix2D GetClientTransform();

		/// <summary>
		/// Gets the layout engine that arranges the element's children.
		/// </summary>
		bool TryGetLayoutEngine(out CanvasLayoutEngine objOutLayoutEngine);

		/// <summary>
		/// Suspends layout; returns true when this call began the suspension.
		/// </summary>
		bool SuspendLayout();

		/// <summary>
		/// Resumes layout; returns true when this call ended the suspension.
		/// </summary>
		bool ResumeLayout(bool bPerformLayout = true);

		/// <summary>
		/// Lays out the children, or records the request while layout is suspended.
		/// </summary>
		bool PerformLayout();

		/// <summary>
		/// Gets a value indicating whether layout is suspended.
		/// </summary>
		bool IsLayoutSuspended { get; }

		/// <summary>
		/// Runs a layout that was requested while layout was suspended.
		/// </summary>
		void EnsureLayoutUpdated(CanvasElementPaintEventArgs e);

		/// <summary>
		/// Tells the document that the element is about to change.
		/// </summary>
		void ElementChanging(CanvasElementChangingEventArgs e);

		/// <summary>
		/// Tells the document that the element has changed.
		/// </summary>
		void ElementChanged(CanvasElementChangedEventArgs e);
	}
}
