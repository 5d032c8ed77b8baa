using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

using Privivan.ComponentModel.Design;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
   /// <summary>
   /// Represents a Windows help box control.
   /// </summary>
   [Designer(typeof(HelpBoxDesigner))]
   [DefaultProperty("Text")]
   [DefaultEvent("TextChanged")]
   public class HelpBox : SystemIconControl
   {
      #region [. Constant Field .]

      const int MARGIN_WIDTH = 15;
      const int BORDER_SIZE = 1;
      const int CAPTION_MARGIN = 3;

      #endregion

      #region [. Default Field .]

      private static readonly Padding DefaultPadding                = new Padding(MARGIN_WIDTH);
      private static readonly Color   DefaultBorderColor            = Color.Gold;
      private static readonly Color   DefaultBackColor              = Color.LightGoldenrodYellow;
      private const string            DefaultTitle                  = null;
      private const bool              DefaultUseVisualStyleBorderColor = true;
      private const System.Drawing.ContentAlignment  DefaultTextAlign              = System.Drawing.ContentAlignment.TopLeft;
      /// <summary>Borde size .</summary>
      public const int                DefaultBorderSize             = BORDER_SIZE;
      private const EHelpBoxIconSize  DefaultIconSize               = EHelpBoxIconSize.Normal;
      private const bool              DefaultUseControlBorderStyle  = false;

      #endregion

      #region [. Field .]

      private EHelpBoxIconSize m_intIconSize                        = DefaultIconSize;
      private bool m_bUseVisualStyleBorderColor                     = DefaultUseVisualStyleBorderColor;
      private Color m_intBorderColor                                = DefaultBorderColor;
      private int m_intBorderSize                                   = BORDER_SIZE;
      private string m_strTitle                                     = DefaultTitle;
      private System.Drawing.ContentAlignment m_intTextAlign                       = DefaultTextAlign;
      private bool m_bUseControlBorderStyle                         = DefaultUseControlBorderStyle;

      private BorderRenderer m_objBorderRenderer;

      #endregion

      #region [. Events .]

      /// <include file='../CommentExtract/Ui.Controls.HelpBox.xml' path='doc/members/member[@name="E:Privivan.Ui.Controls.HelpBox.TitleChanged"]/*'/>
      [field: NonSerialized]
      public event EventHandler TitleChanged;

      /// <include file='../CommentExtract/Ui.Controls.HelpBox.xml' path='doc/members/member[@name="E:Privivan.Ui.Controls.HelpBox.BorderSizeChanged"]/*'/>
      [field: NonSerialized]
      public event EventHandler BorderSizeChanged;

      #endregion

      #region [. Ctor .]

      /// <summary>
      /// Constructor.
      /// </summary>
      public HelpBox() : base(EFixedSizeControlStyle.Height)
      {
         SetStyle(ControlStyles.ContainerControl,true);
         
         Padding = DefaultPadding;

         base.BackColor = DefaultBackColor;
      }

      #endregion

      #region [. Method .]

      #region BorderRenderer Property

      /// <summary>
      /// The renderer is built once from the border color and size that apply at that moment. Later
      /// changes to BorderColor, BorderSize or UseControlBorderStyle do not update the cached
      /// instance.
      /// </summary>
      private BorderRenderer BorderRenderer
      {
         get
         {
            if(m_objBorderRenderer == null)
            {
               m_objBorderRenderer = new SingleBorderRenderer(RenderBorderColor,RenderBorderSize);
            }

            return m_objBorderRenderer;
         }
      }
      #endregion
      #region WndProc Method

      /// <summary>
      /// This method intercepts Windows messages.
      /// </summary>
      protected override void WndProc(ref Message m)
      {
         switch(m.Msg)
         {
            // When this control draws its own border, the non-client size and painting are handled
            // by the border renderer, and the base handler is skipped on purpose by the return.
            case 131: //  WM_NCCALCSIZE
            {
               if(false == UseControlBorderStyle)
               {
                  CustomBorderControlUtility.WmNcCalcSize(BorderRenderer,ref m);
                  return;
               }
               break;
            }
            case 133:   //  WM_NCPAINT
            {
               if(false == UseControlBorderStyle)
               {
                  CustomBorderControlUtility.WmNcPaint(BorderRenderer,ref m);
                  return;
               }

               break;
            }
         }

         //  ... go on
         base.WndProc(ref m);
      }
      #endregion

      #region SizeFromClientSize Method

      ///<summary>
      ///Retrieves the size of a rectangular area into which a control can be fit.
      ///</summary>
      protected override Size SizeFromClientSize(Size szClientSize)
      {
         if(UseControlBorderStyle)
         {
            return base.SizeFromClientSize(szClientSize);
         }
         else
         {
            // Only one BorderSize is added to each dimension, not one per side. For example, a
            // client area of 100×50 with BorderSize 1 becomes 101×51.
            szClientSize = szClientSize + new Size(BorderSize,BorderSize);

            return szClientSize;
         }
      }
      #endregion
      #region BackColor Property

      ///<summary>
      ///Gets or sets the back color.
      ///</summary>
      [Browsable(true)]
      [EditorBrowsable(EditorBrowsableState.Always)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      [DefaultValue(typeof(Color),"LightGoldenrodYellow")]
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
      #endregion
      #region UseControlBorderStyle Property

      ///<summary>
      ///Gets or sets flag which determines whether to use <see cref="Control.BorderStyle"/> or the regular wide border which comes with this control in painting and measuring.
      ///</summary>
      [DefaultValue(DefaultUseControlBorderStyle)]
      public virtual bool UseControlBorderStyle
      {
         get
         {
            return m_bUseControlBorderStyle;
         }
         set
         {
            if(m_bUseControlBorderStyle != value)
            {
               m_bUseControlBorderStyle = value;

               UpdateVisualStyles();
            }
         }
      }
      #endregion

      #region SupportsBorderStyle Property

      ///<summary>
      ///Gets value whether the control supports border style.
      ///</summary>
      protected override bool SupportsBorderStyle
      {
         get
         {
            // we are supporting, if we are set to follow the system border control style
            return UseControlBorderStyle;
         }
      }
      #endregion
      #region SupportsVisualStyle Property

      ///<summary>
      /// Gets value whether the control supports visual styles.
      ///</summary>
      protected override bool SupportsVisualStyle
      {
         get
         {
            // Visual styles apply only when the system border style is used. The custom border
            // path paints its own frame.
            return base.SupportsVisualStyle && UseControlBorderStyle;
         }
      }
      #endregion

      #region UseVisualStyleBorderColor Property

      /// <summary>
      /// Gets or sets flag which determines whether to use visual-style's border color or <see cref="BorderColor"/> for painting border.
      /// </summary>
      [DefaultValue(DefaultUseVisualStyleBorderColor)]
      public bool UseVisualStyleBorderColor
      {
         get
         {
            return m_bUseVisualStyleBorderColor;
         }
         set
         {
            if(m_bUseVisualStyleBorderColor != value)
            {
               m_bUseVisualStyleBorderColor = value;

               this.PerformLayout();
               this.Invalidate();
            }
         }
      }
      #endregion
      #region BorderColor Property

      /// <summary>
      /// Gets or sets border color to paint.
      /// </summary>
      [DefaultValue(typeof(Color),"Gold")]
      public virtual Color BorderColor
      {
         get
         {
            return m_intBorderColor;
         }
         set
         {
            if(value != m_intBorderColor)
            {
               // store
               m_intBorderColor = value;

               //  re-layout
               this.PerformLayout();

               //  re-paint
               this.Invalidate();
            }
         }
      }

      [System.Reflection.Obfuscation(Exclude = true)]
      [Browsable(true)]
      [EditorBrowsable(EditorBrowsableState.Always)]
      [Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
      [Bindable(true)]
      [Localizable(true)]
      [DefaultValue(null)]
      public override string Text
      {
         get
         {
            return base.Text;
         }
         set
         {
            base.Text = value;

            AdjustSize();
         }
      }

      #endregion
      #region Title Property

      /// <summary>
      /// Gets or sets help title.
      /// </summary>
      [DefaultValue(DefaultTitle)]
      [Localizable(true)]
      public string Title
      {
         get
         {
            return m_strTitle;
         }
         set
         {
            if(m_strTitle != value)
            {
               m_strTitle = value;

               AdjustSize();

               OnTitleChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Raises the <see cref="TitleChanged"/> event.
      /// </summary>
      protected virtual void OnTitleChanged(EventArgs e)
      {
         if(TitleChanged != null)
            TitleChanged(this,e);
      }
      #endregion

      #region IconSize Property

      /// <summary>
      /// Gets or sets size of icon .
      /// </summary>
      [DefaultValue(EHelpBoxIconSize.Normal)]
      public EHelpBoxIconSize IconSize
      {
         get
         {
            return m_intIconSize;
         }
         set
         {
            if(value != m_intIconSize)
            {
               //  Store
               m_intIconSize = value;

               //  Re-calculate layout
               AdjustSize();

               //  Re-paint
               this.Invalidate();
            }
         }
      }
      #endregion

      #region TextAlign

      /// <summary>
      /// Gets or sets text alignment inside the content area.
      /// </summary>
      [DefaultValue(DefaultTextAlign)]
      public System.Drawing.ContentAlignment TextAlign
      {
         get
         {
            return m_intTextAlign;
         }
         set
         {
            if(value != m_intTextAlign)
            {
               // store
               m_intTextAlign = value;

               // re-calculate layout
               AdjustSize();

               // re-paint
               this.Invalidate();
            }
         }
      }
      #endregion

      #region BorderSize Property

      /// <summary>
      /// Gets or sets border size to paint.
      /// </summary>
      [DefaultValue(DefaultBorderSize)]
      public int BorderSize
      {
         get
         {
            return m_intBorderSize;
         }
         set
         {
            if(m_intBorderSize != value)
            {
               // store
               m_intBorderSize = value;

               // re-calculate layout
               AdjustSize();

               OnBorderSizeChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Raises the <see cref="BorderSizeChanged"/> event.
      /// </summary>
      protected virtual void OnBorderSizeChanged(EventArgs e)
      {
         if(BorderSizeChanged != null)
            BorderSizeChanged(this,e);
      }

      /// <summary>
      /// Gets border size to use at the time of rendering.
      /// </summary>
      protected int RenderBorderSize
      {
         get
         {
            //  we will not render our custom border, if we are set to follow the system border control style
            return UseControlBorderStyle ? 0 : BorderSize;
         }
      }
      #endregion

      #region RenderBorderColor Property

      private static Color s_intVisualStyleBorderColor = DefaultBorderColor;

      static HelpBox()
      {
         // The visual-style border color is read once per process. Theme changes made later are
         // not picked up, and when the element is unsupported, Gold is kept.
         if(VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TextBox.TextEdit.Normal))
         {
            VisualStyleRenderer objRenderer = new VisualStyleRenderer(VisualStyleElement.TextBox.TextEdit.Normal);
            s_intVisualStyleBorderColor = objRenderer.GetColor(ColorProperty.BorderColor);
         }
      }

      /// <summary>
      /// Gets border color to use at the time of rendering.
      /// </summary>
      protected Color RenderBorderColor
      {
         get
         {
            return (UseVisualStyleBorderColor && Application.RenderWithVisualStyles) ? s_intVisualStyleBorderColor : BorderColor;
         }
      }
      #endregion

      #region GetIconSize Method

      ///<remarks>
      /// For <see cref="EHelpBoxIconSize.Small"/> the icon's <see cref="Icon.Size"/> will be reduced by half.
      ///</remarks>
      protected override Size GetIconSize(Icon objIcon)
      {
         switch(IconSize)
         {
            case EHelpBoxIconSize.Normal:
            {
               return objIcon.Size;
            }
            case EHelpBoxIconSize.Small:
            {
               // Small halves the icon size using integer division. For example, a 32×32 icon
               // becomes 16×16, and 33 would become 16.
               return new Size(objIcon.Width/2,objIcon.Height/2);
            }
            default:
            {
               // Any EHelpBoxIconSize value other than Normal or Small throws here, both during
               // paint and during layout.
               throw new ApplicationException("Invalid icon size!");
            }
         }
      }
      #endregion


      #region CreateCaptionFont Method

      /// <summary>
      /// Create a font used to draw the caption.
      /// </summary>
      /// <returns>Caption's font.</returns>
      protected Font CreateCaptionFont()
      {
         return new Font(Font,FontStyle.Bold);      // create bold font
      }
      #endregion

      #region CreateTextFormat Method

      /// <summary>
      /// Create a format used to draw the Title and the Text.
      /// </summary>
      /// <returns>Returns <see cref="StringFormat"/>.</returns>
      protected StringFormat CreateStringFormat()
      {
         //  create string format based on our typography defaults
         StringFormat objStringFormat = StringFormatUtility.CreateTypographic();

         //  set text's alignment
         objStringFormat.SetAlignment(TextAlign);

         // allow clipping and wrapping of the text
         objStringFormat.FormatFlags &= ~(StringFormatFlags.NoClip | StringFormatFlags.LineLimit | StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox);

         return objStringFormat;
      }
      #endregion

      #region OnPaint Method

      ///<summary>
      ///Raises the <see cref="OnPaint"/> event.
      ///</summary>
      protected override void OnPaint(PaintEventArgs e)
      {
         // The base paint step runs first, and the content below is clipped to the padded area.
         OnControlPaint(e);

         Rectangle rcBounds = ClientRectangle;

         Graphics objGraphics = e.Graphics;

         GraphicsState objState = objGraphics.Save();

         try
         {
            PrepareGraphics(objGraphics);

            Rectangle rcPaint = GetDisplayRectangle(rcBounds);

            objGraphics.IntersectClip(rcPaint);

            if(ESystemIconType.Custom == IconType)
            {
               Image objImage = CustomIcon;

               if(objImage != null)
               {
                  Size szImage = objImage.Size;

                  objGraphics.DrawImage(objImage,new Rectangle(new Point(rcPaint.X,rcPaint.Y),szImage));

                  // A custom image is drawn at its native size, and the text starts MARGIN_WIDTH
                  // (15) to its right. Layout sizing uses GetIconSize(), so the two can differ if
                  // they disagree.
                  rcPaint.X       += szImage.Width + MARGIN_WIDTH;
                  rcPaint.Width   -= szImage.Width + MARGIN_WIDTH;
               }
            }
            else
            {
               Icon objIcon = Icon;

               if(objIcon != null)
               {
                  Size szIcon = GetIconSize(objIcon);
                  
                  //  Draws a specified icon
                  objGraphics.DrawIcon(objIcon,new Rectangle(new Point(rcPaint.X,rcPaint.Y),szIcon));

                  rcPaint.X       += szIcon.Width+MARGIN_WIDTH;
                  rcPaint.Width   -= szIcon.Width+MARGIN_WIDTH;
               }
            }

            using(StringFormat objStringFormat = CreateStringFormat())
            {
               //  draw title
               if(false == String.IsNullOrEmpty(Title))
               {
                  using(Font objTitleFont = CreateCaptionFont())
                  using(Brush objTitle = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                  {
                     objGraphics.DrawString(Title,objTitleFont,objTitle,rcPaint,objStringFormat);

                     SizeF szText = objGraphics.MeasureString(Title,objTitleFont, rcPaint.Width, objStringFormat);

                     // The title height is truncated to an int here, but layout uses Math.Ceiling,
                     // so the painted text can sit up to one pixel higher than the measured height
                     // allows for.
                     rcPaint.Y       += (int)szText.Height + CAPTION_MARGIN;
                     rcPaint.Height  -= (int)szText.Height + CAPTION_MARGIN;
                  }
               }

               //  draw text
               using(Brush objTextBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
               {
                  objGraphics.DrawString(Text,Font,objTextBrush,rcPaint,objStringFormat);
               }
            }
         }
         finally
         {
            objGraphics.Restore(objState);
         }
      }
      #endregion

      #region TextArea Property

      /// <summary>
      /// Gets text drawing area.
      /// </summary>
      public Rectangle TextArea
      {
         get
         {
            Rectangle rcBounds = ClientRectangle;

            //  get an area of the control excluding padding
            Rectangle rcDraw = GetDisplayRectangle(rcBounds);

            Size szIcon = GetIconSize();

            //  icon will be drawn on the left
            rcDraw.X        += szIcon.Width + MARGIN_WIDTH;
            rcDraw.Width    -= szIcon.Width + MARGIN_WIDTH;

            return rcDraw;
         }
      }
      #endregion

      #region OnTextChanged Method

      ///<summary>
      ///Raises the <see cref="Control.OnTextChanged"/> event.
      ///</summary>
      ///<param name="e"></param>
      protected override void OnTextChanged(EventArgs e)
      {
         base.OnTextChanged(e);

         //  re-calculate layout
         AdjustSize();
      }

      ///<summary>
      ///Raises the <see cref="Control.OnFontChanged"/> event.
      ///</summary>
      ///<param name="e"></param>
      protected override void OnFontChanged(EventArgs e)
      {
         base.OnFontChanged(e);

         //  re-calculate layout
         AdjustSize();
      }
      #endregion
      #region GetFixedContentSize Method

      ///<summary>
      ///Gets the actual size.
      ///</summary>
      protected override Size GetFixedContentSize(FixedSizeArgs e)
      {
         //  width is not altered
         if(EFixedSizeLayoutOptions.Width != (e.LayoutUpdated & EFixedSizeLayoutOptions.Width))
            return e.ControlSize;


         return GetHelpBoxSize(e);
      }

      /// <summary>
      /// Recalculates the size of the bounding rectangle.
      /// </summary>
      protected virtual Size GetHelpBoxSize(FixedSizeArgs e)
      {
         // preapre for updates
         e.LayoutUpdated = EFixedSizeLayoutOptions.Size;

         //  padding
         int intPaddingLeft   = Padding.Left;
         int intPaddingTop    = Padding.Top;
         int intPaddingRight  = Padding.Right;
         int intPaddingBottom = Padding.Bottom;

         Size szAvailable = new Size(e.DisplaySize.Width  - (intPaddingLeft+intPaddingRight),e.DisplaySize.Height - (intPaddingTop+intPaddingBottom));

         Size szIcon = GetIconSize();

         //  reduce size of available text area based on icon size
         szAvailable.Width -= szIcon.Width + MARGIN_WIDTH;

         // The left padding now includes the icon column, so the minimum width covers the padding,
         // the icon and its 15 margin.
         intPaddingLeft += szIcon.Width + MARGIN_WIDTH;

         //  measeure display text
         using(Graphics objGraphics = CreateGraphics())
         {
            PrepareGraphics(objGraphics);

            using(StringFormat objStringFormat = CreateStringFormat())
            {

               int intTextHeight = 0;

               if(!String.IsNullOrEmpty(Text))
               {
                  SizeF szText = objGraphics.MeasureString(Text,Font,szAvailable.Width, objStringFormat);

                  intTextHeight += (int)Math.Ceiling(szText.Height);
               }

               if(!String.IsNullOrEmpty(Title))
               {
                  using(Font objFont = CreateCaptionFont())
                  {
                     SizeF szText = objGraphics.MeasureString(Title,objFont,szAvailable.Width, objStringFormat);
                     intTextHeight += (int)Math.Ceiling(szText.Height) + CAPTION_MARGIN;
                  }
               }

               //  estimate real size of the box
               return new Size( Math.Max(e.ControlSize.Width,(intPaddingLeft + intPaddingRight)) , (intPaddingTop + intPaddingBottom) + Math.Max(szIcon.Height,intTextHeight) );
            }

         }
      }

      /// <summary>
      /// Gets display rectangle fo the given client rectangle.
      /// </summary>
      /// <param name="rcClient">A rectangle to get display rectangle for . and the rectangle is the client rectangle of the control</param>
      ///<returns>
      /// Returns display rectangle for the given <paramref name="rcClient"/> .and a rectangle represented the display area of the <paramref name="rcClient"/> inside the control.
      ///</returns>
      protected virtual Rectangle GetDisplayRectangle(Rectangle rcClient)
      {
         //  set start of the client rectangle
         rcClient.X = rcClient.X + Padding.Left;
         // A negative width or height can result when the padding exceeds the client area. Callers
         // get that rectangle unchanged.
         rcClient.Y = rcClient.Y + Padding.Top;

         //  reduce the client size
         rcClient.Width  = rcClient.Width - (Padding.Left + Padding.Right);
         rcClient.Height = rcClient.Height - (Padding.Top + Padding.Bottom);

         return rcClient;
      }
      #endregion

      #region Dispose Method

      ///<summary>
      ///Releases the unmanaged resources used by the <see cref="HelpBox"/> and optionally releases the managed resources.
      ///</summary>
      protected override void Dispose(bool bIsDisposing)
      {
         if(false == IsDisposed)
         {
            if(bIsDisposing)
            {
               m_strTitle           = null;
               // The border renderer field is only dropped, not disposed, here.
               m_objBorderRenderer  = null;

               TitleChanged         = null;
               BorderSizeChanged    = null;
            }
         }
         base.Dispose(bIsDisposing);
      }
      #endregion

      #endregion
   }
}
