using Privivan.Drawing;
using System.ComponentModel;
using System.Drawing;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
  /// <summary>
  /// Provides a specialized control that draws a rounded speech balloon around its content.
  /// </summary>
  public class SpeechBalloonControl : HelpBox
  {
    /// <summary>
    /// The default border color.
    /// </summary>
    public static readonly Color DefaultBorderColor = Color.White;

    /// <summary>
    /// The default background color.
    /// </summary>
    public static readonly Color DefaultBackColor = Color.Transparent;

    /// <summary>
    /// The default tail size.
    /// </summary>
    public static readonly Size DefaultTailSize = new Size(18, 20);

    /// <summary>
    /// The default background color.
    /// </summary>
    public static readonly Color DefaultBalloonColorFrom = Color.Green;

    /// <summary>
    /// The default background color.
    /// </summary>
    public static readonly Color DefaultBalloonColorTo = Color.DarkGreen;

    /// <summary>
    /// The string representing the default balloon 'from' color.
    /// </summary>
    public const string DefaultBalloonColorFromString = "Green";

    /// <summary>
    /// The string representing the default balloon 'to' color.
    /// </summary>
    public const string DefaultBalloonColorToString = "DarkGreen";

    /// <summary>
    /// The default shadow type.
    /// </summary>
    public const ESpeechBalloonShadow DefaultShadowType = ESpeechBalloonShadow.None;
    
    /// <summary>
    /// The default corner size.
    /// </summary>
    public const int DefaultBalloonCornerSize = 10;

    /// <summary>
    /// The default tail edge offset.
    /// </summary>
    public const int DefaultTailEdgeOffset = 15;


    
    /// <summary>
    /// Offscreen canvas holding the prepared balloon background; it is rebuilt on layout and when
    /// Enabled changes, and copied out in OnPaintBackground.
    /// </summary>
    private GraphicsCanvas m_objRender;

    private ESpeechBalloonTailLocation m_intTailLocation = ESpeechBalloonTailLocation.LeftNear;
    private Size m_szTailSize = DefaultTailSize;
    private int m_intBallonCornerSize = DefaultBalloonCornerSize;
    private int m_intTailEdgeOffset = DefaultTailEdgeOffset;
    /// <summary>
    /// Gradient start colour; when disabled, it is drawn as a light grey version.
    /// </summary>
    private Color m_intBalloonColorFrom = DefaultBalloonColorFrom;
    private Color m_intBalloonColorTo = DefaultBalloonColorTo;
    private ESpeechBalloonShadow m_intShadowType = DefaultShadowType;
    

    /// <summary>
    /// Occurs when the value of the <see cref="TailLocation"/> property changed.
    /// </summary>
    [field: NonSerialized()]
    public event EventHandler TailLocationChanged;

    /// <summary>
    /// Occurs when the value of the <see cref="TailSize"/> property changed.
    /// </summary>
    [field: NonSerialized()]
    public event EventHandler TailSizeChanged;

    /// <summary>
    /// Occurs when the value of the <see cref="BallonCornerSize"/> property changed.
    /// </summary>
    [field: NonSerialized()]
    public event EventHandler BallonCornerSizeChanged;

    /// <summary>
    /// Occurs when the value of the <see cref="TailEdgeOffset"/> property changed.
    /// </summary>
    [field: NonSerialized()]
    public event EventHandler TailEdgeOffsetChanged;

    /// <summary>
    /// Occurs when the value of the <see cref="BalloonColorFrom"/> property changed.
    /// </summary>
    [field: NonSerialized()]
    public event EventHandler BalloonColorFromChanged;

    /// <summary>
    /// Occurs when the value of the <see cref="BalloonColorTo"/> property changed.
    /// </summary>
    [field: NonSerialized()]
    public event EventHandler BalloonColorToChanged;

    /// <summary>
    /// Occurs when the value of the <see cref="ShadowType"/> property changed.
    /// </summary>
    [field: NonSerialized()]
    public event EventHandler ShadowTypeChanged;


    /// <summary>
    /// Initializes a new instance of the <see cref="SpeechBalloonControl"/> class.
    /// </summary>
    public SpeechBalloonControl()      
    {
      // Selectable, so the balloon can take focus; TabStop is made visible in the designer for the
      // same use.
      this.SetStyle(ControlStyles.Selectable, true);
    
      BorderColor = DefaultBorderColor;
      BackColor = DefaultBackColor;
    }

    /// <summary>
    /// Raises the <see cref="Control.EnabledChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);

      // The disabled look uses grey colours baked into the bitmap, so the bitmap must be rebuilt
      // before the repaint.
      CreateBackgroundBitmap();
      this.Invalidate();
    }

    /// <summary>
    /// Gets or sets the border style for the <see cref="HelpBox"/>.
    /// </summary>    
    [System.ComponentModel.DefaultValue(BorderStyle.None)]    
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override BorderStyle BorderStyle
    {
      get
      {
        // The balloon outline takes the place of the standard border, so this always returns None
        // and setting it does nothing.
        return BorderStyle.None;
      }
      set
      {
        // Gets ignored
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to use the coorsponding control's border instead
    /// of the <see cref="HelpBox"/>'s own <see cref="BorderStyle"/> property.
    /// </summary>
    [System.ComponentModel.DefaultValue(BorderStyle.None)]
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override bool UseControlBorderStyle
    {
      get
      {
        // Always true, so the inherited border handling never draws a frame around the balloon.
        return true;
      }
      set
      {
        // Gets ignored!
      }
    }

    /// <summary>
    /// Gets a value whether the control supports visual styles (see <see cref="VisualStyleRenderer"/>).
    /// </summary>
    protected override bool SupportsVisualStyle
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets a value whether the control supports borders.
    /// </summary>
    protected override bool SupportsBorderStyle
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can give the focus to this control using the TAB key.
    /// </summary>
    /// <returns>true if the user can give the focus to the control using the TAB key; otherwise, false. The default is false.</returns>
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Always)]    
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public new bool TabStop
    {
      get
      {
        return base.TabStop;
      }
      set
      { 
        base.TabStop = value;
      }
    }

    /// <summary>
    /// Gets or sets the tail location.
    /// </summary>
    [System.ComponentModel.DefaultValue(ESpeechBalloonTailLocation.LeftNear)]
    public ESpeechBalloonTailLocation TailLocation
    {
      get
      {
        return m_intTailLocation;
      }
      set
      {
        if (value != m_intTailLocation)
        {
          m_intTailLocation = value;
          // Each balloon setter calls AdjustSize before raising its event, so handlers see the
          // size after the change.
          AdjustSize();
          OnTailLocationChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="TailLocationChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnTailLocationChanged(EventArgs e)
    {
      if (this.TailLocationChanged != null)
        this.TailLocationChanged(this, e);
    }

    /// <summary>
    /// Gets or sets the tail size.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(Size), "18, 20")]
    public Size TailSize
    {
      get
      {
        return m_szTailSize;
      }
      set
      {
        if (value != m_szTailSize)
        {
          m_szTailSize = value;
          AdjustSize();
          OnTailSizeChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="TailSizeChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnTailSizeChanged(EventArgs e)
    {
      if (this.TailSizeChanged != null)
        this.TailSizeChanged(this, e);
    }

    /// <summary>
    /// Gets or sets the color From for the speech balloon.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(Color), DefaultBalloonColorFromString)]
    public Color BalloonColorFrom
    {
      get
      {
        return m_intBalloonColorFrom;
      }
      set
      {
        if (value != m_intBalloonColorFrom)
        {
          m_intBalloonColorFrom = value;
          // A colour change also goes through AdjustSize, which gets a fresh layout and so a
          // bitmap drawn in the new colour.
          AdjustSize();
          OnBalloonColorFromChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="BalloonColorFromChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnBalloonColorFromChanged(EventArgs e)
    {
      if (this.BalloonColorFromChanged != null)
        this.BalloonColorFromChanged(this, e);
    }

    /// <summary>
    /// Gets or sets the color To for the speech balloon.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(Color), DefaultBalloonColorToString)]
    public Color BalloonColorTo
    {
      get
      {
        return m_intBalloonColorTo;
      }
      set
      {
        if (value != m_intBalloonColorTo)
        {
          m_intBalloonColorTo = value;
          AdjustSize();
          OnBalloonColorToChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="BalloonColorToChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnBalloonColorToChanged(EventArgs e)
    {
      if (this.BalloonColorToChanged != null)
        this.BalloonColorToChanged(this, e);
    }

    /// <summary>
    /// Gets or sets the border color.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(Color), "White")]
    public override Color BorderColor
    {
      get
      {
        return base.BorderColor;
      }
      set
      {
        base.BorderColor = value;                
      }
    }

    /// <summary>
    /// Gets or sets the background color for the control.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(Color), "Transparent")]
    public override Color BackColor
    {
      get
      {
        return base.BackColor;
      }
      set
      {
        base.BackColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the shadow type.
    /// </summary>    
    public ESpeechBalloonShadow ShadowType
    {
      get
      {
        return m_intShadowType;
      }
      set
      {
        if (value != m_intShadowType)
        {
          m_intShadowType = value;
          AdjustSize();
          OnShadowTypeChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="ShadowTypeChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnShadowTypeChanged(EventArgs e)
    {
      if (this.ShadowTypeChanged != null)
        this.ShadowTypeChanged(this, e);
    }

    /// <summary>
    /// Gets or sets the size of the corner for the speech balloon.
    /// </summary>
    [System.ComponentModel.DefaultValue(DefaultBalloonCornerSize)]
    public int BalloonCornerSize
    {
      get
      {
        return m_intBallonCornerSize;
      }
      set
      {
        if (value != m_intBallonCornerSize)
        {
          m_intBallonCornerSize = value;
          AdjustSize();
          OnBalloonCornerSizeChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="BallonCornerSizeChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnBalloonCornerSizeChanged(EventArgs e)
    {
      if (this.BallonCornerSizeChanged != null)
        this.BallonCornerSizeChanged(this, e);
    }

    /// <summary>
    /// Gets or sets the tail edge offset. The offset from the speech balloons bottom (or left) edge, if
    /// <see cref="SpeechBalloonControl.TailLocation"/> is <see cref="ESpeechBalloonTailLocation.BottomCenter"/> (or <see cref="ESpeechBalloonTailLocation.LeftCenter"/>).
    /// </summary>
    [System.ComponentModel.DefaultValue(DefaultTailEdgeOffset)]
    public int TailEdgeOffset
    {
      get
      {
        return m_intTailEdgeOffset;
      }
      set
      {
        if (value != m_intTailEdgeOffset)
        {
          m_intTailEdgeOffset = value;
          AdjustSize();
          OnTailEdgeOffsetChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="TailEdgeOffsetChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnTailEdgeOffsetChanged(EventArgs e)
    {
      if (this.TailEdgeOffsetChanged != null)
        this.TailEdgeOffsetChanged(this, e);
    }

    #region protected override void Dispose( bool bIsDisposing )

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="bIsDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose( bool bIsDisposing )
    {
      // The IsDisposed guard keeps a second Dispose call from disposing the canvas again.
      if (!IsDisposed)
      {
        if (bIsDisposing)
        {
          if (m_objRender != null)
          {
            // The canvas owns the bitmap and graphics, so it is released here rather than left for
            // finalization.
            m_objRender.Dispose();
            m_objRender = null;
          }

          TailLocationChanged = null;
          TailSizeChanged = null;
          BalloonColorFromChanged = null;
          BalloonColorToChanged = null;
          ShadowTypeChanged = null;
          BallonCornerSizeChanged = null;
          TailEdgeOffsetChanged = null;
        }        
      }

      base.Dispose (bIsDisposing);
    }

    #endregion

    #region protected override void OnPaintBackground( PaintEventArgs e )

    /// <summary>
    /// Raises the <see cref="Control.PaintBackground"/> event.
    /// </summary>
    /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
    protected override void OnPaintBackground( PaintEventArgs e )
    {
      // Nothing is drawn until the first layout has created the canvas, and then the area stays
      // unpainted.
      if (m_objRender != null)
        m_objRender.Render( e );
    }

    #endregion

    #region private void CreateBackgroundBitmap()

    /// <summary>
    /// Creates the background bitmap.
    /// </summary>
    private void CreateBackgroundBitmap()
    {
      // PERFORMANCE:
      // Render our background to a surface bitmap owned by the canvas only for this control.
      // This gets rendered afterwards in OnPaintBackground.
      // See also MSDN 2.0
      // http://msdn2.microsoft.com/en-us/library/system.drawing.graphics.backbuffer.aspx 

      // Use the full client area for the background image

      Rectangle rcClient = this.ClientRectangle;
      // A zero-sized client area cannot back a bitmap, so the old canvas is kept and no redraw is
      // done.
      if (rcClient.Width > 0 && rcClient.Height > 0)
      {
        // Reallocate may replace the canvas to fit the current size; the using block disposes only
        // what it returns, not the canvas field.
        using (GraphicsCanvas.Reallocate(this, ref m_objRender))
        {

          Graphics g = m_objRender.Graphics;

          // Graphics state is saved and restored so the smoothing set by PrepareGraphics does not
          // stay on the shared canvas.
          GraphicsState objState = g.Save();
          try
          {            
            PrepareGraphics(g);

            // Copies the parent's background first, so transparent areas outside the balloon show
            // what lies beneath.
            GraphicsFactory.PaintTransparentBackground(this, g, ref rcClient);
            
            bool bEnabled = this.Enabled;

            // When disabled, the gradient colours are turned grey and lightened, and the border is
            // turned grey only.
            GraphicsFactory.PaintRoundedSpeechBubble(g,
              ref rcClient,
              this.BalloonCornerSize,
              bEnabled ? this.BalloonColorFrom : ControlPaint.Light(ColorUtility.ColorToGrayScale(this.BalloonColorFrom)),
              bEnabled ? this.BalloonColorTo : ControlPaint.Light(ColorUtility.ColorToGrayScale(this.BalloonColorTo)),              
              bEnabled ? this.BorderColor : ColorUtility.ColorToGrayScale(this.BorderColor),
              this.TailLocation,
              this.TailSize,
              this.TailEdgeOffset,
              this.ShadowType,
              this.RenderBorderSize
              );
          }
          finally
          {
            g.Restore(objState);
          }
       }

      }
    }
    #endregion

    #region protected override Rectangle GetDisplayRectangle( Rectangle rcClient )

    /// <summary>
    /// Gets the display rectangle within a specified parent rectangle.
    /// </summary>
    /// <param name="rcClient">The client rectangle.</param>        
    /// <returns>Returns a rectangle that defines the display region contained with the passed rectangle
    /// minus any borders.</returns>
    protected override Rectangle GetDisplayRectangle( Rectangle rcClient )
    {            
      // The tail area is removed first and the border width next, so the children sit inside the
      // balloon body.
      RectangleF rcBalloon = base.GetDisplayRectangle( rcClient );
      // Example: with a left tail of 18 by 20 and a 1 pixel border, the usable area loses at least
      // 19 pixels on that side.
      rcBalloon = GraphicsPathFactory.GetSpeechBalloonInnerBounds(ref rcBalloon, this.TailLocation, this.TailSize);
      // Deflate for the balloon borders
      rcBalloon = GraphicsPathFactory.GetSpeechBalloonInnerBounds(rcBalloon, this.TailLocation, this.RenderBorderSize);

      return Rectangle.Round(rcBalloon);
    }

    #endregion

    #region protected override Size GetHelpBoxSize(FixedSizeArgs e)

    /// <summary>
    /// Gets the default size for a <see cref="HelpBox"/> instance based on the specified
    /// size constraint.
    /// </summary>
    /// <param name="e">Describes the preferred size constraint and <see cref="FixedSizeArgs.DisplaySize"/>.</param>
    /// <remarks>
    /// <para>
    /// The specified <see cref="FixedSizeArgs.DisplaySize"/> is the already occupied size (available size)
    /// for the <see cref="HelpBox"/>.
    /// </para>
    /// <para>
    /// Set the corresponding <see cref="EFixedSizeLayoutOptions"/> flags in the <see cref="FixedSizeArgs.LayoutUpdated"/>
    /// if the <see cref="HelpBox"/> "wants" to change its size because of width or height.
    /// </para>
    /// <para>
    /// If the <see cref="HelpBox"/> wants to change width or height it will <b>not</b> receive
    /// the corresponding <paramref name="e">size constraint</paramref> but instead a free size constraint.
    /// </para>
    /// </remarks>
    /// <returns>The preferred size for the <see cref="HelpBox"/>.</returns>
    protected override Size GetHelpBoxSize(FixedSizeArgs e)
    {
      // Because the 'tail' is displayed around the corners
      // We must 'increase' our available width and height
      // so that the receiver is free to 'grow'

      switch (this.ShadowType)
      {
        case ESpeechBalloonShadow.None:
          break;
        default:
          // A shadow takes 5 pixels of width here, matching the 5 pixels of height added at the
          // end.
          e.DisplaySize = new Size(e.DisplaySize.Width - 5, e.DisplaySize.Height);
          break;
      }


      int intBorder = this.RenderBorderSize;

      // A tail on the left or right takes its height plus the border from the available width
      // before the base measures the content.
      switch (this.TailLocation)
      {
        case ESpeechBalloonTailLocation.LeftFar:
        case ESpeechBalloonTailLocation.LeftCenter:
        case ESpeechBalloonTailLocation.LeftNear:
        case ESpeechBalloonTailLocation.RightFar:
        case ESpeechBalloonTailLocation.RightCenter:
        case ESpeechBalloonTailLocation.RightNear:
          // Example: 200 pixels available, a tail height of 20 and a border of 1 leave 179 pixels
          // for the text.
          e.DisplaySize = new Size(e.DisplaySize.Width - ( this.TailSize.Height + intBorder ), e.DisplaySize.Height);
          break;        
      }
      
      Size szProposed = base.GetHelpBoxSize(e);
      
      // A tail on the top or bottom is added to the measured height instead, because the base
      // sizes the height freely.
      switch (this.TailLocation)
      {
        case ESpeechBalloonTailLocation.BottomCenter:
        case ESpeechBalloonTailLocation.BottomNear:
        case ESpeechBalloonTailLocation.BottomFar:
          szProposed.Height += this.TailSize.Height + intBorder;
          break;
        case ESpeechBalloonTailLocation.TopCenter:
        case ESpeechBalloonTailLocation.TopNear:
        case ESpeechBalloonTailLocation.TopFar:
          szProposed.Height += this.TailSize.Height + intBorder;
          break;        
      }

      // Example: 80 pixels of content, a bottom tail of 20, a 1 pixel border and a shadow give 106
      // pixels.
      switch (this.ShadowType)
      {
        case ESpeechBalloonShadow.None:
          break;
        default:
          szProposed.Height += 5;
          break;
      }

      return szProposed;
    }   

    
    
    #endregion

    #region protected override void OnLayout( LayoutEventArgs e )

    /// <summary>
    /// Raises the <see cref="Control.Layout"/> event.
    /// </summary>
    /// <param name="e">The <see cref="LayoutEventArgs"/> instance containing the event data.</param>
    protected override void OnLayout(LayoutEventArgs e)
    {
      // Base layout runs first so that ClientRectangle is current before the background is drawn.
      base.OnLayout(e);
      CreateBackgroundBitmap();
    }

    #endregion
  }
}
