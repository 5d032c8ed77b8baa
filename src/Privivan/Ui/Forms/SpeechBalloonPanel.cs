using System.Drawing;
using System;
using Privivan.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Privivan.Ui.Forms
{

  /// <summary>
  /// Provides a specialized panel that draws a rounded speech balloon around its children.
  /// </summary>
  public class SpeechBalloonPanel : TransparentPanel
  {
    private ESpeechBalloonTailLocation m_intTailLocation = ESpeechBalloonTailLocation.LeftNear;
    private Size m_szTailSize = SpeechBalloonControl.DefaultTailSize;
    /// <summary>
    /// The panel keeps its own border colour and size, because it has no HelpBox base to hold them.
    /// </summary>
    private Color m_intBorderColor = SpeechBalloonControl.DefaultBorderColor;
    private int m_intBorderSize = 1;
    private int m_intBallonCornerSize = SpeechBalloonControl.DefaultBalloonCornerSize;
    private int m_intTailEdgeOffset = SpeechBalloonControl.DefaultTailEdgeOffset;
    private Color m_intBalloonColorFrom = SpeechBalloonControl.DefaultBalloonColorFrom;
    private Color m_intBalloonColorTo = SpeechBalloonControl.DefaultBalloonColorTo;
    private GraphicsCanvas m_objRender;
    private ESpeechBalloonShadow m_intShadowType = ESpeechBalloonShadow.None;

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
    /// Initializes a new instance of the <see cref="SpeechBalloonPanel"/> class.
    /// </summary>
    public SpeechBalloonPanel()
    {
    }

    #region protected override void OnEnabledChanged(EventArgs e)

    /// <summary>
    /// Raises the <see cref="Control.EnabledChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      // Disabled colours come from the bitmap, so the same rebuild is used as for any property
      // change.
      UpdateSize();
    }

    #endregion

    #region private void UpdateSize()

    /// <summary>
    /// Updates the size and re-creates the background layer.
    /// </summary>
    private void UpdateSize()
    {
      // Layout is what rebuilds the background bitmap, and Invalidate then shows the result.
      PerformLayout();
      Invalidate();
    }

    #endregion

    #region public ESpeechBalloonTailLocation TailLocation {get; set;}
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
          UpdateSize();
          OnTailLocationChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="TailLocationChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnTailLocationChanged(EventArgs e)
    {
      if ( this.TailLocationChanged != null )
        this.TailLocationChanged( this, e );
    }
    #endregion public ESpeechBalloonTailLocation TailLocation {get; set;}

    #region public Size TailSize { get; set; }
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
          UpdateSize();
          OnTailSizeChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="TailSizeChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnTailSizeChanged(EventArgs e)
    {
      if ( this.TailSizeChanged != null )
        this.TailSizeChanged( this, e );
    }
    #endregion public Size TailSize { get; set; }

    #region public Color BorderColor { get; set; }
    /// <summary>
    /// Gets or sets the border color.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(Color), "White")]    
    public Color BorderColor
    {
      get
      {
        return m_intBorderColor;
      }
      set
      {
        if (value != m_intBorderColor)
        {
          m_intBorderColor = value;
          // No change event is raised for the border colour or border size; only the bitmap is
          // rebuilt.
          UpdateSize();
        }
      }
    }

    private Color RenderBorderColor
    {
      get
      {
        return this.BorderColor;        
      }
    }
    #endregion public Color BorderColor { get; set; }

    #region public override Color BackColor { get; set; }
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
        // BackColor is handled different when using PaintTransparentBackground because BackColor is ignored
        // see: GraphicsFactory.PaintTransparentBackground().
        // Here we need to update the size to re-paint everything befor BackColor is set.
        base.BackColor = value;
        // Runs even when the value is the same, because PaintTransparentBackground uses the
        // parent's pixels rather than BackColor.
        UpdateSize();
      }
    }
    #endregion public override Color BackColor { get; set; }

    #region public ESpeechBalloonShadow ShadowType { get; set; }
    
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
          UpdateSize();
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
      if ( this.ShadowTypeChanged != null )
        this.ShadowTypeChanged( this, e );
    }

    #endregion public ESpeechBalloonShadow ShadowType { get; set; }

    #region protected override void Dispose( bool bIsDisposing )" )
    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="bIsDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose( bool bIsDisposing )
    {
      // Guard against disposing the canvas twice if Dispose is called again.
      if (!IsDisposed)
      {
        if (bIsDisposing)
        {
          if (m_objRender != null)
          {
            m_objRender.Dispose();
            m_objRender = null;
          }

        }        
      }

      base.Dispose(bIsDisposing);
    }
    #endregion protected override void Dispose( bool bIsDisposing )"

    #region protected override void OnPaintBackground( PaintEventArgs e )

    /// <summary>
    /// Raises the <see cref="Control.PaintBackground"/> event.
    /// </summary>
    /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // Until the first layout there is no canvas, and nothing is painted.
      if (m_objRender != null)
        m_objRender.Render(e);
    }

    #endregion


    #region public void PrepareGraphics( Graphics objGraphics )

    /// <summary>
    /// Prepares the specified graphics object.
    /// </summary>
    /// <param name="objGraphics">The graphics object to prepare.</param>
    protected void PrepareGraphics( Graphics objGraphics )
    {
      if ( objGraphics == null )
        throw new ArgumentNullException( "objGraphics" );

      // Anti-aliasing gives smooth edges to the rounded corners and the slanted sides of the tail.
      objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
    }

    #endregion

    #region public int BorderSize { get; set; }

    /// <summary>
    /// Gets or sets the size of the border.
    /// </summary>    
    [System.ComponentModel.DefaultValue(1)]  
    public int BorderSize
    {
      get 
      { 
        return m_intBorderSize; 
      }
      set 
      {
        if (value != m_intBorderSize)
        {
          m_intBorderSize = value;
          UpdateSize();
        }        
      }
    }

    private int RenderBorderSize
    {
      get
      {
        return this.BorderSize;        
      }
    }
    #endregion public int BorderSize { get; set; }

    #region public Color BalloonColorFrom { get; set; }

    /// <summary>
    /// Gets or sets the color From for the speech balloon.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(Color), SpeechBalloonControl.DefaultBalloonColorFromString)]    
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
          UpdateSize();
          OnBalloonColorFromChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="BalloonColorFromChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnBalloonColorFromChanged(EventArgs e)
    {
      if ( this.BalloonColorFromChanged != null )
        this.BalloonColorFromChanged( this, e );
    }
    #endregion public Color BalloonColorFrom { get; set; }
    
    #region public Color BalloonColorTo { get; set; }

    /// <summary>
    /// Gets or sets the color To for the speech balloon.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(Color), SpeechBalloonControl.DefaultBalloonColorToString)]    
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
          UpdateSize();
          OnBalloonColorToChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="BalloonColorToChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnBalloonColorToChanged(EventArgs e)
    {
      if ( this.BalloonColorToChanged != null )
        this.BalloonColorToChanged( this, e );
    }
    #endregion public Color BalloonColorTo { get; set; }
        
    #region public int BalloonCornerSize { get; set; }

    /// <summary>
    /// Gets or sets the size of the corner for the speech balloon.
    /// </summary>
    [System.ComponentModel.DefaultValue(SpeechBalloonControl.DefaultBalloonCornerSize)]    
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
          UpdateSize();
          OnBalloonCornerSizeChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="BallonCornerSizeChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnBalloonCornerSizeChanged(EventArgs e)
    {
      if ( this.BallonCornerSizeChanged != null )
        this.BallonCornerSizeChanged( this, e );
    }
    #endregion public int BalloonCornerSize { get; set; }
    
    #region public int TailEdgeOffset { get; set; }

    /// <summary>
    /// Gets or sets the tail edge offset. The offset from the speech balloons bottom (or left) edge, if
    /// <see cref="SpeechBalloonControl.TailLocation"/> is <see cref="ESpeechBalloonTailLocation.BottomCenter"/> (or <see cref="ESpeechBalloonTailLocation.LeftCenter"/>).
    /// </summary>
    [System.ComponentModel.DefaultValue(SpeechBalloonControl.DefaultTailEdgeOffset)]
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
          UpdateSize();
          OnTailEdgeOffsetChanged( EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="TailEdgeOffsetChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected virtual void OnTailEdgeOffsetChanged(EventArgs e)
    {
      if ( this.TailEdgeOffsetChanged != null )
        this.TailEdgeOffsetChanged( this, e );
    }
    #endregion public int TailEdgeOffset { get; set; }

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
      // No bitmap is made for an empty area, and the last canvas stays in use.
      if (rcClient.Width > 0 && rcClient.Height > 0)
      {
        // The canvas may be replaced to fit the new size; the using block does not dispose the
        // canvas field.
        using (GraphicsCanvas.Reallocate(this, ref m_objRender))
        {

          Graphics g = m_objRender.Graphics;

          // The state is restored so the smoothing change does not outlast this drawing.
          GraphicsState objState = g.Save();
          try
          {            
            PrepareGraphics(g);

            // The parent background is drawn under the balloon so the corners outside the outline
            // look transparent.
            GraphicsFactory.PaintTransparentBackground(this, g, ref rcClient);
            
            bool bEnabled = this.Enabled;

            // When disabled, grey and lightened versions of the colours are drawn.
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

    #region protected override void OnLayout( LayoutEventArgs e )

    /// <summary>
    /// Raises the <see cref="Control.Layout"/> event.
    /// </summary>
    /// <param name="e">The <see cref="LayoutEventArgs"/> instance containing the event data.</param>
    protected override void OnLayout(LayoutEventArgs e)
    {
      // Base layout first, so the children and the client size are current before drawing.
      base.OnLayout(e);
      CreateBackgroundBitmap();
    }    

    #endregion
  }
}
