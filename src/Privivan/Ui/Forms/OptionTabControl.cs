using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Privivan.Drawing;

namespace Privivan.Ui.Forms {

  /// <summary>Panel based tab control with vertical option tabs on the left</summary>
  public class OptionTabControl
    : TabControlBase {
    #region Defaults, Constants

    private const int ITEM_HEIGHT = 40;

    private const int ITEM_BORDER_WIDTH = 10;
    private const int ITEM_ARROW_WIDTH = 5;
    private const int ITEM_ARROW_HEIGHT = 10;

    private const int SHADOW_SIZE = 4;
    /// <summary>
    /// Margin is 20 pixels: the border width plus the arrow height; it keeps text clear of the
    /// arrow and places the shadow corners.
    /// </summary>
    private const int SHADOW_MARGIN = ITEM_BORDER_WIDTH + ITEM_ARROW_HEIGHT;

    /// <summary>Default tab offset</summary>
    private const Int32 DefaultTabOffset = 0;

    /// <summary>Default setting for using the foreground color for the selected tab</summary>
    private const Boolean DefaultUseTabPageForeColor = false;

    /// <summary>Default border color of if applicable use visual style border color</summary>
    private static readonly Color DefaultBorderColor = Color.DarkGray;
    /// <summary>Default setting for using the visual style border color</summary>
    private const Boolean DefaultUseVisualStyleBorderColor = true;

    /// <summary>Default color of the selected tab text on the right</summary>
    private static readonly Color DefaultTextGlowColor = Color.White;
    /// <summary>Default show text glow settings</summary>
    private const Boolean DefaultShowTextGlow = false;
    /// <summary>Default size of our the tab titel glow</summary>
    private const int DefaultTextGlowSize = 15;

    #endregion
    #region Class variables + Properties

    /// <summary>True: use the visual style border color</summary>
    private Boolean m_bUseVisualStyleBorderColor = DefaultUseVisualStyleBorderColor;
    /// <summary>Color of the Visual Style border color</summary>
    static private Color m_intVisualStyleBorderColor;
    /// <summary>Color of the border</summary>
    private Color m_intBorderColor = DefaultBorderColor;
    /// <summary>Color of the selected tab text on the right</summary>
    private Color m_intTextGlowColor = DefaultTextGlowColor;
    /// <summary>True: use tab page foreground color</summary>
    private Boolean m_bUseTabPageForeColor = DefaultUseTabPageForeColor;

    /// <summary>Offset of the tabs to the border of the control</summary>
    private Int32 m_intTabOffset = DefaultTabOffset;
    /// <summary>Border style to use</summary>
    private ETabBorderStyle m_intBorderStyle = ETabBorderStyle.None;
    /// <summary>Show glow effect for the selected tab</summary>
    private bool m_bShowTextGlow = DefaultShowTextGlow;
    /// <summary>Color to use for the selected tab</summary>
    private Color m_intSelectedForeColor = SystemColors.ActiveCaption;
    /// <summary>BackColor to use for the selected tab</summary>
    private Color m_intSelectedBackColor = Color.White;
    /// <summary>Color for the HoverTab</summary>
    private Color m_intHoverForeColor = SystemColors.ActiveCaption;

    /// <summary>True: Use the visual style border color</summary>
    [DefaultValue(DefaultUseVisualStyleBorderColor)]
    public Boolean UseVisualStyleBorderColor {
      get { return m_bUseVisualStyleBorderColor; }
      set { 
        if(m_bUseVisualStyleBorderColor != value) { 
          m_bUseVisualStyleBorderColor = value; 
          Invalidate();
        }
      }   
    }

    /// <summary>True: Use the items foreground color</summary>
    [DefaultValue(DefaultUseTabPageForeColor)]
    public Boolean UseTabPageForeColor {
      get { return m_bUseTabPageForeColor; }
      set {
        if(value != m_bUseTabPageForeColor) {
          m_bUseTabPageForeColor = value;
          Invalidate();
        }
      }
    }

    /// <summary>Tab border style</summary>
    [System.ComponentModel.Category("Appearance"), DefaultValue(ETabBorderStyle.None)]
    public ETabBorderStyle BorderStyle {
      get { return m_intBorderStyle; }
      set { 
        if(value != m_intBorderStyle) { 
          m_intBorderStyle = value;
          PerformLayout();
          Invalidate();
        }
      }   
    }

    /// <summary>Tab border color</summary>
    [System.ComponentModel.Category("Appearance"), DefaultValue(typeof(Color), "DarkGray")]
    public Color BorderColor {
      get { return m_intBorderColor; }
      set { 
        if(value != m_intBorderColor) { 
          m_intBorderColor = value;
          Invalidate();
        }
      }   
    }

    /// <summary>Foreground color of the selected tab</summary>
    [Category("Appearance")]
    public Color SelectedForeColor {
      get { return m_intSelectedForeColor; }
      set { 
        if(value != m_intSelectedForeColor) { 
          m_intSelectedForeColor = value;
          Invalidate();
        }
      }   
    }
    /// <summary>Background color of the selected tab</summary>
    [Category("Appearance")]
    public Color SelectedBackColor {
      get { return m_intSelectedBackColor; }
      set { 
        if(value != m_intSelectedBackColor) { 
          m_intSelectedBackColor = value;
          Invalidate();
        }
      }   
    }

    /// <summary>Hover foreground color</summary>
    [Category("Appearance")]
    public Color HoverForeColor {
      get { return m_intHoverForeColor; }
      set { 
        if(value != m_intHoverForeColor) { 
          m_intHoverForeColor = value;
          Invalidate();
        }
      }   
    }

    /// <summary>Color of the selected tab text on the right</summary>
    [DefaultValue(typeof(Color), "White")]
    public Color TextGlowColor {
      get { return m_intTextGlowColor; }
      set {
        if(value != m_intTextGlowColor) {
          m_intTextGlowColor = value;
          if(ShowTextGlow) {
            Invalidate();
          }
        }
      }
    }

    /// <summary>True: Show the tab text glowed</summary>
    [DefaultValue(DefaultShowTextGlow)]
    public Boolean ShowTextGlow {
      get { return m_bShowTextGlow; }
      set { 
        if(value != m_bShowTextGlow) { 
          m_bShowTextGlow = value; 
          Invalidate();
        }
      }   
    }

    /// <summary>Offset of the tabs to the border of the control</summary>
    /// <value>Offset of the tabs to the border of the control in pixel</value>
    /// <remarks>The default offset is 0, if you set the offset to an negative value it is set to 0.</remarks>
    [DefaultValue(DefaultTabOffset)]
    public Int32 TabOffset {
      get { return m_intTabOffset; }
      set {
        if(value < 0) {
          value = 0;
        }
        // Unlike the setter in MsdnTabControl, this one always lays out again, even when the
        // offset has not changed.
        Size objTabSize = ItemSize;
        m_intTabOffset = value;
        PerformLayout();
        // ItemSize is restored after layout so changing the offset never changes the tab size.
        ItemSize = objTabSize;
      }
    }

    #endregion
    #region De-/Initialization

    static OptionTabControl() {
      // The visual style colour is read once per process and shared by all instances; without
      // visual styles it falls back to DarkGray.
      m_intVisualStyleBorderColor = DefaultBorderColor;
      if(VisualStyleRendererUtility.IsSupported) {
        m_intVisualStyleBorderColor = VisualStyleRendererUtility.GetRenderer(VisualStyleElement.TextBox.TextEdit.Normal).GetColor(ColorProperty.BorderColor);
      }
    } // OptionTabControl

    /// <summary>Creates an new object instance</summary>
    public OptionTabControl()
      : base() {}

    #endregion
    #region Nested Windows Generated Code
    #endregion
    #region TabControlBase overrrides

    /// <summary>Default tab item size</summary>
    public override Size DefaultItemSize {
      get { return new Size(110, ITEM_HEIGHT); }
    }

    #region Event raising methods

    #endregion
    /// <summary>Gets the display rectangle</summary>
    /// <returns>Display rectangle of the control</returns>
    public override Rectangle DisplayRectangle {
      get {
        Rectangle objResult = ClientRectangle;
        Size objTabSize = ItemSize;
        // The tab column takes the full item width on the left, so content starts right of it.
        objResult.X += objTabSize.Width;
        objResult.Width -= objTabSize.Width;
        if(BorderStyle == ETabBorderStyle.Content) {
          // The Content border draws a one pixel frame on the right, top and bottom, so the
          // content is inset by one pixel there.
          objResult.Width -= 1;
          objResult.Y += 1;
          objResult.Height -= 2;
        }
        return objResult;
      }
    }

    /// <summary>Rectangle of a page</summary>
    /// <param name="intTab">Index of the page</param>
    /// <returns>The rectangle of the tab</returns>
    public override Rectangle GetTabRect(Int32 intTab) {
      Size objItemSize = ItemSize;
      Int32 intMargin = 0;
      // Tabs stack downwards starting 10 pixels from the top; with 40 pixel tabs and offset 0, tab
      // 2 starts at y = 10 + 80 = 90. x = 1 leaves room for a left edge line.
      return new Rectangle(1, ITEM_BORDER_WIDTH + intMargin + TabOffset + (intTab * objItemSize.Height), objItemSize.Width, objItemSize.Height);
    } // GetTabRect

    /// <summary>Repaint background</summary>
    /// <param name="e">PaintEventArgs</param>
    /// <remarks>Since we support transparency, we do not want to draw the background. Instead we
    ///   want to use the background of our container control or form which is done in the base
    ///   method.</remarks>
    protected override void OnPaintBackground(PaintEventArgs e) {
      // A transparent BackColor leaves the background to the base, which shows the container
      // behind it.
      if(ColorUtility.IsTransparent(BackColor)) {
        base.OnPaintBackground(e);
        return;
      }

      Rectangle objClientRectangle = ClientRectangle;
      if((objClientRectangle.Width > 0) && (objClientRectangle.Height > 0)) {
        if(ItemSize.Width > 0) {
          Color intColor1 = BackColor;
          Color intColor2 = ControlPaint.Light(intColor1);
          Graphics objGraphics = e.Graphics;
          PrepareGraphics(objGraphics);
          // Only the tab column on the left gets the gradient, from a lighter tint of BackColor on
          // the left to BackColor on the right.
          objClientRectangle.Width = ItemSize.Width;
          using(LinearGradientBrush objBrush = new LinearGradientBrush(objClientRectangle, intColor2, intColor1, LinearGradientMode.Horizontal)) {
            objGraphics.FillRectangle(objBrush, objClientRectangle);
          }
        }
      }
    } // OnPaintBackground

    /// <summary>Paint the tab pages</summary>
    /// <param name="e">Paint context</param>
    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      
      // Prepare graphic
      Graphics objGraphics = e.Graphics;
      PrepareGraphics(objGraphics);

      //
      // Compute control boundaries
      //
      Rectangle objClientRectangle = ClientRectangle;
      if((objClientRectangle.Width > 0) && (objClientRectangle.Height > 0)) {
        
        // The visual style border colour is used only if both the property and the application
        // allow visual styles; otherwise BorderColor is used.
        Color intFrameColor = UseVisualStyleBorderColor && Application.RenderWithVisualStyles ? m_intVisualStyleBorderColor : BorderColor;
        Font objFont = Font;
        using(StringFormat objStringFormat = CreateDefaultFormat()) {
          using(Brush objDefaultBrush = new SolidBrush(Enabled? ForeColor : SystemColors.GrayText)) {
            for(Int32 intIndex = 0; intIndex < TabPages.Count; intIndex++) {
              TabPageBase objTab = TabPages[intIndex];

              Color intTabSelectedForeColor  = GetTextColor(objTab, SelectedForeColor);
              Color intTabHoverForeColor     = GetTextColor(objTab, HoverForeColor);

              using(Brush objSelectedForeBrush = new SolidBrush(intTabSelectedForeColor)) {
                using(Brush objHoverForeBrush = new SolidBrush(intTabHoverForeColor)) {
                  Rectangle rcItemBounds = GetTabRect(intIndex);
                  Boolean bIsSelected = intIndex == SelectedIndex;
                  Boolean bIsHover = intIndex == HoverIndex;

                  // Paint the background of the selected item
                  if(bIsSelected) {
                    RectangleF rcBounds = GetItemLayoutBounds(rcItemBounds);
                    if((rcBounds.Width > 0) && (rcBounds.Height > 0)) {
                      // Paint horizontal gradient background
                      using(LinearGradientBrush objBrush = new LinearGradientBrush(rcBounds, Color.Transparent, SelectedBackColor, LinearGradientMode.Horizontal)) {
                        // TileFlipX mirrors the gradient if it is sampled outside its rectangle,
                        // which avoids a hard seam at the edge.
                        objBrush.WrapMode = WrapMode.TileFlipX;
                        objGraphics.FillRectangle(objBrush, rcBounds);
                      }

                      // Paint the border of the selected tab page
                      using(LinearGradientBrush objBrush = new LinearGradientBrush(rcBounds, Color.Transparent, intFrameColor, LinearGradientMode.Horizontal)) {
                        objBrush.WrapMode = WrapMode.TileFlipX;
                        // The selected tab gets a one pixel line on its top and bottom, starting
                        // after the 10 pixel left border and fading in from transparent.
                        RectangleF rcBorder = new RectangleF(objClientRectangle.Left + ITEM_BORDER_WIDTH, rcItemBounds.Top, rcItemBounds.Width - ITEM_BORDER_WIDTH, 1);
                        if((rcBorder.Width > 0) && (rcBorder.Height > 0)) {
                          objGraphics.FillRectangle(objBrush, rcBorder);
                        }
                        RectangleF rcBorder2 = new RectangleF(rcBorder.Left, rcItemBounds.Bottom, rcBorder.Width, rcBorder.Height);
                        if((rcBorder2.Width > 0) && (rcBorder2.Height > 0)) {
                          objGraphics.FillRectangle(objBrush, rcBorder2);
                        }
                      } // using objBrush
                    } // if
                  }
                  // The selected and hovered tabs both get an arrow; the selected colour wins when
                  // a tab is both.
                  if(bIsSelected | bIsHover) {
                    // Paint the nice look of the highlighted rectangle arrow
                    Brush objArrowBrush = bIsSelected ? objSelectedForeBrush : objHoverForeBrush;
                    // The arrow sits 10 pixels in from the right edge of the tab and is centred
                    // vertically; with 40 pixel tabs its top is 15 pixels below the tab top.
                    Rectangle rcArrowBounds = new Rectangle(rcItemBounds.Right - ITEM_ARROW_WIDTH - ITEM_BORDER_WIDTH, rcItemBounds.Y + ((rcItemBounds.Height - ITEM_ARROW_HEIGHT) / 2), ITEM_ARROW_WIDTH, ITEM_ARROW_HEIGHT);
                    TriangleUtility.PaintTriangle(objGraphics, rcArrowBounds, ETriangleDirection.Left, objArrowBrush, null, null, null);
                  }

                  // Compute the rectangles and positions for the labels and images (if any)
                  if(!String.IsNullOrEmpty(objTab.Text)) {
                    // The text box is shortened by the 20 pixel margin, so right aligned text ends
                    // before the arrow.
                    RectangleF rcTextBounds = new RectangleF(rcItemBounds.Left, rcItemBounds.Top, rcItemBounds.Right - SHADOW_MARGIN, rcItemBounds.Height);
                    
                    Brush objTextBrush = objDefaultBrush;
                    if(bIsSelected) {
                      objTextBrush = objSelectedForeBrush;
                    } else  if(bIsHover) {
                      objTextBrush = objHoverForeBrush;
                    }

                    if(ShowTextGlow && (bIsSelected | bIsHover)) {
                      // The glow is painted before the text so the text is drawn on top of it.
                      GraphicsFactory.PaintTextGlow(objGraphics, objTab.Text, objFont, rcTextBounds, objStringFormat, TextGlowColor, DefaultTextGlowSize);
                    }
                    objGraphics.DrawString(objTab.Text, objFont, objTextBrush, rcTextBounds, objStringFormat);
                  }
                }
              }
            }
          }
        }

        //
        // Draw frame stuff
        //
        switch(BorderStyle) {
          case ETabBorderStyle.GradientTop: {
            // GradientTop adds a line across the top of the tab column, fading in from transparent
            // after the left border.
            Rectangle rcLine = new Rectangle(objClientRectangle.Left + ITEM_BORDER_WIDTH, 0, ItemSize.Width - ITEM_BORDER_WIDTH, 1);
            if((rcLine.Width > 0) && (rcLine.Height > 0)) {
              using(LinearGradientBrush objBrush = new LinearGradientBrush(rcLine, Color.Transparent, intFrameColor, LinearGradientMode.Horizontal)) {
                using(Pen objPen = new Pen(objBrush)) {
                  objGraphics.DrawLine(objPen, rcLine.Location, new Point(rcLine.Right, rcLine.Top));
                }
              } // using objBrush
            } // if
          }
            break;
        }
        switch(BorderStyle) {
          case ETabBorderStyle.GradientTop:
          case ETabBorderStyle.SolidLeft:
          case ETabBorderStyle.Content: {
            // The divider is drawn on the last pixel column of the tab area, next to the content.
            Int32 intLeftSegmentX = ItemSize.Width - 1;
            using(Pen objPen = new Pen(intFrameColor, 1)) {
              // When a tab is selected, the divider skips over it so the selected tab opens into
              // the content.
              if((SelectedIndex >= 0) && (TabPages.Count > 0)) {
                Rectangle rcSelectedTab = GetTabRect(SelectedIndex);
                objGraphics.DrawLine(objPen, new Point(intLeftSegmentX, 0), new Point(intLeftSegmentX, rcSelectedTab.Top));
                objGraphics.DrawLine(objPen, new Point(intLeftSegmentX, rcSelectedTab.Bottom), new Point(intLeftSegmentX, objClientRectangle.Bottom));
              } else {
                objGraphics.DrawLine(objPen, new Point(intLeftSegmentX, 0), new Point(intLeftSegmentX, objClientRectangle.Bottom));
              }
              if(BorderStyle == ETabBorderStyle.Content) {
                objGraphics.DrawLine(objPen, new Point(intLeftSegmentX, 0), new Point(objClientRectangle.Width - 1, 0));
                objGraphics.DrawLine(objPen, new Point(objClientRectangle.Width - 1, 0), new Point(objClientRectangle.Width - 1, objClientRectangle.Height - 1));
                objGraphics.DrawLine(objPen, new Point(intLeftSegmentX, objClientRectangle.Height - 1), new Point(objClientRectangle.Width - 1, objClientRectangle.Height - 1));
              }
            } // using objPen
          }
            break;
          case ETabBorderStyle.GradientLeft:
          case ETabBorderStyle.GradientLeftShadow: {
            Int32 intLeftSegmentX = ItemSize.Width - 1;
            Rectangle rcTopLine;
            Rectangle rcBottomLine;
            if((SelectedIndex >= 0) && (TabPages.Count > 0)) {
              // Top and lower line segments
              Rectangle rcSelectedTab = GetTabRect(SelectedIndex);
              rcTopLine = new Rectangle(intLeftSegmentX, 0, 1, rcSelectedTab.Top);
              // The lower segment runs from the bottom of the selected tab to the bottom of the
              // client area.
              rcBottomLine = new Rectangle(intLeftSegmentX, rcSelectedTab.Bottom, 1, objClientRectangle.Bottom - rcSelectedTab.Bottom);

              // Draw shadow shape
              if(BorderStyle == ETabBorderStyle.GradientLeftShadow) {
                RectangleF rcItemBounds = GetItemLayoutBounds(rcSelectedTab);
                if((rcItemBounds.Width > 0) && (rcItemBounds.Height > 0)) {
                  using(GraphicsPath objPath = new GraphicsPath()) {
                    objPath.AddLines(new PointF[] {new PointF(rcItemBounds.Left, rcItemBounds.Bottom), new PointF(rcItemBounds.Right + SHADOW_MARGIN, rcItemBounds.Bottom - SHADOW_SIZE), new PointF(rcItemBounds.Right + SHADOW_MARGIN, rcItemBounds.Bottom + SHADOW_SIZE)});
                    objPath.CloseAllFigures();
                    using(PathGradientBrush objBrush = CreateShadowBrush(objPath)) {
                      // A thin shadow strip is painted just below the selected tab, filled by a
                      // triangle shaped path gradient.
                      objGraphics.FillRectangle(objBrush, new RectangleF(rcItemBounds.Left, rcItemBounds.Bottom + 1, rcItemBounds.Width, SHADOW_SIZE));
                    } // using objBrush
                  }
                }
              }
            } else {
              // Without a selection the divider is split in half so both gradients still meet in
              // the middle.
              Int32 intTopArea = objClientRectangle.Height / 2;
              rcTopLine = new Rectangle(intLeftSegmentX, 0, 1, intTopArea);
              rcBottomLine = new Rectangle(intLeftSegmentX, intTopArea, 1, intTopArea);
            }

            // Top and lower line segments
            if((rcTopLine.Width > 0) && (rcTopLine.Height > 0)) {
              // The upper segment fades in from transparent at the top and the lower one fades out
              // at the bottom, so both are strongest next to the selected tab.
              using(LinearGradientBrush objBrush = new LinearGradientBrush(rcTopLine, Color.Transparent, intFrameColor, LinearGradientMode.Vertical)) {
                objGraphics.FillRectangle(objBrush, rcTopLine);
              }
            }
            if((rcBottomLine.Width > 0) && (rcBottomLine.Height > 0)) {
              using(LinearGradientBrush objBrush = new LinearGradientBrush(rcBottomLine, intFrameColor, Color.Transparent, LinearGradientMode.Vertical)) {
                objGraphics.FillRectangle(objBrush, rcBottomLine);
              }
            }

            // Outer shadows
            if((BorderStyle == ETabBorderStyle.GradientLeftShadow) && (rcTopLine.Width > 0) && (rcTopLine.Height > 0) && (rcBottomLine.Width > 0) && (rcBottomLine.Height > 0)) {
              using(GraphicsPath objPath = new GraphicsPath()) {
                objPath.AddLines(new PointF[] { new PointF(rcTopLine.Left, rcTopLine.Top), 
                                                new PointF(rcTopLine.Left + SHADOW_SIZE, rcTopLine.Bottom + SHADOW_MARGIN),
                                                new PointF(rcTopLine.Left -SHADOW_SIZE, rcTopLine.Bottom + SHADOW_MARGIN)});
                objPath.CloseAllFigures();
                using(PathGradientBrush objBrush = CreateShadowBrush(objPath)) {
                  objGraphics.FillRectangle(objBrush, new RectangleF(rcTopLine.Left - SHADOW_SIZE, rcTopLine.Top, SHADOW_SIZE, rcTopLine.Height));
                } // using objBrush
              }
              using(GraphicsPath objPath = new GraphicsPath()) {
                objPath.AddLines(new PointF[] {new PointF(rcBottomLine.Left + SHADOW_SIZE, rcBottomLine.Top - SHADOW_MARGIN),
                                               new PointF(rcBottomLine.Left, rcBottomLine.Bottom), 
                                               new PointF(rcBottomLine.Left - SHADOW_SIZE, rcBottomLine.Top - SHADOW_MARGIN)});
                
                objPath.CloseAllFigures();
                using(PathGradientBrush objBrush = CreateShadowBrush(objPath)) {
                  // The bottom shadow starts one pixel lower to avoid overlapping the top shadow's
                  // last row.
                  objGraphics.FillRectangle(objBrush, new RectangleF(rcBottomLine.Left - SHADOW_SIZE, rcBottomLine.Top + 1, SHADOW_SIZE, rcBottomLine.Height - 1));
                } // using objBrush
              }
            }


          }
            break;
        }
      }
    }

