using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Serialization;

using Privivan.ComponentModel.Design;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Represents a text rectangle shape.
    /// </summary>
    [ShapeDesigner(typeof(AttachmentShapeDesigner))]
    [UIObjectName(typeof(AttachmentShape), "DisplayName", Default = true)]
    [UIObjectName(typeof(AttachmentShape), "DisplayNamePlural", Plural = true)]
    public class AttachmentShape : RectangleShape, IAttachmentShape
    {
        // public constants

        /// <summary>
        /// The default clipboard empty text.
        /// </summary>
        public const String DefaultClipboardEmptyText = "(No text available)";

        /// <summary>
        /// The default width of a new instance measured in inches (in.).
        /// </summary>
        public const Single DefaultWidthInInches = 2.0F;

        /// <summary>
        /// The default height of a new instance measured in inches (in.).
        /// </summary>
        public const Single DefaultHeightInInches = 2.0F;

        /// <summary>
        /// The default text alignment.
        /// </summary>
        public const ContentAlignment DefaultTextAlignment = ContentAlignment.MiddleCenter;

        /// <summary>
        /// The default rotation.
        /// </summary>
        public const Single DefaultRotation = 0F;


        // static fields

        /// <summary>
        /// The default border color.
        /// </summary>
        public static readonly Color DefaultBorderColor = Color.Black;

        // Comments:
        // To improve performance, we work with a static font instance instead of the System.Drawing.SystemFonts.DefaultFont and ShapeTextStyle.DefaultFont classes during painting.
        private static readonly Font s_objDefaultTextFont = System.Windows.Forms.Control.DefaultFont;

        /// <summary>
        /// The default padding.
        /// </summary>
        public static readonly PaddingF DefaultPadding = new PaddingF();


        // private fields

        private String m_strText;
        /// <summary>
        /// Fields start at the same defaults that DefaultValue and ShouldSerializePadding compare
        /// against, so unchanged values are not serialized.
        /// </summary>
        private ContentAlignment m_intTextAlignment = DefaultTextAlignment;
        private PaddingF m_objPadding = DefaultPadding;
        private ShapeTextStyle m_objTextStyle;

        /// <summary>
        /// A cached value.
        /// </summary>
        /// <seealso cref="ClearCachedFormattedText"/>
        protected String m_strCachedFormattedText;

        /// <summary>
        /// Subscribed lazily on first paint and unsubscribed in Dispose; holding it here is what
        /// allows the unsubscribe.
        /// </summary>
        private ICultureManager m_objCultureManager;


        // constructors

        /// <summary>
        /// Initializes a new instance of the AttachmentShape class.
        /// </summary>
        public AttachmentShape()
        {
        }

        private void AttachCultureManager()
        {
            // Attaches once only; repeated paints must not add duplicate CurrentCultureChanged
            // handlers.
            if (m_objCultureManager == null)
            {
                // Throws if the shape has no UI manager, so this must not run before the shape is
                // placed in one; it is only called from OnPaint.
                UIManager objLayerManager = UIManagerUtility.GetRequiredUIManager(this);
                m_objCultureManager = objLayerManager.CultureManager;
                m_objCultureManager.CurrentCultureChanged += CultureManager_CurrentCultureChanged;
            }
        }

        private void CultureManager_CurrentCultureChanged(Object sender, CultureChangedEventArgs e)
        {
            // Comments:
            // As GetFormattedText depends on the culture, we need to (re-)calculate the cached text.
            ClearCachedFormattedText();

            // Clearing the cache alone would not repaint; the shape must be invalidated to show
            // text in the new culture.
            CanvasElementUtility.Invalidate(this);
        }

        /// <summary>
        /// Clears the cached formatted text.
        /// </summary>
        protected void ClearCachedFormattedText()
        {
            // Null means "not computed"; GetFormattedText refills it on next use, so every input
            // that affects formatting must call this.
            m_strCachedFormattedText = null;
        }

        #region Appearance

        #region Designer

        /// <summary>
        /// Gets the attachment shape designer for this instance.
        /// </summary>
        [Browsable(false)]
        public new IAttachmentShapeDesigner Designer
        {
            get
            {
                return (IAttachmentShapeDesigner)base.Designer;
            }
        }

        #endregion

        #region Text

        /// <summary>
        /// Gets or sets the text to display.
        /// </summary>
        [Category("Appearance")]
        [Editor(typeof(AutoCompleteMultilineStringEditor), typeof(UITypeEditor))]
        public String Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                // Setting the same text is a no-op, which avoids change notifications and an extra
                // undo step.
                if (value != m_strText)
                {
                    OnPropertyChanging("Text", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Rendering);
                    m_strText = value;
                    // The cache is cleared between Changing and Changed so handlers of the Changed
                    // notification already see freshly formatted text.
                    ClearCachedFormattedText();
                    OnPropertyChanged("Text", ECanvasElementChangeOptions.PropagateToParent | ECanvasElementChangeOptions.Normalize, ECanvasElementChangeType.Rendering);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the text should be formatted.
        /// </summary>
        protected virtual Boolean ShouldFormatText
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the text to display.
        /// </summary>
        /// <param name="objCulture">The culture to use.</param>
        /// <returns>The formatted visible text.</returns>
        protected virtual String GetFormattedText(CultureInfo objCulture)
        {
            // The base caches the raw text and ignores the culture; overrides that format by
            // culture rely on ClearCachedFormattedText being called when the culture changes.
            return m_strCachedFormattedText ?? (m_strCachedFormattedText = Text);
        }


        /// <summary>
        /// Gets or sets the text alignment.
        /// </summary>
        [Category("Appearance")]
        [DisplayName("Text Alignment")]
        [DefaultValue(DefaultTextAlignment)]
        public ContentAlignment TextAlignment
        {
            get
            {
                return m_intTextAlignment;
            }
            set
            {
                if (value != m_intTextAlignment)
                {
                    OnPropertyChanging("TextAlignment", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Rendering);
                    m_intTextAlignment = value;
                    OnPropertyChanged("TextAlignment", ECanvasElementChangeOptions.PropagateToParent | ECanvasElementChangeOptions.Normalize, ECanvasElementChangeType.Rendering);
                }
            }
        }

        /// <summary>
        /// Gets or sets the padding.
        /// </summary>
        [Category("Appearance")]
        public PaddingF Padding
        {
            get
            {
                return m_objPadding;
            }
            set
            {
                if (value != m_objPadding)
                {
                    OnPropertyChanging("Padding", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Rendering);
                    m_objPadding = value;
                    OnPropertyChanged("Padding", ECanvasElementChangeOptions.PropagateToParent | ECanvasElementChangeOptions.Normalize, ECanvasElementChangeType.Rendering);
                }
            }
        }

        /// <summary>
        /// Found by name through the designer serialization convention; padding equal to
        /// DefaultPadding is left out of the output.
        /// </summary>
        private Boolean ShouldSerializePadding()
        {
            return ((Padding != DefaultPadding));
        }


        /// <summary>
        /// Gets the text style.
        /// </summary>
        [Category("Appearance")]
        [DisplayName("Text Style")]
        [PropertyGridExpandedProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [UISerializableProperty(EUISerializationVisibility.Visible)]
        public virtual ShapeTextStyle TextStyle
        {
            get
            {
                // Created on first access so shapes that never touch the style pay nothing;
                // ShouldSerializeTextStyle checks the field, not the property, to avoid creating
                // it.
                if (m_objTextStyle == null)
                {
                    m_objTextStyle = new ShapeTextStyle(this);
                    // Setting the defaults inside BeginInit/EndInit keeps them as initial values
                    // rather than user changes.
                    m_objTextStyle.BeginInit();
                    try
                    {
                        m_objTextStyle.DefaultFont = s_objDefaultTextFont;
                        // The font is the shared static control default, so the style must never
                        // dispose it.
                        m_objTextStyle.OwnsDefaultFont = false;
                    }
                    finally
                    {
                        m_objTextStyle.EndInit();
                    }
                    // Initialized only after EndInit so site services see the fully set up style.
                    UISiteManagerUtility.InitializeObject(UISiteManagerUtility.GetUISiteManager(this), m_objTextStyle);
                }
                return m_objTextStyle;
            }
        }

        private Boolean ShouldSerializeTextStyle()
        {
            return ((m_objTextStyle != null) && (m_objTextStyle.ShouldSerialize));
        }

        #endregion

        #region Rotation

        /// <summary>
        /// Gets or sets the rotation of the instance around its center.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(DefaultRotation)]
        public override Single Rotation
        {
            get
            {
                return base.Rotation;
            }
            set
            {
                base.Rotation = value;
            }
        }

        #endregion

        #endregion

        #region Rendering

        /// <summary>
        /// Creates a <see cref="StringFormat"/> instance.
        /// </summary>
        /// <returns>The StringFormat instance.</returns>
        protected virtual StringFormat CreateTextFormat()
        {
            StringFormat objTextFormat = StringFormatUtility.FromAlignment(TextAlignment);
            // Text that does not fit is cut with an ellipsis instead of at a character boundary.
            objTextFormat.Trimming = StringTrimming.EllipsisCharacter;
            // When rotated, the layout rectangle no longer matches the drawn area, so clipping is
            // switched off to avoid cutting glyphs.
            if (!FloatUtility.IsZero(Rotation))
                objTextFormat.FormatFlags |= StringFormatFlags.NoClip;
            return objTextFormat;
        }

        /// <summary>
        /// Paints the shape.
        /// </summary>
        /// <param name="e">A <see cref="ShapePaintEventArgs"/> that provides data for this event.</param>
        protected override void OnPaint(ShapePaintEventArgs e)
        {
            Graphics objGraphics = e.Graphics;
            RectangleF rcNormalizedBounds = NormalizedBounds;

            // Zero or negative normalized size draws nothing at all, including fill and border.
            if (rcNormalizedBounds.Width > 0.0F && rcNormalizedBounds.Height > 0.0F)
            {
                AttachCultureManager();

                CanvasPageView objPageView = e.PageView;

                // Geometry is drawn relative to the normalized origin, so the graphics is shifted
                // there and shifted back right after.
                objGraphics.TranslateTransform(-rcNormalizedBounds.X, -rcNormalizedBounds.Y);

                Geometry.DrawFill(objGraphics, Fill);

                objGraphics.TranslateTransform(rcNormalizedBounds.X, rcNormalizedBounds.Y);

                RectangleF rcLayout;
                Matrix mxOldTransform;
                Single fltScale;
                if (TryGetLayoutAndOldTransform(objPageView, objGraphics, out rcLayout, out mxOldTransform, out fltScale))
                {

                    // The returned old transform is owned here: it is restored at the end of the
                    // block and then disposed.
                    using (mxOldTransform)
                    {
                        CanvasPage page = objPageView.Page;

                        PaddingF objPadding = Padding;
                        // Only positive padding deflates the layout; zero or negative padding
                        // leaves the rectangle as is.
                        if (objPadding.IsPositive)
                        {
                            objPadding = Padding;
                            RectangleUtility.DeflateF(ref rcLayout, ref objPadding);
                        }

                        // Padding larger than the layout leaves no room, and the text is skipped
                        // while fill and border still draw.
                        if (rcLayout.Width > 0.0F && rcLayout.Height > 0.0F)
                        {
                            CultureInfo culture = CultureManagerUtility.GetRequiredCulture(this);
                            String strFormattedText = GetFormattedText(culture);
                            if (!String.IsNullOrEmpty(strFormattedText))
                            {
                                ShapeTextStyle textStyle = TextStyle;
                                using (StringFormat objTextFormat = CreateTextFormat())
                                {
                                    using (Brush objForeBrush = new SolidBrush(textStyle.ForeColor))
                                    {
                                        RectangleF rcBounds = Bounds;
                                        Matrix2D objFlipTransform = new Matrix2D();
                                        SizeF szBounds = rcBounds.Size;
                                        // A negative width or height in Bounds produces a mirror
                                        // transform; it is undone for the text so glyphs are not
                                        // drawn mirrored.
                                        objFlipTransform.Flip(ref szBounds, MatrixOrder.Prepend);
                                        Matrix objTransform = null;
                                        // The current transform is saved only when a flip applies,
                                        // so the common case costs no Matrix allocation.
                                        if (!objFlipTransform.IsIdentity)
                                        {
                                            objTransform = objGraphics.Transform;
                                            objGraphics.MultiplyTransform(ref objFlipTransform, MatrixOrder.Prepend);
                                        }
                                        TextRenderingHint oldTextRenderingHint = objGraphics.TextRenderingHint;
                                        objGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                                        page.DrawStringInScaleUnits(objGraphics, strFormattedText, textStyle.Font, objForeBrush, rcLayout, objTextFormat);
                                        // The previous hint is restored so later painting on the
                                        // shared Graphics is unaffected.
                                        objGraphics.TextRenderingHint = oldTextRenderingHint;
                                        if (objTransform != null)
                                        {
                                            objGraphics.Transform = objTransform;
                                            objTransform.Dispose();
                                            objTransform = null;
                                        }
                                    }
                                }
                            }
                        }

                        objGraphics.Transform = mxOldTransform;
                    }
                }

                // Client content is drawn after the text but before the border, so the border
                // stays on top.
                PaintClientArea(e);

                objGraphics.TranslateTransform(-rcNormalizedBounds.X, -rcNormalizedBounds.Y);

                Geometry.DrawBorder(objGraphics);

                objGraphics.TranslateTransform(rcNormalizedBounds.X, rcNormalizedBounds.Y);
            }
        }

        /// <summary>
        /// Gets the coordinates of the layout for the caption.
        /// </summary>
        /// <param name="objGraphics">The graphics used for measuring the text.</param>
        /// <param name="rcOutLayout">When this function returns, contains the coordinates of the layout for printing the caption.</param>
        /// <param name="mxOutOldTransform">When this function returns, contains the old transform. This transform must later be restored to the graphics and disposed.</param>
        /// <param name="fltOutScale">When this function returns, contains the scale of the page.</param>
        /// <returns>A value indicating whether the layout could be calculated successfully.</returns>
        protected Boolean TryGetLayoutAndOldTransform(CanvasPageView objPageView, Graphics objGraphics, out RectangleF rcOutLayout, out Matrix mxOutOldTransform, out Single fltOutScale)
        {
            ECanvasElementLayoutOptions options = objPageView.GetCanvasElementLayoutOptions();
            // Without rotation, the view's rotation support flag is cleared from the layout
            // options.
            if (Rotation == 0F)
                options &= ~ECanvasElementLayoutOptions.SupportRotation;

            Boolean bResult = objPageView.TryGetLayoutAndOldTransform(objGraphics, this, options, out rcOutLayout, out mxOutOldTransform, out fltOutScale);
            return bResult;
        }

        #endregion

        #region IVisualElement Members

        bool IVisualElement.IsInside(in RectangleF rcRectangle)
        {
            return IsInside(in rcRectangle);
        }

        event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
        {
            add
            {
                ParentAdded += value;
            }
            remove
            {
                ParentAdded -= value;
            }
        }

        #endregion

        #region DisposableObject Members

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="bIsDisposing">A value indicating whether the Dispose method was called manually.</param>
        protected override void Dispose(Boolean bIsDisposing)
        {
            // Guarded so a second Dispose does not unsubscribe or dispose the text style twice.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objTextStyle != null)
                    {
                        m_objTextStyle.Dispose();
                        m_objTextStyle = null;
                    }

                    if (m_objCultureManager != null)
                    {
                        // Unsubscribing drops the culture manager's reference to this shape so it
                        // can be collected.
                        m_objCultureManager.CurrentCultureChanged -= CultureManager_CurrentCultureChanged;
                        m_objCultureManager = null;
                    }

                    m_strText = null;

                    m_strCachedFormattedText = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
