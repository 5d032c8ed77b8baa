#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Privivan.Drawing;
using Privivan.Windows.Win32;

#endregion

namespace Privivan.Ui.Forms {
//####################################################################################################
/// <summary>
/// Represents a custom control which uses visual styles.
/// </summary>
public abstract class VisualStyleControl : DragDropControl {
    #region Constants
    //################################################################################
    /// <summary>
    /// Default value for <see cref="BorderStyle"/>
    /// </summary>
    public const BorderStyle DefaultBorderStyle = BorderStyle.Fixed3D;
    #endregion
    //################################################################################
    #region Variables
    //################################################################################
    /// <summary>
    /// The border sizes.
    /// </summary>
    private Padding m_objBorders;
    /// <summary>
    /// Indicates if the mouse is over the control.
    /// </summary>
    private Boolean m_bIsHover;
    /// <summary>
    /// Backing store for <see cref="BorderStyle"/>.
    /// </summary>
    private BorderStyle m_intBorderStyle = DefaultBorderStyle;
    #endregion
    //################################################################################
    #region Constructors
    //################################################################################
    /// <summary>
    /// Initializes a new instance of the <see cref="VisualStyleControl"/> class.
    /// </summary>
    protected VisualStyleControl()
      : base() {
      // Painting is done entirely by this control, double buffered, with background erase folded
      // into WM_PAINT, and a resize repaints the whole client area.
      this.SetStyle(ControlStyles.UserPaint
        | ControlStyles.ResizeRedraw
        | ControlStyles.SupportsTransparentBackColor
        | ControlStyles.AllPaintingInWmPaint
        | ControlStyles.OptimizedDoubleBuffer
        , true);
    }
    #endregion
    //################################################################################
    #region Properties
    //################################################################################
    /// <summary>
    /// Gets a value indicating if this control supports visual style.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected virtual Boolean SupportsVisualStyle {
      get { return true; }
    }
    //################################################################################
    /// <summary>
    /// Gets the required element to make rendering.
    /// </summary>
    /// <value>
    /// The element.
    /// </value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected virtual VisualStyleElement ThemeElement {
      // The checks run in a fixed order: disabled wins over everything, then read-only, then
      // hover, then focus. So a hovered read-only control still draws as read-only, and a focused
      // control under the mouse draws as hot.
      get {
        if (this.Enabled) {
          if (this.IsReadOnly) {
            return VisualStyleElement.TextBox.TextEdit.ReadOnly;
          } else if (this.IsHover) {
            return VisualStyleElement.TextBox.TextEdit.Hot;
          } else if (this.Focused) {
            return VisualStyleElement.TextBox.TextEdit.Focused;
          } else {
            return VisualStyleElement.TextBox.TextEdit.Normal;
          }
        } else {
          return VisualStyleElement.TextBox.TextEdit.Disabled;
        }
      }
    }
    //################################################################################
    /// <summary>
    /// Gets a value indicating if this instance is read only.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
    /// </value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected virtual Boolean IsReadOnly {
      get { return false; }
    }
    //################################################################################
    /// <summary>
    /// Gets a value indicating if the mouse mouse is hove the control.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if the mouse is over the control; otherwise, <c>false</c>.
    /// </value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected virtual Boolean IsHover {
      get { return m_bIsHover; }
    }
    //################################################################################
    /// <summary>
    /// When overridden in a derived class, gets the required creation parameters when the control handle is created.
    /// </summary>
    /// <value></value>
    /// <returns>
    /// A <see cref="T:CreateParams"/> containing the required creation parameters when the handle to the control is created.
    /// </returns>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected override CreateParams CreateParams {
      get {
        CreateParams objCreateParams = base.CreateParams;

        // add or remove border
        if (this.SupportsBorderStyle) {
          // 0x800000 is WS_BORDER, a flat single line, and 0x200 is WS_EX_CLIENTEDGE, the sunken
          // edge. Each case sets at most one of them and clears the other.
          switch (this.BorderStyle) {
            case BorderStyle.FixedSingle:
              objCreateParams.Style |= 0x800000;
              objCreateParams.ExStyle &= (~0x200);
              break;
            case BorderStyle.Fixed3D:
              // When themes are available, Fixed3D leaves both bits as the base set them. The
              // themed border is then drawn in the non-client area by the WM_NCCALCSIZE and
              // WM_NCPAINT handling instead of a native edge.
              if (this.SupportsVisualStyle && VisualStyleRendererUtility.IsSupported) {
                break;
              }
              // Without theme support, Fixed3D falls back to the native sunken client edge.
              objCreateParams.Style &= (~0x800000);
              objCreateParams.ExStyle |= 0x200;
              break;
            default:
              objCreateParams.Style &= (~0x800000);
              objCreateParams.ExStyle &= (~0x200);
              break;
          }
        } else {
          objCreateParams.Style &= (~0x800000);
          objCreateParams.ExStyle &= (~0x200);
        }

        // return create parameters
        return objCreateParams;
      }
    }
    //################################################################################
    /// <summary>
    /// Gets a value indicating if this control supports border style.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected virtual Boolean SupportsBorderStyle {
      get { return true; }
    }
    //################################################################################
    /// <summary>
    /// Gets or sets the border style.
    /// </summary>
    /// <value>
    /// The border style.
    /// </value>
    [DefaultValue(DefaultBorderStyle)]
    [Category("Appearance")]
    public virtual BorderStyle BorderStyle {
      get { return m_intBorderStyle; }
      set {
        // Assigning the same value does nothing, so the handle is not recreated and no event is
        // raised.
        if (m_intBorderStyle != value) {
          m_intBorderStyle = value;
          // The window handle is recreated before listeners are told of the change, so handlers
          // already see the new border.
          UpdateVisualStyles();
          OnBorderStyleChanged(EventArgs.Empty);
        }
      }
    }
    //################################################################################
    /// <summary>
    /// Updates the visual styles.
    /// </summary>
    protected void UpdateVisualStyles() {
      this.UpdateStyles();
      // Window style bits read from CreateParams only fully apply to a new handle. Recreating it
      // also sends WM_NCCALCSIZE again, so the border size is measured anew.
      this.RecreateHandle();
    }
    #endregion
    //################################################################################
    #region Events
    //################################################################################
    /// <summary>
    /// Occurs when the <see cref="BorderStyle"/> property is changed.
    /// </summary>
    [field: NonSerialized]
    public event EventHandler BorderStyleChanged;

    //################################################################################
    /// <summary>
    /// Raises the <see cref="BorderStyleChanged"/> event.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected virtual void OnBorderStyleChanged(EventArgs e) {
      if (this.BorderStyleChanged != null)
        this.BorderStyleChanged(this, e);
    }
    #endregion
    //################################################################################
    #region Methods
    //################################################################################
    /// <summary>
    /// Processes Windows messages.
    /// </summary>
    /// <param name="m">The Windows <see cref="T:Message"/> to process.</param>
    protected override void WndProc(ref Message m) {
      // let base process
      base.WndProc(ref m);

      // handle messages
      switch (m.Msg) {
        //------------------------------------------------------------
        // WM_NCCALCSIZE
        //------------------------------------------------------------
        case 0x0083:
          // The base has already computed the non-client area. When the themed border is active,
          // that result is replaced by one made from the theme's own border thickness.
          if (this.IsVisualStyleBorder) {
            VisualStyleRenderer objRenderer = VisualStyleRendererUtility.GetRenderer(this.ThemeElement);

            // get context
            IntPtr intWnd = m.HWnd;
            // A window DC is needed because the theme metrics are queried on a device context for
            // this window. It is released in finally even if measuring throws.
            IntPtr intContext = NativeMethods.GetWindowDC(intWnd);
            try {
              using (Graphics objGraphics = Graphics.FromHdc(intContext)) {
                // compute border size
                Rectangle objBackground = new Rectangle(100, 100, 100, 100);
                // Only the difference between the rectangle and its content matters; the 100x100
                // rectangle at 100,100 is just a probe. For example, a content rectangle of
                // 101,101 to 199,199 gives a padding of 1 on every side.
                Rectangle objContent = objRenderer.GetBackgroundContentRectangle(objGraphics, objBackground);
                // The padding is cached here and reused by WM_NCPAINT and SizeFromClientSize.
                // Until this message has run, it stays empty and the border size counts as zero.
                m_objBorders = new Padding(objContent.Left - objBackground.Left, objContent.Top - objBackground.Top,
                  objBackground.Right - objContent.Right, objBackground.Bottom - objContent.Bottom);

                // update size
                CustomBorderControlUtility.WmNcCalcSize(m_objBorders, ref m);
              }
            } finally {
              NativeMethods.ReleaseDC(intWnd, intContext);
            }
          }
          break;
        //------------------------------------------------------------
        // WM_NCPAINT
        //------------------------------------------------------------
        case 0x0085:
          if (this.IsVisualStyleBorder) {
            // Painting uses the padding measured at the last WM_NCCALCSIZE, so a theme whose
            // border width changes needs a new calc-size before it draws correctly.
            CustomBorderControlUtility.WmNcPaint(m_objBorders, delegate(NcPaintEventArgs e) {
              // The element is fetched on every paint, so hover, focus, read-only and disabled
              // changes show up after the non-client area is invalidated.
              VisualStyleRenderer objRenderer = VisualStyleRendererUtility.GetRenderer(this.ThemeElement);
              Rectangle objBounds = new Rectangle(Point.Empty, e.WindowSize);
              Graphics objGraphics = e.Graphics;

              // draw transparent background
              if (objRenderer.IsBackgroundPartiallyTransparent()) {
                // Some theme parts are partly transparent, and the parent's background is painted
                // first so the corners show through instead of staying unpainted.
                objRenderer.DrawParentBackground(objGraphics, objBounds, this);
              }

              // draw visual style background
              objRenderer.DrawBackground(objGraphics, objBounds);
            }, ref m);
          }
          break;
        //------------------------------------------------------------
        // WM_THEMECHANGED
        //------------------------------------------------------------
        case 0x031A:
          // A theme switch can change whether themes are supported at all, which changes the
          // border bits chosen in CreateParams.
          this.UpdateStyles();
          break;
      }
    }
    //################################################################################
    /// <summary>
    /// Gets a value indicating if this control supports the visual style border and if that border will be used.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected virtual Boolean IsVisualStyleBorder {
      get {
        // check if visual style is supported
        if (this.SupportsBorderStyle && this.BorderStyle == BorderStyle.Fixed3D
          && this.SupportsVisualStyle && VisualStyleRendererUtility.IsElementSupported(this.ThemeElement)) {
          return true;
        }

        // no border
        return false;
      }
    }
    //################################################################################
    /// <summary>
    /// Retrieves the <see cref="Size"/> of a rectangular area into which a control can be fit.
    /// </summary>
    /// <param name="szClientSize">The custom-area <see cref="Size"/>, which the rectangular area wraps.</param>
    /// <returns>
    /// A <see cref="Size"/> ordered pair, representing the width and height of a rectangle.
    /// </returns>
    protected override Size SizeFromClientSize(Size szClientSize) {
      // Adds the cached padding size, meaning left plus right and top plus bottom. With 1 pixel on
      // each side, a 100x20 client area becomes 102x22.
      if (this.IsVisualStyleBorder) {
        Size szBorderDiff = this.GetVisualStyleBorderSize();

        // update size
        szClientSize += szBorderDiff;
        return szClientSize;
      }

      // no visual style border
      return base.SizeFromClientSize(szClientSize);
    }
    //################################################################################
    /// <summary>
    /// Gets the border size.
    /// </summary>
    protected Size GetBorderSize() {
      // Passing an empty client size leaves only the border thickness, whether it is themed or
      // native.
      return SizeFromClientSize(Size.Empty);
    }
    //################################################################################
    /// <summary>
    /// Gets the visual style border size.
    /// </summary>
    protected Size GetVisualStyleBorderSize() {
      return m_objBorders.Size;
    }
    //################################################################################
    /// <summary>
    /// Gets the preferred size for this control.
    /// </summary>
    /// <param name="szProposedSize">The size to display.</param>
    public override Size GetPreferredSize(Size szProposedSize) {
      // The proposed size is treated as the client size, so the result is that size plus the
      // border. An empty proposal returns just the border.
      Size szBorderDiff = this.GetBorderSize();

      // update size
      szProposedSize += szBorderDiff;
      return szProposedSize;
    }
    //################################################################################
    /// <summary>
    /// Raises the <see cref="Control.MouseEnter"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnMouseEnter(EventArgs e) {
      m_bIsHover = true;
      // Only the non-client border is invalidated, so the hot state is redrawn without repainting
      // the client area.
      CustomBorderControlUtility.InvalidateNonClient(this, false);
      base.OnMouseEnter(e);
    }
    //################################################################################
    /// <summary>
    /// Raises the <see cref="Control.MouseLeave"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnMouseLeave(EventArgs e) {
      m_bIsHover = false;
      CustomBorderControlUtility.InvalidateNonClient(this, false);
      base.OnMouseLeave(e);
    }
    //################################################################################
    /// <summary>
    /// Raises the <see cref="Control.GotFocus"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnGotFocus(EventArgs e) {
      // Focus changes the element from Normal to Focused, so the border has to be redrawn.
      CustomBorderControlUtility.InvalidateNonClient(this, false);
      base.OnGotFocus(e);
    }
    //################################################################################
    /// <summary>
    /// Raises the <see cref="Control.LostFocus"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnLostFocus(EventArgs e) {
      CustomBorderControlUtility.InvalidateNonClient(this, false);
      base.OnLostFocus(e);
    }
    //################################################################################
    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="VisualStyleControl"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="bIsDisposing">If set to <see langword="true"/> then this method has been called by code, 
    /// else it has been called by runtime from inside the finalizer and you should not reference 
    /// other objects. Only unmanaged resources can be disposed.</param>
    protected override void Dispose(Boolean bIsDisposing) {
      // The event list is cleared only once, on an explicit dispose.
      if (!this.IsDisposed) {
        if (bIsDisposing) {
          // cleanup
          this.BorderStyleChanged = null;
        }
      }

      // let base dispose
      base.Dispose(bIsDisposing);
    }
    #endregion
    //################################################################################
  }
  //####################################################################################################
}
