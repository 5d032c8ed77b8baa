/*
 * Draws a drop shadow as a separate borderless window that follows an owner form. Assigning Owner
 * hooks the owner's window messages through OwnerNativeWindow, waiting for the owner's handle if
 * it does not exist yet, and disposes the shadow when the owner is disposed. On each owner move or
 * resize, the hook gets offset and size from the IShadowRenderer, moves the shadow, redraws its
 * bitmap and cuts the owner's area out of its region. With layered windows the bitmap is pushed
 * with per-pixel alpha; otherwise the form paints itself, chosen by ResizeMode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Privivan.Windows.Win32;
using Privivan.Drawing;

namespace Privivan.Ui.Forms.Shadow;

/// <summary>
/// Represents a shadow <see cref="Form"/>. This class cannot be inherited.
/// </summary>
[PublicAPI]
public sealed class ShadowForm : Form
{
    public const EShadowResizeMode DefaultResizeMode = EShadowResizeMode.All;
    /// <summary>
    /// Any of the All bits set selects flat dark-gray painting without layered windows and turns
    /// off alpha shadow bitmaps there; with no All bits the screen behind is captured and the
    /// shadow bitmap drawn over it.
    /// </summary>
    private EShadowResizeMode m_intResizeMode = DefaultResizeMode;
    /// <summary>
    /// Screen pixels under the shadow bounds, used only on the non-layered path when ResizeMode has
    /// no All bits.
    /// </summary>
    private GraphicsCanvas? m_objBackground;
    /// <summary>
    /// Rendered shadow bitmap; painting and disposal lock on it so it is not disposed while being
    /// drawn.
    /// </summary>
    private GraphicsCanvas? m_objShadow;
    /// <summary>
    /// Read once per instance; it picks the layered or self-painting path and the extended styles
    /// in CreateParams.
    /// </summary>
    private bool m_bSupportsLayeredWindows = OSFeature.Feature.IsPresent(OSFeature.LayeredWindows);
    /// <summary>
    /// Hook on the owner's window messages; null until both the owner's handle exists and an owner
    /// is attached.
    /// </summary>
    private OwnerNativeWindow? m_objNativeOwner;
    private IShadowRenderer? m_objShadowRenderer;
    /// <summary>
    /// Last size from the renderer, shared by UpdateLayeredWindow and OnPaintBackground.
    /// </summary>
    private Size m_szShadow;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShadowForm"/> class.
    /// </summary>
    /// <param name="objShadowRenderer">The shadow renderer.</param>
    /// <param name="objOwner">The owner.</param>
    public ShadowForm(IShadowRenderer objShadowRenderer, Form? objOwner = null)
    {
        // The renderer is set before Owner because attaching may already compute shadow bounds
        // from it.
        m_objShadowRenderer = objShadowRenderer;
        // Goes through the Owner setter below, so the owner's events and message hook are attached
        // here.
        Owner = objOwner;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ShadowForm"/> class with default shadow renderer.
    /// </summary>
    /// <param name="objOwner">The owner.</param>
    public ShadowForm(Form? objOwner = null)
        : this(RoundedRectangleShadowRenderer.Default, objOwner)
    {
    }

    /// <summary>
    /// Gets or sets the mode for resizing a shadow form.
    /// </summary>
    /// <returns>The <see cref="EShadowResizeMode"/> value.</returns>
    [DefaultValue(DefaultResizeMode)]
    public EShadowResizeMode ResizeMode
    {
        get => m_intResizeMode;

        set
        {
            // Only stores the value; nothing repaints, so the new mode is seen at the next owner
            // move, resize, show or paint.
            if (m_intResizeMode != value)
            {
                m_intResizeMode = value;
            }
        }
    }

    #region Overrides

    /// <inheritdoc />
    protected override CreateParams CreateParams
    {
        get
        {
            var objCP = base.CreateParams;
            objCP.ClassStyle &= ~0x00020000;
            // Clearing the base style leaves a bare window with no caption or border; it starts
            // visible only if the owner is visible when the handle is created.
            objCP.Style = 0;
            if (Owner is { Visible: true })
            {
                objCP.Style |= (int)NativeMethods.WS_VISIBLE;
            }

            // With WS_EX_LAYERED the window's pixels come from UpdateLayeredWindow, and
            // WS_EX_TRANSPARENT lets mouse input fall through to windows beneath.
            objCP.ExStyle = 0;
            if (SupportsLayeredWindows)
            {
                objCP.ExStyle |= (int)NativeMethods.WS_EX_LAYERED;
                objCP.ExStyle |= (int)NativeMethods.WS_EX_TRANSPARENT;
            }

            // WS_EX_NOACTIVATE
            objCP.ExStyle |= 0x08000000;

            return objCP;
        }
    }

    /// <inheritdoc />
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new Control? Parent
    {
        get => base.Parent;

        // Always throws: the shadow is positioned in screen coordinates by the owner hook and must
        // not become a child of a control.
        set => throw new NotSupportedException();
    }

    /// <inheritdoc />
    protected override void OnParentChanged(EventArgs e)
    {
        // Only a move into a control is rejected: Mono's Form takes an owned form out of its owner
        // through Controls.Remove, which leaves the shadow without a parent, as it always is.
        if (base.Parent != null)
        {
            throw new NotSupportedException();
        }
        base.OnParentChanged(e);
    }

    /// <inheritdoc />
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new Form? Owner
    {
        get => base.Owner;

        set
        {
            var objOldOwner = base.Owner;
            // Assigning the current owner again does nothing, so handlers are never subscribed
            // twice.
            if (value != objOldOwner)
            {
                if (objOldOwner != null)
                {
                    // The old owner is detached before base.Owner changes and the new one attached
                    // after, so only one owner's events reach this form.
                    DetachOwnerInternal(objOldOwner);
                }

                base.Owner = value;

                if (value != null)
                {
                    AttachOwnerInternal(value);
                }
            }
        }
    }

    #endregion

    private void AttachOwnerInternal(Form objOwner)
    {
        // Ties the shadow's lifetime to the owner: the handler disposes this form.
        objOwner.Disposed += Owner_Disposed;

        // The message hook needs the owner's handle; without it, hooking waits for
        // Owner_HandleCreated.
        if (objOwner.IsHandleCreated)
        {
            // create handle
            ControlUtility.EnsureCreated(this);

            // The screen is captured at once only when the owner is already visible and this mode
            // paints a captured background.
            if (!SupportsLayeredWindows && objOwner.Visible && (ResizeMode & EShadowResizeMode.All) == 0)
            {
                UpdateBackgroundBitmapInternal();
            }

            // From here the owner's messages pass through OwnerNativeWindow.WndProc first.
            m_objNativeOwner = new OwnerNativeWindow(objOwner, this);
        }
        else
        {
            objOwner.HandleCreated += Owner_HandleCreated;
        }

        if (!SupportsLayeredWindows)
        {
            // Without layered windows the form paints itself in OnPaintBackground, double-buffered
            // and repainted on resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, value: true);
        }
    }
    private void DetachOwnerInternal(Form objOwner)
    {
        objOwner.Disposed -= Owner_Disposed;
        // Removing both handlers is harmless when only one was added.
        objOwner.HandleCreated -= Owner_HandleCreated;

        if (m_objNativeOwner != null)
        {
            // Releasing the handle stops intercepting the owner's messages.
            m_objNativeOwner.ReleaseHandle();
            m_objNativeOwner = null;
        }
    }

    private void Owner_HandleCreated(object? sender, EventArgs e)
    {
        var objOwner = (Form)sender!;
        // One-shot handler: it unsubscribes itself before hooking.
        objOwner.HandleCreated -= Owner_HandleCreated;

        // The shadow's own handle is created before hooking, since the hook only moves the shadow
        // when IsHandleCreated is true.
        ControlUtility.EnsureCreated(this);
        // ReSharper disable once AssignNullToNotNullAttribute
        // ReSharper disable once PossibleNullReferenceException
        m_objNativeOwner = new OwnerNativeWindow(objOwner, this);
    }

    private Point GetShadowOffset()
    {
        return m_objShadowRenderer!.GetShadowOffset();
    }

    private Size GetShadowSize(Size szOwner)
    {
        return m_objShadowRenderer!.GetShadowSize(szOwner);
    }

    /// <summary>
    /// Owner bounds (100,50,200,100) with the default renderer give (90,40,220,120).
    /// </summary>
    private Rectangle GetShadowBounds(Rectangle rcOwnerBounds)
    {
        var szShadow = GetShadowSize(rcOwnerBounds.Size);
        var ptOffset = GetShadowOffset();
        return new Rectangle(rcOwnerBounds.X + ptOffset.X, rcOwnerBounds.Y + ptOffset.Y, szShadow.Width, szShadow.Height);
    }

    private void UpdateBackgroundBitmapInternal()
    {
        var objOwner = Owner;
        if (objOwner != null)
        {
            var rcShadow = GetShadowBounds(objOwner.Bounds);
            using var graphics = CreateGraphics();
            // The background canvas is sized to the shadow bounds, then filled with the screen
            // pixels currently under them.
            using (GraphicsCanvas.Reallocate(graphics, ref m_objBackground, rcShadow.Size))
            {
                m_objBackground.Graphics.CopyFromScreen(rcShadow.GetTopLeft(), Point.Empty, rcShadow.Size);
            }
        }
    }

    private bool SupportsLayeredWindows
    {
        get => m_bSupportsLayeredWindows;
    }

    private bool SupportsAlphaShadow
    {
        // True when layered windows exist or no All bits are set; only then is the shadow bitmap
        // rebuilt, since the All-bit fallback paints plain gray.
        get => SupportsLayeredWindows || (ResizeMode & EShadowResizeMode.All) == 0;
    }

    private void Owner_Disposed(object? sender, EventArgs e)
    {
        var objOwner = (Form)sender!;
        if (objOwner != null)
        {
            // Detaching first removes the handlers from the owner; Dispose below repeats the
            // detach through Owner, which is harmless.
            DetachOwnerInternal(objOwner);
            Dispose();
        }
    }

    private void UpdateShadowRegionInternal(Size szOwnerSize)
    {
        var szShadow = GetShadowSize(szOwnerSize);
        var ptOffset = m_objShadowRenderer!.GetShadowOffset();
        // The owner's rectangle in shadow-window coordinates: offset (-10,-10) and a 200x100 owner
        // give (10,10,200,100).
        using var objRegion = new Region(new Rectangle(new Point(-ptOffset.X, -ptOffset.Y), szOwnerSize));
        var objWindowBounds = new Region(new Rectangle(Point.Empty, szShadow));
        // Excluding it from 0,0,220x120 leaves a 10-pixel frame, so the shadow window never covers
        // the owner.
        objWindowBounds.Exclude(objRegion);
        Region = objWindowBounds;
    }

    private void PaintShadowInternal()
    {
        if (SupportsLayeredWindows)
        {
            if (m_objShadow != null)
            {
                lock (m_objShadow)
                {
                    // The screen DC is the destination for UpdateLayeredWindow and is released in
                    // finally even if the call throws.
                    var intScreenDC = NativeMethods.GetDC(IntPtr.Zero);
                    try
                    {
                        // Constant alpha 255 with AC_SRC_ALPHA uses the bitmap's own per-pixel
                        // alpha unscaled.
                        var objBLEND = new NativeMethods.BLENDFUNCTION
                        {
                            BlendOp = NativeMethods.AC_SRC_OVER,
                            BlendFlags = (byte)0,
                            SourceConstantAlpha = 255,
                            AlphaFormat = NativeMethods.AC_SRC_ALPHA
                        };

                        // call win api to redraw shadow window
                        var szWindow = m_szShadow;
                        var ptSource = new Point();
                        var ptWindow = Location;
                        // Places the window at its current Location with size m_szShadow, copying
                        // the bitmap from its origin.
                        NativeMethods.UpdateLayeredWindow(ControlUtility.GetSafeHandle(this), intScreenDC, new NativeMethods.POINT(ptWindow), new NativeMethods.SIZE(szWindow),
                            m_objShadow.BitmapDC, new NativeMethods.POINT(ptSource), 0, ref objBLEND, NativeMethods.ULW_ALPHA);
                    }
                    finally
                    {
                        NativeMethods.ReleaseDC(IntPtr.Zero, intScreenDC);
                    }
                }
            }
        }
        else
        {
            // Invalidation leads to OnPaintBackground, which composes the shadow itself.
            Invalidate();
        }
    }

    private void UpdateShadowBitmapInternal(Size szOwner)
    {
        m_szShadow = GetShadowSize(szOwner);
        // For a zero or negative size the previous bitmap and size stay as they were.
        if (m_szShadow is { Width: > 0, Height: > 0 })
        {
            using var graphics = CreateGraphics();
            using (GraphicsCanvas.Reallocate(graphics, ref m_objShadow, m_szShadow))
            {
                // Clearing to transparent leaves the renderer's output as the bitmap's only
                // content.
                m_objShadow.Graphics!.Clear(Color.Transparent);
                m_objShadowRenderer!.RenderShadow(m_objShadow.Graphics, m_szShadow);
            }
        }
    }

    #region Overrides

    /// <inheritdoc />
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        if (!SupportsLayeredWindows)
        {
            var objGraphics = e.Graphics;
            // All-bit mode draws flat gray and uses neither bitmap.
            if ((m_intResizeMode & EShadowResizeMode.All) != 0)
            {
                objGraphics.Clear(Color.DarkGray);
            }
            else
            {
                // White, then the captured screen, then the shadow bitmap imitate a translucent
                // shadow over what lies behind.
                objGraphics.Clear(Color.White);
                if (m_objBackground != null)
                {
                    lock (m_objBackground)
                    {
                        m_objBackground.Render(objGraphics, Point.Empty, new Rectangle(Point.Empty, m_szShadow));
                    }
                }
                if (m_objShadow != null)
                {
                    lock (m_objShadow)
                    {
                        m_objShadow.Render(objGraphics, Point.Empty, new Rectangle(Point.Empty, m_szShadow));
                    }
                }
            }
        }

    }

    /// <inheritdoc />
    protected override void WndProc(ref Message m)
    {
        if (m.Msg == NativeMethods.WM_NCHITTEST)
        {
            // HTTRANSPARENT sends mouse hit testing to the window beneath, so clicks on the shadow
            // reach what is under it.
            m.Result = (IntPtr)NativeMethods.HTTRANSPARENT;
        }
        else
        {
            base.WndProc(ref m);
        }
    }

    /// <inheritdoc />
    protected override void Dispose(bool bIsDisposing)
    {
        // Guards repeated Dispose calls so resources are released once.
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                // The hook goes first so no more owner messages reach this form while it is torn
                // down.
                if (m_objNativeOwner != null)
                {
                    m_objNativeOwner.ReleaseHandle();
                    m_objNativeOwner = null;
                }

                var objOwner = Owner;
                if (objOwner != null)
                {
                    DetachOwnerInternal(objOwner);
                }

                if (m_objBackground != null)
                {
                    // The same locks as painting, so a bitmap is not disposed while it is being
                    // rendered.
                    lock (m_objBackground)
                    {
                        m_objBackground.Dispose();
                        m_objBackground = null;
                    }
                }

                if (m_objShadow != null)
                {
                    lock (m_objShadow)
                    {
                        m_objShadow.Dispose();
                        m_objShadow = null;
                    }
                }

                m_objShadowRenderer = null;
            }
        }
        base.Dispose(bIsDisposing);
    }
    #endregion

    #region OwnerNativeWindow Class

    /// <summary>
    /// Represents a native window event listener for <see cref="ShadowForm"/> owner window.
    /// </summary>
    private sealed class OwnerNativeWindow : NativeWindow
    {
        private readonly Form m_objOwner;
        private readonly ShadowForm m_objShadow;

        /// <summary>
        /// Initializes a new instance of the <see cref="OwnerNativeWindow"/> class.
        /// </summary>
        /// <param name="objOwner">The <see cref="Form" /> owner window.</param>
        /// <param name="objShadow">The <see cref="ShadowForm" /> shadow window instance.</param>
        public OwnerNativeWindow(Form objOwner, ShadowForm objShadow)
        {
            m_objOwner = objOwner;
            m_objShadow = objShadow;
            // Subclasses the owner window: WndProc below sees the owner's messages before
            // base.WndProc passes them on.
            AssignHandle(ControlUtility.GetSafeHandle(objOwner));
        }

        /// <inheritdoc />
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case NativeMethods.WM_WINDOWPOSCHANGING:
                {
                    // WINDOWPOS describes the owner's pending position, size and show state.
                    NativeMethods.WINDOWPOS objWP = Marshal.PtrToStructure<NativeMethods.WINDOWPOS>(m.LParam);
                    var szWindow = new Size(objWP.cx, objWP.cy);
                    // These flags mirror the owner's NOMOVE, NOSIZE, SHOWWINDOW and HIDEWINDOW for
                    // the shadow's own SetWindowPos.
                    var flags = (NativeMethods.SETWINDOWPOS_FLAGS)0;
                    var rcShadow = new Rectangle();

                    // When the owner does not move, rcShadow keeps X and Y at 0, but SWP_NOMOVE
                    // makes SetWindowPos ignore them.
                    if ((objWP.flags & NativeMethods.SWP_NOMOVE) != NativeMethods.SWP_NOMOVE)
                    {
                        var ptOffset = m_objShadow.GetShadowOffset();
                        rcShadow.X = objWP.x + ptOffset.X;
                        rcShadow.Y = objWP.y + ptOffset.Y;
                    }
                    else
                    {
                        flags |= NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOMOVE;
                    }

                    if ((objWP.flags & NativeMethods.SWP_NOSIZE) != NativeMethods.SWP_NOSIZE)
                    {
                        // A 300x200 owner gives a 320x220 shadow with the default renderer.
                        rcShadow.Size = m_objShadow.GetShadowSize(szWindow);
                    }
                    else
                    {
                        flags |= NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOSIZE;
                    }

                    // On show, a change that keeps position or size would leave the shadow with
                    // partial geometry, so its full bounds come from the owner's current Bounds.
                    if ((objWP.flags & NativeMethods.SWP_SHOWWINDOW) == NativeMethods.SWP_SHOWWINDOW)
                    {
                        if (!m_objShadow.SupportsLayeredWindows && (m_objShadow.ResizeMode & EShadowResizeMode.All) == 0)
                        {
                            // The screen is captured before the owner's message runs, while the
                            // shadow's bounds on screen still show what lies behind.
                            m_objShadow.UpdateBackgroundBitmapInternal();
                        }

                        flags |= NativeMethods.SETWINDOWPOS_FLAGS.SWP_SHOWWINDOW;
                        if ((objWP.flags & (NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOMOVE | NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOSIZE)) != 0)
                        {
                            var rcWindowBounds = m_objOwner.Bounds;
                            rcShadow = m_objShadow.GetShadowBounds(rcWindowBounds);

                            // ReSharper disable BitwiseOperatorOnEnumWithoutFlags

                            flags &= ~(NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOMOVE | NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOSIZE);

                            // ReSharper restore BitwiseOperatorOnEnumWithoutFlags

                            if (m_objShadow.SupportsAlphaShadow)
                            {
                                m_objShadow.UpdateShadowBitmapInternal(rcWindowBounds.Size);
                            }

                            m_objShadow.PaintShadowInternal();

                            // Bitmap, paint and region all use the owner's current size here, not
                            // the WINDOWPOS size.
                            m_objShadow.UpdateShadowRegionInternal(rcWindowBounds.Size);
                        }
                    }
                    else if ((objWP.flags & NativeMethods.SWP_HIDEWINDOW) == NativeMethods.SWP_HIDEWINDOW)
                    {
                        flags |= NativeMethods.SETWINDOWPOS_FLAGS.SWP_HIDEWINDOW;
                    }

                    // The owner handles its change before the shadow follows.
                    base.WndProc(ref m);

                    // resize shadow window
                    if (m_objShadow.IsHandleCreated)
                    {
                        // SWP_NOSENDCHANGING keeps the shadow from sending its own
                        // WM_WINDOWPOSCHANGING, and SWP_NOACTIVATE leaves focus with the owner;
                        // repainting is done explicitly below, hence SWP_NOREDRAW.
                        NativeMethods.SetWindowPos(ControlUtility.GetSafeHandle(m_objShadow), IntPtr.Zero, rcShadow.X, rcShadow.Y, rcShadow.Width, rcShadow.Height,
                            flags | NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOREDRAW | NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOACTIVATE | NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOOWNERZORDER | NativeMethods.SETWINDOWPOS_FLAGS.SWP_NOSENDCHANGING);
                    }

                    // After a resize, the bitmap is rebuilt, repainted and the region cut to the
                    // new owner size.
                    if ((objWP.flags & NativeMethods.SWP_NOSIZE) != NativeMethods.SWP_NOSIZE)
                    {
                        if (m_objShadow.SupportsAlphaShadow)
                        {
                            m_objShadow.UpdateShadowBitmapInternal(szWindow);
                        }

                        m_objShadow.PaintShadowInternal();
                        m_objShadow.UpdateShadowRegionInternal(szWindow);
                    }

                    break;
                }
                case NativeMethods.WM_NCACTIVATE:
                {
                    // An activation change repaints the existing bitmap without resizing; before
                    // the shadow's handle exists there is nothing to paint.
                    if (m_objShadow.IsHandleCreated)
                    {
                        m_objShadow.PaintShadowInternal();
                    }

                    base.WndProc(ref m);
                    break;
                }
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
    #endregion
}
