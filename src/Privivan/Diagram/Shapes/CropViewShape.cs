/*
 * Two linked canvas shapes for cropping an image. CropViewShape is a rectangle that marks the crop
 * window. CropImageShape draws a source image and darkens everything outside that window.
 * CropImageShape holds references to the source ImageShape, the CropViewShape and an optional
 * CropViewPreviewShape; while a preview is attached, painting uses it in place of the view shape.
 * Both shapes refuse copying, accept only a CropImagePageLayer as a drop target, and mark every
 * mouse event handled except a left-button press. Their designers supply hit testing, bar-shaped
 * drag handles sized in pixels and converted to zoomed page units, resize cursors and preview
 * shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Rectangle that outlines the crop window. Its CropShapeType selects the outline path, and
	/// SourceImageShape is read through the linked CropImageShape.
	/// </summary>
	[ShapeDesigner(typeof(CropViewShapeDesigner))] [UIObjectName(typeof(CropViewShape), "DisplayName", Default = true)] [UIObjectName(typeof(CropViewShape), "DisplayNamePlural", Plural = true)] public sealed class CropViewShape : RectangleShape, ICropViewShape
	{
		#region - - -   C L A S S   F I E L D S   - - -

		/// <summary>
		/// One category name shared by every browsable property here, so they are grouped together
		/// in the property grid.
		/// </summary>
		private const string CropViewCategory = "Crop View";

		/// <summary>
		/// Back-link to the crop image that this view belongs to. While it is null,
		/// SourceImageShape is null and OnPaint draws only the rectangle.
		/// </summary>
		private CropImageShape m_objCropImageShape;
		/// <summary>
		/// Kind of crop outline. Change it through CropShapeType so that the shape is repainted.
		/// </summary>
		private EImageCropShapeType m_intCropShapeType;

		#endregion

		public CropViewShape()
		{
		}

		#region - - -   P R O P E R T I E S   - - -

		[Browsable(true)]
		[DisplayName("Shape")]
		[Category(CropViewCategory)]
		[DefaultValue(EImageCropShapeType.Rectangle)]
		public EImageCropShapeType CropShapeType
		{
			get { return m_intCropShapeType; }
			set
			{
				// Assigning the current value returns before Invalidate, so no repaint is queued.
				if(value == m_intCropShapeType) return; 
				m_intCropShapeType = value;
				CanvasElementUtility.Invalidate(this);
			}
		}

		/// <summary>
		/// Rotation is hidden from the grid because the designer offers NoRotationHandles.
		/// </summary>
		[Browsable(false)]
		public override float Rotation
		{
			get
			{
				return base.Rotation;
			}
			set
			{
				base.Rotation = value;
			}
		}

		[Category(CropViewCategory)]
		public override PointF Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
			}
		}

		[Category(CropViewCategory)]
		public override SizeF Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		[Category(CropViewCategory)]
		public override bool LockAspectRatio
		{
			get { return base.LockAspectRatio; }
			set { base.LockAspectRatio = value; }
		}

		/// <summary>
		/// Border and Fill are hidden and sealed, because OnPaint draws its own dark-gray outline
		/// and never reads them.
		/// </summary>
		[Browsable(false)]
		public sealed override RectangleBorder2D Border
		{
			get { return base.Border; }
			set { base.Border = value; }
		}

		[Browsable(false)]
		public sealed override Brush2D Fill
		{
			get { return base.Fill; }
			set { base.Fill = value; }
		}

		/// <summary>
		/// Only a CropImagePageLayer is accepted as a parent. Any other element, or null, makes the
		/// `is` test false and the drop is refused.
		/// </summary>
		public sealed override bool AllowDropTo(ICanvasElement objNewParent)
		{
			return objNewParent is Design.CropImagePageLayer;
		}

		/// <summary>
		/// The setter ignores its value, so AllowCopy always reads false.
		/// </summary>
		[Browsable(false)]
		public sealed override bool AllowCopy
		{
			get { return false; }
			set { }
		}

		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public CropImageShape CropImageShape
		{
			get { return m_objCropImageShape; }
			set
			{
				// Assigning the same reference raises neither event. Otherwise PropertyChanging is
				// raised before the store and PropertyChanged after it.
				if(ReferenceEquals(value, m_objCropImageShape)) return;
				OnPropertyChanging(new PropertyChangingEventArgs("CropImageShape"));
				m_objCropImageShape = value;
				OnPropertyChanged(new PropertyChangedEventArgs("CropImageShape"));
			}
		}

		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public ImageShape SourceImageShape
		{
			// Holds no field of its own. It returns null while no crop image is linked, and
			// otherwise follows whatever the crop image currently references.
			get { return m_objCropImageShape == null ? null : m_objCropImageShape.SourceImageShape; }
		}

		#endregion

		/// <summary>
		/// Passes this shape as both the settings source and the bounds source.
		/// </summary>
		protected override void OnPaint(ShapePaintEventArgs e)
		{
			OnPaint(e, this, this);
		}

		/// <summary>
		/// Takes the bounds from objShape but the crop type and source image from objCropViewShape,
		/// so a caller can draw the view's outline at another shape's bounds.
		/// </summary>
		public static void OnPaint(ShapePaintEventArgs e, CropViewShape objCropViewShape, IShape objShape)
		{
			RectangleF rcMask;
			IShape objMask;

			rcMask = objShape.NormalizedBounds;
			// A width or height of zero or less draws nothing.
			if(rcMask.Width <= 0.0f || rcMask.Height <= 0.0f) return;

			{
				Graphics objGraphics;
				ShapePageView objPageView;
				GraphicsDpiProvider objDpiProvider;
				float fltScaleInMillimeters;
				float fltPenWidth;

				objGraphics = e.Graphics;
				objPageView = e.PageView;
				objDpiProvider = new GraphicsDpiProvider(objGraphics);
				// The pen is one millimetre wide, expressed in the page view's zoomed scale units.
				fltScaleInMillimeters = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Millimeter, 1.0f, objDpiProvider);
				fltPenWidth = fltScaleInMillimeters;

				// Translating by minus the bounds' origin places rcMask at the current origin. The
				// reverse translate after drawing restores the transform, so the two calls must
				// stay paired.
				objGraphics.TranslateTransform(-rcMask.X, -rcMask.Y);
				using(Pen objBorderPen = new Pen(Color.DarkGray, fltPenWidth))
				{
					objMask = objCropViewShape.SourceImageShape;
					// A non-rectangular path is drawn only when a source image is linked. The
					// bounding rectangle is drawn in every case, so other crop types show both the
					// path and the rectangle.
					if(objMask != null && objCropViewShape.CropShapeType != EImageCropShapeType.Rectangle)
					{
						// A null transform builds the path in the same coordinates as rcMask.
						using(GraphicsPath objShapePath = ImageShape.CreateCropShapePath(objCropViewShape.CropShapeType, rcMask, null))
						{
							objGraphics.DrawPath(objBorderPen, objShapePath);
						}
					}
					objGraphics.DrawRectangle(objBorderPen, ref rcMask);
				}
				objGraphics.TranslateTransform(rcMask.X, rcMask.Y);
			}
		}

		/// <summary>
		/// Only a left-button press reaches the base class unhandled. Presses of other buttons, and
		/// every up, click and double-click, are marked handled.
		/// </summary>
		protected override void OnMouseDown(CanvasElementMouseEventArgs e)
		{
			e.Handled = (e.Button != MouseButtons.Left);
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(CanvasElementMouseEventArgs e)
		{
			e.Handled = true;
			base.OnMouseUp(e);
		}

		protected override void OnMouseClick(CanvasElementMouseEventArgs e)
		{
			e.Handled = true;
			base.OnMouseClick(e);
		}

		protected override void OnMouseDoubleClick(ShapeMouseEventArgs e)
		{
			e.Handled = true;
			base.OnMouseDoubleClick(e);
		}

		/// <summary>
		/// Clears the back-link only. The linked CropImageShape is not disposed here.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
				if(bIsDisposing)
				{
					m_objCropImageShape = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Explicit interface members forward to the class's own IsInside and ParentAdded.
		/// </summary>
		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(rcRectangle);
		}

		event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add { base.ParentAdded += value; }
			remove { base.ParentAdded -= value; }
		}
	}

	/// <summary>
	/// Image shape that renders the source image inside its own bounds and dims the area outside
	/// the linked crop view. It has no crop type of its own.
	/// </summary>
	[ShapeDesigner(typeof(CropImageShapeDesigner))] public sealed class CropImageShape : ImageShape, IImageShape
	{
		#region - - -   C L A S S   F I E L D S   - - -

		private const string PictureCategory = "Picture";

		/// <summary>
		/// Image that supplies pixels and image attributes when painting. It must be set before
		/// painting, because OnPaint reads its format without a null check.
		/// </summary>
		private ImageShape m_objSourceImageShape;
		/// <summary>
		/// Committed crop view, used for dimming when no preview is attached.
		/// </summary>
		private CropViewShape m_objViewShape;
		/// <summary>
		/// Preview of the crop view. While it is non-null, OnPaint dims around it instead of around
		/// ViewShape.
		/// </summary>
		private Design.CropViewPreviewShape m_objViewPreviewShape;

		#endregion

		public CropImageShape()
		{
		}

		#region - - -   P R O P E R T I E S   - - -

		[Browsable(false)]
		protected override bool ShouldDisposeImage
		{
			// Always false for this shape, whatever the base class would return.
			get { return false; }
		}

		/// <summary>
		/// Reading or setting this through a CropImageShape throws. The crop type lives on
		/// CropViewShape.CropShapeType.
		/// </summary>
		[Browsable(false)]
		public override EImageCropShapeType CropShapeType
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[Category(PictureCategory)]
		public override float Rotation
		{
			get
			{
				return base.Rotation;
			}
			set
			{
				base.Rotation = value;
			}
		}

		[Category(PictureCategory)]
		[DisplayName("Offset Location")]
		[TypeConverter(typeof(CropImageLocationConverter))]
		[Description("The location is relative to the Crop View.")]
		public override PointF Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
			}
		}

		[Category(PictureCategory)]
		public override SizeF Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		[Category(PictureCategory)]
		public override bool LockAspectRatio
		{
			get { return base.LockAspectRatio; }
			set { base.LockAspectRatio = value; }
		}

		[Browsable(false)]
		public sealed override RectangleBorder2D Border
		{
			get { return base.Border; }
			set { base.Border = value; }
		}

		[Browsable(false)]
		public sealed override Brush2D Fill
		{
			get { return base.Fill; }
			set { base.Fill = value; }
		}

		/// <summary>
		/// Same rules as on the view: drops are allowed only onto a CropImagePageLayer, and copying
		/// is always refused.
		/// </summary>
		public sealed override bool AllowDropTo(ICanvasElement objNewParent)
		{
			return objNewParent is Design.CropImagePageLayer;
		}

		public sealed override bool AllowCopy
		{
			get { return false; }
			set { }
		}

		#endregion

		#region - - -   A S S O C I A T E D   P R O P E R T I E S   - - -

		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public ImageShape SourceImageShape
		{
			get { return m_objSourceImageShape; }
			set
			{
				// Same-reference assignments return before any change event is raised.
				if(ReferenceEquals(m_objSourceImageShape, value)) return;
				OnPropertyChanging(new PropertyChangingEventArgs("SourceImageShape"));
				m_objSourceImageShape = value;
				OnPropertyChanged(new PropertyChangedEventArgs("SourceImageShape"));
			}
		}

		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public CropViewShape ViewShape
		{
			get { return m_objViewShape; }
			set
			{
				if(ReferenceEquals(m_objViewShape, value)) return;
				OnPropertyChanging(new PropertyChangingEventArgs("ViewShape"));
				m_objViewShape = value;
				OnPropertyChanged(new PropertyChangedEventArgs("ViewShape"));
			}
		}

		/// <summary>
		/// Read-only. It changes only through AttachPreviewShape and DetachPreviewShape.
		/// </summary>
		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Hidden)]
		public Design.CropViewPreviewShape ViewPreviewShape
		{
			get { return m_objViewPreviewShape; }
		}

		#endregion

		/// <summary>
		/// Replaces any preview already attached, without notifying the old one and without raising
		/// property events.
		/// </summary>
		public void AttachPreviewShape(Design.CropViewPreviewShape objPreviewShape)
		{
			m_objViewPreviewShape = objPreviewShape;
		}

		/// <summary>
		/// The argument is not compared with the stored preview; any call clears whatever preview
		/// is attached.
		/// </summary>
		public void DetachPreviewShape(Design.CropViewPreviewShape objPreviewShape)
		{
			m_objViewPreviewShape = null;
		}

		protected override void OnPaint(ShapePaintEventArgs e)
		{
			// Passes the format's transform for the picture, or null when this shape has no
			// format.
			OnPaint(e, this, this, HasFormat ? Format.Transform : null);
		}

		/// <summary>
		/// Draws the image through the base paint overload, using the preview shape's geometry,
		/// this shape's fill, the render image for Bounds and the source's image attributes. It
		/// then darkens everything outside the crop view. When a preview is being painted, it also
		/// draws the view's outline on top.
		/// </summary>
		public static void OnPaint(ShapePaintEventArgs e, CropImageShape objCropImageShape, IShape objImagePreviewShape, ElementTransform2D objPictureTransform)
		{
			RectangleF rcMask;

			// Relative bounds of the shape being painted, which may be a preview. They define both
			// the dimmed area and the clip.
			rcMask = objImagePreviewShape.RelativeNormalizedBounds;
			if(rcMask.Width <= 0.0f || rcMask.Height <= 0.0f) return;

			{
				Graphics objGraphics;
				ShapePage objPage;
				ImageShape objImageShape;
				ShapePaintEventArgs objImagePaintEventArgs;
				ElementGeometry2D objGeometry;
				Brush2D objBrush;
				CropImageShape objCropImage;
				ShapePaintEventArgs objPaintEventArgs;
				ICropViewShape objCropViewShape;

				objGraphics = e.Graphics;
				objPage = e.PageView.Page;

				objImageShape = objCropImageShape.SourceImageShape;

				objImagePaintEventArgs = e;
				objGeometry = objImagePreviewShape.Geometry;
				objBrush = objCropImageShape.Fill;
				objCropImage = objCropImageShape;
				objPaintEventArgs = e;
				// Image attributes come from the source shape, so colour settings made on the
				// source also apply to the cropped rendering.
				OnPaint(objImagePaintEventArgs, objGeometry, objBrush, objCropImage.GetRenderImage(objPaintEventArgs, objCropImageShape.Bounds), objPictureTransform, objImageShape.HasFormat ? objImageShape.Format.ImageAttributes : null, null);

				// A preview, when attached, takes priority, so the dimming follows the preview
				// rather than the committed view. With neither set, only the image is drawn.
				objCropViewShape = ((ICropViewShape)objCropImageShape.ViewPreviewShape ?? objCropImageShape.ViewShape);
				if(objCropViewShape != null)
				{
					Matrix2D objCropViewShapeToRenderImageShapeTransform;

					// If no transform from the view's client space to the painted shape's client
					// space can be found, the image stays undimmed.
					if(CanvasElementUtility.TryGetElementToElementTransform(objPage, objCropViewShape, ETransformOptions.ElementClient, objImagePreviewShape, ETransformOptions.ElementClient, out objCropViewShapeToRenderImageShapeTransform))
					{
						RectangleF rcCropViewShape;
						using(Matrix objGraphicsTransform = objCropViewShapeToRenderImageShapeTransform.CreateMatrix())
						{
							// The crop path is built from the view's own bounds and mapped by the
							// matrix into the painted shape's client coordinates.
							using(GraphicsPath objCropViewShapePath = ImageShape.CreateCropShapePath(objCropViewShape.CropShapeType, rcCropViewShape = objCropViewShape.RelativeNormalizedBounds, objGraphicsTransform))
							{
								using(Region objCropViewShapeRegion = new Region(objCropViewShapePath))
								{
									using(Region objFilterRegion = new Region(rcMask))
									{
										// The filter region is the painted bounds minus the crop
										// path, so only the area outside the window is darkened.
										objFilterRegion.Exclude(objCropViewShapeRegion);
										// Black at alpha 150 of 255 covers about 59% of the
										// underlying image.
										using(Brush objForegroundBrush = new SolidBrush(Color.FromArgb(150, Color.Black)))
										{
											objGraphics.FillRegion(objForegroundBrush, objFilterRegion);
										}
									}

									// The view's outline is drawn only when this call paints a
									// preview shape.
									if(ShapeUtility.IsPreview(objImagePreviewShape))
									{
										Matrix2D objCropViewShapeToPreviewTransform;

										// Graphics.Transform and Graphics.Clip return copies. They
										// are restored in reverse order once the outline is
										// painted, so later drawing is unaffected.
										using(Matrix objTransform = objGraphics.Transform)
										{
											using(Region objClip = objGraphics.Clip)
											{
												// Restricting the clip to rcMask keeps the outline
												// inside the painted image's bounds.
												objGraphics.IntersectClip(rcMask);
												// Maps from the view's parent rather than from the
												// view itself, because the view's own transform is
												// prepended below.
												if(CanvasElementUtility.TryGetElementToElementTransform(objPage, objCropViewShape.Parent, ETransformOptions.ElementClient, objImagePreviewShape, ETransformOptions.ElementClient, out objCropViewShapeToPreviewTransform) && objCropViewShapeToPreviewTransform.IsIdentity == false)
												{
													objGraphics.MultiplyTransform(ref objCropViewShapeToPreviewTransform);
												}

												if(objCropViewShape.SupportsTransform)
												{
													Matrix2D objCropViewShapeTransform;

													objCropViewShapeTransform = objCropViewShape.GetTransform();
													// With Prepend, a point in view coordinates goes
													// first through the view's transform into parent
													// coordinates, and then through the
													// parent-to-preview mapping.
													objGraphics.MultiplyTransform(ref objCropViewShapeTransform, MatrixOrder.Prepend);
												}

												// The view paints its outline through its own
												// OnPaint, under the combined transform and clip.
												objCropViewShape.FireOnPaint(new ShapePaintEventArgs(e, EShapePaintState.None));
												objGraphics.Clip = objClip;
											}
											objGraphics.Transform = objTransform;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Mouse handling matches CropViewShape: only a left-button press is left unhandled.
		/// </summary>
		protected override void OnMouseDown(CanvasElementMouseEventArgs e)
		{
			e.Handled = (e.Button != MouseButtons.Left);
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(CanvasElementMouseEventArgs e)
		{
			e.Handled = true;
			base.OnMouseUp(e);
		}

		protected override void OnMouseClick(CanvasElementMouseEventArgs e)
		{
			e.Handled = true;
			base.OnMouseClick(e);
		}

		protected override void OnMouseDoubleClick(ShapeMouseEventArgs e)
		{
			e.Handled = true;
			base.OnMouseDoubleClick(e);
		}

		/// <summary>
		/// Clears all three links without disposing any of the linked shapes.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
				if(bIsDisposing)
				{
					m_objSourceImageShape = null;
					m_objViewShape = null;
					m_objViewPreviewShape = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(rcRectangle);
		}

		event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add { base.ParentAdded += value; }
			remove { base.ParentAdded -= value; }
		}
	}

	/// <summary>
	/// Designer for CropViewShape. It offers resize handles without rotation, drawn as black bars
	/// with white edges that sit on the shape's edges and corners.
	/// </summary>
	public class CropViewShapeDesigner : Design.RectangleShapeDesigner
	{
		/// <summary>
		/// Long and short sides of a handle bar in screen pixels. They are converted to zoomed
		/// units on every hit test and draw.
		/// </summary>
		private const float HANDLE_BORDER_LONG_IN_PIXELS = 24;
		private const float HANDLE_BORDER_SHORT_IN_PIXELS = 6;

		public CropViewShapeDesigner(IShape objShape) : base(objShape)
		{
		}

		#region - - -   I S H A P E   D E S I G N E R   (INTERFACE)   - - -

		/// <summary>
		/// Negative sizes are allowed, which is why painting and hit testing work from normalized
		/// bounds.
		/// </summary>
		public sealed override bool AllowNegativeSize
		{
			get { return true; }
		}

		/// <summary>
		/// Only the designed shape itself can be dragged.
		/// </summary>
		public sealed override bool SupportsDragging(IShape objHitTestDragShape)
		{
			return ReferenceEquals(objHitTestDragShape, Shape);
		}

		public sealed override IShape HitTest(ShapePageView objPageView, Graphics objGraphics, in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, EVisualElementHitTestOptions intOptions)
		{
			// Returns the shape only when the point falls on its outline path. Any other hit-test
			// result returns null, and the graphics, page view and options arguments are not used.
			return (HitTest(pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore) == EGeometry2DHitTestOptions.Path ? Shape : null);
		}

		public override object[] GetHandles(EShapeHandleOptions intOptions)
		{
			// Returns the same handle set for every option value.
			return NoRotationHandles;
		}

		public override bool SupportsHandle(ShapeDragHandleDescriptor objDragHandle, EShapeHandleOptions intOptions)
		{
			// The handle must also belong to this designer's shape, not merely pass the base
			// check.
			return (base.SupportsHandle(objDragHandle, intOptions) && ReferenceEquals(objDragHandle.Shape, Shape));
		}

		/// <summary>
		/// Converts the page point into element coordinates, rebuilds each handle polygon the same
		/// way DrawDragHandles does, and returns the first handle whose polygon contains the point.
		/// It returns null if the conversion fails or nothing is hit.
		/// </summary>
		public sealed override object HitTestDragHandle(Graphics objGraphics, ShapePageView objPageView, PointF pntPageClientLocation)
		{
			IShape objShape;
			PointF pntMouseLocation;

			objShape = Shape;
			if(objPageView.Page.PageToElement(objShape, ETransformOptions.Default, pntPageClientLocation, out pntMouseLocation))
			{
				object[] arrHandles;

				arrHandles = GetHandlesInternal(EShapeHandleOptions.None);
				if(arrHandles != null && arrHandles.Length > 0)
				{
					GraphicsDpiProvider objDpiProvider;
					float fltHandleLengthInPixels;
					float fltHandleLength;
					float fltLargeHandleDistance;
					float fltSmallHandleDistance;

					objDpiProvider = new GraphicsDpiProvider(objGraphics);
					fltHandleLengthInPixels = HANDLE_BORDER_LONG_IN_PIXELS;
					// The long side of the handle bar, 24 pixels converted to zoomed units; the 6-pixel
					// value gives the bar thickness.
					fltHandleLength = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, fltHandleLengthInPixels, objDpiProvider);
					fltLargeHandleDistance = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, HANDLE_BORDER_SHORT_IN_PIXELS, objDpiProvider);
					// In both this method and DrawDragHandles, GetHandlePolygon receives minus 6
					// pixels third and plus 6 pixels fourth, so the hit area matches the drawn
					// bar.
					fltSmallHandleDistance = -fltLargeHandleDistance;

					{
						RectangleF rcElementRelativeBounds;
						RectangleF rcElementNormalizedBounds;
						SizeF szElementRelativeSize;

						rcElementRelativeBounds = objShape.RelativeBounds;
						rcElementNormalizedBounds = objShape.NormalizedBounds;
						szElementRelativeSize = rcElementRelativeBounds.Size;
						for(int intHandle = 0; intHandle < arrHandles.Length; intHandle++)
						{
							object objHandle;
							PointF pntHandleLocation;
							ERectangleEdges intEdges;
							PointF[] arrHandlePolygonPoints;
							Path2D objPath;

							objHandle = arrHandles[intHandle];
							pntHandleLocation = GetHandleLocation(objPageView, objGraphics, objHandle);
							// Handle locations are made relative to the normalized bounds' origin,
							// matching the translate that DrawDragHandles applies before drawing.
							PointUtility.OffsetF(ref pntHandleLocation, -rcElementNormalizedBounds.X, -rcElementNormalizedBounds.Y);
							intEdges = GetEdgesFromHandle(objHandle);
							arrHandlePolygonPoints = ShapeUtility.GetHandlePolygon(pntHandleLocation, szElementRelativeSize, fltSmallHandleDistance, fltLargeHandleDistance, fltHandleLength, intEdges);
							objPath = new Path2D(arrHandlePolygonPoints.Length, FillMode.Alternate);
							objPath.AddPolygon(arrHandlePolygonPoints, 0, arrHandlePolygonPoints.Length);
							// The first polygon that hits wins, so where handles overlap, the
							// order of GetHandlesInternal decides.
							if(objPath.HitTest(ref pntMouseLocation) == EPath2DHitTestResult.Path)
							{
								return objHandle;
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Draws each handle polygon filled black with a one-millimetre white outline, using
		/// anti-aliasing and coordinates relative to the shape's normalized origin.
		/// </summary>
		protected override void DrawDragHandles(Graphics objGraphics, ShapePageView objPageView, ETrackerState intState)
		{
			IShape objShape;

			objShape = Shape;
			{
				const float fltHandleBorderLongInPixels = HANDLE_BORDER_LONG_IN_PIXELS;
				const float fltHandleBorderShortInPixels = HANDLE_BORDER_SHORT_IN_PIXELS;

				object[] arrHandles;

				arrHandles = GetHandlesInternal(EShapeHandleOptions.None);
				if(arrHandles != null && arrHandles.Length > 0)
				{
					GraphicsDpiProvider objDpiProvider;
					float fltPenWidth;
					float fltFillHandleWidthInMillimeters;
					float fltFillHandleHeightInMillimeters;
					float fltLargeHandleDistance;
					float fltSmallHandleDistance;
					RectangleF rcBounds;
					SmoothingMode intSmoothingMode;

					objDpiProvider = new GraphicsDpiProvider(objGraphics);
					fltPenWidth = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Millimeter, 1, objDpiProvider);
					// Despite their names, these hold the 24- and 6-pixel sizes converted to
					// zoomed units, not millimetres.
					fltFillHandleWidthInMillimeters = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, fltHandleBorderLongInPixels, objDpiProvider);
					fltFillHandleHeightInMillimeters = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, fltHandleBorderShortInPixels, objDpiProvider);
					fltLargeHandleDistance = -fltFillHandleHeightInMillimeters;
					fltSmallHandleDistance = fltFillHandleHeightInMillimeters;

					rcBounds = objShape.NormalizedBounds;
					intSmoothingMode = objGraphics.SmoothingMode;
					// The smoothing mode and the translate are both undone after the loop, so any
					// early exit added inside it would leave the Graphics changed.
					objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
					objGraphics.TranslateTransform(-rcBounds.X, -rcBounds.Y);
					using(Pen objPen = new Pen(Color.White, fltPenWidth))
					{
						using(Brush objBrush = new SolidBrush(Color.Black))
						{
							RectangleF rcElementRelativeBounds;

							rcElementRelativeBounds = objShape.Bounds;
							for(int intHandle = 0; intHandle < arrHandles.Length; intHandle++)
							{
								object objHandle;
								PointF pntHandleLocation;
								ERectangleEdges intEdges;
								PointF[] arrHandlePolygonPoints;

								objHandle = arrHandles[intHandle];
								pntHandleLocation = GetHandleLocation(objPageView, objGraphics, objHandle);

								intEdges = GetEdgesFromHandle(objHandle);
								arrHandlePolygonPoints = ShapeUtility.GetHandlePolygon(pntHandleLocation, rcElementRelativeBounds.Size, fltLargeHandleDistance, fltSmallHandleDistance, fltFillHandleWidthInMillimeters, intEdges);
								objGraphics.FillPolygon(objBrush, arrHandlePolygonPoints);
								objGraphics.DrawPolygon(objPen, arrHandlePolygonPoints);
							}
						}
					}
					objGraphics.TranslateTransform(rcBounds.X, rcBounds.Y);
					objGraphics.SmoothingMode = intSmoothingMode;
				}
			}
		}

		public override Cursor GetHandleCursor(object objHandle)
		{
			ERectangleEdges intEdges;
			intEdges = GetEdgesFromHandle(objHandle);
			// GetRotatedEdge adjusts the edge flags before mapping. Corners map to diagonal
			// cursors and sides to straight ones; for example, Right|Bottom gives the NWSE cursor.
			// Any other combination throws.
			switch(GetRotatedEdge(intEdges))
			{
				case ERectangleEdges.Left | ERectangleEdges.Top:
					return CursorUtility.BlackSmallSizeNWSE;
				case ERectangleEdges.Top:
					return CursorUtility.BlackSmallSizeNS;
				case ERectangleEdges.Right | ERectangleEdges.Top:
					return CursorUtility.BlackSmallSizeNESW;
				case ERectangleEdges.Left:
					return CursorUtility.BlackSmallSizeWE;
				case ERectangleEdges.Right:
					return CursorUtility.BlackSmallSizeWE;
				case ERectangleEdges.Left | ERectangleEdges.Bottom:
					return CursorUtility.BlackSmallSizeNESW;
				case ERectangleEdges.Bottom:
					return CursorUtility.BlackSmallSizeNS;
				case ERectangleEdges.Right | ERectangleEdges.Bottom:
					return CursorUtility.BlackSmallSizeNWSE;
				default:
					throw new ArgumentOutOfRangeException("objHandle");
			}
		}

		public override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			// Creates the preview type that CropImageShape can hold as its ViewPreviewShape.
			return (new Design.CropViewPreviewShape(objPageView, objTransform));
		}

	#endregion
	}

	/// <summary>
	/// Designer for CropImageShape. It limits dragging and handles to the shape itself and supplies
	/// its preview shape.
	/// </summary>
	public class CropImageShapeDesigner : ImageShapeDesigner, Design.IShapeDesigner
	{
		public CropImageShapeDesigner(IShape objShape) : base(objShape)
		{
		}

		protected new CropImageShape Shape
		{
			// The cast throws if this designer was created for a shape that is not a
			// CropImageShape.
			get { return (CropImageShape)base.Shape; }
		}

		#region - - -   I S H A P E   D E S I G N E R   (INTERFACE)   - - -

		public sealed override bool SupportsDragging(IShape objHitTestDragShape)
		{
			return ReferenceEquals(objHitTestDragShape, Shape);
		}

		public sealed override bool SupportsHandle(ShapeDragHandleDescriptor objDragHandle, EShapeHandleOptions intOptions)
		{
			return (base.SupportsHandle(objDragHandle, intOptions) && ReferenceEquals(objDragHandle.Shape, Shape));
		}

		public sealed override PreviewShape CreatePreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
		{
			return (new Design.CropImagePreviewShape(objPageView, objTransform));
		}

		RectangleF Design.IShapeDesigner.GetHandleRectangleF(ShapePageView objPageView, Graphics objGraphics, object objHandle, in SizeF szHandleSize)
		{
			// Explicit interface member that forwards to the inherited GetHandleRectangleF.
			return GetHandleRectangleF(objPageView, objGraphics, objHandle, szHandleSize);
		}

	#endregion
	}
}
