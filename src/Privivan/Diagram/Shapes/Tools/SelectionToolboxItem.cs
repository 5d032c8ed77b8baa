using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Privivan.ComponentModel;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Tools
{
	/// <summary>
	/// The default tool of a shape canvas: a click selects the shape under the mouse (with Ctrl
	/// it is added or removed), a drag moves the selected shapes, a drag on a drag handle resizes
	/// or rotates its shape, a drag on empty space selects with a rectangle, and drags from
	/// outside go to the drop target under the mouse.
	/// </summary>
	public class SelectionToolboxItem : ToolboxItem
	{
		#region Types
		private enum EDragMode : byte
		{
			None,
			Move,
			Resize,
			Rectangle
		}
		#endregion

		#region Constants
		/// <summary>
		/// Pixels the mouse must travel before a press becomes a drag.
		/// </summary>
		private const float DragThresholdInPixels = 3f;

		private const EVisualElementHitTestOptions SelectHitTestOptions =
			EVisualElementHitTestOptions.IsVisible | EVisualElementHitTestOptions.IsSelectable | EVisualElementHitTestOptions.GeometryPath;
		#endregion

		#region Vars
		private EDragMode m_intDragMode = EDragMode.None;
		private bool m_bHasDragStarted;
		private bool m_bIsPlacingShapes;
		private ShapeDragHandleDescriptor m_objDragHandle;
		private RectangleF m_rcDragHandleStartBounds;
		private float m_fltDragHandleStartRotation;
		private SizeF m_szDragHandleAspectRatio;
		private UITransaction m_objTransaction;
		private RectangleF? m_rcSelectionRectangle;
		private Dictionary<IShape, PointF> m_objMoveStartLocations;
		private SizeF m_szLayoutShift;
		#endregion

		public SelectionToolboxItem()
		{
		}

		#region Hit test
		private static IShape HitTestShapeInternal(ShapePageView objPageView, Graphics objGraphics, PointF pntPageLocation)
		{
			float fltBorder = objPageView.GetHitTestBorderInZoomedScaleUnits(new GraphicsDpiProvider(objGraphics));
			return objPageView.Page.Layers.HitTest(objPageView, objGraphics, pntPageLocation, fltBorder, SelectHitTestOptions);
		}

		/// <summary>
		/// Gets the drag handle of a selected shape under the mouse; the first selected shape answers
		/// first (the crop frame before the crop image it lies on).
		/// </summary>
		private static bool TryHitTestDragHandleInternal(ShapePageView objPageView, Graphics objGraphics, PointF pntPageLocation, out ShapeDragHandleDescriptor objOutHandle)
		{
			if (objPageView.HasSelectedShapes)
			{
				IShape[] arrSelected = objPageView.SelectedShapes.ToArray();
				for (int i = 0; i < arrSelected.Length; i++)
				{
					IShape objShape = arrSelected[i];
					if (objShape.SupportsDesigner == false || objShape.Locked)
						continue;

					object objHandle = objShape.Designer.HitTestDragHandle(objGraphics, objPageView, pntPageLocation);
					if (objHandle != null)
					{
						objOutHandle = new ShapeDragHandleDescriptor(objShape, objHandle, EShapeMoveHandleToOptions.None);
						return true;
					}
				}
			}

			objOutHandle = null;
			return false;
		}
		#endregion

		#region Transaction
		private void BeginTransactionInternal(CanvasPageView objPageView, string strDescription)
		{
			if (m_objTransaction == null)
				m_objTransaction = UIManagerUtility.GetRequiredUIManager(objPageView).CreateTransaction(strDescription);
		}

		private void EndTransactionInternal(bool bCommit)
		{
			UITransaction objTransaction = m_objTransaction;
			m_objTransaction = null;
			if (objTransaction != null)
			{
				if (bCommit)
					objTransaction.Commit();
				else
					objTransaction.Cancel();
				objTransaction.Dispose();
			}
		}
		#endregion

		#region Mouse
		/// <summary>
		/// The mouse event of a shape: the location in the shape's coordinates, the page location
		/// beside it.
		/// </summary>
		private static ShapePageMouseEventArgs CreateShapeMouseEventArgsInternal(ShapePageView objPageView, IShape objShape, CanvasElementMouseEventArgs e)
		{
			PointF pntShapeLocation = objPageView.Page.PageToElement(objShape, ETransformOptions.None, e.Location);
			return new ShapePageMouseEventArgs(objShape, objPageView, e.Graphics, e.Button, e.Clicks, e.ControlLocation, e.Location, pntShapeLocation, e.Delta, e.Cursor, EShapeHitTest.Shape, e.Handled);
		}

		/// <summary>
		/// A press on a shape goes to the shape, then to the control's ShapeMouseDown.
		/// </summary>
		private static void OnShapeMouseDownInternal(ShapePageView objPageView, IShape objShape, CanvasElementMouseEventArgs e)
		{
			ShapePageMouseEventArgs objShapeArgs = CreateShapeMouseEventArgsInternal(objPageView, objShape, e);
			objShape.OnMouseDown(objShapeArgs);
			((ShapeCanvasControl)objPageView.CanvasControl).FireOnShapeMouseDown(objShapeArgs);
			e.Handled = objShapeArgs.Handled;
		}

		public override void OnMouseDown(CanvasElementMouseEventArgs e)
		{
			base.OnMouseDown(e);

			ShapePageView objPageView = (ShapePageView)e.PageView;
			Graphics objGraphics = e.Graphics;
			UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(objPageView);

			if (e.Button != MouseButtons.Left)
			{
				// Another button selects the shape under the mouse unless it is selected already
				// and tells the shape and the control (a right click opens the shape's menu).
				IShape objHitShape = HitTestShapeInternal(objPageView, objGraphics, e.Location);
				if (objHitShape != null)
				{
					if (objPageView.SelectedShapes.Contains(objHitShape) == false)
						objPageView.SelectedShapes.Select(objUIManager, objHitShape, false);
					OnShapeMouseDownInternal(objPageView, objHitShape, e);
				}
				return;
			}

			m_bHasDragStarted = false;

			ShapeDragHandleDescriptor objHandle;
			if (TryHitTestDragHandleInternal(objPageView, objGraphics, e.Location, out objHandle))
			{
				this.BeginResizeInternal(objGraphics, objPageView, objHandle);
				return;
			}

			IShape objShape = HitTestShapeInternal(objPageView, objGraphics, e.Location);
			if (objShape != null)
			{
				if (objPageView.AllowMultiselect)
				{
					// Ctrl toggles the shape in the selection.
					if (objPageView.SelectedShapes.Contains(objShape))
					{
						// The selection block's two halves are one undo step.
						using (UITransaction objTransaction = objUIManager.CreateTransaction("Selection changed"))
						{
							using (UIUndoSelectedShapes.Begin(objUIManager, objPageView))
								objPageView.SelectedShapes.Remove(objShape);
							objTransaction.Commit();
						}
					}
					else
					{
						objPageView.SelectedShapes.Select(objUIManager, objShape, true);
					}
				}
				else if (objPageView.SelectedShapes.Contains(objShape) == false)
				{
					objPageView.SelectedShapes.Select(objUIManager, objShape, false);
				}

				OnShapeMouseDownInternal(objPageView, objShape, e);
				m_intDragMode = objShape.Locked ? EDragMode.None : EDragMode.Move;
			}
			else
			{
				// A press on no shape goes to the page's layers (the crop layer ends cropping on it).
				((IVisualElement)objPageView.Page).OnMouseDown(e);
				if (e.Handled)
					return;

				if (objPageView.AllowMultiselect == false && objPageView.AllowMultiselectRectangle == false)
					objPageView.SelectedShapes.ClearSelection(objUIManager);

				m_intDragMode = EDragMode.Rectangle;
				m_rcSelectionRectangle = new RectangleF(e.Location, SizeF.Empty);
			}

			this.SetMouseCapture(objPageView, true);
		}

		/// <summary>
		/// Starts resizing or rotating a shape by one of its drag handles (also used by the tools
		/// that draw a new shape).
		/// </summary>
		internal void BeginResizeInternal(Graphics objGraphics, ShapePageView objPageView, ShapeDragHandleDescriptor objDragHandle)
		{
			m_intDragMode = EDragMode.Resize;
			m_objDragHandle = objDragHandle;
			m_rcDragHandleStartBounds = objDragHandle.Shape.Bounds;
			m_fltDragHandleStartRotation = objDragHandle.Shape.Rotation;
			m_szDragHandleAspectRatio = objDragHandle.Shape.Designer.GetAspectRatioSize(objDragHandle.Options);
			objPageView.DragHandleInternal = objDragHandle;
			this.SetMouseCapture(objPageView, true);
		}

		public override void OnMouseMove(CanvasElementMouseEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			Graphics objGraphics = e.Graphics;

			if (this.IsMouseDown == false)
			{
				this.UpdateHoverInternal(objPageView, objGraphics, e);
				base.OnMouseMove(e);
				this.LastMouseArgs = e.Location;
				return;
			}

			if (m_bHasDragStarted == false)
			{
				float fltThreshold = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, DragThresholdInPixels, new GraphicsDpiProvider(objGraphics));
				PointF pntDown = this.MouseDownArgs;
				if (Math.Abs(e.Location.X - pntDown.X) < fltThreshold && Math.Abs(e.Location.Y - pntDown.Y) < fltThreshold)
					return;
				m_bHasDragStarted = true;
				m_szLayoutShift = SizeF.Empty;
				if (m_intDragMode == EDragMode.Move)
					this.BeginMoveInternal(objPageView);
				objPageView.StartAutoScroll();
			}

			// Placing shapes lays the control out, and the control then repeats the last mouse move:
			// that repeat comes while the shapes are still being placed (their change is not yet
			// told) and is left out.
			if (m_bIsPlacingShapes)
				return;

			// Shapes placed past the paper's top or left edge move the paper down or right on the
			// screen: the mouse is taken less the moves the placements made (measured after each;
			// a scroll still counts), so a held mouse keeps the shapes in place.
			PointF pntLocation = e.Location - m_szLayoutShift;
			m_bIsPlacingShapes = true;
			try
			{
				switch (m_intDragMode)
				{
					case EDragMode.Move:
						this.MoveDraggedShapesInternal(objPageView, pntLocation.X - this.MouseDownArgs.X, pntLocation.Y - this.MouseDownArgs.Y);
						break;
					case EDragMode.Resize:
						this.MoveDragHandleInternal(objPageView, pntLocation);
						break;
					case EDragMode.Rectangle:
						RectangleF rcOld = m_rcSelectionRectangle ?? RectangleF.Empty;
						m_rcSelectionRectangle = RectangleF.FromLTRB(
							Math.Min(this.MouseDownArgs.X, e.Location.X), Math.Min(this.MouseDownArgs.Y, e.Location.Y),
							Math.Max(this.MouseDownArgs.X, e.Location.X), Math.Max(this.MouseDownArgs.Y, e.Location.Y));
						objPageView.InvalidateCanvas(RectangleF.Union(rcOld, m_rcSelectionRectangle.Value));
						break;
				}
				m_szLayoutShift += new SizeF(objPageView.ClientToPage(new GraphicsDpiProvider(objGraphics), e.ControlLocation)) - new SizeF(e.Location);
			}
			finally
			{
				m_bIsPlacingShapes = false;
			}

			base.OnMouseMove(e);
			this.LastMouseArgs = e.Location;
		}

		private void UpdateHoverInternal(ShapePageView objPageView, Graphics objGraphics, CanvasElementMouseEventArgs e)
		{
			ShapeDragHandleDescriptor objHandle;
			if (TryHitTestDragHandleInternal(objPageView, objGraphics, e.Location, out objHandle))
			{
				e.Cursor = objHandle.Shape.Designer.GetHandleCursor(objHandle.Handle);
				return;
			}

			IShape objShape = HitTestShapeInternal(objPageView, objGraphics, e.Location);
			objPageView.UpdateHoverItemInternal(objShape, objGraphics);
			if (objShape != null)
			{
				objShape.OnMouseMove(e);
				PointF pntShapeLocation = objPageView.Page.PageToElement(objShape, ETransformOptions.None, e.Location);
				Cursor objCursor = objShape.GetCursor(objPageView, objGraphics, pntShapeLocation);
				e.Cursor = objCursor ?? (objShape.Locked ? Cursors.Default : Cursors.SizeAll);
			}
			else
			{
				e.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Notes where the selected, unlocked shapes lie when a move by drag starts.
		/// </summary>
		private void BeginMoveInternal(ShapePageView objPageView)
		{
			m_objMoveStartLocations = objPageView.SelectedShapes.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.All)
				.Where(objShape => objShape.Locked == false).ToDictionary(objShape => objShape, objShape => objShape.Location);
		}

		/// <summary>
		/// Places the dragged shapes at their start locations plus the distance the mouse has
		/// travelled since it was pressed, in page units. Placing rather than adding keeps a shape
		/// under the mouse when the same location comes again (the control repeats the last mouse
		/// move after each layout, for instance after a shape has moved).
		/// </summary>
		private void MoveDraggedShapesInternal(ShapePageView objPageView, float fltDeltaX, float fltDeltaY)
		{
			if (m_objMoveStartLocations == null || m_objMoveStartLocations.Count == 0)
				return;

			this.BeginTransactionInternal(objPageView, "Move");
			foreach (KeyValuePair<IShape, PointF> objStart in m_objMoveStartLocations)
				PropertyDescriptorUtility.SetPropertyValue(objStart.Key, "Location", new PointF(objStart.Value.X + fltDeltaX, objStart.Value.Y + fltDeltaY));
			objPageView.SelectedShapes.ClearCachedDragHandlesBounds();
		}

		/// <summary>
		/// Moves the selected, unlocked shapes by a distance in page units (applied in their
		/// parents' coordinates).
		/// </summary>
		private void MoveSelectedShapesInternal(ShapePageView objPageView, float fltDeltaX, float fltDeltaY)
		{
			List<IShape> objShapes = objPageView.SelectedShapes.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.All)
				.Where(objShape => objShape.Locked == false).ToList();
			if (objShapes.Count == 0 || (fltDeltaX == 0f && fltDeltaY == 0f))
				return;

			this.BeginTransactionInternal(objPageView, "Move");
			foreach (IShape objShape in objShapes)
			{
				PointF pntLocation = objShape.Location;
				PropertyDescriptorUtility.SetPropertyValue(objShape, "Location", new PointF(pntLocation.X + fltDeltaX, pntLocation.Y + fltDeltaY));
			}
			objPageView.SelectedShapes.ClearCachedDragHandlesBounds();
		}

		/// <summary>
		/// Moves the dragged handle to a page location: the rotation handle turns the shape about
		/// its centre, any other handle moves the sides it stands for.
		/// </summary>
		private void MoveDragHandleInternal(ShapePageView objPageView, PointF pntPageLocation)
		{
			IShape objShape = m_objDragHandle.Shape;
			object objHandle = m_objDragHandle.Handle;
			ShapePage objPage = objPageView.Page;
			ICanvasElement objParent = objShape.Parent;
			if (objParent == null)
				return;

			this.BeginTransactionInternal(objPageView, objHandle == ShapeDesigner.RotationHandle ? "Rotate" : "Resize");

			// The mouse in the coordinates of the shape's parent, where Bounds lie.
			PointF pntParent = objPage.PageToElement(objParent, ETransformOptions.ElementClient, pntPageLocation);
			RectangleF rcStart = m_rcDragHandleStartBounds;

			if (objHandle == ShapeDesigner.RotationHandle)
			{
				PointF pntCenter = new PointF(rcStart.X + rcStart.Width / 2f, rcStart.Y + rcStart.Height / 2f);
				float fltAngle = (float)(Math.Atan2(pntParent.Y - pntCenter.Y, pntParent.X - pntCenter.X) * 180.0 / Math.PI) + 90f;
				if (objPageView.ShouldSnapToGridOrObjects)
					fltAngle = (float)Math.Round(fltAngle / ShapeDesigner.ROTATION_SNAP_TO_DEGREES) * ShapeDesigner.ROTATION_SNAP_TO_DEGREES;
				fltAngle = ((fltAngle % 360f) + 360f) % 360f;
				PropertyDescriptorUtility.SetPropertyValue(objShape, "Rotation", fltAngle);
				return;
			}

			RectangleF rcNew = GetResizedBoundsInternal(objShape, objHandle, rcStart, pntParent, m_fltDragHandleStartRotation);

			IShapeDesigner objDesigner = objShape.Designer;
			if (objDesigner.ShouldLockAspectRatio(m_objDragHandle.Options) || objShape.LockAspectRatio || objPageView.ShouldLockAspectRatio)
				rcNew = KeepAspectRatioInternal(objHandle, rcStart, m_szDragHandleAspectRatio, rcNew);

			if (objDesigner.AllowNegativeSize == false)
			{
				if (rcNew.Width < 0f) rcNew.Width = 0f;
				if (rcNew.Height < 0f) rcNew.Height = 0f;
			}

			if (objPageView.ShouldSnapToGridOrObjects && objPage.UseGrid)
				objPage.SnapToGrid(ref rcNew);

			// A rotated shape turns about its centre, so the new bounds are shifted to keep the
			// sides that did not move in place.
			if (m_fltDragHandleStartRotation != 0f)
				rcNew.Offset(ShapeUtility.GetRotationOffset(m_fltDragHandleStartRotation, rcStart, rcNew));

			PropertyDescriptorUtility.SetPropertyValue(objShape, "Bounds", rcNew);
			objPageView.SelectedShapes.ClearCachedDragHandlesBounds();
		}

		/// <summary>
		/// Gets the bounds after moving a resize handle to a location in the parent's coordinates;
		/// the location is first turned back by the shape's rotation about its centre.
		/// </summary>
		internal static RectangleF GetResizedBoundsInternal(IShape objShape, object objHandle, RectangleF rcStart, PointF pntParent, float fltRotation)
		{
			PointF pntCenter = new PointF(rcStart.X + rcStart.Width / 2f, rcStart.Y + rcStart.Height / 2f);
			PointF pnt = pntParent;
			if (fltRotation != 0f)
			{
				double dblRadians = -fltRotation * Math.PI / 180.0;
				float fltDX = pntParent.X - pntCenter.X, fltDY = pntParent.Y - pntCenter.Y;
				pnt = new PointF(
					pntCenter.X + (float)(fltDX * Math.Cos(dblRadians) - fltDY * Math.Sin(dblRadians)),
					pntCenter.Y + (float)(fltDX * Math.Sin(dblRadians) + fltDY * Math.Cos(dblRadians)));
			}

			float fltLeft = rcStart.Left, fltTop = rcStart.Top, fltRight = rcStart.Right, fltBottom = rcStart.Bottom;
			if (objHandle == ShapeDesigner.TopLeftHandle || objHandle == ShapeDesigner.MiddleLeftHandle || objHandle == ShapeDesigner.BottomLeftHandle)
				fltLeft = pnt.X;
			if (objHandle == ShapeDesigner.TopRightHandle || objHandle == ShapeDesigner.MiddleRightHandle || objHandle == ShapeDesigner.BottomRightHandle)
				fltRight = pnt.X;
			if (objHandle == ShapeDesigner.TopLeftHandle || objHandle == ShapeDesigner.TopCenterHandle || objHandle == ShapeDesigner.TopRightHandle)
				fltTop = pnt.Y;
			if (objHandle == ShapeDesigner.BottomLeftHandle || objHandle == ShapeDesigner.BottomCenterHandle || objHandle == ShapeDesigner.BottomRightHandle)
				fltBottom = pnt.Y;

			return new RectangleF(fltLeft, fltTop, fltRight - fltLeft, fltBottom - fltTop);
		}

		/// <summary>
		/// Keeps the aspect ratio the designer gives (the start's size for most shapes, the picture's
		/// for a new image): the larger relative change wins, and the side opposite the handle stays
		/// where it was.
		/// </summary>
		internal static RectangleF KeepAspectRatioInternal(object objHandle, RectangleF rcStart, SizeF szAspectRatio, RectangleF rcNew)
		{
			if (szAspectRatio.Width == 0f || szAspectRatio.Height == 0f)
				return rcNew;

			bool bMovesX = objHandle != ShapeDesigner.TopCenterHandle && objHandle != ShapeDesigner.BottomCenterHandle;
			bool bMovesY = objHandle != ShapeDesigner.MiddleLeftHandle && objHandle != ShapeDesigner.MiddleRightHandle;
			float fltScaleX = rcNew.Width / szAspectRatio.Width;
			float fltScaleY = rcNew.Height / szAspectRatio.Height;
			float fltScale = !bMovesY ? fltScaleX : (!bMovesX ? fltScaleY : (Math.Abs(fltScaleX) > Math.Abs(fltScaleY) ? fltScaleX : fltScaleY));

			float fltWidth = szAspectRatio.Width * fltScale;
			float fltHeight = szAspectRatio.Height * fltScale;
			bool bAnchorRight = objHandle == ShapeDesigner.TopLeftHandle || objHandle == ShapeDesigner.MiddleLeftHandle || objHandle == ShapeDesigner.BottomLeftHandle;
			bool bAnchorBottom = objHandle == ShapeDesigner.TopLeftHandle || objHandle == ShapeDesigner.TopCenterHandle || objHandle == ShapeDesigner.TopRightHandle;
			float fltX = bAnchorRight ? rcStart.Right - fltWidth : rcStart.Left;
			float fltY = bAnchorBottom ? rcStart.Bottom - fltHeight : rcStart.Top;
			return new RectangleF(fltX, fltY, fltWidth, fltHeight);
		}

		public override void OnMouseUp(CanvasElementMouseEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;

			if (this.IsMouseDown && e.Button == MouseButtons.Left)
			{
				if (m_intDragMode == EDragMode.Rectangle && m_rcSelectionRectangle.HasValue && m_bHasDragStarted)
				{
					RectangleF rcSelection = m_rcSelectionRectangle.Value;
					List<IShape> objShapes = new List<IShape>();
					ShapePageLayerCollection objLayers = objPageView.Page.Layers;
					for (int i = objLayers.Count - 1; i >= 0; i--)
					{
						ShapePageLayer objLayer = objLayers[i];
						if (objLayer.AreShapesSelectable == false)
							continue;
						bool bStop;
						objLayer.PopulateIntersectsWith(objPageView, in rcSelection, objShapes, SelectHitTestOptions, out bStop);
						if (bStop)
							break;
					}

					// Only shapes lying inside the rectangle are selected.
					objShapes = objShapes.Where(objShape => objShape.IsSelectable && objShape.IsInside(in rcSelection)).ToList();
					bool bAppend = objPageView.AllowMultiselect || objPageView.AllowMultiselectRectangle;
					objPageView.SelectedShapes.Select(UIManagerUtility.GetRequiredUIManager(objPageView), objShapes, bAppend);
					objPageView.InvalidateCanvas(rcSelection);
				}

				if (m_intDragMode == EDragMode.Move && m_bHasDragStarted)
					this.DropDraggedShapesInternal(objPageView, e);

				if (m_intDragMode == EDragMode.Move || m_intDragMode == EDragMode.Resize)
					this.EndTransactionInternal(true);

				if (m_intDragMode == EDragMode.Move && m_bHasDragStarted == false)
				{
					IShape objShape = HitTestShapeInternal(objPageView, e.Graphics, e.Location);
					if (objShape != null)
						objShape.OnMouseUp(e);
				}
			}

			this.EndDragInternal(objPageView);
			base.OnMouseUp(e);
		}

		private void EndDragInternal(ShapePageView objPageView)
		{
			if (m_rcSelectionRectangle.HasValue)
			{
				objPageView.InvalidateCanvas(m_rcSelectionRectangle.Value);
				m_rcSelectionRectangle = null;
			}

			if (m_objDragHandle != null)
			{
				objPageView.DragHandleInternal = null;
				m_objDragHandle = null;
				objPageView.InvalidateCanvas();
			}

			m_intDragMode = EDragMode.None;
			m_bHasDragStarted = false;
			m_objMoveStartLocations = null;
			if (this.HasMouseCapture)
				this.SetMouseCapture(objPageView, false);
			if (objPageView.IsAutoScrolling)
				objPageView.StopAutoScroll();
		}

		public override void OnMouseLeave(CanvasElementEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			objPageView.ClearHoverItemInternal(e.Graphics);
			base.OnMouseLeave(e);
		}

		public override void OnMouseClick(CanvasElementMouseEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			IShape objShape = HitTestShapeInternal(objPageView, e.Graphics, e.Location);
			if (objShape != null)
			{
				ShapePageMouseEventArgs objShapeArgs = CreateShapeMouseEventArgsInternal(objPageView, objShape, e);
				objShape.OnMouseClick(objShapeArgs);
				((ShapeCanvasControl)objPageView.CanvasControl).FireOnShapeMouseClick(objShapeArgs);
				e.Handled = objShapeArgs.Handled;
			}
			base.OnMouseClick(e);
		}

		/// <summary>
		/// A double click goes to the shape under the mouse, or to the layer that takes drops when
		/// there is none (for instance to add a new shape there).
		/// </summary>
		public override void OnMouseDoubleClick(CanvasElementMouseEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			IShape objShape = HitTestShapeInternal(objPageView, e.Graphics, e.Location);
			if (objShape != null)
			{
				ShapePageMouseEventArgs objShapeArgs = CreateShapeMouseEventArgsInternal(objPageView, objShape, e);
				objShape.OnMouseDoubleClick(objShapeArgs);
				((ShapeCanvasControl)objPageView.CanvasControl).FireOnShapeMouseDoubleClick(objShapeArgs);
				e.Handled = objShapeArgs.Handled;
			}
			else
			{
				ShapePageLayer objLayer;
				if (objPageView.TryGetDropTargetLayer(out objLayer))
					((IVisualElement)objLayer).OnMouseDoubleClick(e);
			}
			base.OnMouseDoubleClick(e);
		}

		public override void OnMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			// A lost capture ends the drag; what was moved so far is kept.
			this.EndTransactionInternal(true);
			base.OnMouseCaptureReleased(e);
			this.EndDragInternal((ShapePageView)e.PageView);
		}
		#endregion

		#region Keyboard
		public override void QueryIsInputKey(CanvasElementPreKeyEventArgs e)
		{
			switch (e.KeyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					e.Handled = true;
					break;
			}
			base.QueryIsInputKey(e);
		}

		/// <summary>
		/// Arrow keys move the selected shapes by a grid step (a pixel with Ctrl), Delete deletes
		/// them and Escape ends a drag. A key none of these takes goes to the page's layers, as a
		/// press on no shape does (the crop layer ends cropping on Enter).
		/// </summary>
		public override void OnKeyDown(CanvasElementKeyEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			ShapeCanvasControl objControl = objPageView.CanvasControl as ShapeCanvasControl;

			switch (e.KeyCode)
			{
				case Keys.Delete:
					if (objControl != null && objControl.CanDelete)
					{
						objControl.Delete();
						e.Handled = true;
					}
					break;
				case Keys.Escape:
					if (this.IsMouseDown)
					{
						// The drag ends before its transaction rolls back: putting the shapes back lays the
						// control out, which repeats the last mouse move, and a drag still on moved them again
						// inside the rollback.
						m_intDragMode = EDragMode.None;
						this.EndTransactionInternal(false);
						this.OnCancel(objPageView, e.Graphics, false);
						this.EndDragInternal(objPageView);
						e.Handled = true;
					}
					break;
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					if (objPageView.HasSelectedShapes)
					{
						ShapePage objPage = objPageView.Page;
						SizeF szStep = (e.Control || objPage.UseGrid == false)
							? new SizeF(objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, 1f, new GraphicsDpiProvider(e.Graphics)), objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, 1f, new GraphicsDpiProvider(e.Graphics)))
							: objPage.GridSize;
						float fltDX = e.KeyCode == Keys.Left ? -szStep.Width : (e.KeyCode == Keys.Right ? szStep.Width : 0f);
						float fltDY = e.KeyCode == Keys.Up ? -szStep.Height : (e.KeyCode == Keys.Down ? szStep.Height : 0f);
						this.MoveSelectedShapesInternal(objPageView, fltDX, fltDY);
						this.EndTransactionInternal(true);
						e.Handled = true;
					}
					break;
			}
			if (e.Handled == false)
				((IVisualElement)objPageView.Page).OnKeyDown(e);

			base.OnKeyDown(e);
		}
		#endregion

		#region Drag and drop
		private static void UpdateDropTargetInternal(DropTargetElementDragEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			IDropTargetElement objDropTarget;
			if (objPageView.TryGetDropTarget(e.Graphics, e.PageLocation, out objDropTarget) == false)
				objDropTarget = null;
			objPageView.UpdateDropTargetInternal(e, objDropTarget);
		}

		/// <summary>
		/// Hands the shapes moved by a drag to the drop target under the mouse when that is not
		/// their parent (the tiles for an image dragged onto them, the page's layer for one dragged
		/// out of the tiles), inside the move's transaction. The shapes are hidden from the hit test
		/// meanwhile, so the target is what lies under them; they lie where the drag put them, so
		/// the drop moves them by nothing.
		/// </summary>
		private void DropDraggedShapesInternal(ShapePageView objPageView, CanvasElementMouseEventArgs e)
		{
			if (m_objMoveStartLocations == null || m_objMoveStartLocations.Count == 0)
				return;

			IShape[] arrShapes = m_objMoveStartLocations.Keys.ToArray();
			ShapeCanvasControl objControl = (ShapeCanvasControl)objPageView.CanvasControl;
			using (CustomDataObject objData = objControl.GetDragDataObject(objPageView, arrShapes, e.Location))
			{
				DropTargetElementDragEventArgs objDragArgs = new DropTargetElementDragEventArgs(objPageView, e.Graphics, objData,
					EKeyState.MouseLeft, Control.MousePosition, e.Location, DragDropEffects.Move, DragDropEffects.Move);
				m_bIsPlacingShapes = true;
				try
				{
					foreach (IShape objShape in arrShapes)
						objPageView.SystemHiddenShapes.Add(objShape);
					this.OnDragOver(objDragArgs);
					if (objDragArgs.Effect != DragDropEffects.None && arrShapes.Any(objShape => objShape.Parent != objPageView.DropTarget))
						this.OnDragDrop(objDragArgs);
					else
						this.OnDragLeave(objDragArgs);
				}
				finally
				{
					foreach (IShape objShape in arrShapes)
						objPageView.SystemHiddenShapes.Remove(objShape);
					m_bIsPlacingShapes = false;
				}
			}
		}

		public override void OnDragEnter(DropTargetElementDragEventArgs e)
		{
			UpdateDropTargetInternal(e);
			base.OnDragEnter(e);
		}

		public override void OnDragOver(DropTargetElementDragEventArgs e)
		{
			UpdateDropTargetInternal(e);
			ShapePageView objPageView = (ShapePageView)e.PageView;
			IDropTargetElement objDropTarget = objPageView.DropTarget;
			if (objDropTarget != null)
			{
				objDropTarget.FireOnDragOver(e);
				objPageView.DropTargetEffect = e.Effect;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
			base.OnDragOver(e);
		}

		public override void OnDragLeave(DropTargetElementEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			IDropTargetElement objDropTarget = objPageView.DropTarget;
			if (objDropTarget != null)
				objDropTarget.FireOnDragLeave(e);
			objPageView.ClearDropTarget();
			base.OnDragLeave(e);
		}

		public override void OnDragDrop(DropTargetElementDragEventArgs e)
		{
			UpdateDropTargetInternal(e);
			ShapePageView objPageView = (ShapePageView)e.PageView;
			IDropTargetElement objDropTarget = objPageView.DropTarget;
			if (objDropTarget != null)
				objDropTarget.FireOnDragDrop(e);
			objPageView.ClearDropTarget();
			base.OnDragDrop(e);
		}

		public override void OnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e)
		{
			ShapePageView objPageView = (ShapePageView)e.PageView;
			IDropTargetElement objDropTarget = objPageView.DropTarget;
			if (objDropTarget != null)
				objDropTarget.FireOnGiveFeedback(e);
			base.OnGiveFeedback(e);
		}
		#endregion

		#region Paint
		/// <summary>
		/// Draws the selection rectangle over the canvas while it is dragged.
		/// </summary>
		public override void OnAfterPaint(ShapePageView objPageView, ControlDrawingContext e)
		{
			base.OnAfterPaint(objPageView, e);
			if (m_rcSelectionRectangle.HasValue == false)
				return;

			Graphics objGraphics = e.Graphics;
			RectangleF rcClient = objPageView.PageToClient(new GraphicsDpiProvider(objGraphics), m_rcSelectionRectangle.Value);
			using (Matrix objOldTransform = objGraphics.Transform)
			{
				objGraphics.ResetTransform();
				using (Brush objBrush = new SolidBrush(Color.FromArgb(40, SystemColors.Highlight)))
					objGraphics.FillRectangle(objBrush, rcClient);
				using (Pen objPen = new Pen(SystemColors.Highlight))
				{
					objPen.DashStyle = DashStyle.Dot;
					objGraphics.DrawRectangle(objPen, rcClient.X, rcClient.Y, rcClient.Width, rcClient.Height);
				}
				objGraphics.Transform = objOldTransform;
			}
		}
		#endregion
	}
}
