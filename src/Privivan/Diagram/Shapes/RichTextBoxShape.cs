/*
 * Hosts a rich-text editor inside a padded rectangle shape on a canvas. It paints the fill, the
 * editor's text, the caret and the border, and on layout it resizes its height to fit the content.
 * Mouse, keyboard, focus and cursor queries go to a lazily created TomTextEditor, and mouse
 * positions are converted from shape coordinates to text-box coordinates first. The editor calls
 * back through the ITomTextEditorHost members to invalidate, re-layout, take focus or mouse
 * capture and drive a lazily created caret. A culture manager is subscribed on first paint so
 * culture changes repaint the shape, and Dispose releases the caret, editor, document and that
 * subscription.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Transform;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram.Shapes;

/// <summary>
/// Represents a textbox shape on a drawing sheet.
/// </summary>
[ShapeDesigner(typeof(RichTextBoxShapeDesigner))]
[UIObjectName(typeof(RichTextBoxShape), "DisplayName", Default = true)]
[UIObjectName(typeof(RichTextBoxShape), "DisplayNamePlural", Plural = true)]
public class RichTextBoxShape : RectangleShape, IRichTextBoxShape, IShape, ICanvasElement, IUIElement, IUIObjectInUse, IUIObject, IDisposable, INotifyPropertyChanging, INotifyPropertyChanged, IServiceProvider, ISupportInitialize, IUIManagerProvider, ITransformContainer, IDropTargetElement, IVisualElement, IArrangableElement, IArrangableItem, ITooltipProvider, IShapeContainer, IBorderShape, IFillShape, IRectangleShape, IControlShape, ITomTextEditorHost {
    /// <summary>
    /// Symbolic name for the autotext that indicates an empty clipboard.
    /// </summary>
    public const string DefaultClipboardEmptyText = "(No text available)";
    /// <summary>
    /// Width (in inches) of a default-sized box.
    /// </summary>
    public const float DefaultWidthInInches = 2f;
    /// <summary>
    /// Height (in inches) of a default-sized box.
    /// </summary>
    public const float DefaultHeightInInches = 2f;
    /// <summary>
    /// Set the default text alignment options.
    /// </summary>
    public const ContentAlignment DefaultTextAlignment = ContentAlignment.MiddleCenter;
    /// <summary>
    /// The default rotation angle.
    /// </summary>
    public const float DefaultRotation = 0f;
    private static readonly Font s_objDefaultTextFont = Control.DefaultFont;
    /// <summary>
    /// DefaultBorderColor
    /// </summary>
    public static readonly Color DefaultBorderColor = Color.Black;
    /// <summary>
    /// DefaultPadding
    /// </summary>
    public static readonly PaddingF DefaultPadding = default(PaddingF);

    /// <summary>
    /// Held only through the TextDocument property; whatever document is here when the shape is
    /// disposed gets disposed with it.
    /// </summary>
    private TomDocument? m_objTextDocument;

    /// <summary>
    /// Assigned once by AttachCultureManager; while it is non-null the shape is subscribed to its
    /// CurrentCultureChanged event, and Dispose unsubscribes it.
    /// </summary>
    private ICultureManager? m_objCultureManager;

    /// <summary>
    /// Deflates ClientRectangle to give the text area, so it moves the text-box origin used by
    /// every coordinate conversion, the invalidation offset, the painting offset and the mouse hit
    /// test.
    /// </summary>
    private PaddingF m_objPadding = DefaultPadding;

    /// <summary>
    /// Created on first access through TextEditor; OnPaint and Dispose read the field directly so
    /// they never create an editor.
    /// </summary>
    private TomTextEditor? m_objTextEditor;

    /// <summary>
    /// Created on first access through Caret; DestroyCaret, OnPaint and Dispose use the field so
    /// they never create a caret just to act on it.
    /// </summary>
    private TextCaret? m_objCaret;

    bool IVisualElement.IsInside(in RectangleF rcRectangle)
    {
        return IsInside(in rcRectangle);
    }

    /// <summary>
    /// Explicit interface event that forwards add and remove to the base ParentAdded, so handlers
    /// attached through IVisualElement land on the same event.
    /// </summary>
    event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
    {
        add
        {
            base.ParentAdded += value;
        }
        remove
        {
            base.ParentAdded -= value;
        }
    }

    /// <summary>
    /// Converts from shape to text box coordinates.
    /// </summary>
    /// <param name="pntShapeLocationInScaleUnits"></param>
    /// <returns></returns>
    public PointF ShapeLocationToTextBox(PointF pntShapeLocationInScaleUnits)
    {
        // Uses the inverse of the text-box-to-shape transform. The PointF.Empty fallback is only
        // reached if building the transform reports failure, which the shown helpers do not do.
        if (TryGetShapeToTextBoxTransformInternal(out var mxOutTransform))
            return mxOutTransform.TransformPointF(pntShapeLocationInScaleUnits);
        return PointF.Empty;
    }

    /// <summary>
    /// Converts from text box back to shape coordinates.
    /// </summary>
    /// <param name="pntTextBoxLocation"></param>
    /// <returns></returns>
    public PointF TextBoxLocationToShape(PointF pntTextBoxLocation)
    {
        if (TryGetTextBoxToShapeTransformInternal(out var mxOutTransform))
            return mxOutTransform.TransformPointF(pntTextBoxLocation);
        return PointF.Empty;
    }

    /// <summary>
    /// Builds the text-box-to-shape matrix from two prepended steps: the flip built from Size, then
    /// a translation to the padded client origin. Because both are prepended, a point is translated
    /// first and flipped second. With the client origin at (0,0), a left padding of 5 and a top
    /// padding of 3, text point (10,2) becomes (15,5) before the flip. OnPaint sets up the Graphics
    /// the same way, so painting and hit testing agree.
    /// </summary>
    private bool TryGetTextBoxToShapeTransformInternal(out Matrix2D mxOutTransform)
    {
        mxOutTransform = default(Matrix2D);
        SizeF baseSize = Size;
        mxOutTransform.Flip(ref baseSize, MatrixOrder.Prepend);
        RectangleF rcClient = ClientRectangle;
        PaddingF padding = Padding;
        RectangleUtility.DeflateF(ref rcClient, ref padding);
        mxOutTransform.Translate(rcClient.Location, MatrixOrder.Prepend);
        return true;
    }

    private bool TryGetShapeToTextBoxTransformInternal(out Matrix2D mxOutTransform)
    {
        if (TryGetTextBoxToShapeTransformInternal(out mxOutTransform))
        {
            mxOutTransform.Invert();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Appends the canvas element-to-client transform after the text-box-to-shape matrix. If the
    /// canvas cannot supply that transform, the output is reset to the default matrix and false is
    /// returned.
    /// </summary>
    private bool TryGetTextBoxToClientTransformInternal(ShapePageView objPageView, IDpiProvider? objDpiProvider, out Matrix2D mxOutTransform)
    {
        if (TryGetTextBoxToShapeTransformInternal(out mxOutTransform) && CanvasUtility.TryGetElementToClientTransform(objPageView.CanvasControl, this, objDpiProvider, ETransformOptions.None, out var mxElementToClientTransform))
        {
            mxOutTransform.MultiplyAppend(in mxElementToClientTransform);
            return true;
        }
        mxOutTransform = default(Matrix2D);
        return false;
    }

    /// <summary>
    /// Inverse of the text-box-to-client transform; it fails exactly when that transform fails.
    /// </summary>
    private bool TryGetClientToTextBoxTransformInternal(ShapePageView objPageView, IDpiProvider? objDpiProvider, out Matrix2D mxOutTransform)
    {
        if (TryGetTextBoxToClientTransformInternal(objPageView, objDpiProvider, out mxOutTransform))
        {
            mxOutTransform.Invert();
            return true;
        }
        mxOutTransform = default(Matrix2D);
        return false;
    }

    /// <summary>
    /// Same composition as the client variant, but it only works when the page view's control is a
    /// CanvasControl that can give an element-to-screen transform. If the control is not a
    /// CanvasControl, it returns false.
    /// </summary>
    private bool TryGetTextBoxToScreenTransformInternal(ShapePageView objPageView, IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
    {
        if (TryGetTextBoxToShapeTransformInternal(out mxOutTransform))
        {
            if (objPageView.CanvasControl is CanvasControl canvasControl && canvasControl.TryGetElementToScreenTransform(this, objDpiProvider, ETransformOptions.None, out var mxElementToScreenTransform))
            {
                mxOutTransform.MultiplyAppend(in mxElementToScreenTransform);
                return true;
            }
            return false;
        }
        mxOutTransform = default(Matrix2D);
        return false;
    }

    /// <summary>
    /// Inverse of the text-box-to-screen transform; it fails exactly when that transform fails.
    /// </summary>
    private bool TryGetScreenToTextBoxTransformInternal(ShapePageView objPageView, IDpiProvider objDpiProvider, out Matrix2D mxOutTransform)
    {
        if (TryGetTextBoxToScreenTransformInternal(objPageView, objDpiProvider, out mxOutTransform))
        {
            mxOutTransform.Invert();
            return true;
        }
        mxOutTransform = default(Matrix2D);
        return false;
    }

    /// <summary>
    /// Notify the host that it should re-layout;
    /// </summary>
    void ITomTextEditorHost.PerformLayout()
    {
        PerformLayout();
    }

    /// <summary>
    /// Notify the host that it should invalidate the rectangle.
    /// </summary>
    /// <param name="rcInvalidate"></param>
    void ITomTextEditorHost.Invalidate(RectangleF? rcInvalidate)
    {
        // The editor reports dirty rectangles in text-box coordinates, so they are shifted by the
        // padded client origin into shape coordinates. Only a translation is applied, and a null
        // rectangle is passed through unchanged.
        if (rcInvalidate.HasValue)
        {
            RectangleF clientRect = ClientRectangle;
            PaddingF padding = Padding;
            RectangleUtility.DeflateF(ref clientRect, ref padding);
            RectangleF value = rcInvalidate.Value;
            value.X += clientRect.X;
            value.Y += clientRect.Y;
            rcInvalidate = value;
        }
        CanvasElementUtility.Invalidate(this, rcInvalidate);
    }

    /// <summary>
    /// Create the caret.
    /// </summary>
    void ITomTextEditorHost.CreateCaret(CanvasPageView objPageView, Graphics objGraphics, float fltHeightInScaleUnits)
    {
        // Reading Caret creates the caret if needed; the height is in page scale units.
        Caret.Create(objGraphics, fltHeightInScaleUnits);
    }

    /// <summary>
    /// Show/hide the caret.
    /// </summary>
    /// <param name="bVisible"></param>
    void ITomTextEditorHost.ShowCaret(bool bVisible)
    {
        Caret.Visible = bVisible;
    }

    /// <summary>
    /// Sets the caret location.
    /// </summary>
    /// <param name="pntLocation"></param>
    void ITomTextEditorHost.SetCaretLocation(PointF pntLocation)
    {
        // The caret is painted in OnPaint after the flip transform has been restored, so its
        // location must be in shape coordinates rather than text-box coordinates.
        PointF shapeLocation = TextBoxLocationToShape(pntLocation);
        Caret.Location = shapeLocation;
    }

    /// <summary>
    /// Destroys the caret.
    /// </summary>
    void ITomTextEditorHost.DestroyCaret()
    {
        m_objCaret?.Destroy();
    }

    /// <summary>
    /// Request the focus
    /// </summary>
    void ITomTextEditorHost.Focus(CanvasPageView objPageView)
    {
        // Focus goes to this shape in the given page view; the editor then learns of it through
        // OnGotFocus.
        VisualElementUtility.Focus(this, objPageView);
    }

    /// <summary>
    /// Returns true if the focus.
    /// </summary>
    bool ITomTextEditorHost.IsFocused(CanvasPageView objPageView)
    {
        return VisualElementUtility.IsFocused(this, objPageView);
    }

    /// <summary>
    /// Sets the mouse capture.
    /// </summary>
    void ITomTextEditorHost.SetMouseCapture(CanvasPageView objPageView, bool bCapture)
    {
        // Capture is taken by the shape itself, so captured mouse input keeps arriving at this
        // shape's handlers, which forward it to the editor.
        objPageView.SetMouseCapture(this, bCapture);
    }

    /// <summary>
    /// Returns true of the text editor as the mouse captured.
    /// </summary>
    bool ITomTextEditorHost.HasMouseCapture(CanvasPageView objPageView)
    {
        return objPageView.HasMouseCapture(this);
    }

    /// <summary>
    /// Creates a new RichTextBoxShape instance.
    /// </summary>
    public RichTextBoxShape()
    {
        // Fills the editor with six sample paragraphs. Each one holds the same text split into
        // four styled runs, followed by an end-of-paragraph run.
        Font baseFont = Control.DefaultFont;
        Color[] colors = new Color[5]
        {
                Color.Black,
                Color.Red,
                Color.Blue,
                Color.Orange,
                Color.Purple
        };
        // Six point sizes, from four to nine times the default control font size.
        float[] sizes = new float[6]
        {
                baseFont.Size * 4f,
                baseFont.Size * 5f,
                baseFont.Size * 6f,
                baseFont.Size * 7f,
                baseFont.Size * 8f,
                baseFont.Size * 9f
        };
        FontStyle[] styles = new FontStyle[5]
        {
                FontStyle.Regular,
                FontStyle.Bold,
                FontStyle.Underline,
                FontStyle.Strikeout,
                FontStyle.Bold | FontStyle.Underline
        };
        TomFontManager fontManager = TextEditor.FontManager;
        // Running character offset across the whole editor content; it becomes each paragraph's
        // CharOffset, while run offsets are relative to their paragraph.
        int nCharacterOffset = 0;
        for (int i = 0; i < 6; i++)
        {
            string sText = "Dette er en veldig lang test";
            TomDisplayParagraph paragraph = new TomDisplayParagraph
            {
                Text = sText,
                CharOffset = nCharacterOffset,
                HorizontalAlignment = StringAlignment.Near
            };
            TomTextStyle? objLastTextStyle = null;
            for (int j = 0; j < 4; j++)
            {
                // The index (i*6+j) cycles through the three tables independently. For example,
                // i=1 and j=2 give 8, which selects sizes[2] (six times the base), colors[3]
                // (Orange) and styles[3] (Strikeout).
                float fltSize = sizes[(i * 6 + j) % sizes.Length];
                Color color = colors[(i * 6 + j) % colors.Length];
                FontStyle style = styles[(i * 6 + j) % styles.Length];
                // The font comes from the editor's font manager, keeping the base font's name and
                // unit but changing size and style.
                TomFont hFont = fontManager.GetFont(baseFont.Name, fltSize, style, baseFont.Unit);
                TomTextStyle textStyle = new TomTextStyle(hFont)
                {
                    ForeColor = color,
                    BackColor = Color.Transparent
                };
                // Integer division splits the 28-character text into four runs of 7 characters at
                // offsets 0, 7, 14 and 21, which cover it exactly. A length that is not a multiple
                // of four would leave the remainder outside every run.
                TomDisplayTextRun run = new TomDisplayTextRun(paragraph)
                {
                    Style = textStyle,
                    CharLength = sText.Length / 4,
                    CharOffset = j * (sText.Length / 4)
                };
                paragraph.Runs.Add(run);
                nCharacterOffset += run.CharLength;
                objLastTextStyle = textStyle;
            }
            // Each paragraph ends with a carriage return, which is covered by a one-character run
            // marked EndParagraph. That run reuses the last run's style so the terminator matches
            // the text before it. Each paragraph adds 28+1=29 characters, so paragraph i starts at
            // offset 29*i.
            paragraph.Text += "\r";
            nCharacterOffset += "\r".Length;
            paragraph.Runs.Add(new TomDisplayTextRun(paragraph)
            {
                Style = objLastTextStyle,
                Attributes = ETomDisplayRunAttributes.EndParagraph,
                CharOffset = paragraph.Text.Length - 1,
                CharLength = 1
            });
            TextEditor.Paragraphs.Add(paragraph);
        }
    }

    /// <summary>
    /// Gets the text editor, creating it on first use.
    /// </summary>
    protected TomTextEditor TextEditor
    {
        get
        {
            // Created lazily with this shape as its host; the constructor already touches it, so a
            // constructed shape has an editor until it is disposed.
            if (m_objTextEditor == null)
                m_objTextEditor = new TomTextEditor(this);
            return m_objTextEditor;
        }
    }

    private TextCaret Caret
    {
        get
        {
            // Created lazily with a new SynchronizeInvokeObject.
            if (m_objCaret == null)
                m_objCaret = new TextCaret(this, new SynchronizeInvokeObject());
            return m_objCaret;
        }
    }

    /// <summary>
    /// HasTextDocument
    /// </summary>
    [Browsable(false)]
    [UISerializableProperty]
    public bool HasTextDocument
    {
        get
        {
            // True once a document has been assigned through TextDocument and until Dispose clears
            // it.
            return m_objTextDocument != null;
        }
    }

    /// <summary>
    /// TextDocument
    /// </summary>
    [Browsable(false)]
    [UISerializableProperty(EUISerializationVisibility.Hidden)]
    public TomDocument? TextDocument
    {
        get
        {
            return m_objTextDocument;
        }
        // The shape takes ownership of the assigned document: Dispose disposes whatever document
        // is held at that time.
        set
        {
            m_objTextDocument = value;
        }
    }

    private void AttachCultureManager()
    {
        // Subscribes only once; later calls from OnPaint do nothing while a manager is attached.
        if (m_objCultureManager == null)
        {
            UIManager requiredUIManager = this.GetRequiredUIManager();
            m_objCultureManager = requiredUIManager.CultureManager;
            m_objCultureManager.CurrentCultureChanged += CultureManager_CurrentCultureChanged;
        }
    }

    private void CultureManager_CurrentCultureChanged(object? sender, CultureChangedEventArgs e)
    {
        // Culture changes only trigger a repaint; no layout is requested.
        CanvasElementUtility.Invalidate(this);
    }

    /// <summary>
    /// Gets the designer.
    /// </summary>
    [Browsable(false)]
    public new IRichTextBoxShapeDesigner? Designer
    {
        get
        {
            // Casts the base designer to the rich-text designer interface; the ShapeDesigner
            // attribute names RichTextBoxShapeDesigner as the designer type.
            return (IRichTextBoxShapeDesigner?)base.Designer;
        }
    }

    /// <summary>
    /// Padding between outer rectangle and inner text box.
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
            // An unchanged value raises no notifications. A change raises Changing and Changed as
            // a Bounds change, and the Changed call also marks it as affecting the container
            // layout.
            if (value != m_objPadding)
            {
                OnPropertyChanging("Padding", ECanvasElementChangeOptions.None, ECanvasElementChangeType.Bounds);
                m_objPadding = value;
                OnPropertyChanged("Padding", ECanvasElementChangeOptions.AffectsContainerLayout, ECanvasElementChangeType.Bounds);
            }
        }
    }

    /// <summary>
    /// Follows the ComponentModel ShouldSerialize convention, so Padding is serialized only when it
    /// differs from DefaultPadding.
    /// </summary>
    private bool ShouldSerializePadding()
    {
        return Padding != DefaultPadding;
    }

    /// <inheritdoc />
    [Browsable(true)]
    [DefaultValue(0f)]
    [Category("Appearance")]
    public override float Rotation
    {
        // Passes straight through to the base; the override exists so the Browsable, DefaultValue
        // and Category attributes apply to Rotation on this shape.
        get
        {
            return base.Rotation;
        }
        set
        {
            base.Rotation = value;
        }
    }

    /// <inheritdoc />
    protected override void OnLayout(CanvasElementLayoutEventArgs e)
    {
        ShapePageView view = (ShapePageView)e.PageView;
        Graphics g = e.Graphics;
        RectangleF rcClient = ClientRectangle;
        PaddingF padding = Padding;
        // The text width is the client width minus horizontal padding, clamped at 0 so a box
        // narrower than its padding does not pass a negative width to the editor.
        float fltInnerWidth = Math.Max(rcClient.Width - padding.Horizontal, 0f);
        SizeF sz = TextEditor.GetContentSize(g, view, fltInnerWidth);
        float fltMinimumHeight = TextEditor.GetMinimumContentHeight(g, view);
        // The height never drops below the editor's minimum content height, even when the content
        // is empty.
        if (sz.Height < fltMinimumHeight)
            sz.Height = fltMinimumHeight;
        sz.Height += padding.Vertical;
        // Width is kept, and height becomes content plus vertical padding with the sign of the old
        // height. For example, an old height of -50, content of 30 and vertical padding of 10 give
        // -40. An old height of 0 stays 0, because Math.Sign(0) is 0.
        Size = new SizeF(Size.Width, sz.Height * (float)Math.Sign(Size.Height));
        base.OnLayout(e);
    }

    /// <inheritdoc />
    protected override void OnPaint(ShapePaintEventArgs e)
    {
        // Nothing is painted, and no culture manager is attached, when the normalized bounds have
        // zero or negative width or height.
        RectangleF rcBounds = NormalizedBounds;
        if (rcBounds.Width > 0f && rcBounds.Height > 0f)
        {
            ShapePageView view = e.PageView;
            CanvasPage page = view.Page;
            Graphics g = e.Graphics;
            AttachCultureManager();
            // The fill geometry is drawn in absolute coordinates, so the Graphics is temporarily
            // shifted back by the bounds origin and then restored.
            g.TranslateTransform(0f - rcBounds.X, 0f - rcBounds.Y);
            Geometry.DrawFill(g, Fill);
            g.TranslateTransform(rcBounds.X, rcBounds.Y);
            RectangleF rcRelativeBounds = RelativeNormalizedBounds;
            // The saved clip is restored and disposed in the finally block, so text and caret
            // painting cannot leave the tighter clip on the Graphics.
            Region savedClip = g.Clip;
            try
            {
                g.IntersectClip(rcRelativeBounds);
                Matrix2D mxFlipMatrix = default(Matrix2D);
                SizeF sz = Size;
                mxFlipMatrix.Flip(ref sz, MatrixOrder.Prepend);
                System.Drawing.Drawing2D.Matrix savedTransformation = null;
                try
                {
                    // The Graphics transform is saved and changed only when the flip is not the
                    // identity; the inner finally restores and disposes it.
                    if (!mxFlipMatrix.IsIdentity)
                    {
                        savedTransformation = g.Transform;
                        g.MultiplyTransform(mxFlipMatrix, MatrixOrder.Prepend);
                    }
                    if (m_objTextEditor != null)
                    {
                        RectangleF rcClient = ClientRectangle;
                        PaddingF padding = Padding;
                        RectangleUtility.DeflateF(ref rcClient, ref padding);
                        // Shifts to the padded client origin so the editor paints in text-box
                        // coordinates; this matches TryGetTextBoxToShapeTransformInternal, and the
                        // shift is undone right after.
                        g.TranslateTransform(rcClient.X, rcClient.Y);
                        m_objTextEditor.OnPaint(e, page.Unit);
                        g.TranslateTransform(0f - rcClient.X, 0f - rcClient.Y);
                    }
                }
                finally
                {
                    if (savedTransformation != null)
                    {
                        g.Transform = savedTransformation;
                        savedTransformation.Dispose();
                        savedTransformation = null;
                    }
                }
                // The caret is painted after the flip is removed but while the clip is still set,
                // and it is skipped when printing or exporting to an image.
                if (m_objCaret != null && !e.IsPrinting && !e.IsExportToImage)
                    m_objCaret.OnPaint(g);
            }
            finally
            {
                g.Clip = savedClip;
                savedClip.Dispose();
            }
            // The client area and then the border are painted after the clip is restored, so the
            // border is drawn on top of the text and is not clipped.
            PaintClientArea(e);
            g.TranslateTransform(0f - rcBounds.X, 0f - rcBounds.Y);
            Geometry.DrawBorder(g);
            g.TranslateTransform(rcBounds.X, rcBounds.Y);
        }
    }

    /// <summary>
    /// Handles the MouseDown event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseDown(CanvasElementMouseEventArgs e)
    {
        RectangleF rcClient = ClientRectangle;
        PaddingF padding = Padding;
        RectangleUtility.DeflateF(ref rcClient, ref padding);
        PointF location = e.Location;
        // Only presses inside the padded text area reach the editor. The location is converted to
        // text-box coordinates in a copied argument object, and the editor's Cursor and Handled
        // are copied back. The base handler runs in every case.
        if (rcClient.Contains(location))
        {
            PointF textLocation = ShapeLocationToTextBox(location);
            CanvasElementMouseEventArgs args = new CanvasElementMouseEventArgs(e.PageView, e.Graphics, e.Button, e.Clicks, e.ControlLocation, textLocation, e.Delta, e.Cursor, e.Handled);
            TextEditor.OnMouseDown(args);
            e.Cursor = args.Cursor;
            e.Handled = args.Handled;
        }
        base.OnMouseDown(e);
    }

    /// <summary>
    /// Handles the MouseMove event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseMove(CanvasElementMouseEventArgs e)
    {
        RectangleF rcClient = ClientRectangle;
        PaddingF padding = Padding;
        RectangleUtility.DeflateF(ref rcClient, ref padding);
        PointF location = e.Location;
        // Unlike mouse-down, moves are forwarded wherever the pointer is, so the editor can keep
        // tracking outside the text area.
        PointF textLocation = ShapeLocationToTextBox(location);
        CanvasElementMouseEventArgs args = new CanvasElementMouseEventArgs(e.PageView, e.Graphics, e.Button, e.Clicks, e.ControlLocation, textLocation, e.Delta, e.Cursor, e.Handled);
        TextEditor.OnMouseMove(args);
        e.Cursor = args.Cursor;
        e.Handled = args.Handled;
        base.OnMouseMove(e);
    }

    /// <summary>
    /// Handles the MouseUp event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseUp(CanvasElementMouseEventArgs e)
    {
        PointF location = e.Location;
        // Releases are forwarded wherever they happen, with the location converted to text-box
        // coordinates and Cursor and Handled copied back.
        PointF textLocation = ShapeLocationToTextBox(location);
        CanvasElementMouseEventArgs args = new CanvasElementMouseEventArgs(e.PageView, e.Graphics, e.Button, e.Clicks, e.ControlLocation, textLocation, e.Delta, e.Cursor, e.Handled);
        TextEditor.OnMouseUp(args);
        e.Cursor = args.Cursor;
        e.Handled = args.Handled;
        base.OnMouseUp(e);
    }

    /// <summary>
    /// Called when mouse capture has been released.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnMouseCaptureReleased(CanvasElementMouseCaptureReleasedEventArgs e) {
        base.OnMouseCaptureReleased(e);
    }

    /// <inheritdoc />
    protected override void OnDragEnter(DropTargetElementDragEventArgs e)
    {
        base.OnDragEnter(e);
    }

    /// <inheritdoc />
    protected override void OnDragLeave(DropTargetElementEventArgs e)
    {
        base.OnDragLeave(e);
    }

    /// <inheritdoc />
    protected override void OnDragDrop(DropTargetElementDragEventArgs e)
    {
        base.OnDragDrop(e);
    }

    /// <inheritdoc />
    protected override void OnDragOver(DropTargetElementDragEventArgs e)
    {
        base.OnDragOver(e);
    }

    /// <inheritdoc />
    public override Cursor GetCursor(ShapePageView objPageView, Graphics objGraphics, PointF pntShapeLocation)
    {
        RectangleF rcClient = ClientRectangle;
        PaddingF padding = Padding;
        RectangleUtility.DeflateF(ref rcClient, ref padding);
        // Inside the padded text area the editor chooses the cursor from the text-box location;
        // elsewhere the rectangle shape's cursor applies.
        if (rcClient.Contains(pntShapeLocation))
        {
            PointF textLocation = ShapeLocationToTextBox(pntShapeLocation);
            return TextEditor.GetCursor(objPageView, objGraphics, textLocation);
        }
        return base.GetCursor(objPageView, objGraphics, pntShapeLocation);
    }

    /// <inheritdoc />
    protected override void OnGotFocus(VisualElementGotLostFocusEventArgs e)
    {
        // The editor is told about focus before the base handler runs.
        TextEditor.OnGotFocus(e);
        base.OnGotFocus(e);
    }

    /// <inheritdoc />
    protected override void OnLostFocus(VisualElementGotLostFocusEventArgs e)
    {
        TextEditor.OnLostFocus(e);
        base.OnLostFocus(e);
    }

    /// <inheritdoc />
    protected override void QueryIsInputKey(CanvasElementPreKeyEventArgs e)
    {
        // The editor sees each key query and key event before the base handler.
        TextEditor.QueryIsInputKey(e);
        base.QueryIsInputKey(e);
    }

    /// <inheritdoc />
    protected override void QueryIsInputChar(CanvasElementPreKeyPressEventArgs e)
    {
        TextEditor.QueryIsInputChar(e);
        base.QueryIsInputChar(e);
    }

    /// <inheritdoc />
    protected override void OnKeyDown(CanvasElementKeyEventArgs e)
    {
        TextEditor.OnKeyDown(e);
        base.OnKeyDown(e);
    }

    /// <inheritdoc />
    protected override void OnKeyUp(CanvasElementKeyEventArgs e)
    {
        TextEditor.OnKeyUp(e);
        base.OnKeyUp(e);
    }

    /// <inheritdoc />
    protected override void OnKeyPress(CanvasElementKeyPressEventArgs e)
    {
        TextEditor.OnKeyPress(e);
        base.OnKeyPress(e);
    }

    /// <summary>
    /// Disposes the object and releases any resources associated with it.
    /// </summary>
    /// <param name="bIsDisposing"></param>
    protected override void Dispose(bool bIsDisposing)
    {
        // Acts only on the first disposing call. Each owned object is disposed through its field
        // and then cleared, so nothing is created lazily during disposal, and the culture handler
        // is unsubscribed before the base dispose runs.
        if (!base.IsDisposed && bIsDisposing)
        {
            if (m_objCaret != null)
            {
                m_objCaret.Dispose();
                m_objCaret = null;
            }
            if (m_objTextEditor != null)
            {
                m_objTextEditor.Dispose();
                m_objTextEditor = null;
            }
            if (m_objTextDocument != null)
            {
                m_objTextDocument.Dispose();
                m_objTextDocument = null;
            }
            if (m_objCultureManager != null)
            {
                m_objCultureManager.CurrentCultureChanged -= CultureManager_CurrentCultureChanged;
                m_objCultureManager = null;
            }
        }
        base.Dispose(bIsDisposing);
    }
}
