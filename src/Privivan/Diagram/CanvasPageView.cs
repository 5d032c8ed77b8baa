using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
	/// <summary>
	/// One page as a canvas control shows it: it paints the page and its layers, converts between
	/// page, client and screen coordinates at the control's zoom, holds the element that has the
	/// mouse capture, and repaints elements on the control.
	/// </summary>
	public class CanvasPageView : DisposableObject, IServiceProvider
	{
		#region Vars
		private ICanvasControl m_objCanvasControl;
		private CanvasPage m_objPage;
		private IVisualElement m_objMouseCaptureItem;
		private CanvasPageGrid m_objGrid;
		#endregion

		#region Init
		/// <summary>
		/// Initializes a new instance of <see cref="CanvasPageView" />.
		/// </summary>
		/// <param name="objCanvasControl">The control (or a stand-in for export and print) that shows the page.</param>
		/// <param name="objPage">The page shown.</param>
		public CanvasPageView(ICanvasControl objCanvasControl, CanvasPage objPage)
		{
			if (objCanvasControl == null)
				throw new ArgumentNullException(nameof(objCanvasControl));
			if (objPage == null)
				throw new ArgumentNullException(nameof(objPage));

			m_objCanvasControl = objCanvasControl;
			m_objPage = objPage;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the control that shows the page.
		/// </summary>
		public ICanvasControl CanvasControl
		{
			get { return m_objCanvasControl; }
		}

		/// <summary>
		/// Gets the page shown.
		/// </summary>
		public CanvasPage Page
		{
			get { return m_objPage; }
		}

		/// <summary>
		/// Gets the real control when the page is shown on screen; null for export and print stand-ins.
		/// </summary>
		private CanvasControl Control
		{
			get { return m_objCanvasControl as CanvasControl; }
		}

		/// <summary>
		/// Gets a value indicating whether a drag started in the control.
		/// </summary>
		public bool IsDragSourceControl
		{
			get
			{
				CanvasControl objControl = this.Control;
				return objControl != null && objControl.IsDragSource;
			}
		}

		/// <summary>
		/// Gets a value indicating whether something is dragged over the control.
		/// </summary>
		public bool IsDropTargetControl
		{
			get
			{
				CanvasControl objControl = this.Control;
				return objControl != null && objControl.IsDropTarget;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the page grid is drawn.
		/// </summary>
		public bool ShouldDrawGrid
		{
			get
			{
				CanvasDocument objDocument = m_objPage.Document;
				return objDocument != null && objDocument.ShowGrid;
			}
		}

		/// <summary>
		/// Gets the grid painted over the page background, created on first use.
		/// </summary>
		public CanvasPageGrid Grid
		{
			get { return m_objGrid ?? (m_objGrid = new ScaleUnitCanvasPageGrid(this)); }
		}
		#endregion

		#region Scale units
		/// <summary>
		/// Converts a length given in intScaleUnit on screen into page units at the current zoom;
		/// for example one pixel at zoom 2 is half a pixel's length in page units.
		/// </summary>
		public float GetZoomedScaleUnitsFrom(EScaleUnit intScaleUnit, float fltValue, IDpiProvider objDpiProvider)
		{
			float fltValueInPageUnits = ScaleUnitUtility.Convert(fltValue, intScaleUnit, m_objPage.Unit, objDpiProvider);
			float fltZoomFactor = m_objCanvasControl.ZoomFactor;
			return fltZoomFactor > 0f ? fltValueInPageUnits / fltZoomFactor : fltValueInPageUnits;
		}

		/// <summary>
		/// Converts a length in page units into screen pixels at the current zoom.
		/// </summary>
		public float GetPixelsFromZoomedScaleUnits(Graphics objGraphics, float fltValueInPageUnits)
		{
			float fltValueInPixels = ScaleUnitUtility.Convert(fltValueInPageUnits, m_objPage.Unit, EScaleUnit.Pixel, new GraphicsDpiProvider(objGraphics));
			return fltValueInPixels * m_objCanvasControl.ZoomFactor;
		}
		#endregion

		#region Coordinates
		/// <summary>
		/// Gets the transform from page units to the control's client pixels: the page transform,
		/// then the control's layout, scroll and zoom.
		/// </summary>
		public Matrix2D GetPageToClientTransform(IDpiProvider objDpiProvider)
		{
			Matrix2D mxTransform = m_objPage.GetTransform(objDpiProvider);
			Matrix2D mxCanvas = m_objCanvasControl.GetTransform(objDpiProvider);
			mxTransform.MultiplyAppend(mxCanvas);
			return mxTransform;
		}

		/// <summary>
		/// Converts a page location into a client location.
		/// </summary>
		public PointF PageToClient(IDpiProvider objDpiProvider, PointF pntPageLocation)
		{
			return this.GetPageToClientTransform(objDpiProvider).TransformPointF(pntPageLocation);
		}

		/// <summary>
		/// Converts a page rectangle into a client rectangle.
		/// </summary>
		public RectangleF PageToClient(IDpiProvider objDpiProvider, RectangleF rcPage)
		{
			return this.GetPageToClientTransform(objDpiProvider).TransformRectangleF(rcPage);
		}

		/// <summary>
		/// Converts a client location into a page location.
		/// </summary>
		public PointF ClientToPage(IDpiProvider objDpiProvider, PointF pntClientLocation)
		{
			return this.GetPageToClientTransform(objDpiProvider).GetInverse().TransformPointF(pntClientLocation);
		}

		/// <summary>
		/// Converts a client rectangle into a page rectangle.
		/// </summary>
		public RectangleF ClientToPage(IDpiProvider objDpiProvider, RectangleF rcClient)
		{
			return this.GetPageToClientTransform(objDpiProvider).GetInverse().TransformRectangleF(rcClient);
		}

		/// <summary>
		/// Converts a screen location into a page location; without a control on screen the
		/// location is taken as a client location.
		/// </summary>
		public PointF ScreenToPage(IDpiProvider objDpiProvider, in Point pntScreenLocation)
		{
			CanvasControl objControl = this.Control;
			Point pntClientLocation = objControl != null ? objControl.PointToClient(pntScreenLocation) : pntScreenLocation;
			return this.ClientToPage(objDpiProvider, (PointF)pntClientLocation);
		}

		/// <summary>
		/// Gets the part of an element that is visible on the control, in the element's client
		/// coordinates: its client area cut to the visible canvas and to the client areas of its
		/// ancestors. Returns false when nothing of it is visible.
		/// </summary>
		public bool TryGetElementVisibleRelativeBounds(Graphics objGraphics, ICanvasElement objElement, out RectangleF rcOutVisibleRelativeBounds)
		{
			rcOutVisibleRelativeBounds = RectangleF.Empty;
			if (objElement == null || objElement.SupportsBounds == false)
				return false;

			RectangleF rcVisible = objElement.SupportsClientRectangle ? objElement.ClientRectangle : objElement.RelativeNormalizedBounds;

			// Each ancestor with a client area clips its descendants.
			ICanvasElement objAncestor = objElement.Parent;
			while (objAncestor != null && ReferenceEquals(objAncestor, m_objPage) == false)
			{
				if (objAncestor.SupportsClientRectangle == true)
				{
					Matrix2D mxAncestorToElement;
					if (CanvasElementUtility.TryGetElementToElementTransform(m_objPage, objAncestor, ETransformOptions.ElementClient, objElement, ETransformOptions.ElementClient, out mxAncestorToElement))
					{
						RectangleF rcAncestorClient = mxAncestorToElement.TransformRectangleF(objAncestor.ClientRectangle);
						rcVisible.Intersect(rcAncestorClient);
					}
				}
				objAncestor = objAncestor.Parent;
			}

			// The canvas shows only its canvas rectangle of the page it has selected.
			if (ReferenceEquals(m_objCanvasControl.SelectedPage, m_objPage))
			{
				IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
				RectangleF rcCanvas = m_objCanvasControl.GetCanvasRectangleInPixels(objDpiProvider);
				if (m_objCanvasControl.TryClientToElementTransformRectangleF(objElement, objDpiProvider, ETransformOptions.ElementClient, ref rcCanvas))
					rcVisible.Intersect(rcCanvas);
			}

			if (rcVisible.Width <= 0f || rcVisible.Height <= 0f)
				return false;

			rcOutVisibleRelativeBounds = rcVisible;
			return true;
		}
		#endregion

		#region Layout of element text
		/// <summary>
		/// Gets the options by which elements lay out their text in this view: the text follows
		/// the element's rotation unless the document lets text float upright, and it is snapped
		/// to whole pixels on screen.
		/// </summary>
		public ECanvasElementLayoutOptions GetCanvasElementLayoutOptions()
		{
			ECanvasElementLayoutOptions intOptions = ECanvasElementLayoutOptions.None;

			CanvasDocument objDocument = m_objPage.Document;
			if (objDocument == null || objDocument.FloatingText == false)
				intOptions |= ECanvasElementLayoutOptions.SupportRotation;

			if (this.Control != null)
				intOptions |= ECanvasElementLayoutOptions.Snap;

			return intOptions;
		}

		/// <summary>
		/// Gets the layout rectangle of an element's text, in the element's coordinates, and the
		/// scale from layout space back to element space (1 here, as the layout stays in element
		/// space). False when the element has no area.
		/// </summary>
		public bool TryGetLayout(Graphics objGraphics, ICanvasElement objElement, out RectangleF rcOutLayout, out float fltOutScale)
		{
			fltOutScale = 1f;
			rcOutLayout = objElement.RelativeNormalizedBounds;
			return rcOutLayout.Width > 0f && rcOutLayout.Height > 0f;
		}

		/// <summary>
		/// Gets the layout rectangle of an element's text and prepares the graphics to draw it:
		/// without SupportRotation the element's rotation is undone about the layout's centre (the
		/// text floats upright), and with Snap the layout is aligned to whole device pixels. The
		/// caller restores mxOutOldTransform to the graphics and disposes it. False, with nothing
		/// changed, when the element has no area.
		/// </summary>
		public bool TryGetLayoutAndOldTransform(Graphics objGraphics, ICanvasElement objElement, ECanvasElementLayoutOptions intOptions, out RectangleF rcOutLayout, out Matrix mxOutOldTransform, out float fltOutScale)
		{
			if (this.TryGetLayout(objGraphics, objElement, out rcOutLayout, out fltOutScale) == false)
			{
				mxOutOldTransform = null;
				return false;
			}

			mxOutOldTransform = objGraphics.Transform;

			if ((intOptions & ECanvasElementLayoutOptions.SupportRotation) != ECanvasElementLayoutOptions.SupportRotation)
			{
				IVisualElement objVisualElement = objElement as IVisualElement;
				if (objVisualElement != null && objVisualElement.Rotation != 0f)
				{
					PointF pntCenter = new PointF(rcOutLayout.X + rcOutLayout.Width / 2f, rcOutLayout.Y + rcOutLayout.Height / 2f);
					objGraphics.TranslateTransform(pntCenter.X, pntCenter.Y, MatrixOrder.Prepend);
					objGraphics.RotateTransform(-objVisualElement.Rotation, MatrixOrder.Prepend);
					objGraphics.TranslateTransform(-pntCenter.X, -pntCenter.Y, MatrixOrder.Prepend);
				}
			}

			if ((intOptions & ECanvasElementLayoutOptions.Snap) == ECanvasElementLayoutOptions.Snap)
			{
				using (Matrix objDeviceTransform = objGraphics.Transform)
				{
					Matrix2D mxToDevice = new Matrix2D(objDeviceTransform);
					if (mxToDevice.IsInvertible)
					{
						RectangleF rcDevice = mxToDevice.TransformRectangleF(rcOutLayout);
						RectangleF rcSnapped = RectangleF.FromLTRB(
							(float)Math.Round(rcDevice.Left), (float)Math.Round(rcDevice.Top),
							(float)Math.Round(rcDevice.Right), (float)Math.Round(rcDevice.Bottom));
						rcOutLayout = mxToDevice.GetInverse().TransformRectangleF(rcSnapped);
					}
				}
			}

			return true;
		}
		#endregion

		#region Mouse capture
		/// <summary>
		/// Gets or sets the mouse capture of the control.
		/// </summary>
		public bool MouseCapture
		{
			get
			{
				CanvasControl objControl = this.Control;
				return objControl != null && objControl.Capture;
			}
			set
			{
				CanvasControl objControl = this.Control;
				if (objControl != null)
					objControl.Capture = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the element has the mouse capture.
		/// </summary>
		public bool HasMouseCapture(IVisualElement objElement)
		{
			return objElement != null && ReferenceEquals(m_objMouseCaptureItem, objElement);
		}

		/// <summary>
		/// Gives the mouse capture to an element, or takes it back from it; true when the element
		/// has the capture afterwards (bCapture set) or no longer has it (bCapture clear).
		/// </summary>
		public bool SetMouseCapture(IVisualElement objElement, bool bCapture)
		{
			if (bCapture)
			{
				m_objMouseCaptureItem = objElement;
				this.MouseCapture = true;
				return true;
			}

			if (ReferenceEquals(m_objMouseCaptureItem, objElement))
			{
				m_objMouseCaptureItem = null;
				this.MouseCapture = false;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Called when the control lost the mouse capture: the element that held it is told and
		/// loses it.
		/// </summary>
		public void OnMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			IVisualElement objElement = m_objMouseCaptureItem;
			m_objMouseCaptureItem = null;
			if (objElement != null)
				objElement.OnMouseCaptureReleased(e);
		}
		#endregion

		#region Auto scroll
		/// <summary>
		/// Starts scrolling the control while the mouse is dragged beyond its edges.
		/// </summary>
		public void StartAutoScroll()
		{
			CanvasControl objControl = this.Control;
			if (objControl != null)
				objControl.StartAutoScroll();
		}

		/// <summary>
		/// Stops the automatic scrolling.
		/// </summary>
		public void StopAutoScroll()
		{
			CanvasControl objControl = this.Control;
			if (objControl != null)
				objControl.StopAutoScroll();
		}

		/// <summary>
		/// Gets a value indicating whether the control scrolls automatically.
		/// </summary>
		public bool IsAutoScrolling
		{
			get
			{
				CanvasControl objControl = this.Control;
				return objControl != null && objControl.IsAutoScrolling;
			}
		}
		#endregion

		#region Invalidate
		/// <summary>
		/// Repaints the whole page on the control.
		/// </summary>
		public void InvalidateCanvas()
		{
			CanvasControl objControl = this.Control;
			if (objControl != null && ReferenceEquals(objControl.SelectedPage, m_objPage))
				objControl.InvalidateCanvas();
		}

		/// <summary>
		/// Repaints a page rectangle on the control.
		/// </summary>
		public void InvalidateCanvas(RectangleF rcPage)
		{
			CanvasControl objControl = this.Control;
			if (objControl != null && objControl.IsHandleCreated && ReferenceEquals(objControl.SelectedPage, m_objPage))
			{
				using (Graphics objGraphics = objControl.CreateGraphics())
				{
					RectangleF rcClient = this.PageToClient(new GraphicsDpiProvider(objGraphics), rcPage);
					objControl.InvalidateCanvas(rcClient);
				}
			}
		}

		/// <summary>
		/// Repaints an element on the control.
		/// </summary>
		public void InvalidateCanvas(ICanvasElement objElement)
		{
			CanvasControl objControl = this.Control;
			if (objElement == null || objControl == null || objControl.IsHandleCreated == false || ReferenceEquals(objControl.SelectedPage, m_objPage) == false)
				return;

			using (Graphics objGraphics = objControl.CreateGraphics())
			{
				IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
				RectangleF rcElement = objElement.GetInvalidateRectangle(objDpiProvider, this);
				// The invalidate rectangle is in the element's parent coordinates.
				ICanvasElement objParent = objElement.Parent;
				RectangleF rcClient = rcElement;
				if (objParent != null && objControl.TryElementToClientTransformRectangleF(objParent, objDpiProvider, ETransformOptions.ElementClient, ref rcClient))
					objControl.InvalidateCanvas(rcClient);
				else
					objControl.InvalidateCanvas();
			}
		}

		/// <summary>
		/// Creates a graphics for measuring: the control's, or the screen's without a control.
		/// </summary>
		public Graphics CreateGraphics()
		{
			CanvasControl objControl = this.Control;
			if (objControl != null && objControl.IsHandleCreated)
				return objControl.CreateGraphics();

			return Graphics.FromHwnd(IntPtr.Zero);
		}
		#endregion

		#region Paint
		/// <summary>
		/// Paints the page into rcPageBoundsInScaleUnits of a graphics that is already in page
		/// units: the background and the grid, the page and its visible layers from the lowest to
		/// the topmost, then what is drawn over them, as intViewOptions says.
		/// </summary>
		public void Draw(ControlDrawingContext objDrawing, RectangleF rcPageBoundsInScaleUnits, ECanvasPageViewPaintOptions intViewOptions, ECanvasElementPaintOptions intPaintOptions)
		{
			CanvasElementPaintEventArgs e = new CanvasElementPaintEventArgs(objDrawing, this, intPaintOptions);
			Graphics objGraphics = e.Graphics;
			CanvasPage objPage = m_objPage;

			objPage.EnsureLayoutUpdated(e);

			if ((intViewOptions & ECanvasPageViewPaintOptions.Background) == ECanvasPageViewPaintOptions.Background)
			{
				objPage.FireOnPaintBackground(e, rcPageBoundsInScaleUnits);
				this.Grid.OnPaint(objDrawing, in rcPageBoundsInScaleUnits);
			}

			if ((intViewOptions & ECanvasPageViewPaintOptions.Paint) == ECanvasPageViewPaintOptions.Paint)
			{
				objPage.FireOnPaint(e);

				if (objPage.SupportsChildren && objPage.HasLayers)
				{
					CanvasPageLayerCollection objLayers = objPage.Layers;
					for (int i = 0; i < objLayers.Count; i++)
					{
						CanvasPageLayer objLayer = objLayers[i];
						if (objLayer.Visibility != ECanvasElementVisibility.Visible)
							continue;

						objLayer.EnsureLayoutUpdated(e);

						// Each layer's transform applies to it alone.
						using (Matrix objPageMatrix = objGraphics.Transform)
						{
							if (objLayer.SupportsTransform)
							{
								Matrix2D mxLayerTransform = objLayer.GetTransform();
								objGraphics.MultiplyTransform(ref mxLayerTransform, MatrixOrder.Prepend);
							}

							objLayer.FireOnPaint(e);
							objGraphics.Transform = objPageMatrix;
						}
					}
				}
			}

			if ((intViewOptions & ECanvasPageViewPaintOptions.PostPaint) == ECanvasPageViewPaintOptions.PostPaint)
				this.OnPostPaint(objDrawing, in rcPageBoundsInScaleUnits, intPaintOptions);
		}

		/// <summary>
		/// Draws over the painted page; the base view draws nothing.
		/// </summary>
		public virtual void OnPostPaint(ControlDrawingContext e, in RectangleF rcPageBoundsInScaleUnits, ECanvasElementPaintOptions intPaintOptions)
		{
		}

		/// <summary>
		/// Draws a hint text centred in an element (for instance on an empty page).
		/// </summary>
		/// <param name="objGraphics">Graphics in the element's coordinates.</param>
		/// <param name="objElement">The element.</param>
		/// <param name="strText">The text.</param>
		/// <param name="fltFontSizeInScaleUnits">Font size in the page's units.</param>
		public void DrawHelpText(Graphics objGraphics, ICanvasElement objElement, string strText, float fltFontSizeInScaleUnits)
		{
			this.DrawHelpText(objGraphics, objElement, strText, fltFontSizeInScaleUnits, Color.FromArgb(150, Color.Gray));
		}

		/// <summary>
		/// Draws a hint text centred in an element in the given colour.
		/// </summary>
		public void DrawHelpText(Graphics objGraphics, ICanvasElement objElement, string strText, float fltFontSizeInScaleUnits, Color clrText)
		{
			if (string.IsNullOrEmpty(strText) || objElement == null)
				return;

			RectangleF rcLayout = objElement.SupportsClientRectangle ? objElement.ClientRectangle : objElement.RelativeNormalizedBounds;
			if (rcLayout.Width <= 0f || rcLayout.Height <= 0f)
				return;

			float fltFontSizeInPoints = ScaleUnitUtility.Convert(fltFontSizeInScaleUnits, m_objPage.Unit, EScaleUnit.Point, new GraphicsDpiProvider(objGraphics));
			if (fltFontSizeInPoints <= 0f)
				return;

			FontFamily objFamily = m_objCanvasControl.Font != null ? m_objCanvasControl.Font.FontFamily : FontFamily.GenericSansSerif;
			using (Font objFont = new Font(objFamily, fltFontSizeInPoints, FontStyle.Regular, GraphicsUnit.Point))
			using (Brush objBrush = new SolidBrush(clrText))
			using (StringFormat objFormat = new StringFormat())
			{
				objFormat.Alignment = StringAlignment.Center;
				objFormat.LineAlignment = StringAlignment.Center;

				TextRenderingHint intOldHint = objGraphics.TextRenderingHint;
				objGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
				m_objPage.DrawStringInScaleUnits(objGraphics, strText, objFont, objBrush, rcLayout, objFormat);
				objGraphics.TextRenderingHint = intOldHint;
			}
		}
		#endregion

		#region IServiceProvider
		/// <summary>
		/// Services come from the page (and through it from the document and the UI manager).
		/// </summary>
		public object GetService(Type objServiceType)
		{
			if (objServiceType == null)
				return null;
			if (objServiceType.IsInstanceOfType(this))
				return this;

			IServiceProvider objProvider = m_objPage as IServiceProvider;
			return objProvider != null ? objProvider.GetService(objServiceType) : null;
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false && bIsDisposing)
			{
				m_objMouseCaptureItem = null;
				m_objGrid?.Dispose();
				m_objGrid = null;
				m_objCanvasControl = null;
				m_objPage = null;
			}

			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
