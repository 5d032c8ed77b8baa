/*
 * Shows a small scaled copy of the selected page of an attached CanvasControl, with the part of
 * the canvas currently on screen drawn as a blue rectangle, and lets the user scroll the canvas by
 * clicking or dragging in it. Setting CanvasControl subscribes to the canvas and document events.
 * Each of those events recomputes the shared scale, selection rectangle and visible-area fields in
 * UpdateZoomRectangleInternal, and then asks for a repaint, either at once or after a short timer.
 * OnPaintBackground then draws from those fields through a page-to-client transform, and the mouse
 * handlers use the inverse transform and the same scale to turn navigator pixels back into canvas
 * scroll values.
 */
using Privivan.Drawing;
using Privivan.Ui.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Diagram
{
  /// <summary>
  /// Implements IInvokeManagerProvider so that the delayed repaint timer and other callers can
  /// marshal work onto this control's thread through its InvokeManager.
  /// </summary>
  public class CanvasNavigationControl : VisualStyleControl, IInvokeManagerProvider
  {
    #region Members

    /// <summary>
    /// Delay before a deferred repaint runs, so that a burst of canvas changes can end in one
    /// invalidate.
    /// </summary>
    private const int DefaultDelayedInvalidateInMilliseconds = 600;

    private CanvasControl m_objCanvasControl;
    /// <summary>
    /// The canvas viewport in this control's client pixels; it stays empty unless the canvas shows
    /// a scroll bar.
    /// </summary>
    private RectangleF m_rcSelectionInPixels = RectangleF.Empty;
    /// <summary>
    /// The visible layout area in unzoomed units; it is drawn under the page transform as a shaded
    /// box.
    /// </summary>
    private RectangleF m_rcVisibleAreaInPixels = RectangleF.Empty;
    /// <summary>
    /// Navigator pixels per unzoomed layout unit; it is reset to 0 whenever there is no selected
    /// page.
    /// </summary>
    private float m_fltScale = 1.0f;

    /// <summary>
    /// Drag state: it is set in OnMouseDown and cleared when mouse capture is lost.
    /// </summary>
    private bool m_bIsMoving = false;
    private MouseEventArgs m_objMouseDown;
    /// <summary>
    /// The canvas scroll position at mouse down; drag offsets are added to this fixed start, not to
    /// the current scroll, so repeated moves do not add up.
    /// </summary>
    private PointF m_pntMouseDownScrollF;

    /// <summary>
    /// Created on the first delayed repaint request, and stopped and disposed in Dispose.
    /// </summary>
    private SafeTimer m_objInvalidateTimer;

    private InvokeManager m_objInvokeManager;

    #endregion

    public CanvasNavigationControl()
      : base()
    {
      // Avoid flickering.
      SetStyle(ControlStyles.UserPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.UserMouse, true);
    }


    #region Properties

    /// <summary>
    /// Created lazily with this control as its parent component; Dispose disposes it and clears the
    /// field, so a later read would create a new one.
    /// </summary>
    protected InvokeManager InvokeManager
    {
      get
      {
        if (m_objInvokeManager == null)
        {
          m_objInvokeManager = new InvokeManager() { ParentComponent = this };
        }
        return m_objInvokeManager;
      }
    }

    IInvokeManager IInvokeManagerProvider.InvokeManager
    {
      get { return this.InvokeManager; }
    }

    protected override void WndProc(ref Message m)
    {
      // Gives the invoke manager the first chance to handle each window message; it passes the
      // field, which may still be null, instead of the property, which would create one.
      if (!InvokeManager.WndProc(m_objInvokeManager, ref m))
        base.WndProc(ref m);
    }

    /// <summary>
    /// Requests a repaint of the preview: with bIsDelayed the shared timer is started and the
    /// repaint happens on its tick; otherwise any pending tick is stopped and the control is
    /// invalidated right away.
    /// </summary>
    protected void UpdatePreview(bool bIsDelayed)
    {
      if (bIsDelayed)
      {
        if (m_objInvalidateTimer == null)
        {
          // The timer ticks through the InvokeManager, and the tick handler marshals again with
          // BeginInvoke.
          m_objInvalidateTimer = new SafeTimer() { IntervalInMilliseconds = DefaultDelayedInvalidateInMilliseconds, SynchronizingObject = InvokeManager };
          m_objInvalidateTimer.Tick += InvalidateTimer_Tick;
        }
        m_objInvalidateTimer.Start();
      }
      else
      {
        if (m_objInvalidateTimer != null)
          m_objInvalidateTimer.Stop();

        InvalidateCanvasInternal();
      }
    }

    private void InvalidateCanvasInternal()
    {
      // Skips the repaint when no canvas is attached, when the canvas is being disposed, or while
      // it reports IsUpdating; in those cases the preview keeps its old image until the next
      // request.
      if (m_objCanvasControl != null && !m_objCanvasControl.IsDisposingOrDisposed && !m_objCanvasControl.IsUpdating)
      {
        this.Invalidate();
      }
    }

    private void InvalidateTimer_Tick(object sender, EventArgs e)
    {
      if (m_objInvalidateTimer != null)
      {
        // Stopped first, so each start gives one repaint.
        m_objInvalidateTimer.Stop();

        // No repaint is queued once the control is disposing or the invoke manager is cancelled.
        if (!DisposeUtility.IsDisposingOrDisposed(this) && !InvokeManager.IsCancelled)
        {
          InvokeManager.BeginInvoke(new MethodInvoker(() =>
          {
            try
            {
              // Checked again because the queued call runs later, by which time the control may
              // have been disposed; any exception from the repaint is dropped.
              if (!DisposeUtility.IsDisposingOrDisposed(this))
              {
                InvalidateCanvasInternal();
              }
            }
            catch
            {
            }
          }));
        }
      }
    }

    /// <summary>
    /// Gets the canvas control.
    /// </summary>
    /// <value>The canvas control.</value>
    public virtual CanvasControl CanvasControl
    {
      get { return m_objCanvasControl; }
      set
      {
        // Assigning the same canvas again does nothing; a different value, null included, moves
        // every subscription from the old canvas to the new one.
        if (value != m_objCanvasControl)
        {
          if (m_objCanvasControl != null)
          {
            DetachCanvasControlInternal(m_objCanvasControl);
          }

          m_objCanvasControl = value;

          if (m_objCanvasControl != null)
          {
            AttachCanvasControlInternal(m_objCanvasControl);
          }

          // Rectangles are recomputed even for null, which clears them to empty and the scale to
          // 0.
          UpdateZoomRectangleInternal(true);
        }
      }
    }

    private void AttachCanvasControlInternal(CanvasControl objCanvasControl)
    {
      objCanvasControl.InvalidateCanvasRequired += CanvasControl_InvalidateCanvasRequired;
      objCanvasControl.ContentLayout += CanvasControl_ContentLayout;
      objCanvasControl.ZoomChanged += CanvasControl_ZoomChanged;
      objCanvasControl.CanvasScrollValueChanged += CanvasControl_CanvasScrollValueChanged;
      objCanvasControl.ScrollBarStateChanged += CanvasControl_ScrollBarStateChanged;
      objCanvasControl.DocumentChanging += CanvasControl_DocumentChanging;
      objCanvasControl.DocumentChanged += CanvasControl_DocumentChanged;

      // The document is subscribed separately because it can be swapped; DocumentChanging and
      // DocumentChanged move the PageLayoutChanged subscription to the new document.
      AttachDocumentInternal(objCanvasControl);
    }

    private void DetachCanvasControlInternal(CanvasControl objCanvasControl)
    {
      objCanvasControl.InvalidateCanvasRequired -= CanvasControl_InvalidateCanvasRequired;
      objCanvasControl.ContentLayout -= CanvasControl_ContentLayout;
      objCanvasControl.ZoomChanged -= CanvasControl_ZoomChanged;
      objCanvasControl.CanvasScrollValueChanged -= CanvasControl_CanvasScrollValueChanged;
      objCanvasControl.ScrollBarStateChanged -= CanvasControl_ScrollBarStateChanged;
      objCanvasControl.DocumentChanging -= CanvasControl_DocumentChanging;
      objCanvasControl.DocumentChanged -= CanvasControl_DocumentChanged;

      // Must mirror AttachCanvasControlInternal exactly, or a stale canvas would keep calling into
      // this control.
      DetachDocumentInternal(objCanvasControl);
    }

    private void CanvasControl_DocumentChanging(object sender, EventArgs e)
    {
      DetachDocumentInternal((CanvasControl)sender);
    }

    private void CanvasControl_DocumentChanged(object sender, EventArgs e)
    {
      AttachDocumentInternal((CanvasControl)sender);
    }

    private void AttachDocumentInternal(CanvasControl objCanvasControl)
    {
      CanvasDocument objDocument = objCanvasControl.Document;
      if (objDocument != null)
      {
        objDocument.PageLayoutChanged += Document_PageLayoutChanged;
      }
    }

    private void DetachDocumentInternal(CanvasControl objCanvasControl)
    {
      // Uses HasDocument rather than reading Document, which is the null test the attach side
      // makes.
      if (objCanvasControl.HasDocument)
      {
        objCanvasControl.Document.PageLayoutChanged -= Document_PageLayoutChanged;
      }
    }

    private void CanvasControl_InvalidateCanvasRequired(object sender, EventArgs e)
    {
      // Only a repaint: the canvas content changed but the geometry did not, so the rectangles are
      // not recomputed.
      UpdatePreview(true);
    }

    private void CanvasControl_ContentLayout(object sender, ContentLayoutEventArgs e)
    {
      // Layout, scroll and page-layout changes recompute the rectangles but wait for the timer to
      // repaint; zoom, scroll-bar-state and this control's own layout changes repaint at once.
      UpdateZoomRectangleInternal(true);
    }

    private void CanvasControl_CanvasScrollValueChanged(object sender, EventArgs e)
    {
      UpdateZoomRectangleInternal(true);
    }

    private void CanvasControl_ScrollBarStateChanged(object sender, ScrollBarStateChangedEventArgs e)
    {
      UpdateZoomRectangleInternal(false);
    }

    private void CanvasControl_ZoomChanged(object sender, EventArgs e)
    {
      UpdateZoomRectangleInternal(false);
    }

    private void Document_PageLayoutChanged(object sender, CanvasPageLayoutChangedEventArgs e)
    {
      UpdateZoomRectangleInternal(true);
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
      UpdateZoomRectangleInternal(false);
      base.OnLayout(e);
    }

    /// <summary>
    /// Client area minus Padding; the preview is scaled to fit this rectangle and placed at its
    /// top-left.
    /// </summary>
    protected virtual RectangleF ViewRectangleInPixels
    {
      get
      {
        RectangleF rcClient = (RectangleF)this.ClientRectangle;
        Padding pdn = this.Padding;
        RectangleUtility.DeflateF(ref rcClient, ref pdn);
        return rcClient;
      }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      Rectangle rcClient = this.ClientRectangle;
      CanvasControl objCanvasControl = this.CanvasControl;

      // Everything is drawn in the background pass: the back color, the page preview, the
      // visible-area shading and the selection rectangle.
      Graphics objGraphics = e.Graphics;

      GraphicsDpiProvider objGraphicsDpiProvider = new GraphicsDpiProvider(objGraphics);

      // Default drawing mode for graphics
      objGraphics.PageUnit = GraphicsUnit.Pixel;
      objGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
      objGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
      objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
      objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

      using (Brush objBrush = new SolidBrush(this.BackColor))
      {
        System.Drawing.Drawing2D.SmoothingMode intSmoothingMode = objGraphics.SmoothingMode;
        objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

        // Only the clip rectangle is filled, which is the area Windows asked to repaint.
        objGraphics.FillRectangle(objBrush, e.ClipRectangle);

        objGraphics.SmoothingMode = intSmoothingMode;
      }

      // With no page selected, only the back color is drawn.
      if (objCanvasControl != null && objCanvasControl.HasPages && objCanvasControl.SelectedPageIndex >= 0)
      {
        CanvasPageLayout objCanvasLayout = objCanvasControl.PageLayout as CanvasPageLayout;
        if (objCanvasLayout != null)
        {
          using (System.Drawing.Drawing2D.Matrix mxOldTransfrom = objGraphics.Transform)
          {
            Matrix2D mxTransform;
            // The page-to-client transform is prepended to the current one, so the page and the
            // visible area below are drawn in page coordinates.
            if (TryGetPageToClientTransformInternal(new GraphicsDpiProvider(objGraphics), out mxTransform))
            {
              objGraphics.MultiplyTransform(ref mxTransform, System.Drawing.Drawing2D.MatrixOrder.Prepend);

              CanvasPage objPage;
              if (objCanvasControl.TryGetSelectedPage<CanvasPage>(out objPage))
              {
                // Draw visible area.
                if (m_rcVisibleAreaInPixels != RectangleF.Empty)
                {
                  // A 20-alpha black fill marks the visible layout area.
                  var intSmoothingMode = objGraphics.SmoothingMode;
                  objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                  using (Brush objBrush = new SolidBrush(Color.FromArgb(20, Color.Black)))
                  {
                    Matrix2D objInverseTransform = objPage.GetInverseTransform(objGraphicsDpiProvider);
                    // The rectangle goes through the page's inverse transform because the
                    // composite transform already holds the page transform; the two cancel, and
                    // the box lands at layout-scaled positions.
                    RectangleF rcTemp = objInverseTransform.TransformRectangleF(m_rcVisibleAreaInPixels);
                    objGraphics.FillRectangle(objBrush, rcTemp);
                  }
                  objGraphics.SmoothingMode = intSmoothingMode;
                }

                // The wrapper reports zoom 1 and an identity transform, so the page view draws at
                // unzoomed size and only this control's transform sets its scale and position.
                using (CanvasControlWrapper objCanvasControlWrapper = new CanvasControlWrapper(objCanvasControl))
                {
                  using (CanvasPageView objPageView = objPage.CreatePageView(objCanvasControlWrapper))
                  {
                    Rectangle rcClip = e.ClipRectangle;
                    using (ControlDrawingContext objDrawing = new ControlDrawingContext(objGraphics, ref rcClip, objCanvasControl.GetControlDrawingContextOptions(EControlDrawingContextOptions.None)))
                    {
                      RectangleF pageLayoutBoundsF = objCanvasLayout.GetPageBoundsInScaleUnits(objPageView, EShapeLayerBoundsOptions.None);
                      // IsPreviewControl tells the elements that they are being drawn in this
                      // preview.
                      objPageView.Draw(objDrawing, pageLayoutBoundsF, ECanvasPageViewPaintOptions.Default, ECanvasElementPaintOptions.IsPreviewControl | ECanvasElementPaintOptions.ShowConnectors);
                    }
                  }
                }
              }
            }

            // The old transform is restored before the selection rectangle is drawn, because that
            // rectangle is already in client pixels.
            objGraphics.Transform = mxOldTransfrom;
          }

          // The selection is drawn only when it has a positive width and height, so it is absent
          // when the canvas has no visible scroll bar.
          if (m_rcSelectionInPixels.Width > 0 && m_rcSelectionInPixels.Height > 0)
          {
            var intSmoothingMode = objGraphics.SmoothingMode;
            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

            // A 100-alpha blue fill with a 1-pixel solid blue border.
            using (Brush objBrush = new SolidBrush(Color.FromArgb(100, Color.Blue)))
            {
              objGraphics.FillRectangle(objBrush, m_rcSelectionInPixels);
            }

            using (Pen objPen = new Pen(Color.Blue, 1.0f))
            {
              objGraphics.DrawRectangle(objPen, ref m_rcSelectionInPixels);
            }

            objGraphics.SmoothingMode = intSmoothingMode;
          }
        }
      }
    }

    private bool TryGetClientToPageTransformInternal(IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
    {
      if (TryGetPageToClientTransformInternal(objDpiProvider, out mxOutTransform))
      {
        // The client-to-page transform is the inverse of the page-to-client one; OnMouseDown uses
        // it to turn a click into page coordinates.
        mxOutTransform.Invert();
        return true;
      }
      mxOutTransform = default(Matrix2D);
      return false;
    }

    /// <summary>
    /// Builds the page-to-client transform by prepending steps, so a point passes through them in
    /// reverse order: page transform, then scale, then the page-location shift, then the border
    /// offset, then the view origin. It returns false, with a default matrix, when no page is
    /// selected.
    /// </summary>
    private bool TryGetPageToClientTransformInternal(IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
    {
      CanvasControl objControl = this.CanvasControl;

      if (objControl != null && objControl.HasPages && objControl.SelectedPageIndex >= 0)
      {
        CanvasPage objPage = objControl.SelectedPage;

        // Uses the scale from the last UpdateZoomRectangleInternal, so that method must run before
        // painting or hit testing.
        float fltTotalScale = m_fltScale;

        mxOutTransform = Matrix2D.Identity;

        // The position in the control
        RectangleF rcView = this.ViewRectangleInPixels;
        mxOutTransform.Translate(rcView.Location, System.Drawing.Drawing2D.MatrixOrder.Prepend);

        CanvasLayout objCanvasLayout = objControl.PageLayout;

        // Layout offsets are in zoomed canvas pixels; dividing the scale by ZoomFactor maps them
        // to navigator pixels. For example, a scale of 0.125 at zoom 2 gives 0.0625.
        float fltTotalZoom = fltTotalScale / objControl.ZoomFactor;

        // We want to modify only the page so we shift the bounds offset from the page (border do nor change)
        PointF pntBorderOffset = PointUtility.ScaleF((PointF)objCanvasLayout.BorderOffsetInPixels, fltTotalZoom);
        mxOutTransform.Translate(pntBorderOffset, System.Drawing.Drawing2D.MatrixOrder.Prepend);

        // We want to modify only the page so we shift the page back to its origin
        // Substracting because the page location will be negative
        PointF pntPageLocation = PointUtility.ScaleF((PointF)objCanvasLayout.PageLocationInPixels, fltTotalZoom);
        mxOutTransform.Translate(-pntPageLocation.X, -pntPageLocation.Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);

        // Apply the total scale
        try
        {
          // Any failure here is rethrown as an ApplicationException whose message holds the scale.
          mxOutTransform.Scale(fltTotalScale, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        }
        catch (Exception ex)
        {
          throw new ApplicationException(string.Format("Unable to set the ScaleTransform!\r\nScale: {0}", fltTotalScale), ex);
        }

        // Add the page default transform
        Matrix2D mxPageTransform = objPage.GetTransform(objDpiProvider);
        // Prepended last, so it is the first step applied to a page point.
        mxOutTransform.Multiply(ref mxPageTransform, System.Drawing.Drawing2D.MatrixOrder.Prepend);

        return true;
      }

      mxOutTransform = default(Matrix2D);
      return false;
    }


    /// <summary>
    /// Updates the zoom rectangle.
    /// </summary>
    private void UpdateZoomRectangleInternal(bool bIsDelayed)
    {
      // The fields are cleared first, so every early exit leaves an empty selection, an empty
      // visible area and a scale of 0.
      CanvasControl objCanvasControl = this.CanvasControl;
      m_rcSelectionInPixels = RectangleF.Empty;
      m_rcVisibleAreaInPixels = RectangleF.Empty;
      m_fltScale = 0f;

      if (objCanvasControl != null && objCanvasControl.HasPages && objCanvasControl.SelectedPageIndex >= 0)
      {
        float fltZoomFactor = objCanvasControl.ZoomFactor;
        float fltInverseZoomFactor = 1f / fltZoomFactor;

        CanvasLayout objPageLayout = objCanvasControl.PageLayout;

        RectangleF rcLayoutBoundsInPixels = objPageLayout.LayoutBoundsInPixels;
        // The layout bounds are divided by the zoom to get unzoomed units, so the preview size
        // does not change with the canvas zoom.
        RectangleF rcLayoutBounds = RectangleUtility.ScaleF(rcLayoutBoundsInPixels, fltInverseZoomFactor);

        PointF pntBorderOffset = PointUtility.ScaleF((PointF)objPageLayout.BorderOffsetInPixels, fltInverseZoomFactor);
        PointF pntPageLocation = PointUtility.ScaleF((PointF)objPageLayout.PageLocationInPixels, fltInverseZoomFactor);

        // The width becomes right edge plus border offset minus page location; the height is
        // worked out the same way.
        rcLayoutBounds.Width += pntBorderOffset.X - rcLayoutBounds.X - pntPageLocation.X;
        rcLayoutBounds.Height += pntBorderOffset.Y - rcLayoutBounds.Y - pntPageLocation.Y;

        if (rcLayoutBounds.Width > 0 && rcLayoutBounds.Height > 0)
        {
          // The position in the control
          RectangleF rcView = this.ViewRectangleInPixels;

          // Fit-to-view scale: a 200x100 view over an 800x800 layout gives min(0.25, 0.125) =
          // 0.125, so the whole layout fits and one side has spare room.
          float fltX = rcView.Width / rcLayoutBounds.Width;
          float fltY = rcView.Height / rcLayoutBounds.Height;
          m_fltScale = Math.Min(fltX, fltY);

          Point pntLayoutLocation = objPageLayout.LayoutLocationInPixels;
          Point pntPageLocationInPixels = objPageLayout.PageLocationInPixels;
          Point pntBorderOffsetInPixels = objPageLayout.BorderOffsetInPixels;
          Padding padLayoutPadding = objPageLayout.PaddingInPixels;

          // When neither scroll bar is visible, the whole canvas is on screen, and the selection
          // and visible area stay empty.
          if (objCanvasControl.VScrollBarState.Visible || objCanvasControl.HScrollBarState.Visible)
          {
            PointF pntCanvasScroll = objCanvasControl.CanvasScrollF;
            float fltTempOffsetX = pntCanvasScroll.X;
            float fltTempOffsetY = pntCanvasScroll.Y;

            // The raw scroll is clamped to each scroll bar's valid range before use.
            objCanvasControl.HScrollBarState.EnsureValidValue(ref fltTempOffsetX);
            objCanvasControl.VScrollBarState.EnsureValidValue(ref fltTempOffsetY);

            using (Graphics objGraphics = this.CreateGraphics())
            {
              objGraphics.PageUnit = GraphicsUnit.Pixel;

              GraphicsDpiProvider objGraphicsDpiProvider = new GraphicsDpiProvider(objGraphics);

              // The canvas viewport size in zoomed pixels, widened by the layout padding.
              RectangleF rcCanvasRec = (RectangleF)objCanvasControl.GetCanvasRectangleInPixels(objGraphicsDpiProvider);

              rcCanvasRec.Width += padLayoutPadding.Horizontal;
              rcCanvasRec.Height += padLayoutPadding.Vertical;

              // The page origin in the same scroll coordinates as CanvasScrollF: padding plus
              // layout location, minus the border offset, plus the page location.
              float fltX0 = padLayoutPadding.Left + pntLayoutLocation.X - pntBorderOffsetInPixels.X + pntPageLocationInPixels.X;
              float fltY0 = padLayoutPadding.Top + pntLayoutLocation.Y - pntBorderOffsetInPixels.Y + pntPageLocationInPixels.Y;

              // Converts zoomed canvas pixels to navigator pixels, the same factor as fltTotalZoom
              // in the transform.
              float fltZoom = m_fltScale / fltZoomFactor;

              // The scroll offset
              float fltOffsetX = 0;
              float fltOffsetY = 0;

              // Case for body is bigger than rectangle.
              if (fltTempOffsetX <= fltX0)
              {
                // When the scroll is at or before the page origin, the selection starts at the
                // view edge and loses the part of the viewport left of the page; for example, an
                // origin of 50 and a scroll of 20 take 30 off the width.
                fltOffsetX = 0;
                rcCanvasRec.Width += fltTempOffsetX - fltX0;
              }
              else
              {
                // Past the origin, the selection moves right by the scroll distance beyond it.
                fltOffsetX = fltTempOffsetX - fltX0;
              }

              // Case for body is bigger than rectangle.
              if (fltTempOffsetY <= fltY0)
              {
                fltOffsetY = 0;
                rcCanvasRec.Height += fltTempOffsetY - fltY0;
              }
              else
              {
                fltOffsetY = fltTempOffsetY - fltY0;
              }

              // Actual rectangle dimensions.
              float fltRecX0 = rcView.Left + fltOffsetX * fltZoom;
              // Offsets and sizes are scaled into navigator pixels from the view's top-left
              // corner.
              float fltRecY0 = rcView.Top + fltOffsetY * fltZoom;
              float fltRecX1 = fltRecX0 + rcCanvasRec.Width * fltZoom;
              float fltRecY1 = fltRecY0 + rcCanvasRec.Height * fltZoom;

              // Over the edge after calculations? fix it!
              if (fltRecX1 > rcView.Right)
              {
                // Clamped at the right and bottom edges of the view; the left and top edges are
                // not clamped.
                fltRecX1 = rcView.Right;
              }
              if (fltRecY1 > rcView.Bottom)
              {
                fltRecY1 = rcView.Bottom;
              }

              float fltRectangleWidth = fltRecX1 - fltRecX0;
              float fltRectangleHeight = fltRecY1 - fltRecY0;

              // Create selection rectangle
              m_rcSelectionInPixels = new RectangleF(fltRecX0, fltRecY0, fltRectangleWidth, fltRectangleHeight);
            }

            // The width and height need to be dependent in the zoom.
            m_rcVisibleAreaInPixels = new RectangleF(-(float)pntLayoutLocation.X, -(float)pntLayoutLocation.Y, rcLayoutBoundsInPixels.Width, rcLayoutBoundsInPixels.Height);
            // The visible area is the negated layout location with the layout size, then divided
            // by the zoom into unzoomed units.
            RectangleUtility.ScaleF(ref m_rcVisibleAreaInPixels, fltInverseZoomFactor);
          }
        }
      }

      // Repaint is requested even when nothing was computed, so a cleared state is also shown.
      UpdatePreview(bIsDelayed);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      CanvasControl objCanvasControl = this.CanvasControl;
      if (objCanvasControl != null && objCanvasControl.HasPages && objCanvasControl.SelectedPageIndex >= 0)
      {
        CanvasPage objPage = objCanvasControl.SelectedPage;
        PointF pntLocation = e.Location;

        // Mouse click to change scroll.
        if (!m_rcSelectionInPixels.Contains(pntLocation))
        {
          // The canvas's Graphics is used for DPI because the transforms and the canvas rectangle
          // are measured for the canvas.
          using (Graphics objGraphics = objCanvasControl.CreateGraphics())
          {
            GraphicsDpiProvider objGraphicsDpiProvider = new GraphicsDpiProvider(objGraphics);

            Matrix2D mxTransform;
            if (TryGetClientToPageTransformInternal(objGraphicsDpiProvider, out mxTransform))
            {
              // The click is converted into page coordinates.
              PointF pntLocInPage = mxTransform.TransformPointF(pntLocation);

              RectangleF rcCanvasRectangleInPixels = (RectangleF)objCanvasControl.GetCanvasRectangleInPixels(objGraphicsDpiProvider);
              // The canvas viewport converted into page units gives the size of the area to bring
              // into view.
              RectangleF rcCanvasRectangle = CanvasUtility.ClientToElementTransformRectangleF(objCanvasControl,
                                                                                              objPage,
                                                                                              objGraphicsDpiProvider,
                                                                                              default(ETransformOptions),
                                                                                              rcCanvasRectangleInPixels);
              // A viewport-sized rectangle centred on the click; ScrollInView with MiddleCenter
              // then scrolls so that the clicked point is centred on the canvas.
              RectangleF rcRectangle = new RectangleF(pntLocInPage.X - (rcCanvasRectangle.Width / 2f),
                                                      pntLocInPage.Y - (rcCanvasRectangle.Height / 2f),
                                                      rcCanvasRectangle.Width,
                                                      rcCanvasRectangle.Height);

              objCanvasControl.ScrollInView(rcRectangle, ContentAlignment.MiddleCenter, default(EScollInViewOptions));

              // Immediate repaint, so the selection jumps to the click without waiting for the
              // timer.
              UpdatePreview(false);
            }
          }
        }

        // A drag starts on any press while a page is selected, inside the selection or not;
        // capture keeps move events coming when the pointer leaves this control.
        this.Capture = true;
        m_bIsMoving = true;
        m_objMouseDown = e;
        // Read after any ScrollInView above, so the drag starts from the re-centred position.
        m_pntMouseDownScrollF = objCanvasControl.CanvasScrollF;
        this.Cursor = CursorUtility.MovePointer;
      }

      base.OnMouseDown(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (m_bIsMoving)
      {
        CanvasControl objCanvasControl = this.CanvasControl;
        if (objCanvasControl != null)
        {
          this.Cursor = CursorUtility.Move;
          // Offset from the mouse-down point, not from the last move.
          PointF pntOffset = new PointF(e.X - m_objMouseDown.X,
                                        e.Y - m_objMouseDown.Y);

          if (pntOffset != PointF.Empty)
          {
            PointF pntTempScrollF = m_pntMouseDownScrollF;
            // Navigator pixels to canvas scroll pixels: ZoomFactor divided by the scale; at zoom 2
            // and scale 0.125, each navigator pixel moves the scroll 16 pixels, so a 10-pixel drag
            // scrolls 160.
            float fltZoomFactor = objCanvasControl.ZoomFactor / m_fltScale;
            PointUtility.ScaleF(ref pntOffset, fltZoomFactor);
            PointUtility.OffsetF(ref pntTempScrollF, ref pntOffset);

            // Each axis is written only if it moved and its scroll bar is visible; setting the bar
            // value is what scrolls the canvas.
            if (pntOffset.X != 0.0f && objCanvasControl.HScrollBarState.Visible)
              objCanvasControl.HScrollBarState.Value = pntTempScrollF.X;

            if (pntOffset.Y != 0.0f && objCanvasControl.VScrollBarState.Visible)
              objCanvasControl.VScrollBarState.Value = pntTempScrollF.Y;

            UpdatePreview(false);
          }
        }
      }
      else
      {
        // Without a drag, the cursor only signals whether the pointer is over the selection.
        if (m_rcSelectionInPixels.Contains(e.Location))
        {
          this.Cursor = CursorUtility.MovePointer;
        }
        else
        {
          this.Cursor = Cursors.Default;
        }
      }
      base.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      // Releasing capture makes OnMouseCaptureChanged end the drag.
      this.Capture = false;
      base.OnMouseUp(e);
    }

    protected override void OnMouseCaptureChanged(EventArgs e)
    {
      // Drag state is reset whenever capture is lost, including when something other than a
      // mouse-up takes it away.
      if (!this.Capture)
      {
        m_bIsMoving = false;
        m_objMouseDown = null;
        this.Cursor = Cursors.Default;
      }
      base.OnMouseCaptureChanged(e);
    }


    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="bIsDisposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool bIsDisposing)
    {
      if (!this.IsDisposed)
      {
        // Dispose managed resources
        if (bIsDisposing)
        {
          // The invoke manager is disposed first, which cancels marshalled work; a queued repaint
          // checks IsCancelled and the disposed state.
          if (m_objInvokeManager != null)
          {
            m_objInvokeManager.Dispose();
            m_objInvokeManager = null;
          }

          if (m_objInvalidateTimer != null)
          {
            m_objInvalidateTimer.Stop();
            // The timer is stopped and its Tick handler removed before disposal, so no tick
            // reaches a disposed control.
            m_objInvalidateTimer.Tick -= InvalidateTimer_Tick;
            m_objInvalidateTimer.Dispose();
            m_objInvalidateTimer = null;
          }

          if (m_objCanvasControl != null)
          {
            // Detaching removes the canvas and document handlers that would otherwise keep
            // referencing this control.
            DetachCanvasControlInternal(m_objCanvasControl);
            m_objCanvasControl = null;
          }
        }
      }
      base.Dispose(bIsDisposing);
    }


    /// <summary>
    /// Passed to CreatePageView in place of the real canvas: it forwards the page, font, canvas
    /// rectangle and preview-shape setting, but reports zoom 1 and an identity transform so the
    /// page draws in plain page units.
    /// </summary>
    private sealed class CanvasControlWrapper : DisposableObject, ICanvasControl
    {
      private CanvasControl m_objCanvasControl;

      public CanvasControlWrapper(CanvasControl objCanvasControl)
      {
        m_objCanvasControl = objCanvasControl;
      }

      public ICanvasControl CanvasControl
      {
        get { return m_objCanvasControl; }
      }

      public Matrix2D GetTransform(IDpiProvider objDpiProvider)
      {
        return Matrix2D.Identity;
      }

      public CanvasPage SelectedPage
      {
        get { return this.CanvasControl.SelectedPage; }
      }

      public float ZoomFactor
      {
        // A fixed 1, so page views made with this wrapper draw unzoomed whatever the real canvas
        // zoom is.
        get { return 1f; }
      }

      public System.Drawing.Font Font
      {
        get { return this.CanvasControl.Font; }
      }

      public Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider)
      {
        return this.CanvasControl.GetCanvasRectangleInPixels(objDpiProvider);
      }

      public bool ShouldRenderPreviewShapes
      {
        get { return this.CanvasControl.ShouldRenderPreviewShapes; }
      }


      protected override void Dispose(bool bIsDisposing)
      {
        if (!base.IsDisposed)
        {
          // Dispose managed resources
          if (bIsDisposing)
          {
            // Only drops the reference; the wrapped canvas is not disposed.
            m_objCanvasControl = null;
          }
        }
        base.Dispose(bIsDisposing);
      }
    }
    #endregion
  }
}
