#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using Privivan.ComponentModel;
using Privivan.ComponentModel.Design;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;

#endregion

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents an image shape.
	/// </summary>
	[ShapeDesigner(typeof(ImageShapeDesigner))]
	[UIObjectName(typeof(ImageShape), "DisplayName", Default = true)]
	[UIObjectName(typeof(ImageShape), "DisplayNamePlural", Plural = true)]
	public class ImageShape : RectangleShape, IImageShape, IInPlaceEditableShape
	{
		#region Fields /////////////////////////////////////////////////
		private readonly object m_objLock = new object();

		/// <summary>
		/// The default image max rank.
		/// </summary>
		private const int DefaultImageMaxRank = 11;

		///<summary>
		/// Default image width, in inches.
		///</summary>
		public const float DefaultWidthInInches = 2;

		///<summary>
		/// Default image height, in inches.
		///</summary>
		public const float DefaultHeightInInches = 2;

		///<summary>
		/// The default image crop shape type.
		///</summary>
		public const EImageCropShapeType DefaultCropShapeType = EImageCropShapeType.Rectangle;

		/// <summary>
		/// Default add images options.
		/// </summary>
		public const EAddShapeOptions DefaultAddImagesOptions = EAddShapeOptions.SelectionAppend | EAddShapeOptions.BringToFront | EAddShapeOptions.EnsureVisibleInDropTarget;

		/// <summary>
		/// The m_obj image.
		/// </summary>
		private Image m_objImage;


		/// <summary>
		/// The m_obj image resolutions.
		/// </summary>
		private ImageResolutionList m_objImageResolutions;

		/// <summary>
		/// The m_obj format.
		/// </summary>
		private PictureFormat m_objFormat;

		/// <summary>
		/// The m_obj in place editor.
		/// </summary>
		private ShapeInPlaceEditor m_objInPlaceEditor;

		#region CropShapeType

		/// <summary>
		/// The m_int crop shape type.
		/// </summary>
		private EImageCropShapeType m_intCropShapeType = DefaultCropShapeType;

		/// <summary>
		/// The m_obj crop shape region.
		/// </summary>
		private Region m_objCropShapeRegion;

		#endregion

		#endregion

		#region Methods ////////////////////////////////////////////////

		#region BeginImageCorrections

		/// <summary>
		/// Begins the image corrections.
		/// </summary>
		/// <param name="objPageView">The page view.</param>
		public void BeginImageCorrections(ShapePageView objPageView)
		{
			var objUIManager = objPageView.GetRequiredUIManager();
			CanvasControl objControl = (CanvasControl)objPageView.CanvasControl;
			using (var objDialog = new ImageCorrectionsDialog())
			{
				objDialog.ImageShape = this;
				using (var objTransaction = objUIManager.CreateTransaction("Image Corrections"))
				{
					var eResult = objDialog.ShowDialog(objControl);
					// The transaction is applied with the dialog result, so a cancelled dialog can
					// roll back the corrections made on the shape.
					objTransaction.Apply(eResult == System.Windows.Forms.DialogResult.OK);
				}
			}
		}

		#endregion

		#region BeginInPlaceEdit, EndInPlaceEdit, BeginEdit, EndEdit

		void IInPlaceEditableShape.BeginInPlaceEdit(ShapeInPlaceEditor objEditor)
		{
			m_objInPlaceEditor = objEditor;
			// While an editor is attached, GetVisibilityCore reports InPlaceEditing.
			UpdateVisibility(ECanvasElementUpdateVisibility.VisibleChanged);
		}

		void IInPlaceEditableShape.EndInPlaceEdit(ShapeInPlaceEditor objEditor)
		{
			m_objInPlaceEditor = null;
			UpdateVisibility(ECanvasElementUpdateVisibility.VisibleChanged);
		}

		/// <summary>
		/// Begins an edition process.
		/// </summary>
		/// <param name="objPageView">The associated page view.</param>
		/// <param name="objEditor">The editor that is associated with the edition process.</param>
		protected void BeginEdit(ShapePageView objPageView, ShapeInPlaceEditor objEditor)
		{
			// Only one in-place edit runs at a time, so any current edit is committed and closed
			// before the new one is shown.
			EndEdit(true);
			objEditor.Show(objPageView);
		}

		/// <summary>
		/// Ends an edition process.
		/// If you don't call this method the in place editor will take care 
		/// to close it on double clicking, using the current commit value.
		/// </summary>
		/// <param name="bCommit">Determines whether to commit the edition changes.</param>
		public void EndEdit(bool bCommit)
		{
			if (m_objInPlaceEditor != null)
				m_objInPlaceEditor.Close(bCommit);
		}


		/// <summary>
		/// Determines whether the shape is in edition.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the shape is in edition; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		public bool IsEditing
		{
			get { return m_objInPlaceEditor != null; }
		}

		/// <summary>
		/// Begins the crop.
		/// </summary>
		/// <param name="objPageView">The page view.</param>
		/// <returns>The image crop in place editor.</returns>
		public CropImageInPlaceEditor BeginCrop(ShapePageView objPageView)
		{
			var objInPlaceEditor = new CropImageInPlaceEditor(this);
			BeginEdit(objPageView, objInPlaceEditor);
			return objInPlaceEditor;
		}

		#endregion

		protected override ECanvasElementVisibility GetVisibilityCore()
		{
			if (m_objInPlaceEditor != null)
				return ECanvasElementVisibility.InPlaceEditing;
			return base.GetVisibilityCore();
		}

		#endregion

		#region Properties /////////////////////////////////////////////
		#region Appearance

		#region Designer

		/// <summary>
		/// Gets the designer for this shape.
		/// </summary>
		[Browsable(false)]
		public new IImageShapeDesigner Designer
		{
			get { return (IImageShapeDesigner)base.Designer; }
		}

		#endregion

		/// <summary>
		/// Gets or sets the size of the shape.
		/// </summary>
		/// <value>
		/// A <see cref="T:System.Drawing.SizeF"></see> that represents the size of the shape.
		/// </value>
		[TypeConverter(typeof(ImageLockAspectRatioScaleUnitSizeFConverter))]
		public override SizeF Size
		{
			get { return base.Size; }
			set
			{
				if (value != Size)
				{
					//adjust transform if has transform
					if (HasFormat)
					{
						var objFormat = Format;
						if (objFormat.HasTransform)
							objFormat.Transform = objFormat.Transform.AdjustByShapeSize(Size, value);
					}

					base.Size = value;
				}
			}
		}

		#region CropShape

		/// <summary>
		/// Gets or sets the type of the image crop shape.
		/// </summary>
		/// <value>The type of the shape.</value>
		[Browsable(true)]
		[DisplayName("Shape")]
		[Category("Appearance")]
		[DefaultValue(DefaultCropShapeType)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		public virtual EImageCropShapeType CropShapeType
		{
			get { return m_intCropShapeType; }
			set
			{
				if (value != m_intCropShapeType)
				{
					// The cached region belongs to the old shape type and must be rebuilt for the
					// new one on the next paint.
					DisposeCropShapeRegionInternal();

					//set new value
					m_intCropShapeType = value;

					//invalidate
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Disposes the crop shape region.
		/// </summary>
		private void DisposeCropShapeRegionInternal()
		{
			if (m_objCropShapeRegion != null)
			{
				m_objCropShapeRegion.Dispose();
				m_objCropShapeRegion = null;
			}
		}

		/// <summary>
		/// Creates the region from its shape type and relative normalized bounds.
		/// </summary>
		/// <param name="intShapeType">Type of the shape.</param>
		/// <param name="rcBounds">The bounds.</param>
		/// <returns></returns>
		public static Region CreateCropShapeRegion(EImageCropShapeType intShapeType, in RectangleF rcBounds)
		{
			System.Drawing.Region objRegion;
			// A null region means no extra clip: Rectangle crops rely only on the bounds clip in
			// OnPaint.
			if (intShapeType != EImageCropShapeType.Rectangle)
			{
				using (var objGraphicsPath = CreateCropShapePath(intShapeType, rcBounds))
				{
					objRegion = new Region(objGraphicsPath);
				}
			}
			else
				return null;

			return objRegion;
		}

		/// <summary>
		/// Creates the path 2D for the desired shape type and bounds.
		/// </summary>
		/// <param name="intShapeType">Type of the shape.</param>
		/// <param name="rcBounds">The bounds.</param>
		/// <param name="mxTransform">The transform.</param>
		/// <returns>The path 2D.</returns>
		private static Path2D CreateCropShapePath2DInternal(EImageCropShapeType intShapeType, in RectangleF rcBounds, Matrix mxTransform = null)
		{
			// Alternate fill mode decides which self-overlapping parts count as inside, for
			// example where the heart arcs meet.
			var path = new Path2D(FillMode.Alternate);
			try
			{
				switch (intShapeType)
				{
					case EImageCropShapeType.Rectangle:
						path.AddRectangle(rcBounds);
						break;
					case EImageCropShapeType.Ellipse:
						path.AddEllipse(rcBounds);
						break;
					case EImageCropShapeType.Diamond:
						path.AddLines(new[] {
							rcBounds.GetTopCenter(),
							rcBounds.GetMiddleRight(),
							rcBounds.GetBottomCenter(),
							rcBounds.GetMiddleLeft()
						});
						break;
					case EImageCropShapeType.IsoscelesTriangle:
						path.AddLines(new[] {
							rcBounds.GetTopCenter(),
							rcBounds.GetBottomRight(),
							rcBounds.GetBottomLeft()
						});
						break;
					case EImageCropShapeType.RightTriangle:
						path.AddLines(new[] {
							rcBounds.GetTopLeft(),
							rcBounds.GetBottomRight(),
							rcBounds.GetBottomLeft()
						});
						break;
					case EImageCropShapeType.Pentagon:
						{
							// The last argument sets the polygon's starting angle offset: -1 for
							// the pentagon, 0 for the hexagon and the octagon.
							var arrPoints = PointUtility.CreatePolygon(rcBounds, 5, -1);
							path.AddLines(arrPoints);
						}
						break;
					case EImageCropShapeType.Hexagon:
						{
							var arrPoints = PointUtility.CreatePolygon(rcBounds, 6, 0);
							path.AddLines(arrPoints);
						}
						break;
					case EImageCropShapeType.Octagon:
						{
							var arrPoints = PointUtility.CreatePolygon(rcBounds, 8, 0);
							path.AddLines(arrPoints);
						}
						break;
					case EImageCropShapeType.Heart:
						{
							// The heart starts and ends at the bottom center. The two arcs use
							// squares of half the width, so for a tall box the lobes do not
							// stretch vertically. The side curves reach up to Y + Width/4, which
							// is where the arcs start.
							var pnt = rcBounds.GetBottomCenter();
							path.StartFigure();
							path.MoveTo(pnt);

							//left bezier
							path.BezierTo(
								new PointF(
									rcBounds.GetCenterX(),
									rcBounds.Y + (rcBounds.Height * 3 / 4)
								),
								new PointF(
									rcBounds.X,
									rcBounds.GetCenterY()
								),
								new PointF(
									rcBounds.X,
									rcBounds.Y + (rcBounds.Width / 4)
								)
							);

							//left arc
							path.AddArc(new RectangleF(rcBounds.X, rcBounds.Y, rcBounds.Width / 2, rcBounds.Width / 2), 180, 180);

							//right arc
							path.AddArc(new RectangleF(rcBounds.Right - (rcBounds.Width / 2), rcBounds.Y, rcBounds.Width / 2, rcBounds.Width / 2), 180, 180);

							//right bezier
							path.BezierTo(
								new PointF(
									rcBounds.Right,
									rcBounds.GetCenterY()
								),
								new PointF(
									rcBounds.GetCenterX(),
									rcBounds.Y + (rcBounds.Height * 3 / 4)
								),
								pnt
							);
						}
						break;
					case EImageCropShapeType.Drop:
						{
							// The drop is a point at the top center above a half circle of
							// diameter Width at the bottom. The rest height (Height - Width/2)
							// places the Bezier control points at 3/8 and 5/8 of it. If Height is
							// less than Width/2, fltRest is negative.
							var pnt = rcBounds.GetTopCenter();
							var flt = rcBounds.Width;
							var fltRadius = flt / 2;
							var fltRest = rcBounds.Height - fltRadius;
							path.StartFigure();
							path.MoveTo(pnt);

							//left bezier
							path.BezierTo(
								new PointF(
									rcBounds.GetCenterX(),
									rcBounds.Y + (fltRest * 3 / 8)
								),
								new PointF(
									rcBounds.X,
									rcBounds.Y + (fltRest * 5 / 8)
								),
								new PointF(
									rcBounds.X,
									rcBounds.Bottom - fltRadius
								)
							);

							//center
							path.AddArc(new RectangleF(rcBounds.X, rcBounds.Bottom - flt, flt, flt), 180, -180);

							//right bezier
							path.BezierTo(
								new PointF(
									rcBounds.Right,
									rcBounds.Y + (fltRest * 5 / 8)
								),
								new PointF(
									rcBounds.GetCenterX(),
									rcBounds.Y + (fltRest * 3 / 8)
								),
								pnt
							);
						}
						break;
					default:
						// Unknown enum values, for example from deserialized data, are rejected
						// instead of producing an empty clip.
						throw new ArgumentOutOfRangeException("intShapeType");
				}

				//close figure
				path.CloseFigure();

				//apply transform, if any
				if (mxTransform != null)
					path.Transform(mxTransform);

				//done
				return path;
			}
			catch (Exception ex) { throw ExceptionUtility.PreserveStackTrace(ex); }
		}

		/// <summary>
		/// Creates the path 2D for the desired shape type and bounds.
		/// </summary>
		/// <param name="intShapeType">Type of the shape.</param>
		/// <param name="rcBounds">The bounds.</param>
		/// <param name="mxTransform">The transform.</param>
		/// <returns>The path 2D.</returns>
		public static GraphicsPath CreateCropShapePath(EImageCropShapeType intShapeType, in RectangleF rcBounds, Matrix mxTransform = null)
		{
			return CreateCropShapePath2DInternal(intShapeType, rcBounds, mxTransform).ToGraphicsPath();
		}

		#endregion

		/// <summary>
		/// Gets a value indicating whether this instance has format.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has format; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		public bool HasFormat
		{
			get { return m_objFormat != null; }
		}

		/// <summary>
		/// Gets the format.
		/// </summary>
		/// <value>
		/// The format.
		/// </value>
		[Browsable(false)]
		[UISerializableProperty(EUISerializationVisibility.Content)]
		public PictureFormat Format
		{
			get
			{
				// Format is created on first access and initialized through the UI manager, so
				// reading it has side effects. Use HasFormat to test without creating it.
				if (m_objFormat == null)
				{
					m_objFormat = new PictureFormat(this);
					var objUIManager = this.GetRequiredUIManager();
					objUIManager.InitializeObject(m_objFormat);
				}
				return m_objFormat;
			}
		}

		#region Image

		/// <summary>
		/// gets the render image.
		/// </summary>
		/// <param name="e">The shape paint event args.</param>
		/// <param name="rcBounds">The bounds.</param>
		/// <returns>The render image.</returns>
		public Image GetRenderImage(ShapePaintEventArgs e, in RectangleF rcBounds)
		{
			// The lock pairs with DisposeImageResolutionsInternal, so a paint never reads a list
			// that is being disposed.
			lock (m_objLock)
			{
				// The resolution list is built lazily from the current image and is kept until the
				// image changes, the shape is moved by the user, or the shape is disposed. It
				// returns null when there is no image, and in that case painting skips the image.
				if (m_objImageResolutions == null)
				{
					var objImage = Image;
					if (objImage != null)
						m_objImageResolutions = new ImageResolutionList(objImage, DefaultImageMaxRank, false);
					else return null;
				}

				return m_objImageResolutions.GetImage(e.Graphics, rcBounds, e.IsPrinting);
			}
		}

		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		/// <value>The image.</value>
		[Category("Appearance")]
		[Editor(typeof(Privivan.ComponentModel.Design.ImageEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(SimpleImageConverter))]
		[DefaultValue(null)]
		[Browsable(false)]
		public Image Image
		{
			get { return m_objImage; }
			set
			{
				if (value != m_objImage)
				{
					OnPropertyChanging("Image", ECanvasElementChangeOptions.UpdateBounds, ECanvasElementChangeType.Content);
					m_objImage = value;
					// The cached resolutions were derived from the previous image and would
					// otherwise keep drawing it.
					DisposeImageResolutionsInternal();
					OnPropertyChanged(nameof(Image), ECanvasElementChangeOptions.UpdateBounds, ECanvasElementChangeType.Content);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether [should dispose image].
		/// </summary>
		/// <value><c>true</c> if [should dispose image]; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		protected virtual bool ShouldDisposeImage
		{
			get { return true; }
		}

		#region SetImage

		/// <summary>
		/// Sets the image.
		/// </summary>
		/// <param name="objImage">The image.</param>
		/// <param name="bAdjustSize">if set to <c>true</c> [b adjust size].</param>
		public void SetImage(Image objImage, bool bAdjustSize)
		{
			var objUIManager = this.GetRequiredUIManager();
			SetImage(objUIManager, objImage, bAdjustSize);
		}

		/// <summary>
		/// Sets the image.
		/// </summary>
		/// <param name="objUIManager">The UI manager.</param>
		/// <param name="objImage">The image.</param>
		/// <param name="bAdjustSize">if set to <c>true</c> [b adjust size].</param>
		public void SetImage(UIManager objUIManager, Image objImage, bool bAdjustSize)
		{
			using (var objTransaction = objUIManager.CreateTransaction("Change Image"))
			{
				// Setting the value through SetPropertyValue inside the transaction makes the
				// image change undoable together with the resize that follows.
				this.SetPropertyValue("Image", objImage);

				//adjust shape size
				if (bAdjustSize && objImage != null)
				{
					var objPage = ShapeUtility.GetPage(this);

					var rcBounds = this.NormalizedBounds;
					// The image size is read under the image lock, because the same Image instance
					// is also locked while it is painted.
					var szImageInPixels = ImageUtility.GetSizeLocked(objImage).ToSizeF();
					var szNewSizeF = ScaleUnitUtility.Convert(szImageInPixels, EScaleUnit.Pixel, objPage.Unit, GraphicsExtension.DefaultDpiProvider);
					var szPageSize = objPage.Size;
					var szMaxReductionRatio = objPage.GridSize;

					//set width or height to max 
					if (szNewSizeF.Width > szNewSizeF.Height)
					{
						// Wider-than-tall image: the width is capped at a third of the page width
						// but never drops below the current shape width or one grid cell. The
						// height then follows the pixel aspect ratio. Example: a 3000x1500 px
						// image on a 30-unit-wide page with a 4-unit-wide shape gives width
						// min(3000 px converted, 10) = 10, so height is 10 * 0.5 = 5.
						float flt = Math.Max(Math.Max(Math.Min(szNewSizeF.Width, szPageSize.Width / 3), rcBounds.Width), szMaxReductionRatio.Width);
						szNewSizeF.Width = flt;
						szNewSizeF.Height = flt * (szImageInPixels.Height / szImageInPixels.Width);
					}
					else
					{
						// Portrait or square image: the same rule is applied to the height, and
						// the width follows the pixel aspect ratio. A square image takes this
						// branch.
						float flt = Math.Max(Math.Max(Math.Min(szNewSizeF.Height, szPageSize.Height / 3), rcBounds.Height), szMaxReductionRatio.Height);
						szNewSizeF.Height = flt;
						szNewSizeF.Width = flt * (szImageInPixels.Width / szImageInPixels.Height);
					}

					//clear transform and set new size
					Format.SetPropertyValue<ElementTransform2D>("Transform", null);
					if (szNewSizeF != Size)
						this.SetPropertyValue("Size", szNewSizeF);
				}

				objTransaction.Commit();
			}
		}

		#endregion

		#endregion

		#region Fill

		/// <summary>
		/// Gets or sets the fill brush that is drawn inside the shape background.
		/// For image shapes, use the Format.BackColor property.
		/// </summary>
		/// <value>The fill.</value>
		[Browsable(false)]
		public override Brush2D Fill
		{
			get { return base.Fill; }
			// Assignments are ignored on purpose: the background comes from Format.BackColor.
			set { }
		}

		#endregion

		#endregion

		#endregion

		#region Paint //////////////////////////////////////////////////

		/// <summary>
		/// Sets the new shape bounds.
		/// </summary>
		/// <param name="pntNewLocation">The new location.</param>
		/// <param name="szNewSize">The new size.</param>
		/// <param name="fltNewRotation">The new rotation.</param>
		/// <param name="intSpecified">Specifies which bounds fields are changed.</param>
		/// <returns>
		/// True if the relative bounds are changed.
		/// </returns>
		protected override bool SetBoundsCore(PointF pntNewLocation, SizeF szNewSize, float fltNewRotation, ECanvasElementBoundsChangedType intSpecified)
		{
			//check if size changed - if so, dispose region
			if (intSpecified.HasFlag(ECanvasElementBoundsChangedType.Size))
				DisposeCropShapeRegionInternal();

			return base.SetBoundsCore(pntNewLocation, szNewSize, fltNewRotation, intSpecified);
		}

		/// <summary>
		/// Paints the shape.
		/// </summary>
		/// <param name="e">The <see cref="ShapePaintEventArgs"/> instance containing the event data.</param>
		protected override void OnPaint(ShapePaintEventArgs e)
		{
			// With a picture transform, the resolution is chosen for the transformed image bounds
			// rather than the shape bounds, so a zoomed crop still gets enough pixels.
			var rcBounds = HasFormat && Format.HasTransform ? Format.Transform.Bounds : Bounds;

			//create shape path, if needed
			if (m_objCropShapeRegion == null)
			{
				m_objCropShapeRegion = CreateCropShapeRegion(CropShapeType, RelativeNormalizedBounds);
			}

			//paint graphics path
			OnPaint(
				e: e,
				objGeometry: Geometry,
				objFill: Fill,
				objImage: GetRenderImage(e, rcBounds),
				objPictureTransform: HasFormat ? Format.Transform : null,
				objImageAttributes: HasFormat ? Format.ImageAttributes : null,
				objShapeRegion: m_objCropShapeRegion
			);
		}

		/// <summary>
		/// Paints the shape.
		/// </summary>
		/// <param name="e">The shape paint args.</param>
		/// <param name="objGeometry">The geometry.</param>
		/// <param name="objFill">The fill.</param>
		/// <param name="objImage">The image.</param>
		/// <param name="objPictureTransform">The picture format.</param>
		/// <param name="objImageAttributes">The image attributes.</param>
		/// <param name="objShapeRegion">The shape region.</param>
		public static void OnPaint(ShapePaintEventArgs e, ElementGeometry2D objGeometry, Brush2D objFill, Image objImage, ElementTransform2D objPictureTransform, ImageAttributes objImageAttributes, Region objShapeRegion)
		{
			var rcNormalizedBounds = objGeometry.NormalizedBounds;
			// Nothing is drawn, not even the border, when the shape has zero width or zero height.
			if (rcNormalizedBounds.Width > 0 && rcNormalizedBounds.Height > 0)
			{
				Graphics g = e.Graphics;

				//draw fill -----------------------------------

				//set coordinates to 0-based to paint fill
				if (objFill != null)
				{
					// Geometry fill and border draw in 0-based coordinates. The translation is
					// undone right after each use, so the image code sees the original origin.
					g.TranslateTransform(-rcNormalizedBounds.X, -rcNormalizedBounds.Y);
					objGeometry.DrawFill(g, objFill);
					g.TranslateTransform(rcNormalizedBounds.X, rcNormalizedBounds.Y);
				}

				// --------------------------------------------
				//draw image if any
				var rcBounds = RectangleUtility.GetRelativeNormalizedRectangleF(rcNormalizedBounds);
				if (rcBounds.Width > 0 && rcBounds.Height > 0)
				{
					if (objImage != null)
					{
						// The image is locked while it is drawn, because GDI+ images cannot be
						// used from two threads at once. Dispose takes the same lock.
						lock (objImage)
						{
							// The original clip is saved and restored, so clipping to the crop
							// shape does not leak into later painting. The border is drawn after
							// the restore, so it is not clipped.
							using (var objClip = g.Clip)
							{
								//set clip
								g.IntersectClip(rcBounds);
								if (objShapeRegion != null)
									g.IntersectClip(objShapeRegion);

								//draw with format, if any
								if (objPictureTransform != null)
								{
									try
									{
										objPictureTransform.DrawImage(g, objImage, objImageAttributes);
									}
									catch (OverflowException)
									{ }
								}

								//draw without format
								else
								{
									using (var mxOriginal = g.Transform)
									{
										// Without a picture transform, the graphics is flipped to
										// match the geometry and then restored to the original
										// matrix.
										g.Flip(objGeometry.Size, MatrixOrder.Prepend);
										ElementTransform2D.DrawImage(g, objImage, objImageAttributes, rcBounds);
										g.Transform = mxOriginal;
									}
								}

								//restore clip
								g.Clip = objClip;
							}
						}
					}
				}

				//restore initial location and draw normalized area
				g.TranslateTransform(-rcNormalizedBounds.X, -rcNormalizedBounds.Y);
				objGeometry.DrawBorder(g);
				g.TranslateTransform(rcNormalizedBounds.X, rcNormalizedBounds.Y);
			}
		}
		#endregion

		#region When User Changes
		/// <summary>
		/// Called when the user has changed some property.
		/// </summary>
		/// <param name="e">The <see cref="Privivan.Ui.UIObject.UserChangingEventArgs"/> instance containing the event data.</param>
		protected override void OnUserChanging(UserChangingEventArgs e)
		{
			// Cached resolutions are dropped when the user puts the shape into a parent (a move to
			// another container is a removal and an insertion), so the next paint picks a
			// resolution again.
			if (e.ChangedType == EUIObjectUserChangedType.Insert)
				DisposeImageResolutionsInternal();

			base.OnUserChanging(e);
		}

		/// <summary>
		/// Disposes the image resolutions internal.
		/// </summary>
		private void DisposeImageResolutionsInternal()
		{
			lock (m_objLock)
			{
				if (m_objImageResolutions != null)
				{
					m_objImageResolutions.Dispose();
					m_objImageResolutions = null;
				}
			}
		}
		#endregion

		#region Dispose ////////////////////////////////////////////////

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="bIsDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					//dispose other stuff
					DisposeCropShapeRegionInternal();
					DisposeImageResolutionsInternal();
					if (m_objFormat != null)
					{
						m_objFormat.Dispose();
						m_objFormat = null;
					}
					if (m_objInPlaceEditor != null)
					{
						m_objInPlaceEditor.Dispose();
						m_objInPlaceEditor = null;
					}
					if (m_objImage != null)
					{
						// The image is disposed only when ShouldDisposeImage allows it. Derived
						// classes that share images can return false. The reference is cleared
						// either way.
						if (ShouldDisposeImage)
							lock (m_objImage) m_objImage.Dispose();
						m_objImage = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion

		#region AddImages

		/// <summary>
		/// Adds the images.
		/// </summary>
		/// <typeparam name="TImageShape">The type of the image shape.</typeparam>
		/// <param name="objCanvasControl">The canvas control.</param>
		/// <param name="objCreateCallback">The create callback.</param>
		/// <param name="objLoadCallback">The object callback.</param>
		/// <param name="intOptions"></param>
		public static void AddImages<TImageShape>(
			ShapeCanvasControl objCanvasControl,
			ImageDataObjectFormatPasteHandler.AddCreateImageShapeCallback objCreateCallback,
			ImageDataObjectFormatPasteHandler.AddLoadImageShapeCallback objLoadCallback,
			EAddShapeOptions intOptions = DefaultAddImagesOptions
			) where TImageShape : ImageShape
		{
			//end in place edition
			objCanvasControl.EndInPlaceEdit();

			//get target layer for drop
			if (objCanvasControl.TryGetSelectedPageView<ShapePageView>(out var objPageView) && objPageView.TryGetDropTargetLayer(out IDropTargetElement objDropTarget))
			{
				//get center of window to insert layers there
				using (var objGraphics = objPageView.CreateGraphics())
				{
					//get merged layers bounds
					if (!objPageView.TryGetElementVisibleRelativeBounds(objGraphics, objDropTarget, out var rcBounds))
						rcBounds = RectangleF.Empty;

					//get location
					var szDefaultSize = DefaultSize;
					// The default size is centered in the visible bounds of the drop target. With
					// no visible bounds, an empty rectangle is used.
					var szElement = szDefaultSize.Size;
					var pntLocation = LayoutUtility.GetAlignmentLocation(szElement, rcBounds, EItemAlignment.Center);

					//add image shapes
					AddImages<TImageShape>(objPageView, pntLocation, szDefaultSize, objDropTarget, objCreateCallback, objLoadCallback, intOptions);
				}
			}
		}

		/// <summary>
		/// Adds the images.
		/// </summary>
		/// <typeparam name="TImageShape">The type of the image shape.</typeparam>
		/// <param name="objPageView">The page view.</param>
		/// <param name="pntLocation">The point.</param>
		/// <param name="szDefaultSize">Default size of the image.</param>
		/// <param name="objDropTarget">The drop target.</param>
		/// <param name="objCreateCallback">The create callback.</param>
		/// <param name="objLoadCallback">The object callback.</param>
		/// <param name="intOptions">The int options.</param>
		public static void AddImages<TImageShape>(
			ShapePageView objPageView,
			PointF pntLocation,
			ScaleUnitSizeF szDefaultSize,
			IDropTargetElement objDropTarget,
			ImageDataObjectFormatPasteHandler.AddCreateImageShapeCallback objCreateCallback,
			ImageDataObjectFormatPasteHandler.AddLoadImageShapeCallback objLoadCallback,
			EAddShapeOptions intOptions = DefaultAddImagesOptions
			) where TImageShape : ImageShape
		{
			//show file dialog to get images
			if (ImageSelectorUtility.OpenImages((ShapeCanvasControl)objPageView.CanvasControl, out var arrFiles))
			{
				//get images
				var lstImages = new List<Image>(arrFiles.Length);
				for (var i = 0; i < arrFiles.Length; i++)
				{
					var strFile = arrFiles[i];
					if (!string.IsNullOrEmpty(strFile))
					{
						// Every selected file is loaded before any shape is added. A file that
						// fails to load throws, and in that case no shapes are added.
						var objImage = Image.FromFile(strFile);
						lstImages.Add(objImage);
					}
				}

				//add images
				if (lstImages.Count > 0)
					AddImages<TImageShape>(
						objPageView: objPageView,
						pntLocation: pntLocation,
						szDefaultSize: szDefaultSize,
						objDropTarget: objDropTarget,
						objImages: lstImages,
						objCreateCallback: objCreateCallback,
						objLoadCallback: objLoadCallback,
						intOptions: intOptions
					);
			}
		}

		/// <summary>
		/// Adds the images.
		/// </summary>
		/// <typeparam name="TImageShape">The type of the image shape.</typeparam>
		/// <param name="objPageView">The page view.</param>
		/// <param name="pntLocation">The point.</param>
		/// <param name="szDefaultSize">Default size of the image.</param>
		/// <param name="objDropTarget">The drop target.</param>
		/// <param name="objImages">The images.</param>
		/// <param name="objCreateCallback">The create callback.</param>
		/// <param name="objLoadCallback">The object callback.</param>
		/// <param name="intOptions">The int options.</param>
		public static void AddImages<TImageShape>(
			ShapePageView objPageView,
			PointF pntLocation,
			ScaleUnitSizeF szDefaultSize,
			IDropTargetElement objDropTarget,
			IList<Image> objImages,
			ImageDataObjectFormatPasteHandler.AddCreateImageShapeCallback objCreateCallback,
			ImageDataObjectFormatPasteHandler.AddLoadImageShapeCallback objLoadCallback,
			EAddShapeOptions intOptions = DefaultAddImagesOptions
			) where TImageShape : ImageShape
		{
			//get values
			var objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;
			var objPage = objPageView.Page;
			var szDistance = objPage.GridSize;
			var objUIManager = objPage.GetRequiredUIManager();

			//create transaction
			using (var objTransaction = objUIManager.CreateTransaction("Add Images"))
			{
				//prepare undo
				using (UIUndoControlSuspendLayout.Begin(objUIManager, objCanvasControl))
				{
					using (UIUndoPropertyGridSuspendValueUpdate.Begin(objUIManager, objCanvasControl))
					{
						using (UIUndoSelectedShapes.Begin(objUIManager, objPageView))
						{
							//clear selection
							objPageView.SelectedShapes.ClearSelection(objUIManager);

							//get images
							for (int i = 0; i < objImages.Count; i++)
							{
								// The image is copied into a loop-local variable, so each load
								// callback receives its own image rather than the last one.
								var objImage = objImages[i];
								ShapeUtility.AddShape(
									objPageView: objPageView,
									objGrabPoint: pntLocation,
									szDefaultSizeF: szDefaultSize,
									objDropTarget: objDropTarget,
									strTransactionName: "Add Image",
									intOptions: intOptions & ~EAddShapeOptions.DeselectCurrentShapes,
									objCreateCallback: (ShapePageView objPageView2, in RectangleF rcBounds2) => objCreateCallback(objPageView2, in rcBounds2),
									objLoadCallback: (objPageView2, objShape2) =>
									{
										objLoadCallback(objPageView2, (ImageShape)objShape2, objImage);
									}
								);

								//next location
								pntLocation += szDistance;
							}

							//END UNDO
						}
					}
				}

				//commit items
				objTransaction.Commit();
			}
		}

		#endregion

		#region Constants //////////////////////////////////////////////
		/// <summary>
		/// Default size for image shape.
		/// </summary>
		public static readonly ScaleUnitSizeF DefaultSize = new ScaleUnitSizeF(ImageShape.DefaultWidthInInches, ImageShape.DefaultHeightInInches, EScaleUnit.Inch);
		#endregion

		#region Custom Class Members
		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(in rcRectangle);
		}

		event ParentChangeEventHandler IVisualElement.ParentAdded
		{
			add
			{
				base.ParentAdded += value;
			}

			remove
			{
				base.ParentAdded -= value;
			}
		}
		#endregion
	}
}
