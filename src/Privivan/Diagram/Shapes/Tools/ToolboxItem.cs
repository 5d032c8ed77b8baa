/*
 * Base for canvas tools that receive mouse, key, drag, focus and paint events from a shape page
 * view. Each public virtual handler calls a protected Default method, so an override can still run
 * the default behavior. The defaults track the press location, the last pointer location, a
 * mouse-down flag kept in step with the canvas control's Capture, and a separate page view capture
 * flag. OnCancel clears all of them. A mouse up, a lost capture while a button is pressed, and an
 * explicit cancel all end in OnCancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Tools
{
	[Serializable]
	public abstract class ToolboxItem
	{
		#region Fields

		/// <summary>
		/// True only while this tool has set the page view's MouseCapture and the view has accepted
		/// it.
		/// </summary>
		bool m_bHasMouseCapture;

		#endregion
		#region Constructors

		public ToolboxItem()
		{
		}

		#endregion
		#region Methods

		#region Mouse Capture

		protected bool HasMouseCapture
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return m_bHasMouseCapture; }
		}

		/// <summary>
		/// Acts only when the requested state differs. The flag is then reread from the view, so a
		/// request the view does not honour leaves it false.
		/// </summary>
		protected void SetMouseCapture(CanvasPageView objPageView, bool bCapture)
		{
			if (m_bHasMouseCapture != bCapture)
			{
				if (bCapture)
				{
					objPageView.MouseCapture = true;
				}
				else
				{
					objPageView.MouseCapture = false;
				}

				m_bHasMouseCapture = (bCapture && objPageView.MouseCapture);
			}
		}

		#endregion
		#region Mouse Args

		/// <summary>
		/// Location of the last press; OnCancel resets it to (0, 0).
		/// </summary>
		internal PointF MouseDownArgs
		{
			[System.Diagnostics.DebuggerStepThrough]
			get;
			[System.Diagnostics.DebuggerStepThrough]
			set;
		}

		/// <summary>
		/// Updated on press, move and drag-over; OnCancel resets it.
		/// </summary>
		internal PointF LastMouseArgs
		{
			[System.Diagnostics.DebuggerStepThrough]
			get;
			[System.Diagnostics.DebuggerStepThrough]
			set;
		}

		#endregion
		#region IsMouseDown

		protected bool IsMouseDown
		{
			[System.Diagnostics.DebuggerStepThrough]
			get;
			private set;
		}

		/// <summary>
		/// Keeps the control's Capture equal to the pressed state, and writes it only when the two
		/// differ.
		/// </summary>
		internal void SetMouseDownInternal(ShapeCanvasControl objCanvasControl, bool bIsMouseDown)
		{
			this.IsMouseDown = bIsMouseDown;

			if (objCanvasControl.Capture != bIsMouseDown)
			{
				objCanvasControl.Capture = bIsMouseDown;
			}
		}

		#endregion
		#region When End Edit

		/// <summary>
		/// OnCancel calls this with the first selected shape, if there is one; it is empty here.
		/// </summary>
		protected virtual void OnEndEditShape(IShape objShape)
		{
		}

		#endregion
		#region Mouse Events

		public virtual void OnMouseDown(CanvasElementMouseEventArgs e)
		{
			this.OnMouseDownDefault(e);
		}

		/// <summary>
		/// Only the left button marks the tool as pressed, but both stored locations are set for
		/// any button.
		/// </summary>
		protected void OnMouseDownDefault(CanvasElementMouseEventArgs e)
		{
			ShapeCanvasControl objControl = (ShapeCanvasControl)((ShapePageView)e.PageView).CanvasControl;

			if (e.Button == MouseButtons.Left)
			{
				this.SetMouseDownInternal(objControl, true);
			}

			this.MouseDownArgs = e.Location;
			this.LastMouseArgs = e.Location;
		}

		public virtual void OnMouseUp(CanvasElementMouseEventArgs e)
		{
			this.OnMouseUpDefault(e);
		}

		/// <summary>
		/// A release at exactly the press point that nothing else handled counts as a plain click
		/// and deselects the tool. OnCancel then runs in every case, without activating the select
		/// tool.
		/// </summary>
		protected void OnMouseUpDefault(CanvasElementMouseEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			ShapeCanvasControl objControl = (ShapeCanvasControl)objPageView.CanvasControl;
			Graphics objGraphics = e.Graphics;

			this.SetMouseDownInternal(objControl, false);

			if (e.Handled == false && e.Location == this.MouseDownArgs)
			{
				objControl.SelectedTool = null;
			}

			this.OnCancel(objPageView, objGraphics, false);
		}

		public virtual void OnMouseEnter(CanvasElementEventArgs e)
		{
			this.OnMouseEnterDefault(e);
		}

		protected void OnMouseEnterDefault(CanvasElementEventArgs e)
		{
		}

		public virtual void OnMouseMove(CanvasElementMouseEventArgs e)
		{
			this.OnMouseMoveDefault(e);
		}

		protected void OnMouseMoveDefault(CanvasElementMouseEventArgs e)
		{
			this.LastMouseArgs = e.Location;
		}

		public virtual void OnMouseLeave(CanvasElementEventArgs e)
		{
			this.OnMouseLeaveDefault(e);
		}

		protected void OnMouseLeaveDefault(CanvasElementEventArgs e)
		{
		}

		public virtual void OnMouseClick(CanvasElementMouseEventArgs e)
		{
			this.OnMouseClickDefault(e);
		}

		protected void OnMouseClickDefault(CanvasElementMouseEventArgs e)
		{
		}

		public virtual void OnMouseDoubleClick(CanvasElementMouseEventArgs e)
		{
			this.OnMouseDoubleClickDefault(e);
		}

		/// <summary>
		/// Clears the pressed state so that a double click does not leave the control capturing.
		/// </summary>
		protected void OnMouseDoubleClickDefault(CanvasElementMouseEventArgs e)
		{
			ShapeCanvasControl objControl = (ShapeCanvasControl)e.PageView.CanvasControl;
			this.SetMouseDownInternal(objControl, false);
		}

		public virtual void OnMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			this.OnMouseCaptureReleasedDefault(e);
		}

		/// <summary>
		/// The flag is cleared before OnCancel so that OnCancel does not try to release a capture
		/// that is already lost. Cancelling happens only if a button was still down.
		/// </summary>
		protected void OnMouseCaptureReleasedDefault(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)(e.PageView);
			objPageView.OnMouseCaptureReleased(e);

			m_bHasMouseCapture = false;

			if (this.IsMouseDown)
			{
				Graphics objGraphics = e.Graphics;
				this.OnCancel(objPageView, objGraphics, false);
			}
		}

		#endregion
		#region Focus

		public virtual void OnGotFocus(VisualElementGotLostFocusEventArgs e)
		{
		}

		public virtual void OnLostFocus(VisualElementGotLostFocusEventArgs e)
		{
		}

		#endregion
		#region QueryIsInputKey

		public virtual void QueryIsInputKey(CanvasElementPreKeyEventArgs e)
		{
			this.QueryIsInputKeyDefault(e);
		}

		protected void QueryIsInputKeyDefault(CanvasElementPreKeyEventArgs e)
		{
		}

		#endregion
		#region QueryIsInputChar

		public virtual void QueryIsInputChar(CanvasElementPreKeyPressEventArgs e)
		{
			this.QueryIsInputCharDefault(e);
		}

		protected void QueryIsInputCharDefault(CanvasElementPreKeyPressEventArgs e)
		{
		}

		#endregion
		#region Key Events

		public virtual void OnKeyDown(CanvasElementKeyEventArgs e)
		{
			this.OnKeyDownDefault(e);
		}

		protected void OnKeyDownDefault(CanvasElementKeyEventArgs e)
		{
		}

		public virtual void OnKeyUp(CanvasElementKeyEventArgs e)
		{
			this.OnKeyUpDefault(e);
		}

		protected void OnKeyUpDefault(CanvasElementKeyEventArgs e)
		{
		}

		public virtual void OnKeyPress(CanvasElementKeyPressEventArgs e)
		{
			this.OnKeyPressDefault(e);
		}

		protected void OnKeyPressDefault(CanvasElementKeyPressEventArgs e)
		{
		}

		#endregion
		#region Drag Events

		public virtual void OnDragEnter(DropTargetElementDragEventArgs e)
		{
			// Default: Do nothing.
		}

		public virtual void OnDragOver(DropTargetElementDragEventArgs e)
		{
			this.OnDragOverDefault(e);
		}

		/// <summary>
		/// Stores the drag's page location as the last pointer position.
		/// </summary>
		public virtual void OnDragOverDefault(DropTargetElementDragEventArgs e)
		{
			this.LastMouseArgs = e.PageLocation;
		}

		public virtual void OnDragLeave(DropTargetElementEventArgs e)
		{
			// Default: Do nothing.
		}

		public virtual void OnDragDrop(DropTargetElementDragEventArgs e)
		{
			// Default: Do nothing.
		}

		public virtual void OnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e)
		{
		}

		#endregion
		#region Paint

		/// <summary>
		/// Empty by default; overrides can draw into the given drawing context.
		/// </summary>
		public virtual void OnBeforePaint(ShapePageView objPageView, ControlDrawingContext e)
		{
		}

		public virtual void OnAfterPaint(ShapePageView objPageView, ControlDrawingContext e)
		{
		}

		#endregion
		#region OnCancel

		/// <summary>
		/// Order: release capture, stop auto-scroll, clear the pressed state and stored locations,
		/// end editing the first selected shape, optionally cancel in-place editing and clear the
		/// selected tool, then repaint.
		/// </summary>
		public virtual void OnCancel(ShapePageView objPageView, Graphics objGraphics, bool bActivateSelectTool)
		{
			// Release capture.
			if (this.HasMouseCapture)
			{
				this.SetMouseCapture(objPageView, false);
			}

			if (objPageView.IsAutoScrolling)
			{
				objPageView.StopAutoScroll();
			}

			// Delegate.
			ShapeCanvasControl objControl = (ShapeCanvasControl)(objPageView.CanvasControl);
			this.SetMouseDownInternal(objControl, false);
			this.LastMouseArgs = new PointF();
			this.MouseDownArgs = new PointF();

			// End edit.
			if (objPageView.HasSelectedShapes)
			{
				IShape objShape = objPageView.SelectedShapes.GetFirst();
				if (objShape != null)
				{
					this.OnEndEditShape(objShape);
				}
			}

			if (bActivateSelectTool)
			{
				objControl.CancelInPlaceEdit();
				objControl.SelectedTool = null;
			}

			// Refresh.
			objControl.InvalidateCanvas();
		}

		#endregion

		#endregion
	}
}
