using System;
using System.ComponentModel;
using System.Drawing;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Design;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Crop image in place editor.
	/// </summary>
	[UIObjectName(typeof(CropImageInPlaceEditor), "DisplayName", Default = true)]
	[UIObjectName(typeof(CropImageInPlaceEditor), "DisplayNamePlural", Plural = true)]
	public class CropImageInPlaceEditor : ShapeInPlaceEditor
	{
		#region Fields
		private Design.CropImagePageLayer m_objCropLayer;
		private CropImageShape m_objCropImageShape;
		private CropViewShape m_objCropViewShape;
		#endregion

		#region Construction

		/// <summary>
		/// Inititalizes a new instance of the <see cref="CropImageInPlaceEditor"/> class.
		/// </summary>
		/// <param name="objImageShape">Target <see cref="ImageShape"/> object.</param>
		public CropImageInPlaceEditor(ImageShape objImageShape)
			: base(objImageShape)
		{
			// Do nothing else.
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets target <see cref="ImageShape"/> object.
		/// </summary>
		[Browsable(false)]
		protected ImageShape ImageShape
		{
			get { return (ImageShape)Shape; }
		}

		/// <summary>
		/// Gets <see cref="Shapes.CropImageShape"/> target object.
		/// </summary>
		[Browsable(false)]
		public CropImageShape CropImageShape
		{
			get { return m_objCropImageShape; }
		}

		#endregion

		#region UIObject Overriden Properties

		/// <summary>
		/// Gets whether this <see cref="CropImageInPlaceEditor"/> object supports external property browser.
		/// </summary>
		protected override bool SupportsTargetObjects
		{
			get { return true; }
		}

		#endregion

		#region UIObject Overriden Methods

		/// <summary>
		/// Gets external object list the properties of which are exposed in properties browser, when this object is selected.
		/// </summary>
		/// <returns>An <see cref="IUIObject"/> array that contains a list of objects 
		/// the properties of which are exposed in properties browser, when this object is selected.
		/// <para>
		/// If this <see cref="UIObject"/> does not implement <see cref="IUIObject"/> interface, 
		/// the default implementation of this method returns an empty array.
		/// </para>
		/// </returns>
		protected override IUIObject[] GetTargetObjects()
		{
			// View crop shape properties first.
			return new IUIObject[2] { m_objCropViewShape, m_objCropImageShape };
		}

		#endregion

		#region Implementations

		/// <summary>
		/// When implemented in a derived class, determines whether specified <see cref="ShapePageView"/>
		/// contains previously shown in place editor.
		/// </summary>
		/// <param name="objPageView"><see cref="ShapePageView"/> where to check previous in place editor.</param>
		/// <returns>true if objPageView contains previous in place editor, otherwise false.</returns>
		protected override bool IsEditing(ShapePageView objPageView)
		{
			// Editing is detected by the crop layer being attached to the page, so the editor
			// stays reusable after CloseCore removes the layer.
			if (m_objCropLayer != null)
			{
				ShapePage objPage = objPageView.Page;
				if (objPage.HasLayers)
				{
					return objPage.Layers.Contains(m_objCropLayer);
				}
			}

			return false;
		}

		/// <summary>
		/// When implemented in a derived class, shows in place editor in specified <see cref="ShapePageView"/>.
		/// </summary>
		/// <param name="objPageView"><see cref="ShapePageView"/> where to show previous in place editor.</param>
		protected override void ShowCore(ShapePageView objPageView)
		{
			ImageShape objImageShape = ImageShape;
			RectangleF rcBounds = objImageShape.Bounds;
			UIManager objUIManager = UIManagerUtility.GetRequiredUIManager(objPageView);
			ShapePage objPage = objPageView.Page;
			ICanvasElement objParent = objImageShape.Parent;

			// The layer, and the two shapes further down, are created only on the first show and
			// reused after that. The layer transform is captured only at creation, so a later
			// change of the image's parent is not reflected.
			if (m_objCropLayer == null)
			{
				Matrix2D mtxTransform = CanvasElementUtility.GetElementToParentTransform(objParent, objPage,
					ETransformOptions.ElementClient | ETransformOptions.ParentClient);
				m_objCropLayer = new Design.CropImagePageLayer(this, mtxTransform)
				{
					AllowCopy = false,
					AllowDrag = false,
					AllowDrop = true
				};

				UISiteManagerUtility.InitializeObject(objUIManager, m_objCropLayer);
			}

			// The index is read before the add because the add may shift layer indices. The crop
			// layer goes just in front of the shape layer (later layers paint over and are hit
			// before earlier ones), and a missing shape layer leaves the default position.
			int iIndex = objPage.Layers.IndexOf(ECanvasPageLayerType.Items);
			using (IChildCollectionView objLayersView = objPage.Layers.CreateDefaultView(EChildCollectionViewMode.Add))
			{
				objLayersView.Add(m_objCropLayer);
			}

			if (iIndex >= 0)
			{
				PropertyDescriptorUtility.SetPropertyValue(m_objCropLayer, "Index", iIndex + 1);
			}

			if (m_objCropImageShape == null)
			{
				m_objCropImageShape = new CropImageShape
				{
					AllowDrag = true,
					AllowDrop = false,
					AllowGroup = false,
					AllowCopy = false,
					AllowUserDelete = false,
					AllowSystemUserDelete = true,
					AllowAlign = false,
					AllowZOrder = false,
					LockAspectRatio = true
				};

				UISiteManagerUtility.InitializeObject(objUIManager, m_objCropImageShape);
				using (IChildCollectionView objShapesView = m_objCropLayer.Shapes.CreateDefaultView(EChildCollectionViewMode.Add))
				{
					objShapesView.Add(m_objCropImageShape);
				}
			}

			PropertyDescriptorCollection objCropImageShapeProperties = TypeDescriptor.GetProperties(m_objCropImageShape);
			objCropImageShapeProperties["Image"].SetValue(m_objCropImageShape, objImageShape.Image);
			objCropImageShapeProperties["SourceImageShape"].SetValue(m_objCropImageShape, objImageShape);

			// A stored transform means the image was cropped before. The crop image then shows the
			// full picture at its earlier uncropped location, size and rotation instead of the
			// visible bounds.
			ElementTransform2D objTransform = objImageShape.HasFormat ? objImageShape.Format.Transform : null;
			if (objTransform != null)
			{
				PointF pntLocation = objImageShape.ElementToParent(objImageShape.Parent,
					ETransformOptions.ElementClient | ETransformOptions.ParentClient, objTransform.Location);

				float fltRotation = objTransform.Rotation;
				// The transform is stored relative to the image shape, so rotation and offset
				// between the shape and the crop layer are removed to express it in layer
				// coordinates.
				if (ShapeUtility.TryGetRotationDeltaAndOffset(objPage, objTransform.Bounds, objImageShape, m_objCropLayer,
					out float fltRotationDelta, out PointF pntOffset))
				{
					fltRotation -= fltRotationDelta;
					pntLocation.OffsetF(-pntOffset.X, -pntOffset.Y);
				}

				objCropImageShapeProperties["Bounds"].SetValue(m_objCropImageShape, new RectangleF(pntLocation, objTransform.Size));
				objCropImageShapeProperties["Rotation"].SetValue(m_objCropImageShape, fltRotation);
			}
			else
			{ 
				objCropImageShapeProperties["Bounds"].SetValue(m_objCropImageShape, objImageShape.Bounds);
				objCropImageShapeProperties["Rotation"].SetValue(m_objCropImageShape, objImageShape.Rotation);
			}

			if (m_objCropViewShape == null)
			{
				m_objCropViewShape = new CropViewShape
				{
					AllowDrag = true,
					AllowDrop = false,
					AllowGroup = false,
					AllowCopy = false,
					AllowUserDelete = false,
					AllowSystemUserDelete = true,
					AllowAlign = false,
					AllowZOrder = false
				};

				UISiteManagerUtility.InitializeObject(objUIManager, m_objCropViewShape);
				using (IChildCollectionView objShapesView = m_objCropLayer.Shapes.CreateDefaultView(EChildCollectionViewMode.Add))
				{
					objShapesView.Add(m_objCropViewShape);
				}
			}

			PropertyDescriptorCollection objCropViewShapeProperties = TypeDescriptor.GetProperties(m_objCropViewShape);
			objCropViewShapeProperties["CropShapeType"].SetValue(m_objCropViewShape, objImageShape.CropShapeType);
			objCropViewShapeProperties["Bounds"].SetValue(m_objCropViewShape, objImageShape.Bounds);
			objCropViewShapeProperties["Rotation"].SetValue(m_objCropViewShape, objImageShape.Rotation);
			// The two shapes are linked both ways so that each can follow the other during
			// dragging and so the location converter can reach the view shape.
			objCropImageShapeProperties["ViewShape"].SetValue(m_objCropImageShape, m_objCropViewShape);

			objCropViewShapeProperties["CropImageShape"].SetValue(m_objCropViewShape, m_objCropImageShape);
			// The view shape is selected first, matching GetTargetObjects, which lists the view
			// shape first in the property grid.
			objPageView.SelectedShapes.Select(objUIManager, new IShape[] { m_objCropViewShape, m_objCropImageShape }, false);
		}

		/// <summary>
		/// When implemented in a derived class, closes previously shown in place editor in specified <see cref="ShapePageView"/>.
		/// </summary>
		/// <param name="objPageView"><see cref="ShapePageView"/> where to close previous in place editor.</param>
		/// <param name="bCommit">true if changes should be commited, otherwise false.</param>
		protected override void CloseCore(ShapePageView objPageView, bool bCommit)
		{
			ShapePage objPage = objPageView.Page;
			if (bCommit)
			{
				ImageShape objImageShape = ImageShape;
				PropertyDescriptorCollection objImageShapeProperties = TypeDescriptor.GetProperties(objImageShape);
				RectangleF rcCropImageShapeBounds = m_objCropImageShape.Bounds;
				RectangleF rcCropViewShapeBounds = m_objCropViewShape.Bounds;
				// The image location is taken relative to the view shape because the stored
				// transform must be relative to the final visible bounds of the image shape.
				PointF pntTransformLocation = m_objCropViewShape.ParentToElement(m_objCropLayer,
					ETransformOptions.ElementClient | ETransformOptions.ParentClient, rcCropImageShapeBounds.Location);

				float fltRotation = m_objCropImageShape.Rotation;
				if (ShapeUtility.TryGetRotationDeltaAndOffset(m_objCropLayer, m_objCropImageShape, m_objCropLayer, m_objCropViewShape,
					out float fltRotationDelta, out PointF pntOffset))
				{
					fltRotation -= fltRotationDelta;
					pntTransformLocation.OffsetF(-pntOffset.X, -pntOffset.Y);
				}

				PointF pntCropImageLocation = rcCropImageShapeBounds.Location;
				PointF pntCropViewLocation = rcCropViewShapeBounds.Location;
				SizeF szCropImageSize = rcCropImageShapeBounds.Size;
				SizeF szCropViewSize = rcCropViewShapeBounds.Size;
				// An unrotated crop image that exactly covers the view means no crop, so the
				// transform is removed rather than kept as a no-op. A rotation of 360 or -720 also
				// counts as zero.
				if ((fltRotation % 360f).IsZero() &&
					pntCropImageLocation.EqualsF(ref pntCropViewLocation) &&
					SizeUtility.EqualsF(szCropImageSize, szCropViewSize))
				{
					// Clear transform data.
					if (objImageShape.HasFormat && objImageShape.Format.Transform != null)
					{
						PropertyDescriptorUtility.SetPropertyValue(objImageShape.Format, "Transform", (ElementTransform2D)null);
					}
				}
				else
				{
					// Update transform data.
					if (PointUtility.IsZeroF(pntTransformLocation))
					{
						pntTransformLocation = PointF.Empty;
					}

					ElementTransform2D objTransform = new ElementTransform2D(pntTransformLocation, rcCropImageShapeBounds.Size, fltRotation);
					// Format is accessed without a HasFormat check here, so this branch relies on
					// Format being available whenever a transform has to be stored.
					PropertyDescriptorUtility.SetPropertyValue(objImageShape.Format, "Transform", objTransform);
				}

				// Update properties.
				if (objImageShape.Bounds != m_objCropViewShape.Bounds)
				{
					objImageShapeProperties["Bounds"].SetValue(objImageShape, m_objCropViewShape.Bounds);
				}

				if (objImageShape.CropShapeType != m_objCropViewShape.CropShapeType)
				{
					objImageShapeProperties["CropShapeType"].SetValue(objImageShape, m_objCropViewShape.CropShapeType);
				}
			}

			// Clear layer.
			objPage.Layers.CreateDefaultView(EChildCollectionViewMode.Remove).Remove(m_objCropLayer);
		}

		#endregion

		#region Dispose
		/// <summary>
		/// Releases the resources used by this instance.
		/// </summary>
		/// <param name="bIsDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// Protect from being called multiple times.
			if (IsDisposed == false)
			{
				if (bIsDisposing)
				{
					// Target objects are released before the fields are cleared, because
					// GetTargetObjects reads these fields.
					ReleaseTargetObjects();
					m_objCropLayer = null;
					m_objCropViewShape = null;
					m_objCropImageShape = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
