/*
 * Implements an owner-drawn scrolling canvas control, plus the scroll bar state types it builds.
 * The scroll offset is kept in one pixel point. A layout pass runs PreContentLayout and then
 * UpdateScrollBarLayout. That asks CheckScrollBarsVisible to lay out and measure the content up to
 * four times with different bar visibility, then builds ScrollBarStateWrapper instances whose
 * Value reads the pixel point back through IScrollBarStateProvider. Integer scroll steps are the
 * pixel offset divided by a bar's Delta, rounded up. SetCanvasScrollValue turns a step back into
 * clamped pixels and repaints, while the wrapper's Value setter only reports a new step through
 * ScrollBarStateChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Privivan.ComponentModel;
using Privivan.Drawing;

namespace Privivan.Ui.Forms;

/// <summary>
/// Base for controls that draw a scrollable canvas. Subclasses supply MeasureContentLayout and may
/// change the canvas rectangle, the scroll step sizes and the painting.
/// </summary>
public abstract class ScrollViewControl : VisualStyleControl, IScrollBarStateProvider, IInvokeManagerProvider, IDisposableObject {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ScrollViewControl() {
        // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer together make every paint
        // happen double-buffered inside WM_PAINT. ResizeRedraw repaints the whole control on every
        // resize, and Selectable lets it take focus.
        SetStyle(
            ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.StandardClick
            | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor
            | ControlStyles.StandardDoubleClick | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
            true
        );
    }

    /// <summary>
    /// Text is sealed and hidden from the designer and from serialization, so it never shows in the
    /// property grid or in generated code.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public sealed override string Text {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => base.Text;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => base.Text = value;
    }

    /// <summary>
    /// Raised by SetCanvasScrollValue only when the stored pixel offset actually changes.
    /// </summary>
    public event EventHandler? CanvasScrollValueChanged;
    /// <summary>
    /// Raised once per measuring pass from PerformContentLayout, before MeasureContentLayout reads
    /// the result.
    /// </summary>
    public event ContentLayoutEventHandler? ContentLayout;
    /// <summary>
    /// Raised twice per UpdateScrollBarLayout with the NotValue option, and by the provider setter
    /// with a new integer Value.
    /// </summary>
    public event ScrollBarStateChangedEventHandler? ScrollBarStateChanged;

    /// <summary>
    /// Current scroll offset in device pixels: X is the horizontal offset and Y the vertical one.
    /// Wrapper bars read their Value from here, and a coordinate is reset to 0 whenever its bar is
    /// hidden.
    /// </summary>
    private PointF m_pntScrollInPixels;
    /// <summary>
    /// Called after the ContentLayout event. It must report the full content size and the page
    /// size, both in device pixels, for the context it is given.
    /// </summary>
    protected abstract void MeasureContentLayout(ContentLayoutEventArgs e, out SizeF szOutDeviceLayoutSize, out SizeF szOutDevicePageSize);

    /// <summary>
    /// Null until first read or first layout; UpdateScrollBarLayout replaces the object on every
    /// pass rather than updating it.
    /// </summary>
    private ScrollBarState? m_objVScrollBar;
    private ScrollBarState? m_objHScrollBar;
    /// <summary>
    /// Created lazily by the InvokeManager property with this control as parent component; disposed
    /// and cleared in Dispose.
    /// </summary>
    private InvokeManager? m_objInvokeManager;

    [Browsable(false)]
    public InvokeManager InvokeManager {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => m_objInvokeManager ??= new InvokeManager{ ParentComponent = this };
    }

    IInvokeManager IInvokeManagerProvider.InvokeManager {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => InvokeManager;
    }

    /// <summary>
    /// The message is offered first to the invoke manager's WndProc together with the field, which
    /// may still be null. The base control handles it only when that call returns false.
    /// </summary>
    protected override void WndProc(ref Message m) {
        if (!InvokeManager.WndProc(m_objInvokeManager, ref m)) {
            base.WndProc(ref m);
        }
    }

    /// <summary>
    /// Forces a layout pass once loading finishes, so OnLayout computes the scroll bars before the
    /// first paint, provided a handle exists by then.
    /// </summary>
    protected override void OnLoad(EventArgs e) {
        base.OnLoad(e);
        PerformLayout();
    }

    public Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider) {
        Rectangle rcClientInPixels = ClientRectangle;
        return GetCanvasRectangleInPixels(objDpiProvider, in rcClientInPixels);
    }

    /// <summary>
    /// The default canvas is the whole client area. Overrides may shrink it, and every visibility
    /// and range calculation uses whatever size this returns.
    /// </summary>
    public virtual Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider, in Rectangle rcClientInPixels) {
        return rcClientInPixels;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected bool ShouldRenderPreviewShapes {
        // True unless the control is a drag source without also being a drop target; this reduces
        // to !IsDragSource || IsDropTarget.
        get => !IsDragSource || (IsDragSource && IsDropTarget);
    }

    /// <summary>
    /// Gets the options for drawing context. That might be different dependent from what the control
    /// is actually doing (as for instance whether it is a drag source or drop target).
    /// </summary>
    public EControlDrawingContextOptions GetControlDrawingContextOptions(EControlDrawingContextOptions intRequiredOptions)
        => ShouldRenderPreviewShapes ? intRequiredOptions | EControlDrawingContextOptions.RenderPreviewShapes : intRequiredOptions;

    /// <summary>
    /// Reading VScrollBarState or HScrollBarState creates a plain state on first use, so the result
    /// is not null for the two known types. Any other enum value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private ScrollBarState? GetScrollBarStateInternal(EScrollBarType intScrollBar) {
        ScrollBarState? objScrollBarState = null;
        switch( intScrollBar ) {
            case EScrollBarType.Vertical:
                objScrollBarState = VScrollBarState;
                break;
            case EScrollBarType.Horizontal:
                objScrollBarState = HScrollBarState;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(intScrollBar));
        }
        return objScrollBarState;
    }

    /// <summary>
    /// Converts a pixel offset into the integer step of the chosen bar, using that bar's current
    /// Minimum, Maximum and Delta.
    /// </summary>
    protected int GetScrollBarValueFromFloat(EScrollBarType intScrollBarType, float fltValue) {
        var objScrollBarState = GetScrollBarStateInternal(intScrollBarType)!;

        return objScrollBarState.GetScrollBarValueFromFloat(fltValue);
    }

    /// <summary>
    /// Only the vertical bar reacts to the wheel, moving by three small changes per notch
    /// direction. A synthetic mouse move then runs at the cursor position so that mouse-move
    /// handling sees the content now under it.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e) {
        ScrollBarState? objVScrollBar = VScrollBarState;
        if( objVScrollBar.Visible ) {
            objVScrollBar.ApplyMouseWheel(e, 3f);
            FireOnMouseMoveInternal();
        }
        base.OnMouseWheel(e);
    }

    /// <summary>
    /// Skipped while the control is a drop target or the invoke manager reports cancellation. The
    /// work is routed through InvokeIfRequired. The move is raised only when the cursor is inside
    /// the client area or the mouse is captured, with the current buttons, zero clicks and zero
    /// wheel delta.
    /// </summary>
    private void FireOnMouseMoveInternal() {
        if( !IsDropTarget && !InvokeManager.IsCancelled ) {
            InvokeManager.InvokeIfRequired(new MethodInvoker(() => {
                Point pntClient = PointToClient(MousePosition);
                if( ClientRectangle.Contains(pntClient) || Capture ) {
                    OnMouseMove(new MouseEventArgs(MouseButtons, 0, pntClient.X, pntClient.Y, 0));
                }
            }));
        }
    }

    [Browsable(false)]
    protected virtual float ScrollLineHeight {
        // One text line in pixels. UpdateScrollBarLayout passes it as the small change and Delta
        // of each visible bar.
        get => Font.Height;
    }

    [Browsable(false)]
    protected virtual float SmallestScroll {
        // Minimum overflow in pixels before a bar is shown. CheckScrollBarsVisible passes it to
        // IsScrollBarVisible, so content only 1 pixel or less larger than the canvas gets no bar.
        get => 1f;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected virtual int HorizontalScrollBarHeight {
        // Used by ArrangeScrollBarControls as the height of the horizontal bar and the strip it
        // takes at the bottom.
        get => SystemInformation.HorizontalScrollBarHeight;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected virtual int VerticalScrollBarWidth {
        get => SystemInformation.VerticalScrollBarWidth;
    }

    /// <summary>
    /// Recomputes visibility, ranges and clamped offsets for both bars. bNewVScrollBarVisible and
    /// bNewHScrollBarVisible hold the visibility from before this call, and fltSmallestScroll is
    /// the line height, not SmallestScroll.
    /// </summary>
    protected void UpdateScrollBarLayout(bool bUpdateLayout) {
        SizeF szDeviceCanvasSize = default;
        SizeF szDeviceLayoutSize = default;
        bool bNewVScrollBarVisible = VScrollBarState.Visible;
        bool bNewHScrollBarVisible = HScrollBarState.Visible;
        bool bVScrollBarVisible;
        bool bHScrollBarVisible;
        float fltScrollLineHeight = ScrollLineHeight;
        float fltSmallestScroll = fltScrollLineHeight;
        // The drawing context is created and disposed around the measuring passes only; nothing is
        // drawn with it.
        using( ControlDrawingContext objContext = CreateControlDrawingContext() ) {
            CheckScrollBarsVisible(objContext, out szDeviceCanvasSize, out szDeviceLayoutSize, out _, out bVScrollBarVisible, out bHScrollBarVisible);
        }
        if( bVScrollBarVisible ) {
            // Content is the measured layout size and client is the canvas size. CreateInstance
            // also clamps m_pntScrollInPixels.Y into the new range through the ref argument.
            m_objVScrollBar = ScrollBarStateWrapper.CreateInstance(
                this,
                EScrollBarType.Vertical,
                szDeviceLayoutSize,
                szDeviceCanvasSize,
                fltSmallestScroll,
                ref m_pntScrollInPixels
            );
        }
        else {
            // A hidden bar always means no offset on that axis, and its plain state has Visible
            // false, so EnsureValidValue yields 0.
            m_pntScrollInPixels.Y = 0f;
            m_objVScrollBar = new ScrollBarState{ Visible = false };
        }
        if( bHScrollBarVisible ) {
            m_objHScrollBar = ScrollBarStateWrapper.CreateInstance(
                this,
                EScrollBarType.Horizontal,
                szDeviceLayoutSize,
                szDeviceCanvasSize,
                fltSmallestScroll,
                ref m_pntScrollInPixels
            );
        }
        else {
            m_pntScrollInPixels.X = 0f;
            m_objHScrollBar = new ScrollBarState{ Visible = false };
        }
        // OnLayout passes false, because it calls OnControlLayout itself afterwards. With true,
        // OnControlLayout runs here only when at least one bar changed visibility.
        if( bUpdateLayout ) {
            if( bVScrollBarVisible != bNewVScrollBarVisible || bHScrollBarVisible != bNewHScrollBarVisible ) {
                OnControlLayout(new LayoutEventArgs(this, null));
            }
        }
        // Both notifications are raised with layout suspended. ResumeLayout(false) then resumes it
        // without forcing an immediate layout, so handlers that move child controls do not recurse
        // into OnLayout.
        SuspendLayout();
        try {
            OnScrollBarStateChanged(
                new ScrollBarStateChangedEventArgs(
                    EScrollBarType.Vertical,
                    VScrollBarState,
                    EScrollBarStateChangedOptions.NotValue
                )
            );
            OnScrollBarStateChanged(
                new ScrollBarStateChangedEventArgs(
                    EScrollBarType.Horizontal,
                    HScrollBarState,
                    EScrollBarStateChangedOptions.NotValue
                )
            );
        }
        finally {
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Both bars are first hidden and the content measured. A bar is shown if its axis overflows by
    /// more than SmallestScroll. When only one is needed, the content is re-measured with it
    /// showing, because the canvas may change and overflow the other axis. A final pass re-checks,
    /// and a bar chosen once is never hidden again. For example, with content 190 wide and a canvas
    /// that becomes 183 wide once the vertical bar is shown, 190 − 183 = 7 &gt; 1, so the
    /// horizontal bar is also shown.
    /// </summary>
    protected void CheckScrollBarsVisible(
        ControlDrawingContext objContext,
        out SizeF szOutDeviceCanvasSize, out SizeF szOutDeviceContentSize, out SizeF szOutDevicePageSize,
        out bool bOutVScrollVisible, out bool bOutHScrollVisible
    ) {
        szOutDeviceCanvasSize = szOutDeviceContentSize = szOutDevicePageSize = default;
        bOutVScrollVisible = bOutHScrollVisible = false;
        float fltSmallestScroll = SmallestScroll;
        // Current offsets are saved before visibility is reset, because hidden states report no
        // meaningful value. The saved values are re-applied after the final measurement.
        float fltHValueBackup = HScrollBarState.Visible ? HScrollBarState.Value : 0f;
        float fltVValueBackup = VScrollBarState.Visible ? VScrollBarState.Value : 0f;
        VScrollBarState.Visible = HScrollBarState.Visible = false;
        PerformContentLayoutAndMeasure(objContext, out szOutDeviceCanvasSize, out szOutDeviceContentSize, out szOutDevicePageSize);
        bOutVScrollVisible = ScrollBarUtility.IsScrollBarVisible(
            szOutDeviceCanvasSize,
            szOutDeviceContentSize,
            fltSmallestScroll,
            EScrollBarType.Vertical
        );
        bOutHScrollVisible = ScrollBarUtility.IsScrollBarVisible(
            szOutDeviceCanvasSize,
            szOutDeviceContentSize,
            fltSmallestScroll,
            EScrollBarType.Horizontal
        );
        // Only the case of exactly one overflowing axis needs this extra pass; with both or
        // neither, the visibility is already final.
        if( !(bOutVScrollVisible & bOutHScrollVisible) ) {
            if( bOutVScrollVisible ) {
                VScrollBarState.Visible = true;
                HScrollBarState.Visible = false;
                PerformContentLayoutAndMeasure(objContext, out szOutDeviceCanvasSize, out szOutDeviceContentSize, out szOutDevicePageSize);
                bOutHScrollVisible = ScrollBarUtility.IsScrollBarVisible(
                    szOutDeviceCanvasSize,
                    szOutDeviceContentSize,
                    fltSmallestScroll,
                    EScrollBarType.Horizontal
                );
            }
            else if( bOutHScrollVisible ) {
                VScrollBarState.Visible = false;
                HScrollBarState.Visible = true;
                PerformContentLayoutAndMeasure(objContext, out szOutDeviceCanvasSize, out szOutDeviceContentSize, out szOutDevicePageSize);
                bOutVScrollVisible = ScrollBarUtility.IsScrollBarVisible(
                    szOutDeviceCanvasSize,
                    szOutDeviceContentSize,
                    fltSmallestScroll,
                    EScrollBarType.Vertical
                );
            }
        }
        VScrollBarState.Visible = bOutVScrollVisible;
        HScrollBarState.Visible = bOutHScrollVisible;
        if( bOutVScrollVisible || bOutHScrollVisible ) {
            PerformContentLayoutAndMeasure(objContext, out szOutDeviceCanvasSize, out szOutDeviceContentSize, out szOutDevicePageSize);
            bool bNewVScrollVisible = ScrollBarUtility.IsScrollBarVisible(
                szOutDeviceCanvasSize,
                szOutDeviceContentSize,
                fltSmallestScroll,
                EScrollBarType.Vertical
            );
            bool bNewHScrollVisible = ScrollBarUtility.IsScrollBarVisible(
                szOutDeviceCanvasSize,
                szOutDeviceContentSize,
                fltSmallestScroll,
                EScrollBarType.Horizontal
            );
            // Results are combined with OR, so a second measurement can add a bar but cannot
            // remove one. This prevents the choice from flipping back and forth, at the cost of
            // one more layout pass.
            if( bNewVScrollVisible != bOutVScrollVisible || bNewHScrollVisible != bOutHScrollVisible ) {
                bOutVScrollVisible = bOutVScrollVisible || bNewVScrollVisible;
                bOutHScrollVisible = bOutHScrollVisible || bNewHScrollVisible;
                VScrollBarState.Visible = bOutVScrollVisible;
                HScrollBarState.Visible = bOutHScrollVisible;
                PerformContentLayoutAndMeasure(objContext, out szOutDeviceCanvasSize, out szOutDeviceContentSize, out szOutDevicePageSize);
            }
        }
        // The saved offset is clamped into the state's range and written back only when it
        // differs. Writing Value on a wrapper state calls SetScrollBarControlValue rather than
        // storing the number.
        if( VScrollBarState.Visible ) {
            VScrollBarState.EnsureValidValue(ref fltVValueBackup);
            if( VScrollBarState.Value != fltVValueBackup ) {
                VScrollBarState.Value = fltVValueBackup;
            }
        }
        if( HScrollBarState.Visible ) {
            HScrollBarState.EnsureValidValue(ref fltHValueBackup);
            if( HScrollBarState.Value != fltHValueBackup ) {
                HScrollBarState.Value = fltHValueBackup;
            }
        }
    }

    /// <summary>
    /// Order matters: the canvas size comes first, then the ContentLayout event runs, then
    /// MeasureContentLayout reads the laid-out result from the same event args. DPI comes from the
    /// context's Graphics.
    /// </summary>
    protected virtual void PerformContentLayoutAndMeasure(
        ControlDrawingContext objContext,
        out SizeF szOutDeviceCanvasSize, out SizeF szOutDeviceLayoutSize, out SizeF szOutDevicePageSize
    ) {
        var objGraphics = objContext.Graphics;
        szOutDeviceCanvasSize = (SizeF)GetCanvasRectangleInPixels(new GraphicsDpiProvider(objGraphics)).Size;
        ContentLayoutEventArgs e = new(objContext);
        PerformContentLayout(e);
        MeasureContentLayout(e, out szOutDeviceLayoutSize, out szOutDevicePageSize);
    }

    /// <summary>
    /// Wraps OnContentLayout so that measuring always raises the event through the overridable
    /// method.
    /// </summary>
    protected void PerformContentLayout(ContentLayoutEventArgs e) {
        OnContentLayout(e);
    }

    /// <summary>
    /// Hook that runs at the start of each accepted layout pass, before any measurement.
    /// </summary>
    protected virtual void PreContentLayout(LayoutEventArgs e) { }

    protected virtual void OnContentLayout(ContentLayoutEventArgs e) {
        ContentLayout?.Invoke(this, e);
    }

    /// <summary>
    /// Hook for positioning child elements once the scroll bar states are final. It is called from
    /// OnLayout and possibly from UpdateScrollBarLayout(true).
    /// </summary>
    protected virtual void OnControlLayout(LayoutEventArgs e) { }

    /// <summary>
    /// The scroll work is skipped when called off the UI thread, during initialization or before a
    /// handle exists; base.OnLayout still always runs. The order is pre-layout, bar states,
    /// synthetic mouse move, then child layout, so that OnControlLayout sees the new bars.
    /// </summary>
    protected sealed override void OnLayout(LayoutEventArgs e) {
        if( !InvokeRequired && !IsInitializing && IsHandleCreated ) {
            PreContentLayout(e);
            UpdateScrollBarLayout(bUpdateLayout: false);
            FireOnMouseMoveInternal();
            OnControlLayout(e);
        }
        base.OnLayout(e);
    }

    protected virtual void OnScrollBarStateChanged(ScrollBarStateChangedEventArgs e) {
        ScrollBarStateChanged?.Invoke(this, e);
    }

    /// <summary>
    /// GetScrollBarStateInternal is called only so that an unknown type throws before the switch;
    /// its result is unused. The return value is the pixel offset on that axis converted to an
    /// integer step.
    /// </summary>
    protected int GetCanvasScrollValue(EScrollBarType intScrollBarType) {
        GetScrollBarStateInternal(intScrollBarType);
        return intScrollBarType switch {
            EScrollBarType.Vertical => GetScrollBarValueFromFloat(EScrollBarType.Vertical, m_pntScrollInPixels.Y),
            EScrollBarType.Horizontal => GetScrollBarValueFromFloat(EScrollBarType.Horizontal, m_pntScrollInPixels.X),
            _ => throw new ArgumentException("Invalid scrollbar objType!", nameof(intScrollBarType))
        };
    }

    /// <summary>
    /// The requested step times Delta gives pixels, which are clamped to the bar's range before
    /// storing. For example, with Delta 16, step 5 becomes 80 px; with Maximum 70 it is stored as
    /// 70. Nothing happens when the current step already equals intValue or the clamped pixels are
    /// unchanged.
    /// </summary>
    protected void SetCanvasScrollValue(int intValue, EScrollBarType intScrollBarType) {
        if( GetCanvasScrollValue(intScrollBarType) != intValue ) {
            var objScrollBar = GetScrollBarStateInternal(intScrollBarType)!;
            switch( intScrollBarType ) {
                case EScrollBarType.Vertical: {
                    float fltValue = intValue * objScrollBar.Delta;
                    objScrollBar.EnsureValidValue(ref fltValue);
                    if( m_pntScrollInPixels.Y != fltValue ) {
                        m_pntScrollInPixels.Y = fltValue;
                        Invalidate();
                        OnCanvasScrollValueChanged(EventArgs.Empty);
                    }
                    break;
                }
                case EScrollBarType.Horizontal: {
                    float fltValue = intValue * objScrollBar.Delta;
                    objScrollBar.EnsureValidValue(ref fltValue);
                    if( m_pntScrollInPixels.X != fltValue ) {
                        m_pntScrollInPixels.X = fltValue;
                        Invalidate();
                        OnCanvasScrollValueChanged(EventArgs.Empty);
                    }
                    break;
                }
            }
        }
    }

    protected virtual void OnCanvasScrollValueChanged(EventArgs e) {
        CanvasScrollValueChanged?.Invoke(this, e);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [TypeConverter(typeof(PointFConverter))]
    public PointF CanvasScrollF {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => m_pntScrollInPixels;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ScrollBarState VScrollBarState {
        // Falls back to a plain invisible state with zero range until the first layout replaces
        // it.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => m_objVScrollBar ??= new ScrollBarState();
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ScrollBarState HScrollBarState {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => m_objHScrollBar ??= new ScrollBarState();
    }

    /// <summary>
    /// Backs ScrollBarStateWrapper.Value: it returns the raw pixel offset, not an integer step.
    /// </summary>
    float IScrollBarStateProvider.GetScrollBarControlValue(EScrollBarType intScrollBarType) {
        GetScrollBarStateInternal(intScrollBarType);
        return intScrollBarType switch {
            EScrollBarType.Vertical => m_pntScrollInPixels.Y,
            EScrollBarType.Horizontal => m_pntScrollInPixels.X,
            _ => throw new ArgumentException("Invalid scrollbar objType!", nameof(intScrollBarType))
        };
    }

    /// <summary>
    /// Backs the wrapper's Value setter. Both old and new values are compared as integer steps. The
    /// offset itself is not changed here; a step change is only announced as ScrollBarStateChanged
    /// carrying the new step.
    /// </summary>
    void IScrollBarStateProvider.SetScrollBarControlValue(EScrollBarType intScrollBarType, float fltValue) {
        int oldVal = GetCanvasScrollValue(intScrollBarType);
        int newVal = GetScrollBarValueFromFloat(intScrollBarType, fltValue);
        if( oldVal != newVal ) {
            OnScrollBarStateChanged(
                new ScrollBarStateChangedEventArgs(intScrollBarType) { Value = newVal }
            );
        }
    }

    /// <summary>
    /// The context is given DisposeGraphics, so disposing the context also releases the Graphics
    /// created here.
    /// </summary>
    public ControlDrawingContext CreateControlDrawingContext(EControlDrawingContextOptions intOptions = EControlDrawingContextOptions.None) {
        try {
            Graphics? objGraphics = CreateGraphics();
            return CreateControlDrawingContext(objGraphics, intOptions | EControlDrawingContextOptions.DisposeGraphics);
        }
        catch( OutOfMemoryException ex ) {
            throw ExceptionUtility.PreserveStackTrace(ex);
        }
    }

    /// <summary>
    /// The context is built over the whole client rectangle with the given Graphics and options.
    /// </summary>
    public ControlDrawingContext CreateControlDrawingContext(Graphics objGraphics, EControlDrawingContextOptions intOptions = EControlDrawingContextOptions.None) {
        try {
            var rc = ClientRectangle;
            return new ControlDrawingContext(objGraphics, in rc, intOptions);
        }
        catch( OutOfMemoryException ex ) {
            throw ExceptionUtility.PreserveStackTrace(ex);
        }
    }

    /// <summary>
    /// Only the bars whose state is visible are positioned; hidden ones keep their bounds. With
    /// both showing, for a 300×200 client, 17-pixel bars and a vertical control 17 wide, the
    /// horizontal bar gets (0,183,283,17) and the vertical bar gets (283,0,17,183), leaving the
    /// corner empty.
    /// </summary>
    protected void ArrangeScrollBarControls(in Rectangle rcClient, VScrollBar objVScrollBarControl, HScrollBar objHScrollBarControl) {
        ScrollBarState objVScrollBarState = VScrollBarState, objHScrollBarState = HScrollBarState;
        if( objVScrollBarState.Visible && objHScrollBarState.Visible ) {
            objHScrollBarControl.Bounds = new Rectangle(0, rcClient.Height - HorizontalScrollBarHeight, rcClient.Width - objVScrollBarControl.Width, HorizontalScrollBarHeight);
            objVScrollBarControl.Bounds = new Rectangle(rcClient.Width - VerticalScrollBarWidth, 0, VerticalScrollBarWidth, rcClient.Height - objHScrollBarControl.Height);
        }
        else if( objHScrollBarState.Visible ) {
            objHScrollBarControl.Bounds = new Rectangle(0, rcClient.Height - HorizontalScrollBarHeight, rcClient.Width, HorizontalScrollBarHeight);
        }
        else if( objVScrollBarState.Visible ) {
            objVScrollBarControl.Bounds = new Rectangle(rcClient.Width - VerticalScrollBarWidth, 0, VerticalScrollBarWidth, rcClient.Height);
        }
    }

    /// <summary>
    /// Empty and sealed, because all drawing happens in OnPaintBackground. With
    /// AllPaintingInWmPaint set, both run from the same WM_PAINT message.
    /// </summary>
    protected sealed override void OnPaint(PaintEventArgs e) { }

    protected sealed override void OnPaintBackground(PaintEventArgs e) {
        Rectangle rcClientInPixels = ClientRectangle;
        // An empty client area paints nothing, and neither OnPaintControl nor the Paint event
        // runs.
        if( rcClientInPixels.Width > 0 && rcClientInPixels.Height > 0 ) {
            Graphics g = e.Graphics;
            g.PageUnit = GraphicsUnit.Pixel;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.HighSpeed;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            using ControlDrawingContext objContext = new(g, e.ClipRectangle, GetControlDrawingContextOptions(EControlDrawingContextOptions.None));
            OnPaintControl(objContext);
            // Raises the Paint event after OnPaintControl, so subscribers draw over the control's
            // own content.
            base.OnPaint(new PaintEventArgs(g, e.ClipRectangle));
        }
    }

    /// <summary>
    /// The default fills the background through the base handler. An override that does not call it
    /// leaves the background unpainted.
    /// </summary>
    protected virtual void OnPaintControl(ControlDrawingContext e) {
        using PaintEventArgs objGfxAdapter = e.CreatePaintEventArgs();
        base.OnPaintBackground(objGfxAdapter);
    }

    /// <summary>
    /// The guard keeps a second Dispose from disposing the invoke manager again. Event subscribers
    /// are dropped so the control no longer holds them, and the base class is always called.
    /// </summary>
    protected override void Dispose(bool bIsDisposing) {
        if( !IsDisposed ) {
            if( bIsDisposing ) {
                if( m_objInvokeManager is not null ) {
                    m_objInvokeManager.Dispose();
                    m_objInvokeManager = null;
                }
                m_objHScrollBar = m_objVScrollBar = null;
                CanvasScrollValueChanged = null;
                ContentLayout = null;
                ScrollBarStateChanged = null;
            }
        }
        base.Dispose(bIsDisposing);
    }

    bool IDisposableObject.IsDisposed {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => IsDisposed;
    }

}

/// <summary>
/// A bar state whose Value is not stored but read from and written to its provider. The other range
/// properties stay plain values fixed at creation.
/// </summary>
public class ScrollBarStateWrapper : ScrollBarState {
    private IScrollBarStateProvider m_objProvider;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ScrollBarStateWrapper(IScrollBarStateProvider objProvider, EScrollBarType intScrollBarType) {
        m_objProvider = objProvider;
        ScrollBarType = intScrollBarType;
    }

    public EScrollBarType ScrollBarType {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get;
        private set;
    }

    /// <summary>
    /// Reads return the provider's pixel offset. Writes only reach SetScrollBarControlValue, so
    /// setting Value does not by itself move the content.
    /// </summary>
    public override float Value {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => m_objProvider.GetScrollBarControlValue(ScrollBarType);
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => m_objProvider.SetScrollBarControlValue(ScrollBarType, value);
    }

    /// <summary>
    /// Maximum is the content overflow, never below 0, and the ref offset is clamped into [0,
    /// Maximum]. Delta is capped at Maximum. LargeChange is a fifth of Maximum, limited to half the
    /// client height, but never less than Delta. For example, content 1000 and client 400 give
    /// Maximum 600; with Delta 16, LargeChange = max(min(120, 200), 16) = 120.
    /// </summary>
    public static ScrollBarState CreateInstance(
        IScrollBarStateProvider objProvider,
        EScrollBarType intScrollBarType,
        SizeF szContent, SizeF szClient,
        float fltDelta,
        ref PointF pntInOutScroll
    ) {
        float fltOutMax = 0f;
        if( intScrollBarType == EScrollBarType.Vertical ) {
            fltOutMax = Math.Max(szContent.Height - szClient.Height, 0f);
            if( pntInOutScroll.Y < 0 ) {
                pntInOutScroll.Y = 0f;
            }
            else if( pntInOutScroll.Y > fltOutMax ) {
                pntInOutScroll.Y = fltOutMax;
            }
        }
        else {
            fltOutMax = Math.Max(szContent.Width - szClient.Width, 0f);
            if( pntInOutScroll.X < 0 ) {
                pntInOutScroll.X = 0f;
            }
            else if( pntInOutScroll.X > fltOutMax ) {
                pntInOutScroll.X = fltOutMax;
            }
        }
        if( fltDelta > fltOutMax ) {
            fltDelta = fltOutMax;
        }
        // Half of szClient.Height is used for both orientations.
        float fltLargeChange = Math.Max(Math.Min(fltOutMax / 5, szClient.Height / 2), fltDelta);
        return new ScrollBarStateWrapper(objProvider, intScrollBarType) {
            Visible = true,
            Minimum = 0f,
            Maximum = fltOutMax,
            SmallChange = fltDelta,
            LargeChange = fltLargeChange,
            Delta = fltDelta,
        };
    }
}

/// <summary>
/// Plain bar state, used as is for hidden bars and as the base of the wrapper. Every member is
/// virtual so the wrapper can redirect Value.
/// </summary>
public class ScrollBarState : IScrollBarState {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ScrollBarState() { }

    public virtual bool Visible { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] set; }
    public virtual float Minimum { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] set; }
    public virtual float Maximum { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] set; }
    public virtual float SmallChange { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] set; }
    public virtual float LargeChange { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] set; }
    public virtual float Delta { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] set; }
    public virtual float Value { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] set; }

    /// <summary>
    /// A hidden bar always yields 0. A visible one clamps to [Minimum, Maximum], so with range
    /// 0–600, −5 becomes 0 and 700 becomes 600.
    /// </summary>
    public virtual void EnsureValidValue(ref float fltValue) {
        if( Visible ) {
            if( fltValue < Minimum ) {
                fltValue = Minimum;
            }
            else if( fltValue > Maximum ) {
                fltValue = Maximum;
            }
        }
        else {
            fltValue = 0f;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetScrollBarValueFromFloat(float fltValue) {
        EnsureValidValue(ref fltValue);
        fltValue /= Delta;
        return (int)Math.Ceiling(fltValue);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ApplyMouseWheel(MouseEventArgs e, float fltNumberOfSmallChanges) {
        float fltChange = Math.Sign(e.Delta);
        float fltOldValue = Value;
        float fltNewValue = fltOldValue - SmallChange * fltChange * fltNumberOfSmallChanges;
        if( fltNewValue < Minimum ) {
            fltNewValue = Minimum;
        }
        else if( fltNewValue > Maximum ) {
            fltNewValue = Maximum;
        }
        if( fltNewValue != fltOldValue ) {
            Value = fltNewValue;
        }
    }
}

/// <summary>
/// Decides scroll bar visibility from measured sizes without touching any control state.
/// </summary>
public static class ScrollBarUtility {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsScrollBarVisible(SizeF szDeviceCanvasSize, SizeF szDeviceContentSize, float fltSmallestScroll, EScrollBarType intScrollBarType) {
        if( intScrollBarType == EScrollBarType.Vertical ) {
            return szDeviceCanvasSize.Height > 0
                && szDeviceContentSize.Height > 0
                && szDeviceCanvasSize.Height < szDeviceContentSize.Height
                && szDeviceContentSize.Height - szDeviceCanvasSize.Height > fltSmallestScroll;
        }
        return szDeviceCanvasSize.Width > 0
            && szDeviceContentSize.Width > 0
            && szDeviceCanvasSize.Width < szDeviceContentSize.Width
            && szDeviceContentSize.Width - szDeviceCanvasSize.Width > fltSmallestScroll;
    }
}
