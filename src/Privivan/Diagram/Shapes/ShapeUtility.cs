using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.ComponentModel;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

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
		/// Gets the number of shapes of a layer or shape that can be selected, with the shapes
		/// inside them that their container lets be selected (the images in tiles, not a group's).
		/// </summary>
		public static int GetSelectableItemCount(IShapeContainer objContainer)
		{
			if (objContainer.AreShapesSelectable == false || objContainer.SupportsChildren == false || objContainer.HasChildren == false)
				return 0;

			int intCount = 0;
			ShapeCollection objShapes = objContainer.Shapes;
			for (int i = 0; i < objShapes.Count; i++)
			{
				IShape objShape = objShapes[i];
				if (objShape.IsSelectable && IsPreview(objShape) == false && objShape.Visibility == ECanvasElementVisibility.Visible)
					intCount += 1 + GetSelectableItemCount(objShape);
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

		#region Drop in container
		/// <summary>
		/// Sets the effect of a drag over a container: dragged shapes are moved (copied with Ctrl)
		/// when the container takes every one of them and is not inside one of them; other data
		/// is copied when a paste handler of the canvas takes it and intOptions allows it.
		/// </summary>
		public static void CanDropInContainer(DropTargetElementDragEventArgs e, IDropTargetElement objContainer,
			EShapeDropInContainerDataObjectFormatOptions intOptions = EShapeDropInContainerDataObjectFormatOptions.UsePreferedItems,
			Predicate<IShape> objFilter = null)
		{
			DragDropEffects intEffect = DragDropEffects.None;
			ShapeCanvasControl objCanvasControl = e.CanvasControl as ShapeCanvasControl;

			if (objCanvasControl != null && objContainer != null && objContainer.AllowDrop)
			{
				using (ICustomDataObject objDataObject = CustomDataObjectUtility.GetCustomDataObject(e.Data))
				{
					IShape[] arrShapes;
					if ((intOptions & EShapeDropInContainerDataObjectFormatOptions.Shapes) == EShapeDropInContainerDataObjectFormatOptions.Shapes &&
						ShapeDragDataUtility.TryGetShapesFromDataObject(objCanvasControl, objDataObject, out arrShapes) &&
						arrShapes != null && arrShapes.Length > 0)
					{
						bool bAllowed = UIElementUtility.IsChildOfAny(objContainer, arrShapes) == false;
						for (int i = 0; i < arrShapes.Length && bAllowed; i++)
						{
							IShape objShape = arrShapes[i];
							bAllowed = ReferenceEquals(objShape, objContainer) == false &&
								objContainer.AllowDropFrom(objShape) && objShape.AllowDropTo(objContainer) &&
								(objFilter == null || objFilter(objShape));
						}

						if (bAllowed)
							intEffect = (e.ShouldCopy || e.AllowMove == false) && e.AllowCopy ? DragDropEffects.Copy : (e.AllowMove ? DragDropEffects.Move : DragDropEffects.None);
					}
					else if ((intOptions & EShapeDropInContainerDataObjectFormatOptions.PasteFormats) == EShapeDropInContainerDataObjectFormatOptions.PasteFormats &&
						e.AllowCopy && objCanvasControl.PasteFormats.CanPaste(objDataObject))
					{
						intEffect = DragDropEffects.Copy;
					}
				}
			}

			e.Effect = intEffect;
			e.Handled = true;
		}

		/// <summary>
		/// Moves shapes into a container by the distance the mouse travelled since it was pressed
		/// (both in page units), snapped to the grid when snapping is on, as one undoable step;
		/// the moved shapes are selected.
		/// </summary>
		public static void DropInContainer<TShape>(UIManager objUIManager, Graphics objGraphics, IShapeSelectionService objSelection, ShapePageView objPageView,
			IDropTargetElement objContainer, IList<TShape> objShapes, in PointF pntMouseDownPageLocation, in PointF pntPageLocation)
			where TShape : IShape
		{
			if (objShapes == null || objShapes.Count == 0)
				return;

			ShapePage objPage = objPageView.Page;
			float fltDeltaX = pntPageLocation.X - pntMouseDownPageLocation.X;
			float fltDeltaY = pntPageLocation.Y - pntMouseDownPageLocation.Y;
			List<IShape> objMoved = new List<IShape>(objShapes.Count);

			using (UITransaction objTransaction = objUIManager.CreateTransaction("Drop"))
			{
				for (int i = 0; i < objShapes.Count; i++)
				{
					IShape objShape = objShapes[i];

					// The shape's corner on the page, moved by the drag.
					PointF pntPage = objShape.Location;
					ICanvasElement objOldParent = objShape.Parent;
					if (objOldParent != null && ReferenceEquals(objOldParent.GetPage(), objPage))
						pntPage = CanvasElementUtility.ElementToParent(objOldParent, objPage, ETransformOptions.ElementClient, pntPage);
					pntPage = new PointF(pntPage.X + fltDeltaX, pntPage.Y + fltDeltaY);

					if (objSelection.ShouldSnapToGridOrObjects && objPage.UseGrid)
						objPage.SnapToGrid(ref pntPage);

					if (ReferenceEquals(objOldParent, objContainer) == false)
					{
						if (objOldParent != null)
							new ShapeNewParentCommand(objUIManager, objShape, objContainer).Execute();
						else
							using (UIObject.IChildCollectionView objView = objContainer.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Add))
								objView.Add(objShape);
					}

					PropertyDescriptorUtility.SetPropertyValue(objShape, "Location", objPage.PageToElement(objContainer, ETransformOptions.ElementClient, pntPage));
					objMoved.Add(objShape);
				}

				objSelection.SelectedShapes.Select(objUIManager, objMoved, false);
				objTransaction.Commit();
			}
		}
		#endregion

		#region Export
		/// <summary>
		/// Paints shapes of one page into a new image: the image covers the shapes' bounds at
		/// screen resolution, scaled down to fit szMaxSize, on clrBackColor.
		/// </summary>
		public static TImage ExportTo<TShape, TImage>(IList<TShape> objShapes, SizeF szMaxSize, Font objFont, Color clrBackColor,
			EShapeExportPaintOptions intPaintOptions, CanvasPageUtility.CreateImageCallback<TImage> objCreateImageCallback)
			where TShape : IShape
			where TImage : Image
		{
			if (objShapes == null || objShapes.Count == 0)
				throw new ArgumentException("No shapes to export.", nameof(objShapes));

			ShapePage objPage = objShapes[0].GetPage();
			if (objPage == null)
				throw new InvalidOperationException("The shapes are not on a page.");

			// The shapes' bounds on the page, in page units and then in screen pixels.
			RectangleF rcPageBounds = RectangleF.Empty;
			for (int i = 0; i < objShapes.Count; i++)
			{
				IShape objShape = objShapes[i];
				RectangleF rcShape = objShape.GetBounds(Privivan.Drawing.Geometry.EElementBoundType2D.TransformedPathBounds);
				ICanvasElement objParent = objShape.Parent;
				if (objParent != null)
					rcShape = CanvasElementUtility.ElementToParent(objParent, objPage, ETransformOptions.ElementClient, rcShape);
				rcPageBounds = i == 0 ? rcShape : RectangleF.Union(rcPageBounds, rcShape);
			}

			Matrix2D mxPage = objPage.GetTransform(ScreenDpiProvider.Default);
			RectangleF rcPixels = mxPage.TransformRectangleF(rcPageBounds);
			SizeF szMaximum = szMaxSize;
			float fltScale = ScaleUtility.ScaleToMaximumF(rcPixels.Size, in szMaximum);

			float fltWidth = Math.Max(1f, rcPixels.Width * fltScale);
			float fltHeight = Math.Max(1f, rcPixels.Height * fltScale);
			TImage objImage = objCreateImageCallback(new SizeF(fltWidth, fltHeight));
			Rectangle rcClip = new Rectangle(0, 0, (int)Math.Ceiling(fltWidth), (int)Math.Ceiling(fltHeight));

			using (Graphics objGraphics = Graphics.FromImage(objImage))
			{
				objGraphics.PageUnit = GraphicsUnit.Pixel;
				objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				objGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				if (ColorUtility.IsTransparent(clrBackColor) == false)
					objGraphics.Clear(clrBackColor);

				// Scale, then move the shapes' corner to the origin, then page units to pixels.
				objGraphics.ScaleTransform(fltScale, fltScale, MatrixOrder.Prepend);
				objGraphics.TranslateTransform(-rcPixels.X, -rcPixels.Y, MatrixOrder.Prepend);
				Matrix2D mxPageOnImage = objPage.GetTransform(new GraphicsDpiProvider(objGraphics));
				objGraphics.MultiplyTransform(ref mxPageOnImage, MatrixOrder.Prepend);

				ECanvasElementPaintOptions intOptions = ECanvasElementPaintOptions.IsExportToImage;
				if ((intPaintOptions & EShapeExportPaintOptions.Connectors) == EShapeExportPaintOptions.Connectors)
					intOptions |= ECanvasElementPaintOptions.ShowConnectors;

				using (ControlDrawingContext objContext = new ControlDrawingContext(objGraphics, in rcClip, EControlDrawingContextOptions.None))
				using (ExportCanvasControlWrapper objHost = new ExportCanvasControlWrapper(objPage, rcClip, objFont, fltScale))
				using (ShapePageView objPageView = (ShapePageView)objPage.CreatePageView(objHost))
				{
					CanvasElementPaintEventArgs objPaintArgs = new CanvasElementPaintEventArgs(objContext, objPageView, intOptions);
					for (int i = 0; i < objShapes.Count; i++)
					{
						IShape objShape = objShapes[i];
						using (Matrix objOldTransform = objGraphics.Transform)
						{
							ICanvasElement objParent = objShape.Parent;
							Matrix2D mxParent;
							if (objParent != null && CanvasElementUtility.TryGetElementToParentTransform(objParent, objPage, ETransformOptions.ElementClient, out mxParent))
								objGraphics.MultiplyTransform(ref mxParent, MatrixOrder.Prepend);
							if (objShape.SupportsTransform)
							{
								Matrix2D mxShape = objShape.GetTransform();
								objGraphics.MultiplyTransform(ref mxShape, MatrixOrder.Prepend);
							}
							objShape.FireOnPaint(new ShapePaintEventArgs(objPaintArgs, EShapePaintState.None));
							objGraphics.Transform = objOldTransform;
						}
					}
				}
			}

			return objImage;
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
				// Added through a view of the children, so the undo engine records the addition.
				using (UIObject.IChildCollectionView objView = objDropTarget.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Add))
					objView.Add(objShape);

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

		/// <summary>
		/// Gets the rotation of an element's coordinate frame on its page: its own rotation and
		/// that of all its ancestors.
		/// </summary>
		private static float GetFrameRotationInternal(ICanvasElement objElement)
		{
			return objElement != null ? VisualElementUtility.GetOuterRotationInDegrees(objElement) : 0f;
		}

		/// <summary>
		/// Gets what changes when a rotated shape of size szSize is moved from the frame of objFrom
		/// into the frame of objTo: the rotation to take off (fltOutRotationDelta, the frames'
		/// difference) and the offset to take off the transformed location (the location of a
		/// rotated rectangle is its unrotated corner, which does not map onto the corner in the
		/// other frame). False when the frames are not both below objAncestor.
		/// </summary>
		private static bool TryGetRotationDeltaAndOffsetInternal(ICanvasElement objAncestor, SizeF szSize, ICanvasElement objFrom, ICanvasElement objTo, out float fltOutRotationDelta, out PointF pntOutOffset)
		{
			Matrix2D mxUnused;
			if (objAncestor == null || objFrom == null || objTo == null ||
				CanvasElementUtility.TryGetElementToElementTransform(objAncestor, objFrom, ETransformOptions.ElementClient, objTo, ETransformOptions.ElementClient, out mxUnused) == false)
			{
				fltOutRotationDelta = 0f;
				pntOutOffset = PointF.Empty;
				return false;
			}

			fltOutRotationDelta = GetFrameRotationInternal(objTo) - GetFrameRotationInternal(objFrom);

			// offset = S/2 - R(-delta) S/2
			float fltHalfWidth = szSize.Width / 2f, fltHalfHeight = szSize.Height / 2f;
			double dblRadians = -fltOutRotationDelta * Math.PI / 180.0;
			float fltRotatedX = (float)(fltHalfWidth * Math.Cos(dblRadians) - fltHalfHeight * Math.Sin(dblRadians));
			float fltRotatedY = (float)(fltHalfWidth * Math.Sin(dblRadians) + fltHalfHeight * Math.Cos(dblRadians));
			pntOutOffset = new PointF(fltHalfWidth - fltRotatedX, fltHalfHeight - fltRotatedY);
			return true;
		}

		/// <summary>
		/// Gets the rotation delta and location offset for objShape moved from the frame of
		/// objFrom into the frame of objTo (see TryGetRotationDeltaAndOffsetInternal).
		/// </summary>
		public static bool TryGetRotationDeltaAndOffset(ICanvasElement objAncestor, IShape objShape, ICanvasElement objFrom, ICanvasElement objTo, out float fltOutRotationDelta, out PointF pntOutOffset)
		{
			return TryGetRotationDeltaAndOffsetInternal(objAncestor, objShape.Size, objFrom, objTo, out fltOutRotationDelta, out pntOutOffset);
		}

		/// <summary>
		/// Gets the rotation delta and location offset for a rectangle given in the frame of
		/// objFrom moved into the frame of objTo on a page.
		/// </summary>
		public static bool TryGetRotationDeltaAndOffset(ShapePage objPage, RectangleF rcBounds, IShape objFrom, ICanvasElement objTo, out float fltOutRotationDelta, out PointF pntOutOffset)
		{
			return TryGetRotationDeltaAndOffsetInternal(objPage, rcBounds.Size, objFrom, objTo, out fltOutRotationDelta, out pntOutOffset);
		}
		#endregion

		#region Handles
		/// <summary>
		/// Gets the polygon of a crop handle at pntHandleLocation on the border of an element of
		/// size szElementSize: for one edge a bar of length fltLength along it, for two edges an L
		/// of two such arms from the corner inward. Across the border the bar reaches from
		/// fltDistance1 to fltDistance2 outward (negative values lie inside).
		/// </summary>
		public static PointF[] GetHandlePolygon(PointF pntHandleLocation, SizeF szElementSize, float fltDistance1, float fltDistance2, float fltLength, ERectangleEdges intEdges)
		{
			float fltNear = Math.Min(fltDistance1, fltDistance2);
			float fltFar = Math.Max(fltDistance1, fltDistance2);
			float fltSignX = szElementSize.Width < 0f ? -1f : 1f;
			float fltSignY = szElementSize.Height < 0f ? -1f : 1f;

			bool bLeft = (intEdges & ERectangleEdges.Left) == ERectangleEdges.Left;
			bool bRight = (intEdges & ERectangleEdges.Right) == ERectangleEdges.Right;
			bool bTop = (intEdges & ERectangleEdges.Top) == ERectangleEdges.Top;
			bool bBottom = (intEdges & ERectangleEdges.Bottom) == ERectangleEdges.Bottom;

			// Unit vectors pointing into the element from the edges named.
			float fltInX = bLeft ? fltSignX : (bRight ? -fltSignX : 0f);
			float fltInY = bTop ? fltSignY : (bBottom ? -fltSignY : 0f);

			if (fltInX != 0f && fltInY != 0f)
			{
				// An L: x along the horizontal edge and y along the vertical edge, both inward;
				// outward offsets are negative in these coordinates.
				PointF[] arrLocal =
				{
					new PointF(-fltFar, -fltFar), new PointF(fltLength, -fltFar), new PointF(fltLength, -fltNear),
					new PointF(-fltNear, -fltNear), new PointF(-fltNear, fltLength), new PointF(-fltFar, fltLength)
				};
				PointF[] arrResult = new PointF[arrLocal.Length];
				for (int i = 0; i < arrLocal.Length; i++)
					arrResult[i] = new PointF(pntHandleLocation.X + arrLocal[i].X * fltInX, pntHandleLocation.Y + arrLocal[i].Y * fltInY);
				return arrResult;
			}

			float fltHalf = fltLength / 2f;
			if (fltInY != 0f)
			{
				// A bar along a horizontal edge.
				return new PointF[]
				{
					new PointF(pntHandleLocation.X - fltHalf, pntHandleLocation.Y - fltFar * fltInY),
					new PointF(pntHandleLocation.X + fltHalf, pntHandleLocation.Y - fltFar * fltInY),
					new PointF(pntHandleLocation.X + fltHalf, pntHandleLocation.Y - fltNear * fltInY),
					new PointF(pntHandleLocation.X - fltHalf, pntHandleLocation.Y - fltNear * fltInY)
				};
			}

			// A bar along a vertical edge; without edges the bar stands as on a left edge.
			float fltDirX = fltInX != 0f ? fltInX : 1f;
			return new PointF[]
			{
				new PointF(pntHandleLocation.X - fltFar * fltDirX, pntHandleLocation.Y - fltHalf),
				new PointF(pntHandleLocation.X - fltNear * fltDirX, pntHandleLocation.Y - fltHalf),
				new PointF(pntHandleLocation.X - fltNear * fltDirX, pntHandleLocation.Y + fltHalf),
				new PointF(pntHandleLocation.X - fltFar * fltDirX, pntHandleLocation.Y + fltHalf)
			};
		}
		#endregion
	}
}
