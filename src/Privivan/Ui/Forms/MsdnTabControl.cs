using System;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms {

  /// <summary>Panel based tab control designed like the MSDN header</summary>
  [ToolboxBitmap(typeof(TabControl))]
  public sealed class MsdnTabControl
    : TabControlBase {

    #region Default property values
    
    /// <summary>Height of the border between the tabs and the content</summary>
    public const int DefaultBorderHeight = 10;
    /// <summary>Default tab offset</summary>
    public const int DefaultTabOffset = 0;
    /// <summary>Default Tab alignment</summary>
    public const EMsdnTabAlignment DefaultTabAlignment = EMsdnTabAlignment.Left;
    /// <summary>Default color of the selected tab</summary>
    public static readonly Color DefaultSelectedTabBackColor = Color.FromArgb(153, 0, 0);
    /// <summary>Default color of the normal tab</summary>
    public static readonly Color DefaultNormalTabBackColor = Color.FromArgb(142, 144, 156);
    
    #endregion

    #region Class variables + Properties

    /// <summary>Offset of the tabs to the border of the control</summary>
    private int m_intTabOffset = DefaultTabOffset;
    /// <summary>Alignment of the tabs</summary>
    private EMsdnTabAlignment m_intTabAlignment = DefaultTabAlignment;
    /// <summary>Color of the selected tab</summary>
    private Color m_intSelectedTabBackColor = DefaultSelectedTabBackColor;
    /// <summary>Color of the normal tabs</summary>
    private Color m_intNormalTabBackColor = DefaultNormalTabBackColor;
    /// <summary>Height of the border between the tabs and the content</summary>
    private int  m_intBorderHeight = DefaultBorderHeight;

    /// <summary>Height of the border between the tabs and the content</summary>
    [System.ComponentModel.DefaultValue(DefaultBorderHeight)]
    public int BorderHeight {
      get { return m_intBorderHeight; }
      set { 
        if(m_intBorderHeight != value) { 
          m_intBorderHeight = value; 
          // The tab strip height plus this border sets where the display rectangle starts, so the
          // child pages must be laid out again, not just repainted.
          PerformLayout();
          Invalidate();
        }
      }   
    }

    /// <summary>Alignment of the tabs</summary>
    [System.ComponentModel.DefaultValue(DefaultTabAlignment)]
    public EMsdnTabAlignment TabAlignment {
      get { return m_intTabAlignment; }
      set { 
        if(m_intTabAlignment != value) { 
          m_intTabAlignment = value; 
          // Alignment only moves the painted tabs and leaves the display rectangle unchanged, so a
          // repaint is enough.
          Invalidate();
        }
      }   
    }

    /// <summary>Color of the selected tab</summary>
    public Color SelectedTabBackColor {
      get { return m_intSelectedTabBackColor; }
      set { 
        if(m_intSelectedTabBackColor != value) { 
          m_intSelectedTabBackColor = value; 
          Invalidate();
        }
      }   
    }
  
    /// <summary>Used internally to serialize the SelectedTabBackColor</summary>
    private bool ShouldSerializeSelectedTabBackColor() {
      // Designer serialization hook: Color cannot be a constant in DefaultValue, so this decides
      // whether the value is written to the designer code.
      return SelectedTabBackColor != DefaultSelectedTabBackColor;
    } 
    
    /// <summary>Color of the normal tabs</summary>
    public Color NormalTabBackColor {
      get { return m_intNormalTabBackColor; }
      set { 
        if(m_intNormalTabBackColor != value) { 
          m_intNormalTabBackColor = value; 
          Invalidate();
        }
      }   
    }
  
    /// <summary>Used internally to serialize the NormalTabBackColor</summary>
    private bool ShouldSerializeNormalTabBackColor() {
      // Same serialization rule as for SelectedTabBackColor: only a colour that differs from the
      // default is persisted.
      return NormalTabBackColor != DefaultNormalTabBackColor;
    } 
  
    /// <summary>Offset of the tabs to the border of the control</summary>
    /// <value>Offset of the tabs to the border of the control in pixel</value>
    /// <remarks>The default offset is 0, if you set the offset to an negative value it is set to 0.</remarks>
    [System.ComponentModel.DefaultValue(0)]
    public int TabOffset {
      get { return m_intTabOffset; }
      set {
        // Negative offsets are clamped to 0, so the first tab never starts outside the control.
        if(value < 0) {
          value = 0;
        }
        if(m_intTabOffset != value) {
          // ItemSize is captured before layout and written back afterwards, so a layout pass
          // triggered by the new offset cannot leave the tab size changed.
          Size objTabSize = ItemSize;
          m_intTabOffset = value;
          PerformLayout();
          ItemSize = objTabSize;
        }
      }
    }
    #endregion

    #region Construction

    /// <summary>Creates an new instance of an MsdnTabControl</summary>
    public MsdnTabControl() : base() {
      ItemSize = DefaultItemSize;
    }

    #endregion

    #region Nested Windows Forms Designer support code
    #endregion

    #region Overrides

    /// <summary>Paints the background of the control</summary>
    /// <param name="e">Information about painting</param>
    protected override void OnPaintBackground(PaintEventArgs e) {
      base.OnPaintBackground(e);
      Graphics objGraphics = e.Graphics;
      PrepareGraphics(objGraphics);
      // The whole tab strip is drawn during background painting, after the base fills the
      // background, so child pages painted later sit on top of it.
      DrawControl(objGraphics);
    }

    /// <summary>Default size of an item</summary>
    public override Size DefaultItemSize {
      get { return new Size(120, 30); }
    }

    /// <summary>Gets the TabPage type</summary>
    public override Type TabPageType {
      get { return typeof(MsdnTabPage); }
    }
    
    /// <summary>Rectangle of the display area</summary>
    public override Rectangle DisplayRectangle {
      get {
        Rectangle objResult = ClientRectangle;
        Size objItemSize = ItemSize;
        // Consider the item height and the content border
        int intMargin = objItemSize.Height + BorderHeight;
        objResult.Y += intMargin;
        objResult.Height -= intMargin;
        return objResult;
      }
    }


    /// <summary>Rectangle of a page</summary>
    /// <param name="intTab">Index of the page</param>
    /// <returns>The rectangle of the tab</returns>
    public override Rectangle GetTabRect(int intTab) {
      Size objItemSize = ItemSize;
      EMsdnTabAlignment intTabAlignment = TabAlignment;
      switch(intTabAlignment) {
        case EMsdnTabAlignment.Left:
        {
          Int32 intMargin = 0;
          // Left aligned tabs sit side by side from the offset; with 120 pixel tabs and offset 0,
          // tab 2 starts at x = 240.
          return new Rectangle(intMargin + TabOffset + (intTab * objItemSize.Width), 0, objItemSize.Width, objItemSize.Height);
        }
        case EMsdnTabAlignment.Right:
        {
          Rectangle objRectangle = ClientRectangle;
          Int32 intMargin = 0;
          Int32 intTabPageCount = TabPages.Count;
          // Right aligned tabs are counted back from the right edge; with 3 pages, 120 pixel tabs,
          // offset 0 and width 500, tab 0 starts at 500 - 360 = 140 and the last tab ends at the
          // edge.
          return new Rectangle(objRectangle.Width - (intMargin + TabOffset + (intTabPageCount - intTab) * objItemSize.Width), 0, objItemSize.Width, objItemSize.Height);
        }
        default:
          // Any alignment value other than Left or Right makes this throw, so painting fails for
          // it as well.
          throw new ApplicationException("Unsupported TabAlignment!");
      }
    }

    #endregion

    #region Class methods

    /// <summary>Draws the control using the specified graphics context</summary>
    /// <param name="objGraphics">Graphics on which to draw</param>
    private void DrawControl(Graphics objGraphics) {
      //
      // Compute control boundaries
      //
      Rectangle objClientRectangle = ClientRectangle;
      Rectangle objClippingRectangle = DisplayRectangle;

      //
      // Draw border beneath the tabs
      //
      Rectangle objBorderRectangle = new Rectangle(0, ItemSize.Height, ClientSize.Width, BorderHeight);

      using(Brush objBrush = new SolidBrush(SelectedTabBackColor)) {
        // The border strip uses the selected tab colour so the selected tab appears to run
        // straight into the content border.
        objGraphics.FillRectangle(objBrush, objBorderRectangle);
        // Draw an extra line and extend it to the right, to create a separation to the tabs
        objGraphics.DrawLine(Pens.White, 0, objBorderRectangle.Bottom + 1, objBorderRectangle.Right, objBorderRectangle.Bottom + 1);
      }

      //
      // Clipping: We only want to draw the tabs using this clipping rule, so we store the current clip state here
      //
      using(Region objClip = objGraphics.Clip) {
        // Now, go through all the tabs and draw them
        for(int intIndex = 0; intIndex < TabPages.Count; intIndex++) {
          // Tabs are drawn in index order, so a later tab covers any overlapping pixels of an
          // earlier one.
          DrawTab(objGraphics, TabPages[intIndex], intIndex);
        }
        // Restore the clipping
        objGraphics.Clip = objClip;
      }

      //
      // Compute client rectangle
      //
      objClippingRectangle.X += 1;
      objClippingRectangle.Y += 1;
      objClippingRectangle.Width -= 2;
      objClippingRectangle.Height -= 2;
    } // DrawControl

    /// <summary>Draws a single tab</summary>
    /// <param name="objGraphics">Graphics on which to draw</param>
    /// <param name="objTabPage">The page from which the tab is drawn</param>
    /// <param name="intIndex">The index of the tab</param>
    private void DrawTab(Graphics objGraphics, TabPageBase objTabPage, int intIndex) {
      Rectangle objTabRectangle = GetTabRect(intIndex);
      // A float copy of the same rectangle is taken because the DrawString overload with a layout
      // box needs RectangleF.
      RectangleF objTabRectangleF = GetTabRect(intIndex);

      //
      // Draw tab
      //
      if(intIndex == SelectedIndex) {
        //
        // Draw selected tab
        //
        using(Brush objTabBackBrush = new SolidBrush(SelectedTabBackColor)) {
          objGraphics.FillRectangle(objTabBackBrush, objTabRectangle);
        } // using
      } // if
      else {
        //
        // Draw non-selected tab
        //
        Rectangle objDrawTabRectangle = objTabRectangle;

        // Normal tabs are one pixel shorter than the selected one, which makes the selected tab
        // stand out against the border.
        objDrawTabRectangle.Height -= 1;
        if(intIndex > 0) {
          // Every tab after the first leaves a one pixel gap on its left side as a separator.
          objDrawTabRectangle.X += 1;
          objDrawTabRectangle.Width -= 1;
        } // if
        if(intIndex + 1 == SelectedIndex) {
          // The tab just left of the selected one also gives up its right pixel, leaving a gap
          // next to the selected tab.
          objDrawTabRectangle.Width -= 1;
        } // if

        using(Brush objTabBackBrush = new SolidBrush(NormalTabBackColor)) {
          objGraphics.FillRectangle(objTabBackBrush, objDrawTabRectangle);
        } // using
      } // else

      using(StringFormat objFormat = StringFormatUtility.CreateTypographic()) {
        objFormat.Alignment = StringAlignment.Center;
        objFormat.LineAlignment = StringAlignment.Center;
        using(Brush objBrushDefault = new SolidBrush(Color.White)) {
          using(Font objFont = new Font(Font, FontStyle.Bold)) {
            // Tab text is always bold white and centred on the full, unshrunk tab rectangle, for
            // selected and normal tabs alike.
            objGraphics.DrawString(objTabPage.Text, objFont, objBrushDefault, objTabRectangleF, objFormat);
          }
        }
      } // using
    } // DrawTab

    #endregion

  } // MsdnTabControl

} // Privivan.Ui.Forms
