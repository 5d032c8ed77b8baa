using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Collections;
using Privivan.Diagram.Shapes.Tools;
using Privivan.Drawing;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Represents a <see cref="IToolboxItem"/> that create and drops <see cref="IImageShape"/> objects 
	/// when mouse is dragged from toolbox onto a <see cref="ShapePageView"/>.
	/// </summary>
	/// <typeparam name="TImageShape">The type of image shape.</typeparam>
	public abstract class ImageToolboxItem<TImageShape> : RectangleToolboxItem
		where TImageShape : ImageShape
	{
		#region Fields

		/// <summary>
		/// The list is created lazily and is owned by the item. It is reset to null after each drop
		/// or cancel so that images are not inserted twice.
		/// </summary>
		private ListBase<Image> m_objSelectedImages;

		#endregion

		#region Method

		/// <summary>
		/// Creates a new <see cref="IImageShape"/> object.
		/// </summary>
		/// <param name="objPageView">A <see cref="ShapePageView"/> shape will be dropped onto.</param>
		/// <param name="rcBounds">A <see cref="RectangleF"/> that specifies shape bounds.</param>
		/// <returns>An <see cref="IImageShape"/> object.</returns>
		protected abstract IImageShape CreateImageShapeInstance(ShapePageView objPageView, in RectangleF rcBounds);

		/// <summary>
		/// Loads the state of this shape in host from the provided state object.
		/// </summary>
		/// <param name="objPageView">The parent <see cref="ShapePageView"/>.</param>
		/// <param name="objShape">Target <see cref="IImageShape"/> object.</param>
		/// <param name="objImage">Source Image for shape.</param>
		protected abstract void LoadImageShapeInstance(ShapePageView objPageView, IImageShape objShape, Image objImage);

		#endregion

		#region Construction

		/// <summary>
		/// Inititalizes a new instance of the <see cref="ImageToolboxItem"/> class.
		/// </summary>
		public ImageToolboxItem()
		{
			// Do nothing else.
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether this <see cref="ImageToolboxItem"/> object contains at least 1 selected image.
		/// </summary>
		public bool HasSelectedImages
		{
			get
			{
				return m_objSelectedImages != null && m_objSelectedImages.Count > 0;
			}
		}

		/// <summary>
		/// Gets selected images to be dropped on to the drawing surface.
		/// </summary>
		public ListBase<Image> SelectedImages
		{
			get
			{
				if (m_objSelectedImages == null)
				{
					m_objSelectedImages = new ListBase<Image>();
				}

				return m_objSelectedImages;
			}
		}
		#endregion
		#region RectangleToolboxItem Overridden Methods

		/// <summary>
		/// Releases resources created for the duration of an "insert session".
		/// </summary>
		/// <param name="objPageView">The parent <see cref="ShapePageView"/>.</param>
		/// <param name="objGraphics">The <see cref="Graphics"/> object for graphics context.</param>
		/// <param name="bActivateSelectTool">true to activate select tool, false to activate previous tool.</param>
		/// <remarks>
		/// <para>
		/// This implementation clears <b>SelectedImage</b>.
		/// </para>
		/// </remarks>
		public override sealed void OnCancel(ShapePageView objPageView, Graphics objGraphics, bool bActivateSelectTool)
		{
			base.OnCancel(objPageView, objGraphics, bActivateSelectTool);
			if (m_objSelectedImages != null)
			{
				// On cancel the images were never handed to shapes, so they are disposed along
				// with the list.
				m_objSelectedImages.ClearAndDisposeItems();
				m_objSelectedImages.Dispose();
				m_objSelectedImages = null;
			}
		}

		/// <summary>
		/// Initializes state for new instances of the <typeparamref name="TImageShape"/>.
		/// </summary>
		/// <param name="objPageView">The parent <see cref="ShapePageView"/>.</param>
		/// <param name="objUIManager">A UI Manager object for this instance.</param>
		/// <returns>true if succeeded, otherwise false.</returns>
		protected override bool TryCreateShapeInstances(ShapePageView objPageView, UIManager objUIManager,
			PointF pntLocation, LoadShapeStateCollection objResult)
		{
			ShapePage objPage = objPageView.Page;
			SizeF szGridSize = objPage.GridSize;
			// The starting size is one pixel at 96 dpi, given in page units, so that each image is
			// created almost empty and its final size comes from loading the image.
			const float fltDefaultSize = 1 / 96f; // 96 : means assuming the screen is 96dpi
			float fltSize = ScaleUnitUtility.Convert(fltDefaultSize, EScaleUnit.Inch, objPage.Unit);

			for (int i = 0; i < SelectedImages.Count; i++)
			{
				Image objImage = SelectedImages[i];
				IImageShape objShape = CreateImageShapeInstance(objPageView,
					new RectangleF(PointUtility.OffsetF(pntLocation, szGridSize.Width * 4 * i, szGridSize.Height * 4 * i), new SizeF(fltSize, fltSize)));
				objResult.Add(objShape, objImage);
			}

			if (m_objSelectedImages != null)
			{
				// Here the list is only cleared, not disposed item by item, because the images now
				// travel as custom data in objResult and are used by LoadShapeInstance.
				m_objSelectedImages.Clear();
				m_objSelectedImages.Dispose();
				m_objSelectedImages = null;
			}

			return true;
		}

		/// <summary>
		/// Loads the state of this shape in host from the provided state object.
		/// </summary>
		/// <param name="objPageView">The parent <see cref="ShapePageView"/>.</param>
		/// <param name="objUIManager">A UI Manager object for this instance.</param>
		/// <param name="objLoadShape">A <see cref="LoadShapeState"/> object containing shape data.</param>
		protected override sealed void LoadShapeInstance(ShapePageView objPageView, UIManager objUIManager, LoadShapeState objLoadShape)
		{
			base.LoadShapeInstance(objPageView, objUIManager, objLoadShape);
			// Entries whose custom data is not an Image, or whose shape is not an IImageShape, get
			// only the base load.
			if (objLoadShape.CustomData is Image objImage &&
				objLoadShape.Shape is IImageShape objShape)
			{
				LoadImageShapeInstance(objPageView, objShape, objImage);
			}
		}

		#endregion
	}
}
