/*
 * Provides the editing behaviour attached to one shape: drawing its selection tracker and drag
 * handles, hit testing the shape, its children, its handles and its connection points, clamping
 * mouse positions while resizing, and picking resize cursors that follow the shape's rotation.
 * Every instance method works on the single shape held in m_objShape, which Dispose clears.
 * Handles are compared by reference against the static ShapeDragHandle instances, so drawing, hit
 * testing, edge lookup and cursor lookup all depend on those exact objects. Drawing and hit
 * testing place handles the same way: location from the shape's Bounds, then a centred rectangle,
 * then an offset by the NormalizedBounds origin. CreateInstance picks the designer class for a
 * shape type through its ShapeDesignerAttribute and caches the choice per type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using Privivan.Resource;
using System.ComponentModel.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Design
{
	#region public abstract class ShapeDesigner : IShapeDesigner, IServiceProvider

	public abstract class ShapeDesigner : DisposableObject, IShapeDesigner, IServiceProvider
	{
		#region Constants

		/// <summary>
		/// Mouse positions are clamped to this range on both axes by
		/// SnapMouseLocationToCanvasBounds, which keeps dragged shapes within the same fixed range.
		/// </summary>
		public const float LocationMinValue = -5.368709E+08f;
		public const float LocationMaxValue = 5.368709E+08f;

		#endregion

		#region Properties / Fields

		#region ConnectionCursor / ConnectionPointCursorDefault

		/// <summary>
		/// Loaded once when the type is initialised, and returned by GetConnectionPointCursor when
		/// a connection is allowed.
		/// </summary>
		private static readonly Cursor s_objConnectionCursor = UIResourceManager.GetCursor<ShapeDesigner>("copy_button");

		public static Cursor ConnectionPointCursorDefault
		{
			get
			{
				return Cursors.Cross;
			}
		}

		#endregion

		#region TopLeft .. RotationHandle

		/// <summary>
		/// Handles are compared by reference everywhere in this class, so subclasses must pass
		/// these same instances rather than new ones with equal names.
		/// </summary>
		public static readonly ShapeDragHandle TopLeftHandle = new ShapeDragHandle("TopLeft Handle");
		public static readonly ShapeDragHandle TopCenterHandle = new ShapeDragHandle("TopCenter Handle");
		public static readonly ShapeDragHandle TopRightHandle = new ShapeDragHandle("TopRight Handle");
		public static readonly ShapeDragHandle MiddleLeftHandle = new ShapeDragHandle("MiddleLeft Handle");
		public static readonly ShapeDragHandle MiddleRightHandle = new ShapeDragHandle("MiddleRight Handle");
		public static readonly ShapeDragHandle BottomLeftHandle = new ShapeDragHandle("BottomLeft Handle");
		public static readonly ShapeDragHandle BottomCenterHandle = new ShapeDragHandle("BottomCenter Handle");
		public static readonly ShapeDragHandle BottomRightHandle = new ShapeDragHandle("BottomRight Handle");
		public static readonly ShapeDragHandle RotationHandle = new ShapeDragHandle("Rotation Handle");

		#endregion

		#region *Handles

		public static readonly object[] NoHandles = new object[0];
		/// <summary>
		/// Order matters: handles are drawn in this order, so later ones paint over earlier ones,
		/// while HitTestDragHandle returns the first one in the array whose rectangle contains the
		/// mouse.
		/// </summary>
		public static readonly object[] DefaultHandles = new object[]
			{
				TopLeftHandle, TopCenterHandle, TopRightHandle, MiddleLeftHandle, 
				MiddleRightHandle, BottomRightHandle, BottomCenterHandle, 
				BottomLeftHandle, RotationHandle
			};
		public static readonly object[] NoRotationHandles = new object[]
			{
				TopLeftHandle, TopCenterHandle, TopRightHandle, MiddleLeftHandle,
				MiddleRightHandle, BottomRightHandle, BottomCenterHandle, BottomLeftHandle
			};
		/// <summary>
		/// Only corner handles are listed here; SnapMouseLocationToAspectRatio accepts only corner
		/// edge combinations and throws for a single edge.
		/// </summary>
		public static readonly object[] AspectRatioHandles = new object[]
			{
				TopLeftHandle, TopRightHandle, BottomRightHandle, BottomLeftHandle, RotationHandle
			};
		public static readonly object[] AspectRatioNoRotationHandles = new object[]
			{
				TopLeftHandle, TopRightHandle, BottomRightHandle, BottomLeftHandle
			};

		#endregion

		public const float ROTATION_SNAP_TO_DEGREES = 15;

		public const float DragHandleSizeInPixels = 10;

		public const float RotateHandleOffsetInPixels = 25;

		/// <summary>
		/// The shape this designer edits; it becomes null after Dispose, and any member that reads
		/// Shape will then fail.
		/// </summary>
		private IShape m_objShape;

		#region Constructor

		/// <summary>
		/// Designers are normally created through CreateInstance, which passes the shape on to
		/// ShapeDesignerAttribute.CreateInstance.
		/// </summary>
		public ShapeDesigner(IShape objShape)
		{
			m_objShape = objShape;
		}

		#endregion

		#region public IShape Shape

		public IShape Shape
		{
			get
			{
				return m_objShape;
			}
		}

		/// <summary>
		/// Returns the shape or unwrapps a PreviewShape and returns the SourceShape.
		/// </summary>
		protected IShape GetSourceShape(IShape objShape)
		{
			IPreviewShape objPreviewShape = objShape as IPreviewShape;
		    return objPreviewShape != null ? objPreviewShape.SourceShape : objShape;
		}

		#endregion

		#endregion

		#region Methods

		#region public abstract PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform);

		/// <summary>
		/// Each concrete designer builds its own preview shape; HitTestDefault returns null for
		/// previews and GetHandleCursorDefault gives them a different rotate cursor.
		/// </summary>
		public abstract PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform);

		#endregion
		
		#region public static void DrawTracker( ... )

		/// <summary>
		/// Draws a dashed border at the current origin of the graphics with the size of the shape's
		/// NormalizedBounds, because the translation by -X,-Y cancels the rectangle's own X,Y. The
		/// pen width is one pixel converted into the view's zoomed units.
		/// </summary>
		public static void DrawSelectedBorderRectangle(Graphics objGraphics, ShapePageView objPageView, IShape objShape)
		{
		    ShapePage objPage = objPageView.Page;
			System.Drawing.Drawing2D.SmoothingMode oldSmoothingMode = objGraphics.SmoothingMode;
			objGraphics.SmoothingMode = SmoothingMode.None;

			float fltZoomedPenWidth = objPageView.GetZoomedScaleUnitsFrom(
				EScaleUnit.Pixel,
				1,
				new GraphicsDpiProvider(objGraphics)
				);
			using (System.Drawing.Pen objBorderPen = new Pen(Color.Black, fltZoomedPenWidth))
			{
				PenUtility.SetPenDashStyle(objBorderPen, DashStyle.Dash, fltZoomedPenWidth);

				RectangleF rcBounds = objShape.NormalizedBounds;
				// The translation is undone after the try block; both caught GDI+ exceptions are
				// swallowed, so the graphics transform is restored for those failures as well.
				objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);
				
				try
				{
					objGraphics.DrawRectangle(objBorderPen, ref rcBounds);
				}
				catch (System.Runtime.InteropServices.ExternalException)
				{
					// GDI+ can throw a exception if Height and Width are very small values
				}
				catch (System.OverflowException)
				{
					// GDI+ can throw a exception if Height and Width are very small values
				}

				objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);
			}
			// The caller's smoothing mode is put back so later drawing is not affected.
			objGraphics.SmoothingMode = oldSmoothingMode;
		}

		/// <summary>
		/// Instance shortcut that draws the border for this designer's own shape.
		/// </summary>
		protected void DrawSelectedBorderRectangle(Graphics objGraphics, ShapePageView objPageView)
		{
			IShape objShape = Shape;
				
			DrawSelectedBorderRectangle(
				objGraphics,
				objPageView,
				objShape);
		}

		/// <summary>
		/// Internal entry point that forwards to the protected virtual DrawTracker, so overrides in
		/// subclasses still apply when the page view calls it.
		/// </summary>
		internal void DrawTrackerInternal(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
		{
			DrawTracker(objGraphics, objPageView, intState);
		}

		protected virtual void DrawTracker(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
		{
			DrawDragHandles(objGraphics, objPageView, intState);
		}

		/// <summary>
		/// Draws nothing unless the tracker state is Selected or Active. With handles, each handle
		/// is drawn as a white filled square with a black outline, and the rotation handle as a
		/// circle joined to the top edge by a line. With no handles, a solid blue border is drawn
		/// instead, three pixels outside the shape.
		/// </summary>
		protected virtual void DrawDragHandles(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
		{
			if (intState == ETrackerState.Selected || intState == ETrackerState.Active)
			{
				ShapePage objPage = objPageView.Page;
				System.Drawing.Drawing2D.SmoothingMode oldSmoothingMode = objGraphics.SmoothingMode;
				// Page units in pixels get no smoothing, so handle edges stay on whole pixels;
				// other page units are antialiased.
				if (objPage.Unit == EScaleUnit.Pixel)
				{
					objGraphics.SmoothingMode = SmoothingMode.None;
				}
				else
				{
					objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				}

				// Goes through the virtual GetHandles, so a designer that returns NoHandles gets
				// the blue border branch below.
				object[] objHandles = GetHandlesInternal(EShapeHandleOptions.None);
				if (objHandles != null && objHandles.Length > 0)
				{
					using (Brush objBrush = new SolidBrush(Color.White))
					{
						float fltZoomedPenWidth = objPageView.GetZoomedScaleUnitsFrom(
							EScaleUnit.Pixel,
							1,
							new GraphicsDpiProvider(objGraphics)
							);
						using (System.Drawing.Pen objPen = new Pen(Color.Black, fltZoomedPenWidth))
						{
							IShape objShape = this.Shape;
							RectangleF rcBounds = objShape.Bounds;
							RectangleF rcNormalizedBounds = objShape.NormalizedBounds;
							SizeF szHandleSizeF = GetHandleSizeF(objPageView, objGraphics);
							for (int i = 0; i < objHandles.Length; i++)
							{
								object objHandle = objHandles[i];
								RectangleF rcHandle = GetHandleRectangleF(objPageView, objGraphics, objHandle, szHandleSizeF);
								// Handle locations come from Bounds, while the graphics origin
								// sits at the NormalizedBounds top-left, so each rectangle is
								// shifted by that origin; HitTestDragHandle applies the same
								// shift.
								rcHandle.Offset(-rcNormalizedBounds.X, -rcNormalizedBounds.Y);

								if (objHandle == RotationHandle)
								{
									// The connector line starts at the top-centre position; when
									// the top-centre handle is also drawn, the start moves up by
									// half a handle so the line begins at that handle's outer
									// edge. Math.Sign of the height flips the direction for a
									// shape with negative height.
									PointF pntTopCenter = GetHandleLocation(objPageView, objGraphics, TopCenterHandle);
									PointUtility.OffsetF(ref pntTopCenter, -rcNormalizedBounds.X, -rcNormalizedBounds.Y);
									if (ContainsHandle(TopCenterHandle, EShapeHandleOptions.None))
									{
										pntTopCenter.Y -= rcHandle.Height / 2 * Math.Sign(rcBounds.Height);
									}
									objGraphics.DrawLine(objPen, pntTopCenter, rcHandle.GetBottomCenter());
									objGraphics.FillEllipse(objBrush, rcHandle);
									objGraphics.DrawEllipse(objPen, rcHandle);
								}
								else
								{
									objGraphics.FillRectangle(objBrush, rcHandle);
									objGraphics.DrawRectangle(objPen, ref rcHandle);
								}
							}
						}
					}
				}
				else
				{
					GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
					float fltZoomedPenWidth = objPageView.GetZoomedScaleUnitsFrom(
						EScaleUnit.Pixel,
						1,
						objDpiProvider
						);
					using (System.Drawing.Pen objBorderPen = new Pen(Color.Blue, fltZoomedPenWidth))
					{
						objBorderPen.DashStyle = DashStyle.Solid;
						RectangleF rcNormalizedBounds = this.Shape.NormalizedBounds;
						// Frames GetBounds(NormalizedBounds) rather than NormalizedBounds itself,
						// then grows it by a 3-pixel margin on each side; the translation shifts
						// it into the same origin the handles use.
						RectangleF rcOuterBounds = this.Shape.GetBounds(EElementBoundType2D.NormalizedBounds);
						float fltMargin = objPageView.GetZoomedScaleUnitsFrom(
							EScaleUnit.Pixel,
							3,
							objDpiProvider
							);
						RectangleF rcBorder = new RectangleF(
							rcOuterBounds.X - fltMargin,
							rcOuterBounds.Y - fltMargin,
							rcOuterBounds.Width + fltMargin * 2,
							rcOuterBounds.Height + fltMargin * 2
							);
						objGraphics.TranslateTransform(-rcNormalizedBounds.X, -rcNormalizedBounds.Y);
						objGraphics.DrawRectangle(objBorderPen, ref rcBorder);
						objGraphics.TranslateTransform(rcNormalizedBounds.X, rcNormalizedBounds.Y);
					}
				}
				// Restores the smoothing mode chosen by the caller before returning.
				objGraphics.SmoothingMode = oldSmoothingMode;
			}
		}

		#endregion

		#region HitTest

		public virtual bool SupportsDragging(IShape objHitTestDragShape)
		{
			return true;
		}

		public virtual IShape HitTest(ShapePageView objPageView, Graphics objGraphics, in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions)
		{
			return HitTestDefault(objPageView, objGraphics, in pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, intOptions);
		}

		/// <summary>
		/// Returns the shape only when it is not a preview, not hidden by the view's system-hidden
		/// set, not in objIgnore, and its own HitTest accepts the point with the given border
		/// tolerance; otherwise it returns null.
		/// </summary>
		protected IShape HitTestDefault(ShapePageView objPageView, Graphics objGraphics, in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions)
		{
			IShape objShape = this.Shape;
			if (ShapeUtility.IsPreview(objShape))
			{
				return null;
			}
			if (objPageView.HasSystemHiddenShapes && objPageView.SystemHiddenShapes.Contains(objShape))
			{
				return null;
			}
			if (objIgnore != null && objIgnore.Contains(objShape))
			{
				return null;
			}
			if (objShape.HitTest(pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, intOptions))
			{
				return objShape;
			}
			return null;
		}

		/// <summary>
		/// Geometry-level hit test; it casts the shape's Geometry to Geometry2D, so a geometry of
		/// another type throws InvalidCastException.
		/// </summary>
		public virtual EGeometry2DHitTestOptions HitTest(in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore)
		{
			IShape objShape = this.Shape;
			if (objIgnore != null && objIgnore.Contains(objShape))
			{
				return EGeometry2DHitTestOptions.None;
			}
			return ((Geometry2D)objShape.Geometry).HitTest(pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits);
		}

		/// <summary>
		/// pntShapeLocation must already be in this shape's coordinates. It is tested against a
		/// non-empty client rectangle, converted into client coordinates, then passed to the
		/// children collection. A child hit that is in objIgnore gives null rather than the search
		/// going on to other children.
		/// </summary>
		public virtual IShape HitTestChildren(ShapePageView objPageView, Graphics objGraphics, in PointF pntShapeLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions)
		{
			IShape objShape = this.Shape;
			if (objShape != null && objShape.SupportsChildren && objShape.HasChildren)
			{
				RectangleF rcClientRectangle = objShape.ClientRectangle;
				if (rcClientRectangle.Width > 0 && rcClientRectangle.Height > 0)
				{
					ShapePage objPage = objPageView.Page;
					if (rcClientRectangle.Contains(pntShapeLocation))
					{
						PointF pntClientLocation = CanvasElementUtility.ElementToElementClient(objShape, pntShapeLocation);
						IShape objHitShape = objShape.Children.HitTest(objPageView, objGraphics, pntClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, intOptions);
						if (objHitShape != null)
						{
							if (objIgnore != null && objIgnore.Contains(objHitShape))
							{
								return null;
							}
							return objHitShape;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Adds this shape to objResult and returns true when it intersects the rectangle;
		/// objResult is appended to, never cleared.
		/// </summary>
		public virtual bool PopulateIntersectsWith(ShapePageView objPageView, in RectangleF rcPageIntersect, IList<IShape> objResult, EVisualElementHitTestOptions intOptions)
		{
			if (this.Shape.IntersectsWith(rcPageIntersect, intOptions))
			{
				objResult.Add(this.Shape);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps the rectangle from the parent's space into this shape's space and requires it to
		/// overlap a non-empty client rectangle. It is then shifted by the client origin so the
		/// children receive it in client coordinates, and their collection fills objResult.
		/// </summary>
		public virtual bool IntersectsWithChildren(ShapePageView objPageView, in RectangleF rcPageIntersect, IList<IShape> objResult, EVisualElementHitTestOptions intOptions)
		{
			IShape objShape = this.Shape;
			if (objShape != null && objShape.SupportsChildren && objShape.HasChildren)
			{
				ShapePage objPage = objPageView.Page;
				RectangleF rcIntersect = CanvasElementUtility.ParentToElement(
					objShape,
					objShape.Parent,
					ETransformOptions.Default,
					rcPageIntersect
					);
				RectangleF rcClientRectangle = objShape.ClientRectangle;
				if (rcClientRectangle.Width > 0 && rcClientRectangle.Height > 0 && rcClientRectangle.IntersectsWith(rcIntersect))
				{
					RectangleUtility.OffsetF(ref rcIntersect, -rcClientRectangle.X, -rcClientRectangle.Y);
					if (objShape.Children.PopulateIntersectsWith(objPageView, in rcIntersect, objResult, intOptions))
					{
						return true;
					}
				}
			}
			return false;
		}

		#endregion

		#region Mouse Move Snapping

		/// <summary>
		/// When false, resize snapping never lets a width or height pass below the minimum size
		/// into negative values.
		/// </summary>
		public virtual bool AllowNegativeSize
		{
			get
			{
				return false;
			}
		}

		#region public static void SnapMouseLocationToMinimumSize

		/// <summary>
		/// Returns the adjusted delta so that current minus delta keeps the minimum size. Example:
		/// current 100, delta 95, minimum 10 gives a new size of 5, so it returns 90 and the size
		/// becomes 10. With negative sizes allowed, delta 105 gives -5, whose magnitude is under
		/// 10, so it returns 110 and the size becomes -10; delta 150 gives -50 and is returned
		/// unchanged.
		/// </summary>
		private static float AdjustDeltaToMinimumSizeInternal(float fltCurrentSize, float fltDeltaSize, float fltMinimumSize, bool bAllowNegativeSize)
		{
			float newSize = fltCurrentSize - fltDeltaSize;
			if (newSize < 0 && bAllowNegativeSize)
			{
				if (Math.Abs(newSize) < fltMinimumSize)
				{
					return fltCurrentSize + fltMinimumSize;
				}
				else
				{
					return fltDeltaSize;
				}
			}
			else 
			{
				if (newSize < fltMinimumSize)
				{
					return fltCurrentSize - fltMinimumSize;
				}
				else
				{
					return fltDeltaSize;
				}
			}
		}

		/// <summary>
		/// Only the eight edge combinations produced by GetEdgesFromHandle are accepted; any other
		/// value throws. Left and top edges shrink as the mouse moves right or down, so they pass
		/// move minus down and add the result back. Right and bottom edges pass down minus move and
		/// subtract it. Example for Right: width 100, down.X 200, move.X 110, minimum 20 gives a
		/// delta of 90 clamped to 80, so the mouse X becomes 120.
		/// </summary>
		public static void SnapMouseLocationToMinimumSize(
			in RectangleF rcBounds, 
			ERectangleEdges intHandleEdges, 
			in PointF pntMouseDownLocation,
			ref PointF pntInOutMouseMoveLocation,
			in SizeF szMinimumSize,
			bool bAllowNegativeSize
			)
		{
			switch(intHandleEdges)
			{
				case ERectangleEdges.Left | ERectangleEdges.Top:
					pntInOutMouseMoveLocation.X = pntMouseDownLocation.X + AdjustDeltaToMinimumSizeInternal(rcBounds.Width, -(pntMouseDownLocation.X - pntInOutMouseMoveLocation.X), szMinimumSize.Width, bAllowNegativeSize);
					pntInOutMouseMoveLocation.Y = pntMouseDownLocation.Y + AdjustDeltaToMinimumSizeInternal(rcBounds.Height, -(pntMouseDownLocation.Y - pntInOutMouseMoveLocation.Y), szMinimumSize.Height, bAllowNegativeSize);
					break;
				case ERectangleEdges.Top:
					pntInOutMouseMoveLocation.Y = pntMouseDownLocation.Y + AdjustDeltaToMinimumSizeInternal(rcBounds.Height, -(pntMouseDownLocation.Y - pntInOutMouseMoveLocation.Y), szMinimumSize.Height, bAllowNegativeSize);
					break;
				case ERectangleEdges.Top | ERectangleEdges.Right:
					pntInOutMouseMoveLocation.X = pntMouseDownLocation.X - AdjustDeltaToMinimumSizeInternal(rcBounds.Width, pntMouseDownLocation.X - pntInOutMouseMoveLocation.X, szMinimumSize.Width, bAllowNegativeSize);
					pntInOutMouseMoveLocation.Y = pntMouseDownLocation.Y + AdjustDeltaToMinimumSizeInternal(rcBounds.Height, -(pntMouseDownLocation.Y - pntInOutMouseMoveLocation.Y), szMinimumSize.Height, bAllowNegativeSize);
					break;
				
				case ERectangleEdges.Left:
					pntInOutMouseMoveLocation.X = pntMouseDownLocation.X + AdjustDeltaToMinimumSizeInternal(rcBounds.Width, -(  pntMouseDownLocation.X - pntInOutMouseMoveLocation.X), szMinimumSize.Width, bAllowNegativeSize);
					break;
				case ERectangleEdges.Right:
					pntInOutMouseMoveLocation.X = pntMouseDownLocation.X - AdjustDeltaToMinimumSizeInternal(rcBounds.Width, pntMouseDownLocation.X - pntInOutMouseMoveLocation.X, szMinimumSize.Width, bAllowNegativeSize);
					break;
				
				case ERectangleEdges.Left | ERectangleEdges.Bottom:
					pntInOutMouseMoveLocation.X = pntMouseDownLocation.X + AdjustDeltaToMinimumSizeInternal(rcBounds.Width, -(pntMouseDownLocation.X - pntInOutMouseMoveLocation.X), szMinimumSize.Width, bAllowNegativeSize);
					pntInOutMouseMoveLocation.Y = pntMouseDownLocation.Y - AdjustDeltaToMinimumSizeInternal(rcBounds.Height, pntMouseDownLocation.Y - pntInOutMouseMoveLocation.Y, szMinimumSize.Height, bAllowNegativeSize);
					break;
				case ERectangleEdges.Right | ERectangleEdges.Bottom:
					pntInOutMouseMoveLocation.X = pntMouseDownLocation.X - AdjustDeltaToMinimumSizeInternal(rcBounds.Width, pntMouseDownLocation.X - pntInOutMouseMoveLocation.X, szMinimumSize.Width, bAllowNegativeSize);
					pntInOutMouseMoveLocation.Y = pntMouseDownLocation.Y - AdjustDeltaToMinimumSizeInternal(rcBounds.Height, pntMouseDownLocation.Y - pntInOutMouseMoveLocation.Y, szMinimumSize.Height, bAllowNegativeSize);
					break;
				
				case ERectangleEdges.Bottom:
					pntInOutMouseMoveLocation.Y = pntMouseDownLocation.Y - AdjustDeltaToMinimumSizeInternal(rcBounds.Height, pntMouseDownLocation.Y - pntInOutMouseMoveLocation.Y, szMinimumSize.Height, bAllowNegativeSize);
					break;

				default:
					throw new ArgumentOutOfRangeException("intHandleEdges");
			}
		}

		#endregion

		#region public static void SnapMouseLocationToCanvasBounds

		/// <summary>
		/// Must run before a location is stored in a shape so neither coordinate leaves the
		/// LocationMinValue..LocationMaxValue range.
		/// </summary>
		public static void SnapMouseLocationToCanvasBounds(ref PointF pntInOutMouseMovePageLocation)
		{
			// Clamp to maximum mouse location, otherwise a shape position is out of range -> 
			// there is no GUI to re-arrange it later
			PointUtility.ClampF(ref pntInOutMouseMovePageLocation, LocationMinValue, LocationMaxValue);		
		}

		#endregion

		#region public static void SnapMouseLocationToContainerClientRectangle(CanvasPage objPage, IShape objShape, ref PointF pntInOutMouseMovePageLocation)

		/// <summary>
		/// Always clamps to the canvas range first. When the parent exists, does not scroll, and
		/// supports bounds and a client rectangle, the point is also converted into the parent's
		/// coordinates, clamped to its client rectangle and converted back. Without a parent, or
		/// with a scrolling parent, only the canvas clamp applies.
		/// </summary>
		public static void SnapMouseLocationToContainerClientRectangle(CanvasPage objPage, IShape objShape, ref PointF pntInOutMouseMovePageLocation)
		{
			SnapMouseLocationToCanvasBounds(ref pntInOutMouseMovePageLocation);

			// Snap 2nd: ClientRectangle of Container
			IShapeContainer objContainer = objShape.Parent;
			if (objContainer != null)
			{
                IVisualElement objVisualElement = objContainer as IVisualElement;
                bool bSupportsScrolling = objVisualElement!=null && objVisualElement.SupportsScrolling;

				if (!bSupportsScrolling)
				{
					if (objContainer.SupportsBounds && objContainer.SupportsClientRectangle)
					{
						PointF pntContainerPageClientLocation = objPage.PageToElement(
							objContainer,
							ETransformOptions.Default, 
							pntInOutMouseMovePageLocation
							);
						RectangleF rcContainerClientRectangle = objContainer.ClientRectangle;
						PointUtility.ClampF(
							ref pntContainerPageClientLocation,
							ref rcContainerClientRectangle
							);
						pntInOutMouseMovePageLocation = objPage.ElementToPage(
							objContainer,
							ETransformOptions.Default, 
							pntContainerPageClientLocation
							);

						// Make sure nothing is outside the static allowed user drag range
						// -> since we changed the position after the first SnapMouseLocationToCanvasBounds
						SnapMouseLocationToCanvasBounds(ref pntInOutMouseMovePageLocation);
					}
				}
			}

		}
		#endregion

		#region SnapMouseLocationToAspectRatio

		/// <summary>
		/// Returns a mouse position whose drag from pntMouseDownLocation keeps the aspect ratio of
		/// szAspectRatioSize. A zero ratio component returns the input unchanged, which avoids
		/// dividing by zero.
		/// </summary>
		public static PointF SnapMouseLocationToAspectRatio(
			in RectangleF rcBounds, 
			ERectangleEdges intHandleEdges,
			in PointF pntMouseDownLocation,
			PointF pntMouseMoveLocation,
			SizeF szAspectRatioSize
			)
		{
			// Only the four corner combinations are handled; any other edge value throws at the
			// default branch.
			if (FloatUtility.IsZero(szAspectRatioSize.Width) || FloatUtility.IsZero(szAspectRatioSize.Height))
			{
				return pntMouseMoveLocation;
			}

			float w, h;
			PointF newMouseMoveLocationLeft, newMouseMoveLocationRight;
			float sign;

			// Each corner builds two candidates: the Left candidate keeps the mouse X and derives
			// Y from the horizontal delta times H/W, and the Right candidate keeps the mouse Y and
			// derives X from the vertical delta times W/H. The sign term combines the current size
			// with the delta and is multiplied by the signs of width and height, so flipped shapes
			// choose the opposite candidate.
			switch(intHandleEdges)
			{
				case ERectangleEdges.Left | ERectangleEdges.Top:
					w = -(pntMouseDownLocation.X - pntMouseMoveLocation.X);
					h = -(pntMouseDownLocation.Y - pntMouseMoveLocation.Y);
					newMouseMoveLocationLeft = new PointF(
						pntMouseMoveLocation.X, 
						pntMouseDownLocation.Y + w * (szAspectRatioSize.Height / szAspectRatioSize.Width)
						);
					newMouseMoveLocationRight = new PointF(
						pntMouseDownLocation.X + h * (szAspectRatioSize.Width / szAspectRatioSize.Height), 
						pntMouseMoveLocation.Y
						);
					if(Math.Abs(szAspectRatioSize.Width) >= Math.Abs(szAspectRatioSize.Height))
					{ 
						sign = rcBounds.Height - h; 
						sign *= Math.Sign(rcBounds.Width) * Math.Sign(rcBounds.Height);
						if ( ( pntMouseMoveLocation.X > newMouseMoveLocationRight.X && sign >= 0) || 
							( pntMouseMoveLocation.X < newMouseMoveLocationRight.X && sign < 0) ) 
						{
							return newMouseMoveLocationRight;
						} 
						return newMouseMoveLocationLeft;
					} 
					sign = rcBounds.Width - w;
					sign *= Math.Sign(rcBounds.Width) * Math.Sign(rcBounds.Height);
					if ( ( pntMouseMoveLocation.Y < newMouseMoveLocationLeft.Y && sign >= 0) || 
						( pntMouseMoveLocation.Y > newMouseMoveLocationLeft.Y && sign < 0) ) 
					{
						return newMouseMoveLocationRight;						
					} 
					return newMouseMoveLocationLeft;

				case ERectangleEdges.Top | ERectangleEdges.Right:
					w = pntMouseDownLocation.X - pntMouseMoveLocation.X;
					h = pntMouseDownLocation.Y - pntMouseMoveLocation.Y;
					newMouseMoveLocationLeft = new PointF(
						pntMouseMoveLocation.X, 
						pntMouseDownLocation.Y + w * (szAspectRatioSize.Height / szAspectRatioSize.Width)
						);
					newMouseMoveLocationRight = new PointF(
						pntMouseDownLocation.X + h * (szAspectRatioSize.Width / szAspectRatioSize.Height), 
						pntMouseMoveLocation.Y
						);
					if(Math.Abs(szAspectRatioSize.Width) >= Math.Abs(szAspectRatioSize.Height))
					{ 
						sign = rcBounds.Height + h; 
						sign *= Math.Sign(rcBounds.Width) * Math.Sign(rcBounds.Height);
						if ( ( pntMouseMoveLocation.X < newMouseMoveLocationRight.X && sign >= 0) || 
							( pntMouseMoveLocation.X > newMouseMoveLocationRight.X && sign < 0) ) 
						{
							return newMouseMoveLocationRight;
						} 
						return newMouseMoveLocationLeft;
					} 
					sign = rcBounds.Width - w;
					sign *= Math.Sign(rcBounds.Width) * Math.Sign(rcBounds.Height);
					if ( ( pntMouseMoveLocation.Y < newMouseMoveLocationLeft.Y && sign >= 0) || 
						( pntMouseMoveLocation.Y > newMouseMoveLocationLeft.Y && sign < 0) ) 
					{
						return newMouseMoveLocationRight;						
					} 
					return newMouseMoveLocationLeft;

				case ERectangleEdges.Left | ERectangleEdges.Bottom:
					w = pntMouseDownLocation.X - pntMouseMoveLocation.X;
					h = pntMouseDownLocation.Y - pntMouseMoveLocation.Y;
					newMouseMoveLocationLeft = new PointF(
						pntMouseMoveLocation.X, 
						pntMouseDownLocation.Y + w * (szAspectRatioSize.Height / szAspectRatioSize.Width)
						);
					newMouseMoveLocationRight = new PointF(
						pntMouseDownLocation.X + h * (szAspectRatioSize.Width / szAspectRatioSize.Height), 
						pntMouseMoveLocation.Y
						);
					if(Math.Abs(szAspectRatioSize.Width) >= Math.Abs(szAspectRatioSize.Height))
					{ 
						sign = rcBounds.Height - h; 
						sign *= Math.Sign(rcBounds.Width) * Math.Sign(rcBounds.Height);
						if ( ( pntMouseMoveLocation.X > newMouseMoveLocationRight.X && sign >= 0) || 
							( pntMouseMoveLocation.X < newMouseMoveLocationRight.X && sign < 0) ) 
						{
							return newMouseMoveLocationRight;
						} 
						return newMouseMoveLocationLeft;
					} 
					sign = rcBounds.Width + w;
					sign *= Math.Sign(rcBounds.Width) * Math.Sign(rcBounds.Height);
					if ( ( pntMouseMoveLocation.Y > newMouseMoveLocationLeft.Y && sign >= 0) || 
						( pntMouseMoveLocation.Y < newMouseMoveLocationLeft.Y && sign < 0) ) 
					{
						return newMouseMoveLocationRight;						
					} 
					return newMouseMoveLocationLeft;

				case ERectangleEdges.Right | ERectangleEdges.Bottom:
					// Example: bounds 200x100, ratio 200x100, down (0,0), move (40,30) gives w=40
					// and h=30. Left is (40,20) and Right is (60,30). The sign is 100+30, which is
					// not negative, and 40 < 60, so Right (60,30) is returned and the ratio is
					// kept.
					w = -(pntMouseDownLocation.X - pntMouseMoveLocation.X);
					h = -(pntMouseDownLocation.Y - pntMouseMoveLocation.Y);
					newMouseMoveLocationLeft = new PointF(
						pntMouseMoveLocation.X, 
						pntMouseDownLocation.Y + w * (szAspectRatioSize.Height / szAspectRatioSize.Width)
						);
					newMouseMoveLocationRight = new PointF(
						pntMouseDownLocation.X + h * (szAspectRatioSize.Width / szAspectRatioSize.Height), 
						pntMouseMoveLocation.Y
						);
					if(Math.Abs(szAspectRatioSize.Width) >= Math.Abs(szAspectRatioSize.Height))
					{ 
						sign = rcBounds.Height + h; 
						sign *= Math.Sign(rcBounds.Width) * Math.Sign(rcBounds.Height);
						if ( ( pntMouseMoveLocation.X < newMouseMoveLocationRight.X && sign >= 0) || 
							( pntMouseMoveLocation.X > newMouseMoveLocationRight.X && sign < 0) ) 
						{
							return newMouseMoveLocationRight;
						} 
						return newMouseMoveLocationLeft;
					} 
					sign = rcBounds.Width + w;
					sign *= Math.Sign(rcBounds.Width) * Math.Sign(rcBounds.Height);
					if ( ( pntMouseMoveLocation.Y > newMouseMoveLocationLeft.Y && sign >= 0) || 
						( pntMouseMoveLocation.Y < newMouseMoveLocationLeft.Y && sign < 0) ) 
					{
						return newMouseMoveLocationRight;						
					} 
					return newMouseMoveLocationLeft;

				default:
					throw new ArgumentOutOfRangeException("intHandleEdges");
			}
		}

		#endregion

		#endregion

		#region Connection points

		/// <summary>
		/// Subclasses that return true here must also override GetConnectionPointRectangleF,
		/// because HitTestConnectionPoint and DrawConnectionPoints call it and the base version
		/// throws.
		/// </summary>
		public virtual bool SupportsConnectionPoints
		{
			get
			{
				return false;
			}
		}

		#region protected IEnumerable<IConnectionPoint> GetConnectionPointsInternal(ConnectionPointDirection intDirection, ConnectonPointMode intMode)

		private IEnumerable<IConnectionPoint> GetConnectionPointsInternal(EConnectionPointDirection intDirection, EConnectonPointMode intMode)
		{
			return this.GetConnectionPoints(intDirection, intMode);
		}

		#endregion

		#region public virtual IEnumerable<IConnectionPoint> GetConnectionPoints(ConnectionPointDirection intDirection)

		public virtual IEnumerable<IConnectionPoint> GetConnectionPoints(EConnectionPointDirection intDirection, EConnectonPointMode intMode)
		{
			return ConnectionPoint.EmptyArray;
		}

		#endregion

		#region public virtual IConnectionPoint GetConnectionPointById(ConnectionPointDirection intDirection, object objConnectionPointId)

		public virtual IConnectionPoint GetConnectionPointById(EConnectionPointDirection intDirection, object objConnectionPointId)
		{
			throw new NotImplementedException("GetConnectionPointById");
		}

		#endregion

		#region public virtual PointF GetConnectionPointLocation(ShapePage objPage, IConnectionPoint objConnectionPoint, ConnectonPointMode intMode)

		public virtual PointF GetConnectionPointLocation(ShapePage objPage, IConnectionPoint objConnectionPoint, EConnectonPointMode intMode)
		{
			throw new NotImplementedException("GetConnectionPointLocation");
		}

		#endregion

		#region RectangleF GetConnectionPointRectangleF(Graphics objGraphics, IConnectionPoint objConnectionPoint, ConnectonPointMode intMode);

		public virtual RectangleF GetConnectionPointRectangleF(ShapePageView objPageView, Graphics objGraphics, IConnectionPoint objConnectionPoint, EConnectonPointMode intMode)
		{
			throw new NotImplementedException("GetConnectionPointRectangleF");
		}

		#endregion

		#region GetConnectionPointCursor

		/// <summary>
		/// objConnectionPoint must not be null. The copy cursor loaded at type initialisation is
		/// shown when a user connection from objSource is allowed, and the No cursor otherwise.
		/// </summary>
		public virtual Cursor GetConnectionPointCursor(IConnectionPoint objConnectionPoint, IConnectionPoint objSource)
		{
			if (objConnectionPoint.CanConnectFrom(objSource, EConnectionMode.User))
			{
				return s_objConnectionCursor;
			}
			else
			{
				return Cursors.No;
			}
		}

		#endregion

		#region public virtual IConnectionPoint HitTestConnectionPoint(ShapePageView objPageView, Graphics objGraphics, PointF pntPageClientLocation, ConnectionPointDirection intDirection, ConnectonPointMode intMode)

		/// <summary>
		/// Converts the page point into shape coordinates once and returns the first connection
		/// point, in enumeration order, whose rectangle contains it; overlapping points therefore
		/// resolve to the earlier one.
		/// </summary>
		public virtual IConnectionPoint HitTestConnectionPoint(ShapePageView objPageView, Graphics objGraphics, PointF pntPageClientLocation, EConnectionPointDirection intDirection, EConnectonPointMode intMode)
		{
			if (this.SupportsConnectionPoints)
			{
				PointF pntShapeLocation = objPageView.Page.PageToElement(
					this.Shape, 
					ETransformOptions.Default, 
					pntPageClientLocation
					);

                IEnumerable<IConnectionPoint> objConnectionPoints = this.GetConnectionPoints(intDirection, intMode);
				if (objConnectionPoints != null)
				{
					foreach (IConnectionPoint objConnectionPoint in objConnectionPoints)
					{
						if (this.GetConnectionPointRectangleF(objPageView, objGraphics, objConnectionPoint, intMode).Contains(pntShapeLocation))
						{
							return objConnectionPoint;
						}
					}
				}
			}
			return null;
		}

		#endregion

		#region IsConnectionPointCollapsed

		public virtual bool IsConnectionPointCollapsed(IConnectionPoint objConnectionPoint)
		{
			return false;
		}

		#endregion

		#region GetDefaultConnectionPoint

		/// <summary>
		/// Colours a point by the view's sink state: green when it can connect, red when it cannot,
		/// and the caller's brush in any other state. The static Brushes are not owned here, so
		/// only the default brush is disposed by the caller.
		/// </summary>
		private static Brush GetConnectionPointBrushInternal(ShapePageView objPageView, IConnectionPoint objConnectionPoint, Brush objDefaultBrush)
		{
			switch(objPageView.IsSink(objConnectionPoint))
			{
				case EConnectionPointTriState.Connectable:
					return Brushes.LightGreen;
				case EConnectionPointTriState.NotConnectable:
					return Brushes.Red;

				default:
					return objDefaultBrush;
			}
		}

        public virtual IConnectionPoint GetDefaultConnectionPoint(EConnectionPointDirection intDirection, PointF pntShapeLocation)
        {
            return null;
        }

        public virtual IConnectionPoint GetDefaultConnectionPoint(EConnectionPointDirection intDirection)
        {
            return null;
        }

        #endregion

        #region DrawConnectionPoints

        #region ShowConnectionPointsOnHover

        public virtual bool ShowConnectionPointsOnHover
		{
			get
			{
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Uses the Paint mode for both the point list and each rectangle. Each point is filled
		/// with its state brush and outlined in blue with a one-pixel zoomed pen.
		/// </summary>
		public virtual void DrawConnectionPoints(
			Graphics objGraphics, 
			ShapePageView objPageView, 
			EConnectionPointDirection intConnectionMode
			)
		{
			if (this.SupportsConnectionPoints)
			{
				IEnumerable<IConnectionPoint> objConnectionPoints = GetConnectionPointsInternal(intConnectionMode, EConnectonPointMode.Paint);
				if (objConnectionPoints != null)
				{
					float fltZoomedPenWidth = objPageView.GetZoomedScaleUnitsFrom(
						EScaleUnit.Pixel,
						1,
						new GraphicsDpiProvider(objGraphics)
						);
					using(Brush objDefaultBrush = new SolidBrush(Color.White))
					using(System.Drawing.Pen objPen = new Pen(Color.Blue, fltZoomedPenWidth))
					{
						#region Set Graphics Context
						System.Drawing.Drawing2D.SmoothingMode oldSmoothingMode = objGraphics.SmoothingMode;
						objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
						#endregion

						// The finally block restores the caller's smoothing mode even if a
						// subclass's GetConnectionPointRectangleF throws during the loop.
						try
						{
							#region Draw Connection Points

							foreach (IConnectionPoint objConnectionPoint in objConnectionPoints)
							{
								RectangleF rcPageConnectionPoint = GetConnectionPointRectangleF(
									objPageView, 
									objGraphics, 
									objConnectionPoint, 
									EConnectonPointMode.Paint
									);
								Brush objBrush = GetConnectionPointBrushInternal(
									objPageView, 
									objConnectionPoint, 
									objDefaultBrush
									);
								objGraphics.FillEllipse(objBrush, rcPageConnectionPoint);
								objGraphics.DrawEllipse(objPen, rcPageConnectionPoint);
							}

							#endregion
						}
						finally
						{
							#region Restore Graphics context
							objGraphics.SmoothingMode = oldSmoothingMode;
							#endregion
						}
					}
				}
			}
		}

		#endregion

		#region OnConnectionPointDragDrop

        /// <summary>
        /// Occurrs if something was hit on page level.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnConnectionPointDragDrop(ShapeConnectionPointDragDropEventArgs e)
        {
        }

		#endregion

		#endregion

		#region Handles

		#region public virtual object HitTestDragHandle(Graphics objGraphics, ShapePageView objPageView, PointF pntPageClientLocation)

		/// <summary>
		/// Converts the page point into shape coordinates and returns null when PageToElement
		/// reports failure. Handle rectangles are offset by the NormalizedBounds origin exactly as
		/// in DrawDragHandles, so the hit area matches what is drawn.
		/// </summary>
		public virtual object HitTestDragHandle(Graphics objGraphics, ShapePageView objPageView, PointF pntPageClientLocation)
		{
			IShape objShape = this.Shape;
			PointF pntMouseMoveShapeLocation;
			if (objPageView.Page.PageToElement(objShape, ETransformOptions.Default, pntPageClientLocation, out pntMouseMoveShapeLocation))
			{
				var rcShape = objShape.NormalizedBounds;

				object[] objHandles = this.GetHandlesInternal(EShapeHandleOptions.None);
				if (objHandles != null && objHandles.Length > 0)
				{
					SizeF szHandleSizeF = GetHandleSizeF(objPageView, objGraphics);
					for (int i = 0; i < objHandles.Length; i++)
					{
						object objHandle = objHandles[i];

						RectangleF objHandleRectangleF = GetHandleRectangleF(objPageView, objGraphics, objHandle, szHandleSizeF);

						objHandleRectangleF.Offset(-rcShape.X, -rcShape.Y);

						if (objHandleRectangleF.Contains(pntMouseMoveShapeLocation))
						{
							return objHandle;
						}
					}
				}
			}
			return null;
		}

		#endregion

		#region Recognize Handle

		#region private object[] GetHandlesInternal(ShapeHandleOptions intOptions)

		/// <summary>
		/// All handle queries in this class go through the virtual GetHandles, so an override
		/// changes drawing, hit testing and ContainsHandle together.
		/// </summary>
		protected object[] GetHandlesInternal(EShapeHandleOptions intOptions)
		{
			return this.GetHandles(intOptions);
		}

		#endregion

		#region public virtual object[] GetHandles(ShapeHandleOptions intOptions)

		public virtual object[] GetHandles(EShapeHandleOptions intOptions)
		{
			return DefaultHandles;
		}

		#endregion

		#region public virtual bool SupportsHandle(ShapeDragHandleDescriptor objDragHandle, ShapeHandleOptions intOptions)

		public virtual bool SupportsHandle(ShapeDragHandleDescriptor objDragHandle, EShapeHandleOptions intOptions)
		{
			object objHandle = objDragHandle.Handle;
			return this.ContainsHandle(objHandle, intOptions);
		}

		#endregion
		
		#region protected boolean ContainsHandle(object objHandle, ShapeHandleOptions intOptions)

		/// <summary>
		/// Uses Array.IndexOf over the handles for the given options; a null or empty array gives
		/// false.
		/// </summary>
		protected bool ContainsHandle(object objHandle, EShapeHandleOptions intOptions)
		{
			object[] objRotateHandles = GetHandlesInternal(intOptions);
			return objRotateHandles != null &&
				objRotateHandles.Length > 0 &&
				Array.IndexOf(objRotateHandles, objHandle) >= 0;
		}

		#endregion

		#endregion

		#region Handle Rectangle

		#region public SizeF GetHandleSizeF(ShapePageView objPageView, Graphics objGraphics)

		public SizeF GetHandleSizeF(ShapePageView objPageView, Graphics objGraphics)
		{
			return GetHandleSizeFDefault(objPageView, objGraphics);
		}

		#endregion

		#region public SizeF GetHandleSizeFDefault(ShapePageView objPageView, Graphics objGraphics)

		/// <summary>
		/// Square handle, DragHandleSizeInPixels wide, converted into the view's zoomed units.
		/// </summary>
		public SizeF GetHandleSizeFDefault(ShapePageView objPageView, Graphics objGraphics)
		{
			float fltHandleSize = objPageView.GetZoomedScaleUnitsFrom(
				EScaleUnit.Pixel,
				DragHandleSizeInPixels,
				new GraphicsDpiProvider(objGraphics)
				);
			return new SizeF(fltHandleSize, fltHandleSize);
		}

		#endregion

		#region public RectangleF GetHandleRectangleF(ShapePageView objPageView, Graphics objGraphics, object objHandle, SizeF szHandleSize)

		public RectangleF GetHandleRectangleF(ShapePageView objPageView, Graphics objGraphics, object objHandle, in SizeF szHandleSize)
		{
			return GetHandleRectangleFDefault(objPageView, objGraphics, objHandle, szHandleSize);
		}

		#endregion

		#region public RectangleF GetHandleRectangleFDefault(ShapePageView objPageView, Graphics objGraphics, object objHandle, SizeF szHandleSize)

		/// <summary>
		/// Centres the rectangle on the handle location. Example: location (50,0) with size 10x10
		/// gives (45,-5,10,10).
		/// </summary>
		public RectangleF GetHandleRectangleFDefault(ShapePageView objPageView, Graphics objGraphics, object objHandle, in SizeF szHandleSize)
		{
			var pntHandleLocation = GetHandleLocation(objPageView, objGraphics, objHandle);
			return new RectangleF(
				pntHandleLocation.X - szHandleSize.Width/2,
				pntHandleLocation.Y - szHandleSize.Height/2,
				szHandleSize.Width,
				szHandleSize.Height
				);
		}

		#endregion

		#region  GetHandleLocation(ShapePageView objPageView, Graphics objGraphics, object objHandle)

		public virtual PointF GetHandleLocation(ShapePageView objPageView, Graphics objGraphics, object objHandle)
		{
			return GetHandleLocationDefault(objPageView, objGraphics, objHandle);
		}

		public PointF GetHandleLocationDefault(ShapePageView objPageView, Graphics objGraphics, object objHandle)
		{
            var rcBounds = Shape.Bounds;
            return GetHandleLocationFromRectangleFInternal(objPageView, objGraphics, objHandle, rcBounds);
		}

		/// <summary>
		/// Maps each of the nine static handles to a point of rcBounds; any other object throws, so
		/// designers that add custom handles must override GetHandleLocation.
		/// </summary>
		private PointF GetHandleLocationFromRectangleFInternal(ShapePageView objPageView, Graphics objGraphics, object objHandle, in RectangleF rcBounds)
		{
			if (objHandle == TopLeftHandle)
			{
				return rcBounds.GetTopLeft();
			}
			if (objHandle == TopCenterHandle)
			{
				return rcBounds.GetTopCenter();
			}
			if (objHandle == TopRightHandle)
			{
				return rcBounds.GetTopRight();
			}
			if (objHandle == MiddleRightHandle)
			{
				return rcBounds.GetMiddleRight();
			}
			if (objHandle == BottomRightHandle)
			{
				return rcBounds.GetBottomRight();
			}
			if (objHandle == BottomCenterHandle)
			{
				return rcBounds.GetBottomCenter();
			}
			if (objHandle == BottomLeftHandle)
			{
				return rcBounds.GetBottomLeft();
			}
			if (objHandle == MiddleLeftHandle)
			{
				return rcBounds.GetMiddleLeft();
			}
			if (objHandle == RotationHandle)
			{
				var pntRotationLocation = rcBounds.GetTopCenter();
                // The 25-pixel offset is converted into page units, then divided by the zoom
                // factor so it keeps its on-screen length. If the conversion yields 25 and the
                // zoom is 2, the handle sits 12.5 units above the top centre. The sign of the
                // height puts it below for a shape with negative height.
                float fltRotateHandleOffset = ScaleUnitUtility.Convert(RotateHandleOffsetInPixels, EScaleUnit.Pixel, objPageView.Page.Unit, new GraphicsDpiProvider(objGraphics));
                // remove zoom from handle location
				fltRotateHandleOffset /= objPageView.CanvasControl.ZoomFactor; 
                pntRotationLocation.Y = pntRotationLocation.Y - fltRotateHandleOffset * Math.Sign(rcBounds.Height);
				return pntRotationLocation;
			}
			throw new ArgumentOutOfRangeException("objHandle");
		}
 
		#endregion

		#endregion

		#region GetCursorFromHandle

		/// <summary>
		/// RotationHandle and unknown handles throw here, which is why GetHandleCursorDefault
		/// checks for the rotation handle before calling this.
		/// </summary>
		public static ERectangleEdges GetEdgesFromHandle(object objHandle)
		{
			if (objHandle == TopLeftHandle)
			{
				return ERectangleEdges.Left | ERectangleEdges.Top;
			}
			if (objHandle == TopCenterHandle)
			{
				return ERectangleEdges.Top;
			}
			if (objHandle == TopRightHandle)
			{
				return ERectangleEdges.Right | ERectangleEdges.Top;
			}
			if (objHandle == MiddleLeftHandle)
			{ 
				return ERectangleEdges.Left;
			}
			if (objHandle == MiddleRightHandle)
			{ 
				return ERectangleEdges.Right;
			}
			if (objHandle == BottomLeftHandle)
			{
				return ERectangleEdges.Left | ERectangleEdges.Bottom;
			}
			if (objHandle == BottomCenterHandle)
			{
				return ERectangleEdges.Bottom;
			}
			if (objHandle == BottomRightHandle)
			{
				return ERectangleEdges.Right | ERectangleEdges.Bottom;
			}
			throw new ArgumentOutOfRangeException("objHandle", string.Format("Handle type: '{0}'", objHandle));
		}

		public virtual Cursor GetHandleCursor(object objHandle)
		{
			return GetHandleCursorDefault(objHandle);
		}

		/// <summary>
		/// A locked shape always gets the default cursor. Resize handles are turned into edges,
		/// rotated by the shape's angle, and mapped to one of the four sizing cursors, so a rotated
		/// shape shows arrows along its rotated axis.
		/// </summary>
		public Cursor GetHandleCursorDefault(object objHandle)
		{
			IShape objShape = Shape;
			if (!objShape.Locked)
			{
				if (objHandle == RotationHandle)
				{
                    if (ShapeUtility.IsPreview(objShape))
					{
						return CursorUtility.Rotating;
					}
					else
					{
						return CursorUtility.Rotate;
					}
				}
				else
				{
					// *** Resizing

				    var rcBounds = objShape.Bounds;

					// get the handle of the object
					ERectangleEdges intHandleEdges = GetEdgesFromHandle(objHandle);
					
					// get the cursor from the angle of a rotated/selected edge of the object
					ERectangleEdges intRotatedEdge = this.GetRotatedEdge(intHandleEdges);
					switch(intRotatedEdge)
					{
						case ERectangleEdges.Top:
						case ERectangleEdges.Bottom:
							return Cursors.SizeNS;
						case ERectangleEdges.Left:
						case ERectangleEdges.Right:
							return Cursors.SizeWE;
						case ERectangleEdges.Left | ERectangleEdges.Top:
						case ERectangleEdges.Right | ERectangleEdges.Bottom:
							return Cursors.SizeNWSE;
						case ERectangleEdges.Left | ERectangleEdges.Bottom:
						case ERectangleEdges.Top | ERectangleEdges.Right:
							return Cursors.SizeNESW;
						default:
							throw new ApplicationException("Unknown edge!");
					}
				}
			}
			return Cursors.Default;
		}

		/// <summary>
		/// Gives each edge a compass angle, with 0 for Top and steps of 45 degrees clockwise. The
		/// shape's outer rotation is rounded to the nearest 45 degrees and added, then the sum is
		/// taken modulo 360. Example: Right (90) with rotation 30 gives 30/45+0.5=1.17, truncated
		/// to 1, so the angle becomes 135, which is Right|Bottom and the NWSE cursor.
		/// </summary>
		protected ERectangleEdges GetRotatedEdge(ERectangleEdges intEdge)
		{
			IShape objShape = this.Shape;

		    var rcBounds = objShape.Bounds;

		    var szCurrentSize = rcBounds.Size;
			// The edge and the current size go through AdjustEdgeByNegativeSize before the angle
			// lookup, so a negative width or height can change which edge is used.
			RectangleUtility.AdjustEdgeByNegativeSize(ref intEdge, ref szCurrentSize);

            int iAngleInDegrees = 0;
			// 1) Calc selected Edge from Rectangle ignore by rotation angle
			switch(intEdge)
			{
				case ERectangleEdges.Left | ERectangleEdges.Top:
					iAngleInDegrees = 315;
					break;
				case ERectangleEdges.Top:
					iAngleInDegrees = 0;
					break;
				case ERectangleEdges.Right | ERectangleEdges.Top:
					iAngleInDegrees = 45;
					break;
				case ERectangleEdges.Left:
					iAngleInDegrees = 270;
					break;
				case ERectangleEdges.Right:
					iAngleInDegrees = 90;
					break;
				case ERectangleEdges.Left | ERectangleEdges.Bottom:
					iAngleInDegrees = 225;
					break;
				case ERectangleEdges.Bottom:
					iAngleInDegrees = 180;
					break;
				case ERectangleEdges.Right | ERectangleEdges.Bottom:
					iAngleInDegrees = 135;
					break;

				default:
					throw new ArgumentOutOfRangeException("intEdge");
			}

			// add rotation angle
			var fltAngleDegrees = objShape.GetOuterRotationInDegrees();

			if (!FloatUtility.IsZero(fltAngleDegrees))
			{
                float fltAddAngleInDegrees = MathUtility.GetPositiveAngleInDegrees(fltAngleDegrees);
                // convert angle to valid edge angle
                iAngleInDegrees += ((int)((fltAddAngleInDegrees / 45) + 0.5F)) * 45;
			}
			iAngleInDegrees %= 360;
			// 3) return rotated edge
			switch(Math.Abs(iAngleInDegrees))
			{
				case 315:
					return ERectangleEdges.Left | ERectangleEdges.Top;
				case 0:
					return ERectangleEdges.Top;
				case 45:
					return ERectangleEdges.Right | ERectangleEdges.Top;
				case 270:
					return ERectangleEdges.Left;
				case 90:
					return ERectangleEdges.Right;
				case 225:
					return ERectangleEdges.Left | ERectangleEdges.Bottom;
				case 180:
					return ERectangleEdges.Bottom;
				case 135:
					return ERectangleEdges.Right | ERectangleEdges.Bottom;
				default:
					throw new ApplicationException("Unknown angle!");
			}
		}

		#endregion

		#region AspectRatio
		
		#region public virtual bool ShouldLockAspectRatio(ShapeMoveHandleToOptions intOptions)
		public virtual bool ShouldLockAspectRatio(EShapeMoveHandleToOptions intOptions)
		{
			return Shape.LockAspectRatio;
		}
		#endregion
						
		#region public virtual SizeF GetAspectRatioSize(ShapeDesignerMoveOptions intOptions)
		/// <summary>
		/// The shape's current size serves as the ratio to preserve, so the ratio is whatever
		/// proportion the shape has when the drag starts.
		/// </summary>
		public virtual SizeF GetAspectRatioSize(EShapeMoveHandleToOptions intOptions)
		{
			return Shape.Size;
		}
		#endregion

		#region public static void AdjustMinimumSizeToAspectRatio(ref SizeF szInOutMinimumSize, SizeF szAspectRatioSize)
		/// <summary>
		/// Enlarges the minimum size so it matches the absolute ratio without shrinking either
		/// axis. Example: minimum 10x10 with ratio 200x100 gives t = max(10, 10*0.5) = 10, so the
		/// minimum becomes 20x10. A zero ratio component leaves the minimum unchanged.
		/// </summary>
		public static void AdjustMinimumSizeToAspectRatio(ref SizeF szInOutMinimumSize, in SizeF szAspectRatioSize)
		{
            SizeF szAbsAspectRatioSize = SizeUtility.AbsF(szAspectRatioSize);
			if(!FloatUtility.IsZero(szAbsAspectRatioSize.Width) && !FloatUtility.IsZero(szAbsAspectRatioSize.Height))
			{
                if(szAbsAspectRatioSize.Width > szAbsAspectRatioSize.Height)
				{
					float t = Math.Max(szInOutMinimumSize.Height, szInOutMinimumSize.Width * (szAbsAspectRatioSize.Height/szAbsAspectRatioSize.Width));
					szInOutMinimumSize.Width = t * (szAbsAspectRatioSize.Width/szAbsAspectRatioSize.Height);
					szInOutMinimumSize.Height = t;
				} 
				else
				{
					float t = Math.Max(szInOutMinimumSize.Width, szInOutMinimumSize.Height * (szAbsAspectRatioSize.Width/szAbsAspectRatioSize.Height));
					szInOutMinimumSize.Width = t;
					szInOutMinimumSize.Height = t * (szAbsAspectRatioSize.Height/szAbsAspectRatioSize.Width);

                }
            }
		}
		#endregion

		#region public static void AdjustSizeToAspectRatio(SizeF szOldSize, ref SizeF szInOutNewSize, SizeF szAspectRatioSize)

		/// <summary>
		/// If only the width changed, the height is derived from it; if only the height changed,
		/// the width is derived. When both or neither changed, the longer ratio axis is derived
		/// from the other. Example: ratio 200x100 and a new size of 50x40 with both changed gives a
		/// width of 40*2 = 80, so the result is 80x40.
		/// </summary>
		public static void AdjustSizeToAspectRatio(in SizeF szOldSize, ref SizeF szInOutNewSize, in SizeF szAspectRatioSize)
		{
			SizeF szAbsAspectRatioSize = szAspectRatioSize;

            if (!FloatUtility.IsZero(szAbsAspectRatioSize.Width) && !FloatUtility.IsZero(szAbsAspectRatioSize.Height))
			{
				if (szOldSize.Width != szInOutNewSize.Width && szOldSize.Height == szInOutNewSize.Height)
				{
					szInOutNewSize.Height = szInOutNewSize.Width * (szAbsAspectRatioSize.Height / szAbsAspectRatioSize.Width);
				} 
				else if (szOldSize.Height != szInOutNewSize.Height && szOldSize.Width == szInOutNewSize.Width)
                {
                    szInOutNewSize.Width = szInOutNewSize.Height * (szAbsAspectRatioSize.Width / szAbsAspectRatioSize.Height);
                } 
				else 
				{
					if (szAbsAspectRatioSize.Width > szAbsAspectRatioSize.Height)
					{
						szInOutNewSize.Width = szInOutNewSize.Height * (szAbsAspectRatioSize.Width / szAbsAspectRatioSize.Height);
					} 
					else
					{
						szInOutNewSize.Height = szInOutNewSize.Width * (szAbsAspectRatioSize.Height / szAbsAspectRatioSize.Width);
					}
                } 
			} 
        }
		#endregion

		#region public virtual object GetDefaultResizeHandle()
		public virtual object GetDefaultResizeHandle()
		{
			return BottomRightHandle;
		}
		#endregion
				
		#endregion

		#endregion

		#region Interface IServiceProvider Members

		/// <summary>
		/// Drops the shape reference only on an explicit dispose that has not happened yet; base
		/// disposal always runs afterwards.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if(bIsDisposing)
				{
					m_objShape = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#region public static IShapeDesigner CreateInstance(Shape objShape)

		/// <summary>
		/// Cache from shape type to designer type, created on first use and filled once per shape
		/// type.
		/// </summary>
		private static Dictionary<Type, Type> s_objDesignerLookup = null;

		public static IShapeDesigner CreateInstance(Shape objShape)
		{
			return CreateInstance(objShape.GetType(), objShape);
		}

		/// <summary>
		/// The first call for a shape type reads ShapeDesignerAttribute from objShape through
		/// TypeDescriptor and caches its designer type under objShapeType. Later calls for that
		/// type skip the attribute lookup and only create a new designer instance.
		/// </summary>
		public static IShapeDesigner CreateInstance(Type objShapeType, Shape objShape)
		{
			if (s_objDesignerLookup == null)
			{
				s_objDesignerLookup = new Dictionary<Type, Type>();
			}


            if (!s_objDesignerLookup.TryGetValue(objShapeType, out var objDesignerType))
            {
                System.ComponentModel.AttributeCollection attributes = TypeDescriptor.GetAttributes(objShape);
                var objShapeDesignerAttribute = (ShapeDesignerAttribute)attributes[typeof(ShapeDesignerAttribute)];
                objDesignerType = objShapeDesignerAttribute.ShapeDesignerType;
                s_objDesignerLookup.Add(objShapeType, objDesignerType);
            }

            return ShapeDesignerAttribute.CreateInstance(objDesignerType, objShape);
        }

		#endregion
		
		/// <summary>
		/// Forwards service requests to the shape; the cast requires the shape to implement
		/// IServiceProvider and throws InvalidCastException if it does not.
		/// </summary>
		public virtual object GetService(Type objServiceType)
		{
			return ((IServiceProvider) Shape).GetService(objServiceType);
		}

		#endregion

		#region IShapeDesigner-Members

		/// <summary>
		/// Explicit interface member that forwards to the public GetHandleRectangleF, so callers
		/// through IShapeDesigner get the same default handle rectangle.
		/// </summary>
		RectangleF IShapeDesigner.GetHandleRectangleF(ShapePageView objPageView, Graphics objGraphics, object objHandle, in SizeF szHandleSize)
		{
			return GetHandleRectangleF(objPageView, objGraphics, objHandle, szHandleSize);
		}
		#endregion
	}

	#endregion

	#endregion
}
