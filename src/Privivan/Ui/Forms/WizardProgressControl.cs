/*
 * Draws a row of step circles joined by a band. A second, concentric band is filled from the first
 * step up to the selected one, and each item's caption is printed centred under its circle. Height
 * follows the content: GetFixedContentSize keeps the client width and takes the height from
 * MeasureContent plus vertical padding, and item changes and font or geometry setters call
 * AdjustSize. Geometry is cached: a flag field marks which of the two GraphicsPaths is stale,
 * OnLayout marks both and SelectedIndex marks only the inner one. PaintContent rebuilds whatever
 * is flagged, clears the flags and then draws; building the outer path also stores each item's
 * circle bounds, which caption placement reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Collections;

namespace Privivan.Ui.Forms
{
    public class WizardProgressControl : FixedSizeControl, IWizardProgressControl
    {
        public const float DefaultOuterCircleDiameter = 44.0f;
        public const float DefaultOuterLineHeight = 20.0f;
        public const float DefaultInnerCircleDiameter = 30.0f;
        public const float DefaultInnerLineHeight = 6.0f;
        public static readonly Color DefaultSelectedForeColor = SystemColors.ControlText;
        public static readonly Color DefaultSelectedBackGradientBeginColor = Color.White;
        public static readonly Color DefaultSelectedBackGradientEndColor = SystemColors.ActiveCaption;
        public const int DefaultSelectedIndex = 0;
        public const HorizontalAlignment DefaultTextAlignment = HorizontalAlignment.Center;
        private const int INVALID_INDEX = -1;
        private const float CIRCLE_TEXT_PADDING = 10.0f;

        /// <summary>
        /// Bit flags naming the stale cached paths. The field starts at All so the first real paint
        /// builds both, and PaintContent resets it to None through a ref.
        /// </summary>
        private EWizardLayoutUpdatedOptions m_intIsLayoutUpdateNeeded = EWizardLayoutUpdatedOptions.All;
        private HorizontalAlignment m_intTextAlignment = HorizontalAlignment.Center;
        private WizardProgressItemCollection m_objItems;
        private Color m_intSelectedForeColor = WizardProgressControl.DefaultSelectedForeColor;
        private Color m_intSelectedBackGradientBeginColor = WizardProgressControl.DefaultSelectedBackGradientBeginColor;
        private Color m_intSelectedBackGradientEndColor = WizardProgressControl.DefaultSelectedBackGradientEndColor;

        private float m_fltOuterCircleDiameter = WizardProgressControl.DefaultOuterCircleDiameter;
        private float m_fltOuterLineHeight = WizardProgressControl.DefaultOuterLineHeight;
        private float m_fltInnerCircleDiameter = WizardProgressControl.DefaultInnerCircleDiameter;
        private float m_fltInnerLineHeight = WizardProgressControl.DefaultInnerLineHeight;

        /// <summary>
        /// Cached paths owned by the control. BuildOuterLayout and BuildInnerLayout dispose and
        /// replace them, and Dispose releases them. They are null when there are no items; the
        /// inner one is also null when SelectedIndex is out of range.
        /// </summary>
        private GraphicsPath m_objOuterPath;
        private GraphicsPath m_objInnerPath;
        /// <summary>
        /// Stored unclamped and may be negative or past the end. Painting uses this raw value,
        /// while SelectedIndexInternal clamps it.
        /// </summary>
        private int m_intSelectedItemIndex;

        /// <summary>
        /// Null means the getter substitutes SystemFonts.DefaultFont.
        /// </summary>
        private Font m_objSelectedFont;

        public WizardProgressControl()
            : base(EFixedSizeControlStyle.AdjustHeight)
        {
            // do nth.
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardProgressItemCollection Items
        {
            get
            {
                // Created on first read with this control as owner, so every later list change
                // reaches OnItemsChanged.
                if (this.m_objItems == null)
                {
                    this.m_objItems = new WizardProgressItemCollection(this);
                }
                return this.m_objItems;
            }
        }
        /// <summary>
        /// Clamps the stored index into 0..Count − 1, e.g. with 3 items 5 becomes 2 and −4 becomes
        /// 0. With no items it returns −1.
        /// </summary>
        protected int SelectedIndexInternal
        {
            get
            {
                int intCount = this.Items.Count;
                if (intCount > 0)
                {
                    if (this.m_intSelectedItemIndex < 0)
                    {
                        return 0;
                    }
                    if (this.m_intSelectedItemIndex >= intCount)
                    {
                        return intCount - 1;
                    }
                    return this.m_intSelectedItemIndex;
                }
                return WizardProgressControl.INVALID_INDEX;
            }
        }
        [DefaultValue(WizardProgressControl.DefaultSelectedIndex)]
        public int SelectedIndex
        {
            get
            {
                return this.m_intSelectedItemIndex;
            }
            set
            {
                if (this.m_intSelectedItemIndex != value)
                {
                    this.m_intSelectedItemIndex = value;
                    // Only the inner path depends on the selection, so only it is flagged. Height
                    // does not need to change, because MeasureContent sizes every caption in both
                    // fonts.
                    this.m_intIsLayoutUpdateNeeded |= EWizardLayoutUpdatedOptions.Inner;
                    this.Invalidate();
                }
            }
        }
        public IWizardProgressItem SelectedItem
        {
            get
            {
                // Because the index is clamped, this returns an item whenever the list is not
                // empty, even when SelectedIndex is out of range and painting highlights nothing.
                int intSelectedItemIndex = this.SelectedIndexInternal;
                WizardProgressItemCollection objItems = this.Items;
                if (intSelectedItemIndex >= 0 && intSelectedItemIndex < objItems.Count)
                {
                    return objItems[intSelectedItemIndex];
                }
                return null;
            }
        }
        public Font SelectedFont
        {
            get
            {
                if (this.m_objSelectedFont == null)
                {
                    return SystemFonts.DefaultFont;
                }
                return this.m_objSelectedFont;
            }
            set
            {
                if (!object.ReferenceEquals(this.m_objSelectedFont, value))
                {
                    this.m_objSelectedFont = value;
                    // Font changes alter caption heights, so the control resizes instead of only
                    // repainting. The comparison is by reference, so a distinct but equal Font
                    // still resizes. The replaced font is not disposed here; only the font held at
                    // Dispose time is released.
                    this.AdjustSize();
                }
            }
        }
        private bool ShouldSerializeSelectedFont()
        {
            return m_objSelectedFont != SystemFonts.DefaultFont;
        }
        public Color SelectedForeColor
        {
            get
            {
                return this.m_intSelectedForeColor;
            }
            set
            {
                if (this.m_intSelectedForeColor != value)
                {
                    this.m_intSelectedForeColor = value;
                    // Colours affect only painting, so the colour setters invalidate without
                    // resizing or flagging paths.
                    this.Invalidate();
                }
            }
        }
        private bool ShouldSerializeSelectedForeColor()
        {
            return this.m_intSelectedForeColor != WizardProgressControl.DefaultSelectedForeColor;
        }
        public Color SelectedBackGradientBeginColor
        {
            get
            {
                return this.m_intSelectedBackGradientBeginColor;
            }
            set
            {
                if (this.m_intSelectedBackGradientBeginColor != value)
                {
                    this.m_intSelectedBackGradientBeginColor = value;
                    this.Invalidate();
                }
            }
        }
        private bool ShouldSerializeSelectedBackGradientBeginColor()
        {
            return this.m_intSelectedBackGradientBeginColor != DefaultSelectedBackGradientBeginColor;
        }
        public Color SelectedBackGradientEndColor
        {
            get
            {
                return this.m_intSelectedBackGradientEndColor;
            }
            set
            {
                if (this.m_intSelectedBackGradientEndColor != value)
                {
                    this.m_intSelectedBackGradientEndColor = value;
                    this.Invalidate();
                }
            }
        }
        private bool ShouldSerializeSelectedBackGradientEnd()
        {
            return this.m_intSelectedBackGradientEndColor != DefaultSelectedBackGradientEndColor;
        }
        [DefaultValue(WizardProgressControl.DefaultOuterCircleDiameter)]
        public float OuterCircleDiameter
        {
            get
            {
                return this.m_fltOuterCircleDiameter;
            }
            set
            {
                if (this.m_fltOuterCircleDiameter != value)
                {
                    this.m_fltOuterCircleDiameter = value;
                    // The outer diameter is part of the measured height. Each geometry setter
                    // resizes instead of only invalidating.
                    this.AdjustSize();
                }
            }
        }
        [DefaultValue(WizardProgressControl.DefaultOuterLineHeight)]
        public float OuterLineHeight
        {
            get
            {
                return this.m_fltOuterLineHeight;
            }
            set
            {
                if (this.m_fltOuterLineHeight != value)
                {
                    this.m_fltOuterLineHeight = value;
                    this.AdjustSize();
                }
            }
        }
        [DefaultValue(WizardProgressControl.DefaultInnerCircleDiameter)]
        public float InnerCircleDiameter
        {
            get
            {
                return this.m_fltInnerCircleDiameter;
            }
            set
            {
                if (this.m_fltInnerCircleDiameter != value)
                {
                    this.m_fltInnerCircleDiameter = value;
                    this.AdjustSize();
                }
            }
        }
        [DefaultValue(WizardProgressControl.DefaultInnerLineHeight)]
        public float InnerLineHeight
        {
            get
            {
                return this.m_fltInnerLineHeight;
            }
            set
            {
                if (this.m_fltInnerLineHeight != value)
                {
                    this.m_fltInnerLineHeight = value;
                    this.AdjustSize();
                }
            }
        }
        [DefaultValue(DefaultTextAlignment)]
        public HorizontalAlignment TextAlignment
        {
            get
            {
                return this.m_intTextAlignment;
            }
            set
            {
                if (this.m_intTextAlignment != value)
                {
                    this.m_intTextAlignment = value;
                    this.Invalidate();
                }
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        /// <summary>
        /// Only insertions, removals and moves resize; a removal caused by disposal is skipped so
        /// no graphics are created on a control being torn down.
        /// </summary>
        protected virtual void OnItemsChanged(ListBaseChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case EListBaseChangedType.Insert:
                    this.AdjustSize();
                    break;
                case EListBaseChangedType.Remove:
                    if (!e.IsDisposing)
                    {
                        this.AdjustSize();
                    }
                    break;
                case EListBaseChangedType.Move:
                    this.AdjustSize();
                    break;
                default:
                    break;
            }
        }
        protected override Size GetFixedContentSize(FixedSizeArgs e)
        {
            // Measures against a rectangle at the origin with the proposed control size, so the
            // canvas and unit widths match the size being tested. The returned width is that
            // client width unchanged.
            Rectangle rcClientBounds = new Rectangle(Point.Empty, e.ControlSize);
            RectangleF rcCanvas = this.GetCanvasRectangle(rcClientBounds);
            Size outSize = MeasureContent<WizardProgressControl>(this, 
                this.Items,
                rcClientBounds, 
                rcCanvas, 
                this.OuterCircleDiameter,
                this.TextAlignment
            );
            outSize.Height = outSize.Height + this.Padding.Vertical;
            return outSize;
        }
        /// <summary>
        /// Height is the outer diameter plus the tallest wrapped caption, in the control's font or
        /// in SelectedFont, plus a 10-pixel gap when any caption exists. Each caption wraps in one
        /// unit width, the canvas width divided by count + 1. With the default diameter 44 and a
        /// 15.3 caption, that gives 44 + 16 + 10 = 70.
        /// </summary>
        public static Size MeasureContent<TWizardControl>(
            TWizardControl objControl,
            IList<IWizardProgressItem> objItems,
            in Rectangle rcClient,
            in RectangleF rcCanvas,
            float fltOuterCircleDiameter,
            HorizontalAlignment intTextAlignment
        )
            where TWizardControl : Control, IWizardProgressControl
        {
            int intCount = objItems.Count;
            float fltMaxHeight = 0.0f;
            if (intCount > 0)
            {
                float fltUnitWidth = (rcCanvas.Width / (objItems.Count + 1));
                using (Graphics objGraphics = objControl.CreateGraphics())
                {
                    // Uses the same TextRenderingHint as OnPaint, so measured heights match the
                    // drawn text.
                    InitializeGraphics(objGraphics);
                    using (StringFormat objFormat = CreateFormat(intTextAlignment))
                    {
                        for (int i = 0; i < intCount; i++)
                        {
                            string strText = objItems[i].Text;
                            if (!string.IsNullOrEmpty(strText))
                            {
                                SizeF sizeTextBounds = objGraphics.MeasureString(
                                    strText,
                                    objControl.Font,
                                    (int)fltUnitWidth,
                                    objFormat
                                );
                                if (sizeTextBounds.Height > fltMaxHeight)
                                {
                                    fltMaxHeight = sizeTextBounds.Height;
                                }
                                // The selected item's caption is painted in SelectedFont, so
                                // each caption must fit in that font as well.
                                SizeF sizeSelectedTextBounds = objGraphics.MeasureString(
                                    strText,
                                    objControl.SelectedFont,
                                    (int)fltUnitWidth,
                                    objFormat
                                );
                                if (sizeSelectedTextBounds.Height > fltMaxHeight)
                                {
                                    fltMaxHeight = sizeSelectedTextBounds.Height;
                                }
                            }
                        }
                    }
                }
            }
            // Each term is rounded up on its own, e.g. 44.5 and 15.3 give 45 + 16 + 10 = 71, not
            // ceil(59.8) + 10.
            return new Size(rcClient.Width,
                (int)Math.Ceiling(fltOuterCircleDiameter) +
                (int)Math.Ceiling(fltMaxHeight) +
                (fltMaxHeight > 0 ? (int)CIRCLE_TEXT_PADDING : 0));
        }
        public static StringFormat CreateFormat(HorizontalAlignment intTextAlignment)
        {
            StringFormat objFormat = StringFormatUtility.FromAlignment(intTextAlignment);
            // Wrapping is forced on because captions are laid into a unit-wide box and their
            // heights depend on the wrap. Ellipsis trimming cuts text that overflows the box
            // height. The caller owns the returned format; both callers dispose it with using.
            objFormat.FormatFlags = objFormat.FormatFlags & ~StringFormatFlags.NoWrap;
            objFormat.Trimming = objFormat.Trimming | StringTrimming.EllipsisCharacter;
            return objFormat;
        }
        protected override void OnLayout(LayoutEventArgs e)
        {
            // Any layout may move or resize the canvas, so both paths are marked stale. They are
            // rebuilt on the next paint.
            this.m_intIsLayoutUpdateNeeded |= EWizardLayoutUpdatedOptions.All;
            base.OnLayout(e);
        }
        protected static void InitializeGraphics(Graphics objGraphics)
        {
            objGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            RectangleF rcCanvas = this.CanvasRectangle;
            // This check matters because PaintContent clears the flags before its own size check.
            // Skipping here leaves them set, so the first paint with a real size builds the paths.
            if (rcCanvas.Width > 0 && rcCanvas.Height > 0)
            {
                Graphics objGraphics = e.Graphics;
                InitializeGraphics(objGraphics);
                // The flags and path fields are passed by ref so the static painter can replace
                // the cached paths and clear the flags in place.
                PaintContent<WizardProgressControl>(this, 
                    Items, 
                    rcCanvas, 
                    objGraphics,
                    ref this.m_intIsLayoutUpdateNeeded,
                    ref this.m_objOuterPath, 
                    ref this.m_objInnerPath
                );
            }
            base.OnPaint(e);
        }
        /// <summary>
        /// Static and generic over the control type, so another Control implementing
        /// IWizardProgressControl can reuse it with its own items, flags and cached paths. Paths
        /// built here stay owned by the caller's fields.
        /// </summary>
        public static void PaintContent<TWizardControl>(
            TWizardControl objControl,
            IList<IWizardProgressItem> objItems,
            RectangleF rcCanvas,
            Graphics objGraphics,
            ref EWizardLayoutUpdatedOptions intInOutLayoutOptions,
            ref GraphicsPath objInOutOuterPath,
            ref GraphicsPath objInOutInnerPath
        )
            where TWizardControl : Control, IWizardProgressControl
        {
            // The outer layout runs first because it assigns each item's bounds, which the caption
            // loop below reads. A selection change alone rebuilds only the inner path and keeps
            // the item bounds from the last outer build.
            if (intInOutLayoutOptions != EWizardLayoutUpdatedOptions.None)
            {
                if ((intInOutLayoutOptions & EWizardLayoutUpdatedOptions.Outer) == EWizardLayoutUpdatedOptions.Outer)
                {
                    BuildOuterLayout<TWizardControl>(objControl, objItems, rcCanvas, ref objInOutOuterPath);
                }
                if ((intInOutLayoutOptions & EWizardLayoutUpdatedOptions.Inner) == EWizardLayoutUpdatedOptions.Inner)
                {
                    BuildInnerLayout<TWizardControl>(objControl, objItems, rcCanvas, ref objInOutInnerPath);
                }
                // The flags are cleared only after rebuilding, so the paths persist across paints
                // until OnLayout or SelectedIndex flags them again.
                intInOutLayoutOptions = EWizardLayoutUpdatedOptions.None;
            }
            objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (rcCanvas.Width > 0 && rcCanvas.Height > 0)
            {
                bool bIsEnabled = objControl.Enabled;
                int intCount = objItems.Count;
                if (intCount > 0)
                {
                    if (objInOutOuterPath != null)
                    {
                        // The outer band fades from light grey at the top to white over the height
                        // of the outer circle row.
                        using (LinearGradientBrush brushInArea = new LinearGradientBrush(
                            new RectangleF(rcCanvas.Left, rcCanvas.Top, rcCanvas.Width + 1, objControl.OuterCircleDiameter + 1),
                            Color.LightGray,
                            Color.White,
                            LinearGradientMode.Vertical))
                        {
                            objGraphics.FillPath(brushInArea, objInOutOuterPath);
                        }
                        objGraphics.DrawPath(Pens.DarkGray, objInOutOuterPath);
                    }
                    if (objInOutInnerPath != null)
                    {
                        // The inner gradient is sized from the inner path's own bounds. When the
                        // control is disabled, both the end colour and the outline use GrayText.
                        RectangleF rcBound = objInOutInnerPath.GetBounds();
                        using (LinearGradientBrush brush = new LinearGradientBrush(
                            new RectangleF(rcBound.Left, rcBound.Top, 
                                rcBound.Width + 1, objControl.InnerCircleDiameter + 1),
                            objControl.SelectedBackGradientBeginColor,
                            bIsEnabled ? objControl.SelectedBackGradientEndColor : SystemColors.GrayText,
                            LinearGradientMode.Vertical))
                        {
                            objGraphics.FillPath(brush, objInOutInnerPath);
                        }
                        using (Pen objPen = new Pen(bIsEnabled ? objControl.SelectedBackGradientEndColor : SystemColors.GrayText))
                        {
                            objGraphics.DrawPath(objPen, objInOutInnerPath);
                        }
                    }

                    // selected index
                    float fltUnitWidth = rcCanvas.Width / (intCount + 1);
                    // The raw index is used here, not the clamped one. If it is out of range, no
                    // caption gets the selected font or brush, consistent with BuildInnerLayout
                    // building no inner path.
                    int intSelectedIndex = objControl.SelectedIndex;
                    using (StringFormat objSF = CreateFormat(objControl.TextAlignment))
                    {
                        using (Brush objBrush = new SolidBrush(objControl.ForeColor))
                        {
                            using (Brush objSelectedBrush = new SolidBrush(objControl.SelectedForeColor))
                            {
                                for (int i = 0; i < intCount; i++)
                                {
                                    IWizardProgressItem objItem = objItems[i];
                                    string strText = objItem.Text;
                                    if (!string.IsNullOrEmpty(strText))
                                    {
                                        Font objFont = objControl.Font;
                                        Brush objTextBrush = objBrush;
                                        if (intSelectedIndex == i)
                                        {
                                            objFont = objControl.SelectedFont;
                                            objTextBrush = objSelectedBrush;
                                        }
                                        // The disabled state overrides only the brush. The
                                        // selected caption keeps SelectedFont, so its wrapped
                                        // height stays as measured.
                                        if (!bIsEnabled)
                                        {
                                            objTextBrush = SystemBrushes.GrayText;
                                        }
                                        // The caption box is centred on bottomCenter, starts 10
                                        // below it and reaches the canvas bottom. Example:
                                        // bottomCenter (122, 44) with unit width 75 gives x 84.5,
                                        // y 54, width 75.
                                        RectangleF rcCircle = objItem.GetBounds();
                                        PointF bottomCenter = rcCircle.GetBottomCenter();
                                        RectangleF rcInnerText = new RectangleF(
                                                bottomCenter.X - (fltUnitWidth / 2),
                                                bottomCenter.Y + CIRCLE_TEXT_PADDING,
                                                fltUnitWidth,
                                                rcCanvas.Bottom - bottomCenter.Y - CIRCLE_TEXT_PADDING
                                        );
                                        objGraphics.DrawString(strText,
                                            objFont,
                                            objTextBrush,
                                            rcInnerText,
                                            objSF);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Releases both cached paths, then the selected font unless FontUtility reports it as a
        /// system font, then the items. The base disposal runs last.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (this.m_objOuterPath != null)
                    {
                        this.m_objOuterPath.Dispose();
                        this.m_objOuterPath = null;
                    }
                    if (this.m_objInnerPath != null)
                    {
                        this.m_objInnerPath.Dispose();
                        this.m_objInnerPath = null;
                    }
                    if (this.m_objSelectedFont != null)
                    {
                        if (!FontUtility.IsSystemFont(this.m_objSelectedFont))
                        {
                            this.m_objSelectedFont.Dispose();
                        }
                        this.m_objSelectedFont = null;
                    }
                    if (this.m_objItems != null)
                    {
                        this.m_objItems.Dispose();
                        this.m_objItems = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// Disposes the old path first, so with zero items the cached path becomes null and nothing
        /// is filled. Otherwise the circles span the whole canvas, each item takes its circle as
        /// bounds, and the path joins every circle.
        /// </summary>
        private static void BuildOuterLayout<TWizardControl>(TWizardControl objControl, IList<IWizardProgressItem> objItems, RectangleF rcCanvas, ref GraphicsPath objInOutOuterPath)
            where TWizardControl : Control, IWizardProgressControl
        {
            // out group
            if (objInOutOuterPath != null)
            {
                objInOutOuterPath.Dispose();
                objInOutOuterPath = null;
            }
            int intCount = objItems.Count;
            if (objItems.Count > 0)
            {
                RectangleF[] rcCircles = new RectangleF[intCount];
                ArrangeCircles(in rcCanvas, rcCircles, objControl.OuterCircleDiameter); // outer
                for (int i = 0; i < intCount; i++)
                {
                    IWizardProgressItem objItem = objItems[i];
                    RectangleF rcItem = rcCircles[i];
                    // Items keep these bounds until the next outer build, and captions are placed
                    // from them.
                    objItem.SetBounds(ref rcItem);
                }
                objInOutOuterPath = CreateCircleProgressPath(rcCircles, intCount, objControl.OuterLineHeight);
            }
        }

        /// <summary>
        /// Inner circles are laid out for every item so that their spacing matches the outer row.
        /// The path joins only the first SelectedIndex + 1 of them. An out-of-range index leaves
        /// the path null.
        /// </summary>
        private static void BuildInnerLayout<TWizardControl>(TWizardControl objControl, IList< IWizardProgressItem> objItems, RectangleF rcCanvas, ref GraphicsPath objInOutInnerPath)
            where TWizardControl : Control, IWizardProgressControl
        {
            // inner group
            if (objInOutInnerPath != null)
            {
                objInOutInnerPath.Dispose();
                objInOutInnerPath = null;
            }
            int intCount = objItems.Count;
            if (intCount > 0)
            {
                int intSelectedIndex = objControl.SelectedIndex;
                if (intSelectedIndex >= 0 && intSelectedIndex < intCount)
                {
                    RectangleF[] rcInnerCircles = new RectangleF[intCount];
                    // Insetting left and top by half the diameter difference, and shrinking the
                    // width by all of it, keeps the free width (width − diameter) equal to the
                    // outer row's. Each inner circle is therefore concentric with its outer one.
                    // Example: diameters 44 and 30 shift every circle 7 right and 7 down, and both
                    // centres sit 22 from the outer circle's left edge.
                    RectangleF rcInner = new RectangleF(rcCanvas.Left + (objControl.OuterCircleDiameter - objControl.InnerCircleDiameter) / 2.0f,
                        rcCanvas.Top + (objControl.OuterCircleDiameter - objControl.InnerCircleDiameter) / 2.0f,
                        rcCanvas.Width - (objControl.OuterCircleDiameter - objControl.InnerCircleDiameter),
                        rcCanvas.Height);
                    ArrangeCircles(in rcInner, rcInnerCircles, objControl.InnerCircleDiameter);
                    objInOutInnerPath = CreateCircleProgressPath(rcInnerCircles, intSelectedIndex + 1, objControl.InnerLineHeight);
                }
            }
        }
        private static void ArrangeCircles(
            in RectangleF rcBounds,
            IList<RectangleF> objCircles,
            float fltCircleDiameter
        )
        {
            int intIndex = objCircles.Count;
            // The free width after one diameter is split into count + 1 gaps. Circle i starts i +
            // 1 gaps from the left, so both end margins are equal. Example: width 300, diameter
            // 44, 3 circles gives gap 64 and circles at 64, 128 and 192; the last ends at 236,
            // leaving 64 on the right.
            float fltUnitWidth = (rcBounds.Width - fltCircleDiameter) / (intIndex + 1);
            for (int i = 0; i < intIndex; i++)
            {
                objCircles[i] = new RectangleF(rcBounds.X + fltUnitWidth * (i + 1), rcBounds.Y,
                    fltCircleDiameter, fltCircleDiameter);
            }
        }

        public static GraphicsPath CreateCircleProgressPath(
            IList<RectangleF> objCircles,
            int intIncludeCircles,
            float fltLineHeight
        )
        {
            // This variable holds the full line height, because asin(height / diameter) equals
            // asin((height / 2) / radius). That is the angle θ where an edge half the band height
            // from the centre meets the circle. Example: height 20 and diameter 44 give θ ≈ 27°,
            // and 22 × sin 27° ≈ 10. The line height must stay below the diameter for a real
            // angle.
            float fltHalfLineHeight = fltLineHeight;
            GraphicsPath outPath = new GraphicsPath(); // wizard progress arc
            try
            {
                // A single circle is just that ellipse, with no band.
                if (intIncludeCircles == 1)
                {
                    outPath.AddEllipse(objCircles[0]);
                }
                else
                {
                    RectangleF c0 = objCircles[0];
                    float fltStart = (float)MathUtility.ConvertRadiansToDegrees(Math.Asin(fltHalfLineHeight / c0.Height));
                    float fltSweep = 360.0f - fltStart * 2;
                    // One figure is traced clockwise. It goes round the first circle except the
                    // gap facing right, then over the tops of the middle circles, round the last
                    // circle except the gap facing left, and back under the middle circles. GDI+
                    // joins consecutive arcs in a figure with straight lines, and these form the
                    // band's edges.
                    outPath.AddArc(c0, fltStart, fltSweep);
                    for (int i = 1; i < intIncludeCircles - 1; i++)
                    {
                        RectangleF ci = objCircles[i];
                        float fltLStart = (float)MathUtility.ConvertRadiansToDegrees(Math.Asin(fltHalfLineHeight / ci.Height));
                        // For a middle circle only the top arc is kept, from 180 + θ to 360 − θ.
                        // For example, θ 27° gives 207° through 333°, with angles measured
                        // clockwise from the right as GDI+ does.
                        float fLStart = 180.0f + fltLStart;
                        float fltLSweep = 180.0f - fltLStart * 2;
                        outPath.AddArc(ci, fLStart, fltLSweep);
                    }
                    RectangleF ck = objCircles[intIncludeCircles - 1];
                    float nStart = (float)MathUtility.ConvertRadiansToDegrees(Math.Asin(fltHalfLineHeight / ck.Height));
                    float nSerStart = 180.0f + nStart;
                    float nSweep = 360.0f - nStart * 2;
                    outPath.AddArc(ck, nSerStart, nSweep);
                    for (int i = (intIncludeCircles - 2); i >= 1; i--)
                    {
                        RectangleF ci = objCircles[i];
                        float fltStart1 = (float)MathUtility.ConvertRadiansToDegrees(Math.Asin(fltHalfLineHeight / ci.Height));
                        float fltSerStart = fltStart1;
                        float fltSweep1 = 180.0f - fltStart1 * 2;
                        // The return pass takes the bottom arc from θ to 180 − θ on each middle
                        // circle, e.g. 27° through 153°. It walks from the last middle circle back
                        // to the second circle.
                        outPath.AddArc(ci, fltSerStart, fltSweep1);
                    }
                }
                // Closing draws the last lower edge back to the first circle's starting point.
                outPath.CloseFigure();
            }
            catch (Exception ex)
            {
                // A failure disposes the partly built path before the exception is rethrown. On
                // success, the caller owns the returned path.
                if (outPath != null)
                {
                    outPath.Dispose();
                    outPath = null;
                }
                throw ex.PreserveStackTrace();
            }
            return outPath;
        }

        #region Sub-Class

        /// <summary>
        /// Keeps a back-reference to the owning control, so each list change reaches OnItemsChanged
        /// before the base handling runs.
        /// </summary>
        public class WizardProgressItemCollection : ListBase<IWizardProgressItem>
        {
            private WizardProgressControl m_objOwner;

            public WizardProgressItemCollection(WizardProgressControl objOwner)
            {
                this.m_objOwner = objOwner;
            }

            protected WizardProgressControl Owner
            {
                get
                {
                    return this.m_objOwner;
                }
            }
            protected override bool DisposeItems
            {
                get
                {
                    return true;
                }
            }
            protected override void OnListChanged(ListBaseChangedEventArgs e)
            {
                this.Owner.OnItemsChanged(e);
                base.OnListChanged(e);
            }
            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        // Clear(true) runs while the owner is still set, so change notifications
                        // it raises can still reach the control. The link is dropped afterwards.
                        this.Clear(true);
                        this.m_objOwner = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
        }

        #endregion
    }
}
