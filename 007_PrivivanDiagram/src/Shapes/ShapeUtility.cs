using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Helpers for shapes: the page and layer of a shape, preview shapes, drop targets, adding new
	/// shapes to a page view, paint order and rotation offsets.
	/// </summary>
	public static class ShapeUtility
	{
		#region Delegates
		/// <summary>
		/// Creates a new shape with the given bounds for AddShape.
		/// </summary>
		public delegate IShape AddShapeCreateCallback(ShapePageView objPageView, in RectangleF rcBounds);

		/// <summary>
		/// Loads a shape created by AddShape (for instance with an image).
		/// </summary>
		public delegate void AddShapeLoadCallback(ShapePageView objPageView, IShape objShape);
		#endregion

		#region Page and layer
		/// <summary>
		/// Gets the shape page an element lies on, or null.
		/// </summary>
		public static ShapePage GetPage(this IUIElement objElement)
		{
			return objElement.GetPage<ShapePage>();
		}

		/// <summary>
		/// Gets the shape layer an element lies on, or null.
		/// </summary>
		public static ShapePageLayer GetLayer(this IUIElement objElement)
		{
			ShapePageLayer objLayer;
			UIElementUtility.TryGetAncestorOfType<ShapePageLayer>(objElement, true, out objLayer);
			return objLayer;
		}

		/// <summary>
		/// Gets the number of shapes of a layer that can be selected.
		/// </summary>
		public static int GetSelectableItemCount(ShapePageLayer objLayer)
		{
			if (objLayer.AreShapesSelectable == false || objLayer.SupportsChildren == false || objLayer.HasChildren == false)
				return 0;

			int intCount = 0;
			ShapeCollection objShapes = objLayer.Shapes;
			for (int i = 0; i < objShapes.Count; i++)
			{
				IShape objShape = objShapes[i];
				if (objShape.IsSelectable && IsPreview(objShape) == false && objShape.Visibility == ECanvasElementVisibility.Visible)
					intCount++;
			}
			return intCount;
		}
		#endregion

		#region Preview
		/// <summary>
		/// Gets a value indicating whether a shape is a preview (a stand-in shown while another
		/// shape is dragged, resized or rotated).
		/// </summary>
		public static bool IsPreview(this IShape objShape)
		{
			return objShape is IPreviewShape;
		}
		#endregion

		#region Drop target
		/// <summary>
		/// Gets the shape that takes drops for a shape: the shape itself or its nearest ancestor
		/// shape that allows drops.
		/// </summary>
		public static bool TryGetDropTarget(this IShape objShape, out IShape objOutDropTarget)
		{
			IShape objCurrent = objShape;
			while (objCurrent != null)
			{
				if (objCurrent.AllowDrop && IsPreview(objCurrent) == false)
				{
					objOutDropTarget = objCurrent;
					return true;
				}
				objCurrent = objCurrent.Parent as IShape;
			}

			objOutDropTarget = null;
			return false;
		}

		/// <summary>
		/// Replaces a drop target that does not allow drops by its nearest ancestor that does.
		/// </summary>
		public static void EnsureValidDropTarget(ref IDropTargetElement objDropTarget)
		{
			ICanvasElement objCurrent = objDropTarget;
			while (objCurrent != null)
			{
				IDropTargetElement objTarget = objCurrent as IDropTargetElement;
				if (objTarget != null && objTarget.AllowDrop)
				{
					objDropTarget = objTarget;
					return;
				}
				objCurrent = objCurrent.Parent;
			}
		}

		/// <summary>
		/// Moves a rectangle, in the drop target's client coordinates, inside the drop target's
		/// client area: it is pushed left and up by what it overhangs, but never before the origin.
		/// </summary>
		public static void EnsureVisibleInDropTarget(ref RectangleF rcBounds, ref IDropTargetElement objDropTarget)
		{
			if (objDropTarget == null || objDropTarget.SupportsClientRectangle == false)
				return;

			RectangleF rcClient = objDropTarget.ClientRectangle;
			if (rcClient.Width <= 0f || rcClient.Height <= 0f)
				return;

			float fltX = Math.Min(rcBounds.X, rcClient.Right - rcBounds.Width);
			float fltY = Math.Min(rcBounds.Y, rcClient.Bottom - rcBounds.Height);
			rcBounds.X = Math.Max(fltX, rcClient.X);
			rcBounds.Y = Math.Max(fltY, rcClient.Y);
		}

		/// <summary>
		/// Draws the feedback of a shape that is the target of a drop: its outline in the
		/// highlight colour, two pixels wide at any zoom.
		/// </summary>
		public static void DrawDropTracker(Graphics objGraphics, ShapePageView objPageView, IShape objShape)
		{
			RectangleF rcBounds = objShape.RelativeNormalizedBounds;
			if (rcBounds.Width <= 0f || rcBounds.Height <= 0f)
				return;

			float fltPenWidth = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, 2f, new GraphicsDpiProvider(objGraphics));
			SmoothingMode intOldSmoothingMode = objGraphics.SmoothingMode;
			objGraphics.SmoothingMode = SmoothingMode.None;
			using (Pen objPen = new Pen(SystemColors.Highlight, fltPenWidth))
			{
				objGraphics.DrawRectangle(objPen, rcBounds.X, rcBounds.Y, rcBounds.Width, rcBounds.Height);
			}
			objGraphics.SmoothingMode = intOldSmoothingMode;
		}
		#endregion

		#region Add
		/// <summary>
		/// Adds a new shape of size szDefaultSizeF at objGrabPoint (its top-left corner, in the
		/// drop target's client coordinates) to the drop target, as intOptions says; with
		/// SupportUndo the addition is one transaction named strTransactionName. Returns the shape.
		/// </summary>
		public static IShape AddShape(ShapePageView objPageView, PointF objGrabPoint, ScaleUnitSizeF szDefaultSizeF, IDropTargetElement objDropTarget,
			string strTransactionName, EAddShapeOptions intOptions, AddShapeCreateCallback objCreateCallback, AddShapeLoadCallback objLoadCallback = null)
		{
			if (objPageView == null)
				throw new ArgumentNullException(nameof(objPageView));
			if (objCreateCallback == null)
				throw new ArgumentNullException(nameof(objCreateCallback));

			ShapePage objPage = objPageView.Page;
			if (objDropTarget == null)
			{
				IDropTargetElement objLayer;
				if (objPageView.TryGetDropTargetLayer(out objLayer) == false)
					throw new InvalidOperationException("The page has no layer that takes new shapes.");
				objDropTarget = objLayer;
			}
			EnsureValidDropTarget(ref objDropTarget);

			UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(objPageView);
			UITransaction objTransaction = (intOptions & EAddShapeOptions.SupportUndo) == EAddShapeOptions.SupportUndo
				? objUIManager.CreateTransaction(strTransactionName)
				: null;
			try
			{
				RectangleF rcBounds = new RectangleF(objGrabPoint, szDefaultSizeF.ChangeUnit(objPage.Unit).Size);
				if ((intOptions & EAddShapeOptions.EnsureVisibleInDropTarget) == EAddShapeOptions.EnsureVisibleInDropTarget)
					EnsureVisibleInDropTarget(ref rcBounds, ref objDropTarget);

				IShape objShape = objCreateCallback(objPageView, in rcBounds);
				objDropTarget.Children.Add(objShape);

				if (objLoadCallback != null)
					objLoadCallback(objPageView, objShape);

				if ((intOptions & EAddShapeOptions.BringToFront) == EAddShapeOptions.BringToFront)
					BringToFront(objUIManager, objPageView, objShape);

				if ((intOptions & EAddShapeOptions.Current) != EAddShapeOptions.Current)
				{
					bool bDeselect = (intOptions & EAddShapeOptions.DeselectCurrentShapes) == EAddShapeOptions.DeselectCurrentShapes;
					if ((intOptions & (EAddShapeOptions.SelectNewShape | EAddShapeOptions.SelectionAppend)) != EAddShapeOptions.None)
						objPageView.SelectedShapes.Select(objUIManager, objShape, bDeselect == false);
					else if (bDeselect)
						objPageView.SelectedShapes.ClearSelection(objUIManager);
				}

				if ((intOptions & EAddShapeOptions.ActivatePageView) == EAddShapeOptions.ActivatePageView)
				{
					CanvasControl objControl = objPageView.CanvasControl as CanvasControl;
					if (objControl != null && objControl.CanFocus)
						objControl.Focus();
				}

				if (objTransaction != null)
					objTransaction.Commit();

				return objShape;
			}
			finally
			{
				if (objTransaction != null)
				{
					// A transaction left open by an exception is cancelled when disposed.
					objTransaction.Dispose();
				}
			}
		}

		/// <summary>
		/// Puts a shape on top of its siblings.
		/// </summary>
		public static void BringToFront(UIManager objUIManager, ShapePageView objPageView, IShape objShape)
		{
			ICanvasElement objParent = objShape.Parent;
			if (objParent != null)
			{
				int intLast = objParent.Children.Count - 1;
				if (objShape.Index != intLast)
					objShape.Index = intLast;
			}
		}

		/// <summary>
		/// Deletes the children of an element (undoably, through the UI manager).
		/// </summary>
		public static void DeleteChildren(UIManager objUIManager, IUIElement objElement)
		{
			UIElementUtility.DeleteChildren(objUIManager, objElement);
		}
		#endregion

		#region Rotation
		/// <summary>
		/// Gets how far bounds changed from rcOldBounds to rcNewBounds must move so that a shape
		/// rotated by fltRotation (degrees, about its centre) keeps its unchanged parts in place:
		/// the centre shift turned by the rotation, less the centre shift itself.
		/// </summary>
		public static PointF GetRotationOffset(float fltRotation, RectangleF rcOldBounds, RectangleF rcNewBounds)
		{
			float fltDeltaX = (rcNewBounds.X + rcNewBounds.Width / 2f) - (rcOldBounds.X + rcOldBounds.Width / 2f);
			float fltDeltaY = (rcNewBounds.Y + rcNewBounds.Height / 2f) - (rcOldBounds.Y + rcOldBounds.Height / 2f);

			double dblRadians = fltRotation * Math.PI / 180.0;
			double dblCos = Math.Cos(dblRadians);
			double dblSin = Math.Sin(dblRadians);
			float fltRotatedX = (float)(fltDeltaX * dblCos - fltDeltaY * dblSin);
			float fltRotatedY = (float)(fltDeltaX * dblSin + fltDeltaY * dblCos);

			return new PointF(fltRotatedX - fltDeltaX, fltRotatedY - fltDeltaY);
		}
		#endregion
	}
}
