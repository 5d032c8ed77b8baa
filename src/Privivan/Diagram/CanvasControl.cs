using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
	/// <summary>
	/// The control that shows the pages of a <see cref="CanvasDocument" />: it lays the selected
	/// page out with its <see cref="PageLayout" />, zooms and scrolls it, paints it through a
	/// <see cref="CanvasPageView" /> per page, turns the control's mouse, keyboard and drag events
	/// into canvas events in page coordinates, and repaints what the document reports changed.
	/// </summary>
	public class CanvasControl : ScrollViewControl, ICanvasControl, IAutoZoomProviderControl, IUiOperationControl
	{
		#region Constants
		public const float DefaultZoomFactor = 1f;
		public const float MinimumZoomFactor = 0.05f;
		public const float MaximumZoomFactor = 50f;
		public const EAutoZoomType DefaultAutoZoomType = EAutoZoomType.None;
		public const bool DefaultIsUserInputEnabled = true;

		/// <summary>
		/// The background of a page saved as an image file: white, as the paper it is printed on
		/// (the metafile on the clipboard stays transparent).
		/// </summary>
		public static readonly Color DefaultExportBackColor = Color.White;

		/// <summary>
		/// Pixels the view scrolls per auto scroll tick and per pixel the mouse is beyond the edge.
		/// </summary>
		private const int AutoScrollIntervalInMilliseconds = 50;
		#endregion

		#region Vars
		private CanvasDocument m_objDocument;
		private UIManager m_objUIManager;
		private int m_intSelectedPageIndex = -1;
		private CanvasLayout m_objPageLayout;
		private float m_fltZoomFactor = DefaultZoomFactor;
		private EAutoZoomType m_intAutoZoomType = DefaultAutoZoomType;
		private bool m_bIsUserInputEnabled = DefaultIsUserInputEnabled;
		private readonly Dictionary<CanvasPage, CanvasPageView> m_objPageViews = new Dictionary<CanvasPage, CanvasPageView>();
		private Timer m_objAutoScrollTimer;
		private bool m_bIsMouseInside;
		private DataObjectFormatPasteHandlerCollection m_objPasteFormats;
		private StringList m_objPreferredPasteFormats;
		private CanvasRuler m_objTopRuler;
		private CanvasRuler m_objLeftRuler;
		private ESystemScaleUnit m_intRulerUnit = ESystemScaleUnit.Default;
		private UiProfessionalColorTable m_objColorTable;
		#endregion

		#region Events
		[field: NonSerialized]
		public event EventHandler DocumentChanging;

		[field: NonSerialized]
		public event EventHandler DocumentChanged;

		[field: NonSerialized]
		public event EventHandler SelectedPageIndexChanged;

		[field: NonSerialized]
		public event EventHandler ZoomChanged;

		/// <summary>
		/// Raised whenever part of the canvas is repainted because the document changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler InvalidateCanvasRequired;

		[field: NonSerialized]
		public event CanvasElementMouseEventHandler CanvasMouseDown;
		#endregion

		#region Init
		public CanvasControl()
		{
			this.BackColor = SystemColors.AppWorkspace;
		}
		#endregion

		#region Document
		/// <summary>
		/// Gets or sets the document shown.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CanvasDocument Document
		{
			get { return m_objDocument; }
			set
			{
				if (ReferenceEquals(value, m_objDocument))
					return;

				this.OnDocumentChanging(EventArgs.Empty);

				if (m_objDocument != null)
				{
					m_objDocument.CanvasElementChanged -= Document_CanvasElementChanged;
					m_objDocument.DescendantChildChanged -= Document_DescendantChildChanged;
				}

				this.ClearPageViewsInternal();
				m_objDocument = value;
				m_intSelectedPageIndex = (m_objDocument != null && m_objDocument.HasPages) ? 0 : -1;

				if (m_objDocument != null)
				{
					m_objDocument.CanvasElementChanged += Document_CanvasElementChanged;
					m_objDocument.DescendantChildChanged += Document_DescendantChildChanged;
				}

				this.OnDocumentChanged(EventArgs.Empty);
				this.OnSelectedPageIndexChanged(EventArgs.Empty);
				this.PerformLayout();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets a value indicating whether a document is shown.
		/// </summary>
		[Browsable(false)]
		public bool HasDocument
		{
			get { return m_objDocument != null; }
		}

		/// <summary>
		/// Gets a value indicating whether the document has pages.
		/// </summary>
		[Browsable(false)]
		public bool HasPages
		{
			get { return m_objDocument != null && m_objDocument.HasPages; }
		}

		protected virtual void OnDocumentChanging(EventArgs e)
		{
			if (m_objPageLayout != null)
				m_objPageLayout.FireOnDocumentChanging(e);
			this.DocumentChanging?.Invoke(this, e);
		}

		protected virtual void OnDocumentChanged(EventArgs e)
		{
			if (m_objPageLayout != null)
				m_objPageLayout.FireOnDocumentChanged(e);
			this.DocumentChanged?.Invoke(this, e);
		}

		private void Document_DescendantChildChanged(object sender, CanvasElementChildChangeEventArgs e)
		{
			// Pages, the direct children of the document, are added and dropped here.
			CanvasPage objPage = e.Child as CanvasPage;
			if (objPage != null && ReferenceEquals(e.Item, m_objDocument))
			{
				if (e.ChangeType == ECanvasElementParentChildChangeType.Removed)
					this.OnPageRemoved(objPage);
				else if (e.ChangeType == ECanvasElementParentChildChangeType.Added && m_intSelectedPageIndex < 0)
					this.SelectedPageIndex = 0;
			}
			// An element taken off a page (deleted, cut, undone) tells no change of its own: the
			// area it covered is painted again.
			else if (e.ChangeType == ECanvasElementParentChildChangeType.Removed)
				this.InvalidateCanvas();
		}

		/// <summary>
		/// Called when a page was removed from the document: its view is dropped and the selected
		/// index is kept in range.
		/// </summary>
		protected virtual void OnPageRemoved(CanvasPage objPage)
		{
			CanvasPageView objPageView;
			if (m_objPageViews.TryGetValue(objPage, out objPageView))
			{
				m_objPageViews.Remove(objPage);
				objPageView.Dispose();
			}

			int intCount = this.HasPages ? m_objDocument.Pages.Count : 0;
			if (m_intSelectedPageIndex >= intCount)
				this.SelectedPageIndex = intCount - 1;
			else
				this.PerformLayout();
		}
		#endregion

		#region Pages
		/// <summary>
		/// Gets or sets the index of the page shown; -1 when there is none.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedPageIndex
		{
			get { return m_intSelectedPageIndex; }
			set
			{
				int intCount = this.HasPages ? m_objDocument.Pages.Count : 0;
				if (value < -1 || value >= intCount)
					throw new ArgumentOutOfRangeException(nameof(value));

				if (value != m_intSelectedPageIndex)
				{
					m_intSelectedPageIndex = value;
					this.OnSelectedPageIndexChanged(EventArgs.Empty);
					this.PerformLayout();
					this.Invalidate();
				}
			}
		}

		protected virtual void OnSelectedPageIndexChanged(EventArgs e)
		{
			this.SelectedPageIndexChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Gets the page shown, or null.
		/// </summary>
		[Browsable(false)]
		public CanvasPage SelectedPage
		{
			get
			{
				if (this.HasPages && m_intSelectedPageIndex >= 0 && m_intSelectedPageIndex < m_objDocument.Pages.Count)
					return m_objDocument.Pages[m_intSelectedPageIndex];
				return null;
			}
		}

		/// <summary>
		/// Gets the page shown as TPage; false when there is none or it is of another class.
		/// </summary>
		public bool TryGetSelectedPage<TPage>(out TPage objOutPage) where TPage : CanvasPage
		{
			objOutPage = this.SelectedPage as TPage;
			return objOutPage != null;
		}

		/// <summary>
		/// Gets the view of the page shown, or null.
		/// </summary>
		[Browsable(false)]
		public CanvasPageView SelectedPageView
		{
			get
			{
				CanvasPage objPage = this.SelectedPage;
				return objPage != null ? this.GetPageView(objPage) : null;
			}
		}

		/// <summary>
		/// Gets the view of the page shown as TPageView; false when there is none.
		/// </summary>
		public bool TryGetSelectedPageView<TPageView>(out TPageView objOutPageView) where TPageView : CanvasPageView
		{
			objOutPageView = this.SelectedPageView as TPageView;
			return objOutPageView != null;
		}

		/// <summary>
		/// Gets the view of a page of the document, created on first use.
		/// </summary>
		public CanvasPageView GetPageView(CanvasPage objPage)
		{
			if (objPage == null)
				throw new ArgumentNullException(nameof(objPage));

			CanvasPageView objPageView;
			if (m_objPageViews.TryGetValue(objPage, out objPageView) == false)
			{
				objPageView = objPage.CreatePageView(this);
				m_objPageViews.Add(objPage, objPageView);
			}
			return objPageView;
		}

		/// <summary>
		/// Gets the view of a page as TPageView; false when it is of another class.
		/// </summary>
		public bool TryGetPageView<TPageView>(CanvasPage objPage, out TPageView objOutPageView) where TPageView : CanvasPageView
		{
			objOutPageView = objPage != null ? this.GetPageView(objPage) as TPageView : null;
			return objOutPageView != null;
		}

		private void ClearPageViewsInternal()
		{
			foreach (CanvasPageView objPageView in m_objPageViews.Values)
				objPageView.Dispose();
			m_objPageViews.Clear();
		}
		#endregion

		#region Layout
		/// <summary>
		/// Gets or sets the layout that places the pages on the canvas.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CanvasLayout PageLayout
		{
			get { return m_objPageLayout; }
			set
			{
				if (ReferenceEquals(value, m_objPageLayout) == false)
				{
					m_objPageLayout = value;
					this.PerformLayout();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Lets the page layout place the pages; with an automatic zoom the factor is fitted first.
		/// </summary>
		protected override void OnContentLayout(ContentLayoutEventArgs e)
		{
			if (m_objPageLayout != null)
			{
				if (m_intAutoZoomType != EAutoZoomType.None && m_intAutoZoomType != EAutoZoomType.Manual)
					this.ApplyAutoZoomInternal(e.Drawing.Graphics);

				m_objPageLayout.PerformContentLayout(e, this);
			}

			this.UpdateRulerBoundsInternal(new GraphicsDpiProvider(e.Drawing.Graphics));
			base.OnContentLayout(e);
		}

		/// <summary>
		/// The content is the layout's size; without a layout there is nothing to scroll.
		/// </summary>
		protected override void MeasureContentLayout(ContentLayoutEventArgs e, out SizeF szOutDeviceLayoutSize, out SizeF szOutDevicePageSize)
		{
			if (m_objPageLayout != null)
			{
				Size szLayout = m_objPageLayout.LayoutSizeInPixels;
				szOutDeviceLayoutSize = new SizeF(szLayout.Width, szLayout.Height);
				Size szPage = m_objPageLayout.PageSizeInPixels;
				szOutDevicePageSize = new SizeF(szPage.Width, szPage.Height);
			}
			else
			{
				szOutDeviceLayoutSize = SizeF.Empty;
				szOutDevicePageSize = SizeF.Empty;
			}
		}

		/// <summary>
		/// Gets the transform from the unzoomed pixels of the page space to client pixels: zoom,
		/// then the layout's placement, then the scroll.
		/// </summary>
		public Matrix2D GetTransform(IDpiProvider objDpiProvider)
		{
			Matrix2D mxTransform = Matrix2D.Identity;
			mxTransform.Scale(m_fltZoomFactor, MatrixOrder.Append);

			PointF pntOffset = PointF.Empty;
			if (m_objPageLayout != null)
			{
				Point pntLayout = m_objPageLayout.LayoutLocationInPixels;
				Point pntPage = m_objPageLayout.PageLocationInPixels;
				pntOffset = new PointF(pntLayout.X + pntPage.X, pntLayout.Y + pntPage.Y);
			}

			PointF pntScroll = this.CanvasScrollF;
			mxTransform.TranslateAppend(pntOffset.X - pntScroll.X, pntOffset.Y - pntScroll.Y);
			return mxTransform;
		}

		/// <summary>
		/// Scrolls so that a rectangle of the selected page, in page units, is shown with the given
		/// alignment; with CenterOnOverflow a rectangle larger than the canvas is centred.
		/// </summary>
		public void ScrollInView(RectangleF rcPageRectangle, ContentAlignment intAlignment, EScollInViewOptions intOptions)
		{
			CanvasPage objPage = this.SelectedPage;
			if (objPage == null || this.IsHandleCreated == false)
				return;

			using (Graphics objGraphics = this.CreateGraphics())
			{
				IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
				RectangleF rcClient = rcPageRectangle;
				if (this.TryElementToClientTransformRectangleF(objPage, objDpiProvider, ETransformOptions.None, ref rcClient) == false)
					return;

				RectangleF rcCanvas = this.GetCanvasRectangleInPixels(objDpiProvider);
				if ((intOptions & EScollInViewOptions.CenterOnOverflow) == EScollInViewOptions.CenterOnOverflow &&
					(rcClient.Width > rcCanvas.Width || rcClient.Height > rcCanvas.Height))
				{
					intAlignment = ContentAlignment.MiddleCenter;
				}

				PointF pntTarget = LayoutUtility.GetAlignmentOffset(rcClient.Size, rcCanvas.Size, intAlignment);
				PointF pntScroll = this.CanvasScrollF;
				float fltNewX = pntScroll.X + (rcClient.X - rcCanvas.X) - pntTarget.X;
				float fltNewY = pntScroll.Y + (rcClient.Y - rcCanvas.Y) - pntTarget.Y;

				if (this.HScrollBarState.Visible)
					this.SetCanvasScrollValue(this.GetScrollBarValueFromFloat(EScrollBarType.Horizontal, fltNewX), EScrollBarType.Horizontal);
				if (this.VScrollBarState.Visible)
					this.SetCanvasScrollValue(this.GetScrollBarValueFromFloat(EScrollBarType.Vertical, fltNewY), EScrollBarType.Vertical);
			}
		}
		#endregion

		#region Zoom
		/// <summary>
		/// Gets the zoom factor (1 is 100%).
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float ZoomFactor
		{
			get { return m_fltZoomFactor; }
		}

		/// <summary>
		/// Gets or sets how the zoom factor is chosen.
		/// </summary>
		[DefaultValue(DefaultAutoZoomType)]
		public EAutoZoomType AutoZoomType
		{
			get { return m_intAutoZoomType; }
			set { this.Zoom(value, m_fltZoomFactor, EZoomOptions.None); }
		}

		/// <summary>
		/// Zooms to a fit (intAutoZoomType) or, for None and Manual, to fltZoomFactor (clamped to
		/// the allowed range).
		/// </summary>
		public void Zoom(EAutoZoomType intAutoZoomType, float fltZoomFactor, EZoomOptions intOptions)
		{
			if (intAutoZoomType == EAutoZoomType.Page)
				intAutoZoomType = EAutoZoomType.FitPageWidthAndHeight;

			bool bIsFit = intAutoZoomType != EAutoZoomType.None && intAutoZoomType != EAutoZoomType.Manual;
			float fltNewZoomFactor = bIsFit ? m_fltZoomFactor : ClampZoomFactor(fltZoomFactor);

			// A factor clamped to the zoom already held goes on, so its control gets that zoom back.
			if (intAutoZoomType == m_intAutoZoomType && fltNewZoomFactor == m_fltZoomFactor && (bIsFit || fltNewZoomFactor == fltZoomFactor))
				return;

			this.OnZoomChanging(EventArgs.Empty);
			m_intAutoZoomType = intAutoZoomType;
			m_fltZoomFactor = fltNewZoomFactor;

			// A fit computes its factor during the layout.
			this.PerformLayout();
			this.Invalidate();

			// Every change is raised, also one made by the user through a zoom control: the other
			// zoom controls follow it, and the one that made it gets the value it already holds.
			this.OnZoomChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Zooms to a factor chosen by the user.
		/// </summary>
		public void Zoom(float fltZoomFactor)
		{
			this.Zoom(EAutoZoomType.Manual, fltZoomFactor, EZoomOptions.None);
		}

		/// <summary>
		/// Fits the page as intAutoZoomType says.
		/// </summary>
		public void Zoom(EAutoZoomType intAutoZoomType)
		{
			this.Zoom(intAutoZoomType, m_fltZoomFactor, EZoomOptions.None);
		}

		/// <summary>
		/// Zooms to the percentage a zoom slider scrolled to.
		/// </summary>
		public void Zoom(ZoomSliderControlScrollEventArgs e)
		{
			this.Zoom(EAutoZoomType.Manual, e.Value / 100f, EZoomOptions.None);
		}

		/// <summary>
		/// Zooms in (positive) or out (negative) by percentage points, once for each repeat and
		/// once when the button is released; the press itself (Begin) does not zoom.
		/// </summary>
		public void ZoomIncrement(int intIncrement, ToolStripAutoRepeatButtonRepeatClickEventArgs e)
		{
			if (e.Reason != EScrollValueReason.Scroll && e.Reason != EScrollValueReason.End)
				return;

			float fltPercent = (float)Math.Round(m_fltZoomFactor * 100f) + intIncrement;
			this.Zoom(EAutoZoomType.Manual, fltPercent / 100f, EZoomOptions.None);
		}

		/// <summary>
		/// Zooms to fltZoomFactor keeping the page point under a client location where it is.
		/// </summary>
		public void ZoomLocation(PointF pntClientLocation, float fltZoomFactor)
		{
			CanvasPage objPage = this.SelectedPage;
			if (objPage == null || this.IsHandleCreated == false)
			{
				this.Zoom(fltZoomFactor);
				return;
			}

			using (Graphics objGraphics = this.CreateGraphics())
			{
				IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
				PointF pntPage = pntClientLocation;
				bool bHasPagePoint = this.TryClientToElementTransformPointF(objPage, objDpiProvider, ETransformOptions.None, ref pntPage);

				this.Zoom(fltZoomFactor);

				if (bHasPagePoint)
				{
					PointF pntNewClient = pntPage;
					if (this.TryElementToClientTransformPointF(objPage, objDpiProvider, ETransformOptions.None, ref pntNewClient))
						this.ScrollByInternal(pntNewClient.X - pntClientLocation.X, pntNewClient.Y - pntClientLocation.Y);
				}
			}
		}

		/// <summary>
		/// Zooms so that a rectangle of the selected page, in page units, fills the canvas, and
		/// scrolls it into the middle.
		/// </summary>
		public void ZoomRectangle(RectangleF rcPageRectangle)
		{
			CanvasPage objPage = this.SelectedPage;
			if (objPage == null || rcPageRectangle.Width <= 0f || rcPageRectangle.Height <= 0f || this.IsHandleCreated == false)
				return;

			using (Graphics objGraphics = this.CreateGraphics())
			{
				IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
				RectangleF rcPixels = objPage.GetTransform(objDpiProvider).TransformRectangleF(rcPageRectangle);
				RectangleF rcCanvas = this.GetCanvasRectangleInPixels(objDpiProvider);
				if (rcPixels.Width <= 0f || rcPixels.Height <= 0f)
					return;

				float fltZoomFactor = Math.Min(rcCanvas.Width / rcPixels.Width, rcCanvas.Height / rcPixels.Height);
				this.Zoom(fltZoomFactor);
			}

			this.ScrollInView(rcPageRectangle, ContentAlignment.MiddleCenter, EScollInViewOptions.CenterOnOverflow);
		}

		protected virtual void OnZoomChanging(EventArgs e)
		{
		}

		protected virtual void OnZoomChanged(EventArgs e)
		{
			this.ZoomChanged?.Invoke(this, e);
		}

		private static float ClampZoomFactor(float fltZoomFactor)
		{
			if (float.IsNaN(fltZoomFactor) || fltZoomFactor <= 0f)
				return DefaultZoomFactor;
			return Math.Max(MinimumZoomFactor, Math.Min(MaximumZoomFactor, fltZoomFactor));
		}

		/// <summary>
		/// Sets the zoom factor that fits the selected page's bounds (as the page layout gives
		/// them) into the canvas less the layout's padding.
		/// </summary>
		private void ApplyAutoZoomInternal(Graphics objGraphics)
		{
			CanvasPageView objPageView = this.SelectedPageView;
			CanvasPageLayout objPageLayout = m_objPageLayout as CanvasPageLayout;
			if (objPageView == null)
				return;

			IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
			CanvasPage objPage = objPageView.Page;
			RectangleF rcPage = objPageLayout != null
				? objPageLayout.GetPageBoundsInScaleUnits(objPageView, EShapeLayerBoundsOptions.None)
				: new RectangleF(PointF.Empty, objPage.Size);
			RectangleF rcPixels = objPage.GetTransform(objDpiProvider).TransformRectangleF(rcPage);

			Rectangle rcCanvas = this.GetCanvasRectangleInPixels(objDpiProvider);
			Padding objPadding = m_objPageLayout.PaddingInPixels;
			float fltWidth = rcCanvas.Width - objPadding.Horizontal;
			float fltHeight = rcCanvas.Height - objPadding.Vertical;
			if (rcPixels.Width <= 0f || rcPixels.Height <= 0f || fltWidth <= 0f || fltHeight <= 0f)
				return;

			float fltZoomX = fltWidth / rcPixels.Width;
			float fltZoomY = fltHeight / rcPixels.Height;
			float fltZoomFactor;
			switch (m_intAutoZoomType)
			{
				case EAutoZoomType.FitPageWidth: fltZoomFactor = fltZoomX; break;
				case EAutoZoomType.FitPageHeight: fltZoomFactor = fltZoomY; break;
				default: fltZoomFactor = Math.Min(fltZoomX, fltZoomY); break;
			}

			fltZoomFactor = ClampZoomFactor(fltZoomFactor);
			if (fltZoomFactor != m_fltZoomFactor)
			{
				this.OnZoomChanging(EventArgs.Empty);
				m_fltZoomFactor = fltZoomFactor;
				this.OnZoomChanged(EventArgs.Empty);
			}
		}
		#endregion

		#region Scroll
		/// <summary>
		/// Scrolls by a distance in client pixels.
		/// </summary>
		private void ScrollByInternal(float fltDeltaX, float fltDeltaY)
		{
			PointF pntScroll = this.CanvasScrollF;
			if (fltDeltaX != 0f && this.HScrollBarState.Visible)
				this.SetCanvasScrollValue(this.GetScrollBarValueFromFloat(EScrollBarType.Horizontal, pntScroll.X + fltDeltaX), EScrollBarType.Horizontal);
			if (fltDeltaY != 0f && this.VScrollBarState.Visible)
				this.SetCanvasScrollValue(this.GetScrollBarValueFromFloat(EScrollBarType.Vertical, pntScroll.Y + fltDeltaY), EScrollBarType.Vertical);
		}

		/// <summary>
		/// Starts scrolling while the mouse is held beyond an edge of the canvas.
		/// </summary>
		public void StartAutoScroll()
		{
			if (m_objAutoScrollTimer == null)
			{
				m_objAutoScrollTimer = new Timer();
				m_objAutoScrollTimer.Interval = AutoScrollIntervalInMilliseconds;
				m_objAutoScrollTimer.Tick += AutoScrollTimer_Tick;
			}
			m_objAutoScrollTimer.Start();
		}

		/// <summary>
		/// Stops the automatic scrolling.
		/// </summary>
		public void StopAutoScroll()
		{
			if (m_objAutoScrollTimer != null)
				m_objAutoScrollTimer.Stop();
		}

		/// <summary>
		/// Gets a value indicating whether the control scrolls automatically.
		/// </summary>
		[Browsable(false)]
		public bool IsAutoScrolling
		{
			get { return m_objAutoScrollTimer != null && m_objAutoScrollTimer.Enabled; }
		}

		/// <summary>
		/// Each tick scrolls by how far the mouse is beyond the canvas edges, then repeats the
		/// mouse move so a drag follows the scrolled content.
		/// </summary>
		private void AutoScrollTimer_Tick(object sender, EventArgs e)
		{
			if (this.IsHandleCreated == false || Control.MouseButtons == MouseButtons.None)
			{
				this.StopAutoScroll();
				return;
			}

			Point pntClient = this.PointToClient(Control.MousePosition);
			Rectangle rcCanvas;
			using (Graphics objGraphics = this.CreateGraphics())
				rcCanvas = this.GetCanvasRectangleInPixels(new GraphicsDpiProvider(objGraphics));

			float fltDeltaX = pntClient.X < rcCanvas.Left ? pntClient.X - rcCanvas.Left : (pntClient.X > rcCanvas.Right ? pntClient.X - rcCanvas.Right : 0);
			float fltDeltaY = pntClient.Y < rcCanvas.Top ? pntClient.Y - rcCanvas.Top : (pntClient.Y > rcCanvas.Bottom ? pntClient.Y - rcCanvas.Bottom : 0);
			if (fltDeltaX != 0f || fltDeltaY != 0f)
			{
				this.ScrollByInternal(fltDeltaX, fltDeltaY);
				this.OnMouseMove(new MouseEventArgs(Control.MouseButtons, 0, pntClient.X, pntClient.Y, 0));
			}
		}
		#endregion

		#region Transforms
		/// <summary>
		/// Gets the transform from an element's coordinates to screen pixels.
		/// </summary>
		public bool TryGetElementToScreenTransform(ICanvasElement objElement, IDpiProvider objDpiProvider, ETransformOptions intOptions, out Matrix2D mxOutTransform)
		{
			if (this.IsHandleCreated && this.TryGetElementToClientTransform(objElement, objDpiProvider, intOptions, out mxOutTransform))
			{
				Point pntScreen = this.PointToScreen(Point.Empty);
				mxOutTransform.TranslateAppend(pntScreen.X, pntScreen.Y);
				return true;
			}

			mxOutTransform = Matrix2D.Identity;
			return false;
		}

		/// <summary>
		/// Gets the rectangle, in client pixels, to repaint for an element of the selected page.
		/// </summary>
		public virtual bool TryGetElementInvalidateRectangle(ICanvasElement objElement, IDpiProvider objDpiProvider, out RectangleF rcOutInvalidate)
		{
			rcOutInvalidate = RectangleF.Empty;
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView == null || objElement == null)
				return false;

			if (ReferenceEquals(objElement, objPageView.Page))
			{
				rcOutInvalidate = this.GetCanvasRectangleInPixels(objDpiProvider);
				return true;
			}

			// The invalidate rectangle is in the coordinates of the element's parent.
			ICanvasElement objParent = objElement.Parent;
			if (objParent == null)
				return false;

			RectangleF rcInvalidate = objElement.GetInvalidateRectangle(objDpiProvider, objPageView);
			if (this.TryElementToClientTransformRectangleF(objParent, objDpiProvider, ETransformOptions.ElementClient, ref rcInvalidate) == false)
				return false;

			rcOutInvalidate = rcInvalidate;
			return true;
		}
		#endregion

		#region Invalidate
		/// <summary>
		/// Repaints the whole canvas.
		/// </summary>
		public void InvalidateCanvas()
		{
			this.Invalidate();
			this.OnInvalidateCanvasRequired(EventArgs.Empty);
		}

		/// <summary>
		/// Repaints a client rectangle (grown to whole pixels).
		/// </summary>
		public void InvalidateCanvas(RectangleF rcClient)
		{
			this.InvalidateCanvasInPixels(Rectangle.FromLTRB(
				(int)Math.Floor(rcClient.Left) - 1, (int)Math.Floor(rcClient.Top) - 1,
				(int)Math.Ceiling(rcClient.Right) + 1, (int)Math.Ceiling(rcClient.Bottom) + 1));
		}

		/// <summary>
		/// Repaints a client rectangle in pixels.
		/// </summary>
		public void InvalidateCanvasInPixels(Rectangle rcClientInPixels)
		{
			this.Invalidate(rcClientInPixels);
			this.OnInvalidateCanvasRequired(EventArgs.Empty);
		}

		protected virtual void OnInvalidateCanvasRequired(EventArgs e)
		{
			this.InvalidateCanvasRequired?.Invoke(this, e);
		}

		private void Document_CanvasElementChanged(object sender, CanvasDocumentElementChangedEventArgs e)
		{
			this.OnCanvasElementChanged(e);
		}

		/// <summary>
		/// Repaints what a change of an element of the document asks for, and lays the canvas out
		/// again when the change affects the layout.
		/// </summary>
		protected virtual void OnCanvasElementChanged(CanvasDocumentElementChangedEventArgs e)
		{
			if (this.IsDisposingOrDisposed || this.IsHandleCreated == false)
				return;

			ECanvasElementChangeOptions intOptions = e.Options;
			const ECanvasElementChangeOptions LayoutOptions =
				ECanvasElementChangeOptions.CanvasPerformLayout | ECanvasElementChangeOptions.AffectsContainerLayout |
				ECanvasElementChangeOptions.RequestLayout | ECanvasElementChangeOptions.LayoutPerformed |
				ECanvasElementChangeOptions.UpdateBounds | ECanvasElementChangeOptions.Layout;

			// A change of the page itself (its size or margins) moves everything.
			if ((intOptions & LayoutOptions) != ECanvasElementChangeOptions.None || e.Element is CanvasPage || e.Element is CanvasDocument)
			{
				this.PerformLayout();
				this.InvalidateCanvas();
				return;
			}

			if ((intOptions & ECanvasElementChangeOptions.SuppressRepaint) == ECanvasElementChangeOptions.SuppressRepaint)
				return;

			using (Graphics objGraphics = this.CreateGraphics())
			{
				IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
				RectangleF rcClient;
				RectangleF? rcInvalidate = e.InvalidateRectangle;
				if (rcInvalidate.HasValue)
				{
					// The rectangle is given in the element's coordinates.
					rcClient = rcInvalidate.Value;
					if (this.TryElementToClientTransformRectangleF(e.Element, objDpiProvider, ETransformOptions.ElementClient, ref rcClient))
						this.InvalidateCanvas(rcClient);
					else
						this.InvalidateCanvas();
				}
				else if (this.TryGetElementInvalidateRectangle(e.Element, objDpiProvider, out rcClient))
				{
					this.InvalidateCanvas(rcClient);
				}
				else
				{
					this.InvalidateCanvas();
				}
			}
		}
		#endregion

		#region Paint
		/// <summary>
		/// Paints the layout's background, then the pages through the layout in the canvas
		/// transform.
		/// </summary>
		protected override void OnPaintControl(ControlDrawingContext e)
		{
			if (m_objPageLayout == null)
			{
				base.OnPaintControl(e);
				return;
			}

			m_objPageLayout.OnPaintBackground(e, this);

			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView == null)
				return;

			Graphics objGraphics = e.Graphics;
			IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
			using (Matrix objOldTransform = objGraphics.Transform)
			{
				// The product is set as a whole: Mono's graphics carries the clip wrongly through a
				// second MultiplyTransform (the page's, prepended next), which clipped the page away.
				Matrix2D mxCanvas = this.GetTransform(objDpiProvider);
				using (Matrix objCanvasMatrix = mxCanvas.CreateMatrix())
				using (Matrix objTransform = objOldTransform.Clone())
				{
					objTransform.Multiply(objCanvasMatrix, MatrixOrder.Prepend);
					objGraphics.Transform = objTransform;
				}

				CanvasElementPaintEventArgs objPaintArgs = new CanvasElementPaintEventArgs(e, objPageView, ECanvasElementPaintOptions.ShowConnectors);
				m_objPageLayout.OnPaint(objPaintArgs);
				m_objPageLayout.OnPostPaint(objPaintArgs);

				objGraphics.Transform = objOldTransform;
			}

			if (this.IsRulerVisible)
				this.PaintRulersInternal(e, objPageView);
		}
		#endregion

		#region Rulers
		/// <summary>
		/// Gets a value indicating whether the rulers are shown: the document asks for them
		/// (<see cref="CanvasDocument.ShowRuler" />) and a page is shown.
		/// </summary>
		[Browsable(false)]
		public bool IsRulerVisible
		{
			get { return m_objDocument != null && m_objDocument.ShowRuler && this.SelectedPage != null; }
		}

		/// <summary>
		/// Gets the ruler along the top edge, created on first use.
		/// </summary>
		[Browsable(false)]
		public CanvasRuler TopRuler
		{
			get { return m_objTopRuler ?? (m_objTopRuler = this.CreateTopRuler()); }
		}

		/// <summary>
		/// Gets the ruler along the left edge, created on first use.
		/// </summary>
		[Browsable(false)]
		public CanvasRuler LeftRuler
		{
			get { return m_objLeftRuler ?? (m_objLeftRuler = this.CreateLeftRuler()); }
		}

		protected virtual CanvasRuler CreateTopRuler()
		{
			return new TopScaleUnitCanvasRuler(this);
		}

		protected virtual CanvasRuler CreateLeftRuler()
		{
			return new LeftScaleUnitCanvasRuler(this);
		}

		/// <summary>
		/// Gets or sets the unit the rulers count in; <see cref="ESystemScaleUnit.Default" /> leaves it
		/// to the document's scale unit manager, the page and the region (see <see cref="GetRulerUnit" />).
		/// </summary>
		[DefaultValue(ESystemScaleUnit.Default)]
		public ESystemScaleUnit RulerUnit
		{
			get { return m_intRulerUnit; }
			set
			{
				if (value != m_intRulerUnit)
				{
					m_intRulerUnit = value;
					if (this.IsRulerVisible)
					{
						this.InvalidateCanvas(this.TopRuler.BoundsInPixels);
						this.InvalidateCanvas(this.LeftRuler.BoundsInPixels);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the colours of the strips the rulers lie in.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UiProfessionalColorTable ColorTable
		{
			get { return m_objColorTable ?? (m_objColorTable = new UiProfessionalColorTable()); }
			set
			{
				if (ReferenceEquals(value, m_objColorTable) == false)
				{
					m_objColorTable = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// With rulers shown, the canvas starts right of the left ruler and below the top ruler.
		/// </summary>
		public override Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider, in Rectangle rcClientInPixels)
		{
			Rectangle rcCanvas = base.GetCanvasRectangleInPixels(objDpiProvider, in rcClientInPixels);
			if (this.IsRulerVisible)
			{
				int intLeft = Math.Min(rcCanvas.Left + this.LeftRuler.GetRulerSizeInPixels(objDpiProvider), rcCanvas.Right);
				int intTop = Math.Min(rcCanvas.Top + this.TopRuler.GetRulerSizeInPixels(objDpiProvider), rcCanvas.Bottom);
				rcCanvas = Rectangle.FromLTRB(intLeft, intTop, rcCanvas.Right, rcCanvas.Bottom);
			}
			return rcCanvas;
		}

		/// <summary>
		/// The top ruler spans the canvas' width above it, the left one its height left of it;
		/// hidden rulers get empty bounds.
		/// </summary>
		private void UpdateRulerBoundsInternal(IDpiProvider objDpiProvider)
		{
			if (this.IsRulerVisible)
			{
				Rectangle rcClient = this.ClientRectangle;
				Rectangle rcCanvas = this.GetCanvasRectangleInPixels(objDpiProvider, in rcClient);
				this.TopRuler.BoundsInPixels = Rectangle.FromLTRB(rcCanvas.Left, rcClient.Top, rcCanvas.Right, rcCanvas.Top);
				this.LeftRuler.BoundsInPixels = Rectangle.FromLTRB(rcClient.Left, rcCanvas.Top, rcCanvas.Left, rcCanvas.Bottom);
			}
			else
			{
				if (m_objTopRuler != null)
					m_objTopRuler.BoundsInPixels = Rectangle.Empty;
				if (m_objLeftRuler != null)
					m_objLeftRuler.BoundsInPixels = Rectangle.Empty;
			}
		}

		/// <summary>
		/// Fills the ruler strips and their corner with the colour table's tool strip colour, draws
		/// the border toward the canvas, then lets each ruler paint the page's extent and ticks.
		/// </summary>
		private void PaintRulersInternal(ControlDrawingContext e, CanvasPageView objPageView)
		{
			Graphics objGraphics = e.Graphics;
			Rectangle rcTop = this.TopRuler.BoundsInPixels;
			Rectangle rcLeft = this.LeftRuler.BoundsInPixels;
			Rectangle rcCorner = Rectangle.FromLTRB(rcLeft.Left, rcTop.Top, rcLeft.Right, rcTop.Bottom);
			UiProfessionalColorTable objColorTable = this.ColorTable;

			SmoothingMode intSmoothingMode = objGraphics.SmoothingMode;
			objGraphics.SmoothingMode = SmoothingMode.None;
			using (SolidBrush objBrush = new SolidBrush(objColorTable.ToolStripGradientMiddle))
			{
				objGraphics.FillRectangle(objBrush, rcCorner);
				objGraphics.FillRectangle(objBrush, rcTop);
				objGraphics.FillRectangle(objBrush, rcLeft);
			}
			using (Pen objPen = new Pen(objColorTable.ToolStripBorder))
			{
				objGraphics.DrawLine(objPen, rcCorner.Left, rcTop.Bottom - 1, rcTop.Right, rcTop.Bottom - 1);
				objGraphics.DrawLine(objPen, rcLeft.Right - 1, rcCorner.Top, rcLeft.Right - 1, rcLeft.Bottom);
			}
			objGraphics.SmoothingMode = intSmoothingMode;

			this.TopRuler.OnPaint(e, objPageView);
			this.LeftRuler.OnPaint(e, objPageView);
		}
		#endregion

		#region Canvas events
		/// <summary>
		/// Builds the canvas mouse arguments: the location in the selected page's coordinates.
		/// </summary>
		private bool TryCreateMouseEventArgsInternal(Graphics objGraphics, MouseEventArgs e, out CanvasElementMouseEventArgs objOutArgs)
		{
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView == null || m_bIsUserInputEnabled == false)
			{
				objOutArgs = null;
				return false;
			}

			PointF pntPage = objPageView.ClientToPage(new GraphicsDpiProvider(objGraphics), new PointF(e.X, e.Y));
			objOutArgs = new CanvasElementMouseEventArgs(objPageView, objGraphics, e.Button, e.Clicks, e.Location, pntPage, e.Delta, this.Cursor);
			return true;
		}

		private delegate void CanvasMouseHandler(CanvasElementMouseEventArgs e);

		private void DispatchMouseInternal(MouseEventArgs e, CanvasMouseHandler objHandler)
		{
			if (this.IsHandleCreated == false)
				return;

			using (Graphics objGraphics = this.CreateGraphics())
			{
				CanvasElementMouseEventArgs objArgs;
				if (this.TryCreateMouseEventArgsInternal(objGraphics, e, out objArgs))
				{
					objHandler(objArgs);
					if (objArgs.Cursor != null && objArgs.Cursor != this.Cursor)
						this.Cursor = objArgs.Cursor;
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (this.Focused == false && this.CanFocus)
				this.Focus();
			this.DispatchMouseInternal(e, this.OnCanvasMouseDown);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.DispatchMouseInternal(e, this.OnCanvasMouseUp);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_bIsMouseInside == false)
			{
				m_bIsMouseInside = true;
				this.DispatchEventInternal(this.OnCanvasMouseEnter);
			}
			this.DispatchMouseInternal(e, objArgs =>
			{
				// The rulers mark where the mouse is on the page.
				if (this.IsRulerVisible)
				{
					this.TopRuler.OnMouseMove(objArgs);
					this.LeftRuler.OnMouseMove(objArgs);
				}
				this.OnCanvasMouseMove(objArgs);
			});
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			this.DispatchMouseInternal(e, this.OnCanvasMouseClick);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			this.DispatchMouseInternal(e, this.OnCanvasMouseDoubleClick);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (m_bIsMouseInside)
			{
				m_bIsMouseInside = false;
				this.DispatchEventInternal(objArgs =>
				{
					this.RulersMouseLeaveInternal(objArgs);
					this.OnCanvasMouseLeave(objArgs);
				});
			}
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			CanvasPageView objPageView = this.SelectedPageView;
			if (this.Capture == false && objPageView != null && this.IsHandleCreated)
			{
				using (Graphics objGraphics = this.CreateGraphics())
					this.OnCanvasMouseCaptureReleased(new CanvasElementMouseCaptureReleasedEventArgs(objPageView, objGraphics));
			}
		}

		/// <summary>
		/// The rulers drop their mouse mark.
		/// </summary>
		private void RulersMouseLeaveInternal(CanvasElementEventArgs e)
		{
			if (m_objTopRuler != null)
				m_objTopRuler.OnMouseLeave(e);
			if (m_objLeftRuler != null)
				m_objLeftRuler.OnMouseLeave(e);
		}

		private delegate void CanvasEventHandler(CanvasElementEventArgs e);

		private void DispatchEventInternal(CanvasEventHandler objHandler)
		{
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView == null || this.IsHandleCreated == false || m_bIsUserInputEnabled == false)
				return;

			using (Graphics objGraphics = this.CreateGraphics())
				objHandler(new CanvasElementEventArgs(objPageView, objGraphics));
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView != null)
				this.OnCanvasGotFocus(new VisualElementGotLostFocusEventArgs(objPageView, false));
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView != null)
				this.OnCanvasLostFocus(new VisualElementGotLostFocusEventArgs(objPageView, false));
		}

		/// <summary>
		/// Raised first for a mouse press on the canvas; the base raises <see cref="CanvasMouseDown" />.
		/// </summary>
		protected virtual void OnCanvasMouseDown(CanvasElementMouseEventArgs e)
		{
			this.CanvasMouseDown?.Invoke(this, e);
		}

		protected virtual void OnCanvasMouseUp(CanvasElementMouseEventArgs e) { }

		protected virtual void OnCanvasMouseMove(CanvasElementMouseEventArgs e) { }

		protected virtual void OnCanvasMouseClick(CanvasElementMouseEventArgs e) { }

		protected virtual void OnCanvasMouseDoubleClick(CanvasElementMouseEventArgs e) { }

		protected virtual void OnCanvasMouseEnter(CanvasElementEventArgs e) { }

		protected virtual void OnCanvasMouseLeave(CanvasElementEventArgs e) { }

		/// <summary>
		/// The view that held the capture for an element tells that element.
		/// </summary>
		protected virtual void OnCanvasMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e)
		{
			e.PageView.OnMouseCaptureReleased(e);
		}

		protected virtual void OnCanvasGotFocus(VisualElementGotLostFocusEventArgs e) { }

		protected virtual void OnCanvasLostFocus(VisualElementGotLostFocusEventArgs e) { }
		#endregion

		#region Keyboard
		protected override bool IsInputKey(Keys keyData)
		{
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView != null && m_bIsUserInputEnabled)
			{
				// A handler marks the key as input by handling the query.
				CanvasElementPreKeyEventArgs objArgs = new CanvasElementPreKeyEventArgs(objPageView, keyData);
				this.QueryCanvasIsInputKey(objArgs);
				if (objArgs.Handled)
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override bool IsInputChar(char charCode)
		{
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView != null && m_bIsUserInputEnabled)
			{
				CanvasElementPreKeyPressEventArgs objArgs = new CanvasElementPreKeyPressEventArgs(objPageView, charCode);
				this.QueryCanvasIsInputChar(objArgs);
				if (objArgs.Handled)
					return true;
			}
			return base.IsInputChar(charCode);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			this.DispatchKeyInternal(e, this.OnCanvasKeyDown);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			this.DispatchKeyInternal(e, this.OnCanvasKeyUp);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			CanvasPageView objPageView = this.SelectedPageView;
			if (e.Handled || objPageView == null || m_bIsUserInputEnabled == false || this.IsHandleCreated == false)
				return;

			using (Graphics objGraphics = this.CreateGraphics())
			{
				CanvasElementKeyPressEventArgs objArgs = new CanvasElementKeyPressEventArgs(objPageView, e.KeyChar, this.Cursor);
				this.OnCanvasKeyPress(objArgs);
				e.Handled = objArgs.Handled;
			}
		}

		private delegate void CanvasKeyHandler(CanvasElementKeyEventArgs e);

		private void DispatchKeyInternal(KeyEventArgs e, CanvasKeyHandler objHandler)
		{
			CanvasPageView objPageView = this.SelectedPageView;
			if (e.Handled || objPageView == null || m_bIsUserInputEnabled == false || this.IsHandleCreated == false)
				return;

			using (Graphics objGraphics = this.CreateGraphics())
			{
				CanvasElementKeyEventArgs objArgs = new CanvasElementKeyEventArgs(objPageView, objGraphics, e.KeyData, false, e.SuppressKeyPress, this.Cursor);
				objHandler(objArgs);
				e.Handled = objArgs.Handled;
				e.SuppressKeyPress = objArgs.SuppressKeyPress;
				if (objArgs.Cursor != null && objArgs.Cursor != this.Cursor)
					this.Cursor = objArgs.Cursor;
			}
		}

		protected virtual void QueryCanvasIsInputKey(CanvasElementPreKeyEventArgs e) { }

		protected virtual void QueryCanvasIsInputChar(CanvasElementPreKeyPressEventArgs e) { }

		protected virtual void OnCanvasKeyDown(CanvasElementKeyEventArgs e) { }

		protected virtual void OnCanvasKeyUp(CanvasElementKeyEventArgs e) { }

		protected virtual void OnCanvasKeyPress(CanvasElementKeyPressEventArgs e) { }
		#endregion

		#region Drag and drop
		private bool TryCreateDragEventArgsInternal(Graphics objGraphics, DragEventArgs e, out DropTargetElementDragEventArgs objOutArgs)
		{
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView == null || m_bIsUserInputEnabled == false)
			{
				objOutArgs = null;
				return false;
			}

			Point pntScreen = new Point(e.X, e.Y);
			PointF pntPage = objPageView.ScreenToPage(new GraphicsDpiProvider(objGraphics), in pntScreen);
			objOutArgs = new DropTargetElementDragEventArgs(objPageView, objGraphics, e.Data, (EKeyState)e.KeyState, pntScreen, pntPage, e.AllowedEffect, e.Effect);
			return true;
		}

		private delegate void CanvasDragHandler(DropTargetElementDragEventArgs e);

		private void DispatchDragInternal(DragEventArgs e, CanvasDragHandler objHandler)
		{
			if (this.IsHandleCreated == false)
				return;

			using (Graphics objGraphics = this.CreateGraphics())
			{
				DropTargetElementDragEventArgs objArgs;
				if (this.TryCreateDragEventArgsInternal(objGraphics, e, out objArgs))
				{
					objHandler(objArgs);
					e.Effect = objArgs.Effect;
				}
			}
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			this.DispatchDragInternal(e, this.OnCanvasDragEnter);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			this.DispatchDragInternal(e, objArgs =>
			{
				if (this.IsRulerVisible)
				{
					this.TopRuler.OnDragOver(objArgs);
					this.LeftRuler.OnDragOver(objArgs);
				}
				this.OnCanvasDragOver(objArgs);
			});
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			this.DispatchDragInternal(e, this.OnCanvasDragDrop);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView != null && this.IsHandleCreated)
			{
				using (Graphics objGraphics = this.CreateGraphics())
				{
					DropTargetElementEventArgs objArgs = new DropTargetElementEventArgs(objPageView, objGraphics);
					if (m_objTopRuler != null)
						m_objTopRuler.OnDragLeave(objArgs);
					if (m_objLeftRuler != null)
						m_objLeftRuler.OnDragLeave(objArgs);
					this.RulersMouseLeaveInternal(new CanvasElementEventArgs(objPageView, objGraphics));
					this.OnCanvasDragLeave(objArgs);
				}
			}
		}

		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			base.OnGiveFeedback(e);
			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView != null && this.IsHandleCreated)
			{
				using (Graphics objGraphics = this.CreateGraphics())
				{
					DropTargetElementGiveFeedbackEventArgs objArgs = new DropTargetElementGiveFeedbackEventArgs(objPageView, objGraphics, e.Effect, e.UseDefaultCursors);
					this.OnCanvasGiveFeedback(objArgs);
					e.UseDefaultCursors = objArgs.UseDefaultCursors;
					if (objArgs.UseDefaultCursors == false && objArgs.Cursor != null)
						Cursor.Current = objArgs.Cursor;
				}
			}
		}

		protected virtual void OnCanvasDragEnter(DropTargetElementDragEventArgs e) { }

		protected virtual void OnCanvasDragOver(DropTargetElementDragEventArgs e) { }

		protected virtual void OnCanvasDragLeave(DropTargetElementEventArgs e) { }

		protected virtual void OnCanvasDragDrop(DropTargetElementDragEventArgs e) { }

		protected virtual void OnCanvasGiveFeedback(DropTargetElementGiveFeedbackEventArgs e) { }
		#endregion

		#region User input and services
		/// <summary>
		/// Gets or sets a value indicating whether the user can work on the canvas.
		/// </summary>
		[DefaultValue(DefaultIsUserInputEnabled)]
		public bool IsUserInputEnabled
		{
			get { return m_bIsUserInputEnabled && this.Enabled; }
			set { m_bIsUserInputEnabled = value; }
		}

		/// <summary>
		/// The font the rulers write their numbers in: the font of the control.
		/// </summary>
		public virtual Font GetRulerFont()
		{
			return this.Font;
		}

		/// <summary>
		/// The unit the rulers count in: the display unit of the document's scale unit manager (it
		/// follows the user's choice), otherwise the <see cref="RulerUnit" /> set, otherwise the unit
		/// of the selected page, otherwise the region's unit.
		/// </summary>
		public virtual EScaleUnit GetRulerUnit()
		{
			if (m_objDocument != null && ScaleUnitManagerUtility.TryGetScaleUnitManager((object)m_objDocument, out IScaleUnitManager objScaleUnitManager))
				return objScaleUnitManager.DisplayUnit;

			if (m_intRulerUnit != ESystemScaleUnit.Default)
				return SystemScaleUnitUtility.GetScaleUnit(m_intRulerUnit);

			CanvasPageView objPageView = this.SelectedPageView;
			if (objPageView != null && objPageView.Page != null)
				return objPageView.Page.Unit;

			return SystemScaleUnitUtility.DefaultScaleUnit;
		}

		/// <summary>
		/// Gets or sets the UI manager: the one set here (a preview sets it before it builds the
		/// document it shows), otherwise that of the document, or null without either.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIManager UIManager
		{
			get
			{
				if (m_objUIManager != null)
					return m_objUIManager;

				return m_objDocument != null ? UIManagerUtility.GetRequiredUIManager(m_objDocument) : null;
			}
			set { m_objUIManager = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the control is disposed or being disposed.
		/// </summary>
		[Browsable(false)]
		public bool IsDisposingOrDisposed
		{
			get { return this.IsDisposing || this.IsDisposed; }
		}

		bool ICanvasControl.ShouldRenderPreviewShapes
		{
			get { return this.ShouldRenderPreviewShapes; }
		}
		#endregion

		#region IUiOperationControl
		/// <summary>
		/// The base canvas copies nothing.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanCopy => false;

		public virtual void Copy(bool bShouldCopy = false)
		{
			throw new NotSupportedException();
		}

		[Browsable(false)]
		public virtual bool CanCopySpecial => false;

		public virtual void CopySpecial()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets a value indicating whether what is selected can be both copied and deleted.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanCut => this.CanCopy && this.CanDelete;

		/// <summary>
		/// Copies what is selected to the clipboard, then deletes it.
		/// </summary>
		public virtual void Cut()
		{
			if (this.CanCut == false)
				throw new NotSupportedException();

			// Copy comes first so the selection is on the clipboard before it is removed.
			this.Copy(false);
			this.Delete();
		}

		/// <summary>
		/// Gets the handlers that paste the formats the canvas takes (from the clipboard or a drop).
		/// </summary>
		[Browsable(false)]
		public DataObjectFormatPasteHandlerCollection PasteFormats
		{
			get { return m_objPasteFormats ?? (m_objPasteFormats = new DataObjectFormatPasteHandlerCollection(this)); }
		}

		/// <summary>
		/// Gets a value indicating whether formats are preferred when pasting.
		/// </summary>
		[Browsable(false)]
		public bool HasPreferredPasteFormats
		{
			get { return m_objPreferredPasteFormats != null && m_objPreferredPasteFormats.Count > 0; }
		}

		/// <summary>
		/// Gets the formats that are tried first when pasting.
		/// </summary>
		[Browsable(false)]
		public StringList PreferredPasteFormats
		{
			get { return m_objPreferredPasteFormats ?? (m_objPreferredPasteFormats = new StringList()); }
		}

		/// <summary>
		/// Gets a value indicating whether a page is shown and a paste handler takes what the
		/// clipboard holds.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanPaste => this.HasPages && this.PasteFormats.CanPaste();

		/// <summary>
		/// Pastes what the clipboard holds, the preferred formats first.
		/// </summary>
		public virtual void Paste()
		{
			if (this.CanPaste == false)
				throw new NotSupportedException();

			DataObjectFormatPasteSettings objSettings = new DataObjectFormatPasteSettings();
			if (this.HasPreferredPasteFormats)
				objSettings.PreferredFormats.AddRange(this.PreferredPasteFormats);
			this.PasteFormats.Paste(objSettings);
		}

		/// <summary>
		/// Gets a value indicating whether a page is shown and a paste handler takes what the
		/// clipboard holds.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanPasteSpecial => this.HasPages && this.PasteFormats.CanPaste();

		/// <summary>
		/// Shows the paste special dialog over the formats of the paste handlers and pastes the
		/// format the user chose; a cancelled dialog pastes nothing.
		/// </summary>
		public virtual void PasteSpecial()
		{
			if (this.CanPasteSpecial == false)
				throw new NotSupportedException();

			if (ClipboardUtility.TryGetDataObject(out ICustomDataObject objDataObject))
			{
				using (objDataObject)
				{
					using (PasteSpecialDialog objDialog = new PasteSpecialDialog(objDataObject))
					{
						objDialog.SupportedFormats.AddRange(this.PasteFormats.GetPasteEntries());
						if (objDialog.ShowDialog(this) == DialogResult.OK)
							objDialog.Paste(this, DataObjectFormatPasteSettings.Default);
					}
				}
			}
		}

		[Browsable(false)]
		public virtual bool CanDelete => false;

		public virtual bool CanDeleteSpecial(ECanDeleteSpecialOptions intOptions)
		{
			return false;
		}

		public virtual void Delete()
		{
			throw new NotSupportedException();
		}

		[Browsable(false)]
		public virtual bool IsInUse => false;

		public virtual IEnumerable<IUIObjectInUse> GetInUse()
		{
			yield break;
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false && bIsDisposing)
			{
				if (m_objAutoScrollTimer != null)
				{
					m_objAutoScrollTimer.Stop();
					m_objAutoScrollTimer.Tick -= AutoScrollTimer_Tick;
					m_objAutoScrollTimer.Dispose();
					m_objAutoScrollTimer = null;
				}

				if (m_objDocument != null)
				{
					m_objDocument.CanvasElementChanged -= Document_CanvasElementChanged;
					m_objDocument.DescendantChildChanged -= Document_DescendantChildChanged;
					m_objDocument = null;
				}

				this.ClearPageViewsInternal();
				m_objPageLayout = null;

				if (m_objTopRuler != null)
				{
					m_objTopRuler.Dispose();
					m_objTopRuler = null;
				}
				if (m_objLeftRuler != null)
				{
					m_objLeftRuler.Dispose();
					m_objLeftRuler = null;
				}

				DocumentChanging = null;
				DocumentChanged = null;
				SelectedPageIndexChanged = null;
				ZoomChanged = null;
				InvalidateCanvasRequired = null;
				CanvasMouseDown = null;
			}

			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