    private Color GetTextColor(TabPageBase objItem, Color intDefaultColor) {
      if(objItem == null) {
        throw new ArgumentNullException("objItem");
      }
      // A disabled control always uses grey text, whatever the tab colours are.
      if(Enabled) {
        if(UseTabPageForeColor) {
          // Only LightTabPage has its own tab colour; other pages fall back to the given default.
          LightTabPage objLightTab = objItem as LightTabPage;
          if(objLightTab != null) {
            return objLightTab.TabForeColor;
          }
        }
        return intDefaultColor;
      } else {
        return SystemColors.GrayText;
      }
    }

    /// <summary>Creates a brush for the shadow graphics path</summary>
    /// <param name="objPath">Path which builds the shadow brush texture</param>
    /// <returns>PathGradientBrush of the shadow color</returns>
    private PathGradientBrush CreateShadowBrush(GraphicsPath objPath) {
      if(objPath == null) {
        throw new ArgumentNullException("objPath");
      }
      // The shadow alpha comes from the item height: black at alpha 40 of 255.
      Color intColorShadow = Color.FromArgb(ITEM_HEIGHT, Color.Black);
      return ShadowUtility.CreateShadowBrush(objPath, intColorShadow);
    } // CreateShadowBrush

    /// <summary>Computes the layout bounds for the item</summary>
    /// <param name="rcItemBounds">Item bounds as defined by the tab items</param>
    /// <returns>Adjusted item bounds</returns>
    private RectangleF GetItemLayoutBounds(Rectangle rcItemBounds) {
      // The 10 pixel left border is skipped and one pixel is taken from the top, right and bottom
      // to leave room for the border lines.
      return new RectangleF(rcItemBounds.Left + ITEM_BORDER_WIDTH, rcItemBounds.Top + 1, rcItemBounds.Width - ITEM_BORDER_WIDTH - 1, rcItemBounds.Height - 1);
    }

    /// <summary>Creates the default format</summary>
    /// <returns>Default string format</returns>
    private StringFormat CreateDefaultFormat() {
      StringFormat objResult = StringFormatUtility.CreateTypographic();
      // The text is right aligned on one line and shortened with an ellipsis, so long titles stay
      // inside the tab column.
      objResult.Alignment = StringAlignment.Far;
      objResult.LineAlignment = StringAlignment.Center;
      objResult.Trimming = StringTrimming.EllipsisCharacter;
      objResult.FormatFlags = StringFormatFlags.NoWrap;
      return objResult;
    } // CreateDefaultFormat
    #endregion

    #region IDisposable implementation

    /// <summary>Dispose object</summary>
    /// <param name="bIsDisposing">Should clean both (managed and unmanaged) resources</param>
    protected override void Dispose(Boolean bIsDisposing) {
      base.Dispose(bIsDisposing);
    }
    #endregion
  }
}
