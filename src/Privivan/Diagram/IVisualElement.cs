using System.ComponentModel;
using System.Drawing;
using Privivan.ComponentModel;
using Privivan.Drawing.Geometry;
using Privivan.Ui;

namespace Privivan.Diagram
{
	/// <summary>
	/// A canvas element with a geometry: bounds, rotation, hit testing, locking, and the mouse,
	/// keyboard and focus notices that a page view passes to it.
	/// </summary>
	public interface IVisualElement : IDropTargetElement, IArrangableElement, IInstanceDescriptorProvider
	{
		/// <summary>
		/// Raised when the bounds change.
		/// </summary>
		event CanvasElementBoundsChangedEventHandler BoundsChanged;

		/// <summary>
		/// Raised when the element is added to a parent.
		/// </summary>
		event UIElement.ParentChangeEventHandler ParentAdded;

		/// <summary>
		/// Gets the element's geometry.
		/// </summary>
		ElementGeometry2D Geometry { get; }

		/// <summary>
		/// Gets or sets the rotation in degrees.
		/// </summary>
		float Rotation { get; set; }

		/// <summary>
		/// Gets the bounds.
		/// </summary>
		new RectangleF Bounds { get; }

		/// <summary>
		/// Gets a value indicating whether the element can be selected.
		/// </summary>
		bool IsSelectable { get; }

		/// <summary>
		/// Gets or sets a value indicating whether the element can be copied.
		/// </summary>
		bool AllowCopy { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the element can be dragged.
		/// </summary>
		bool AllowDrag { get; set; }

		/// <summary>
		/// Gets a value indicating whether the element may be dropped onto the given parent.
		/// </summary>
		bool AllowDropTo(ICanvasElement objNewParent);

		/// <summary>
		/// Gets or sets a value indicating whether the element is locked against moving and sizing.
		/// </summary>
		bool Locked { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether sizing keeps the aspect ratio.
		/// </summary>
		bool LockAspectRatio { get; set; }

		/// <summary>
		/// Sets location, size and rotation; the parts not named in intSpecified keep their values.
		/// </summary>
		bool SetBounds(PointF pntNewLocation, SizeF szNewSize, float fltNewRotation, ECanvasElementBoundsChangedType intSpecified, bool bIgnoreLock);

		/// <summary>
		/// Gets a value indicating whether the element lies inside the rectangle.
		/// </summary>
		bool IsInside(in RectangleF rcRectangle);

		/// <summary>
		/// Gets a value indicating whether the element intersects the rectangle.
		/// </summary>
		bool IntersectsWith(in RectangleF rcIntersect, EVisualElementHitTestOptions intOptions);

		/// <summary>
		/// Gets a value indicating whether the point hits the element.
		/// </summary>
		bool HitTest(in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, EVisualElementHitTestOptions intOptions);

		/// <summary>
		/// Gets a value indicating whether the element's content scrolls.
		/// </summary>
		bool SupportsScrolling { get; }

		/// <summary>
		/// Gets or sets the scroll position of the content.
		/// </summary>
		PointF ScrollPosition { get; set; }

		/// <summary>
		/// Called when the element gets the keyboard focus.
		/// </summary>
		void OnGotFocus(VisualElementGotLostFocusEventArgs e);

		/// <summary>
		/// Called when the element loses the keyboard focus.
		/// </summary>
		void OnLostFocus(VisualElementGotLostFocusEventArgs e);

		/// <summary>
		/// Called when a mouse button is pressed over the element.
		/// </summary>
		void OnMouseDown(CanvasElementMouseEventArgs e);

		/// <summary>
		/// Called when a mouse button is released.
		/// </summary>
		void OnMouseUp(CanvasElementMouseEventArgs e);

		/// <summary>
		/// Called when the mouse enters the element.
		/// </summary>
		void OnMouseEnter(CanvasElementEventArgs e);

		/// <summary>
		/// Called when the mouse moves over the element.
		/// </summary>
		void OnMouseMove(CanvasElementMouseEventArgs e);

		/// <summary>
		/// Called when the mouse leaves the element.
		/// </summary>
		void OnMouseLeave(CanvasElementEventArgs e);

		/// <summary>
		/// Called when the element is clicked.
		/// </summary>
		void OnMouseClick(CanvasElementMouseEventArgs e);

		/// <summary>
		/// Called when the element is double-clicked.
		/// </summary>
		void OnMouseDoubleClick(CanvasElementMouseEventArgs e);

		/// <summary>
		/// Called when the element loses the mouse capture.
		/// </summary>
		void OnMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e);

		/// <summary>
		/// Asks whether a key is an input key of the element.
		/// </summary>
		void QueryIsInputKey(CanvasElementPreKeyEventArgs e);

		/// <summary>
		/// Asks whether a character is input of the element.
		/// </summary>
		void QueryIsInputChar(CanvasElementPreKeyPressEventArgs e);

		/// <summary>
		/// Called when a key is pressed while the element has the focus.
		/// </summary>
		void OnKeyDown(CanvasElementKeyEventArgs e);

		/// <summary>
		/// Called when a key is released while the element has the focus.
		/// </summary>
		void OnKeyUp(CanvasElementKeyEventArgs e);

		/// <summary>
		/// Called when a character is typed while the element has the focus.
		/// </summary>
		void OnKeyPress(CanvasElementKeyPressEventArgs e);
	}
}
