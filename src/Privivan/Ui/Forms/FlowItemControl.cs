/*
 * Lays out a list of items left to right, wrapping them onto new lines within the padded client
 * width, and draws, hit-tests and shows tooltips for them. The width comes from the caller.
 * Whenever the width is recomputed, GetFixedContentSize measures every item, places it and derives
 * the control height from the last line. Painting then uses the placed item Locations, translating
 * the Graphics so each item draws at its own origin. Mouse handling also uses them, mapping
 * control points into item coordinates to find the hovered item, its cursor and its tooltip.
 * Per-item line numbers from the last layout are kept in a descriptor dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The control is built with FixedWidth only, so the layout is free to set the height.
    /// </summary>
    public abstract class FlowItemControl : FixedSizeControl, IFlowItemControl
    {
        //PUBLIC
        public const int DefaultSpace = 3;

        //PROTECTED
        protected FlowItemControl() : base(EFixedSizeControlStyle.FixedWidth)
        {
        }

        /// <summary>
        /// Called lazily by Items on first access; the returned list must hold IFlowItem instances,
        /// because every reader casts its entries.
        /// </summary>
        protected abstract System.Collections.IList CreateItemsInstance();

        /// <summary>
        /// The gap between items on a line and between lines; setting a different value relayouts
        /// the control.
        /// </summary>
        [System.ComponentModel.DefaultValue(DefaultSpace)]
        public virtual int Space {
            get {
                return m_intSpace;
            }
            set {
                if (m_intSpace != value) {
                    m_intSpace = value;
                    this.AdjustSize();
                }
            }
        }

        /// <summary>
        /// The number of lines counted by the last layout pass; it is 1 even when there are no
        /// items.
        /// </summary>
        protected int Lines {
            get {
                return m_intLines;
            }
        }

        /// <summary>
        /// Created on first use and disposed with the control.
        /// </summary>
        private Component TooltipComponent {
            get {
                if (m_objTooltipComponent == null) {
                    m_objTooltipComponent = CreateTooltipComponentInstance();
                }
                return m_objTooltipComponent;
            }
        }

        protected virtual Component CreateTooltipComponentInstance()
        {
            return new System.Windows.Forms.ToolTip() {
                AutomaticDelay = 600,
                IsBalloon = false,
                ShowAlways = true
            };
        }

        /// <summary>
        /// Only a WinForms ToolTip is handled; any other component type is ignored. objItem may be
        /// null, and an item that is not an ITooltipProvider is passed on as a null provider.
        /// </summary>
        protected virtual void ShowTooltip(Component objTooltipComponent, IFlowItem objItem)
        {
            System.Windows.Forms.ToolTip tt = objTooltipComponent as System.Windows.Forms.ToolTip;
            if (tt != null) {
                ITooltipProvider provider = objItem as ITooltipProvider;
                Privivan.Ui.Forms.TooltipUtility.ShowTooltip(this, tt, provider);
            }
        }

  
        protected System.Collections.IList Items {
            get {
                if (m_objItems == null) {
                    m_objItems = CreateItemsInstance();
                }
                return m_objItems;
            }
        }

        /// <summary>
        /// Builds fresh fonts, brushes and a format for one paint pass. The selected font is bold,
        /// and all three brushes use ForeColor, or GrayText while the control is disabled. The
        /// returned args own them and release them when disposed.
        /// </summary>
        protected virtual IFlowItemPaintEventArgs CreatePaintEventArgs(System.Windows.Forms.PaintEventArgs e, IFlowItem objHoverItem)
        {
            System.Drawing.Font objNormalFont = CreateFont(System.Drawing.FontStyle.Regular);
            System.Drawing.Font objSelectedFont = CreateFont(System.Drawing.FontStyle.Bold);
            System.Drawing.Font objHoverFont = CreateFont(System.Drawing.FontStyle.Regular);
            System.Drawing.Brush objNormalBrush = new System.Drawing.SolidBrush(this.Enabled ? this.ForeColor : System.Drawing.SystemColors.GrayText);
            System.Drawing.Brush objSelectedBrush = new System.Drawing.SolidBrush(this.Enabled ? this.ForeColor : System.Drawing.SystemColors.GrayText);
            System.Drawing.Brush objHoverBrush = new System.Drawing.SolidBrush(this.Enabled ? this.ForeColor : System.Drawing.SystemColors.GrayText);
            System.Drawing.StringFormat objFormat = CreateFormat();
            return new FlowItemPaintEventArgs(this, e.Graphics, objNormalFont, objSelectedFont, objHoverFont, objFormat, objNormalBrush, objSelectedBrush, objHoverBrush,
                e.ClipRectangle, objHoverItem);
        }



        protected virtual void DrawItem(IFlowItem objItem, IFlowItemPaintEventArgs e)
        {
            objItem.OnPaint(e);
        }

        protected virtual void InitializeGraphics(System.Drawing.Graphics objGraphics)
        {
            objGraphics.PageUnit = GraphicsUnit.Pixel;
            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        }
     

        /// <summary>
        /// Nothing is drawn while IsUpdating or when there are no items, but the base paint runs in
        /// every case.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!IsUpdating) {
                int intCount = Items.Count;
                if (intCount > 0) {
                    Graphics objGraphics = e.Graphics;
                    InitializeGraphics(objGraphics);

                    RectangleF rcCanvas = this.CanvasRectangle;
                    // The using block disposes the fonts, brushes and format created for this
                    // pass.
                    using (IFlowItemPaintEventArgs objPaintArgs = CreatePaintEventArgs(e, m_objHoverItem)) {

                        //translate to the clip area
                        objGraphics.TranslateTransform(rcCanvas.X, rcCanvas.Y);
                        // Each item is drawn with the origin moved to the canvas origin plus its
                        // Location. The item offset is then undone, so the next item starts again
                        // from the canvas origin.
                        for (int i = 0; i < intCount; i++) {
                            IFlowItem objItem = (IFlowItem )Items[i] ;
                            PointF loc = objItem.Location;
                            objGraphics.TranslateTransform(loc.X, loc.Y);
                            DrawItem(objItem, objPaintArgs);
                            //remove the translation again!
                            objGraphics.TranslateTransform(-loc.X, -loc.Y);
                        }

                        //translate back
                        objGraphics.TranslateTransform(-rcCanvas.X, -rcCanvas.Y);
                    }
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// The item's InvalidateRectangle is offset only by the canvas origin, not by the item
        /// Location, so it must already be in canvas coordinates. It is then converted to an
        /// integer rectangle through RectangleUtility.Ceiling.
        /// </summary>
        public void Invalidate(IFlowItem objItem)
        {
            RectangleF area =  this.CanvasRectangle;
            RectangleF rcItemInvalid = objItem.InvalidateRectangle;
            Drawing.RectangleUtility.NormalizeRectangleF(ref rcItemInvalid);
            PointF pntOffset = area.Location;
            Drawing.RectangleUtility.OffsetF(ref rcItemInvalid, ref pntOffset);
            Rectangle rc = Drawing.RectangleUtility.Ceiling(ref rcItemInvalid);
            base.Invalidate(rc);
        }

        /// <summary>
        /// Uses the same fonts and format as painting but no brushes; used while measuring during
        /// layout.
        /// </summary>
        protected virtual IFlowItemMeasureEventArgs CreateMeasureArgs(System.Drawing.Graphics objGraphics, IFlowItem objHoverItem)
        {
            System.Drawing.Font objNormalFont = CreateFont(System.Drawing.FontStyle.Regular);
            System.Drawing.Font objSelectedFont = CreateFont(System.Drawing.FontStyle.Bold);
            System.Drawing.Font objHoverFont = CreateFont(System.Drawing.FontStyle.Regular);
            System.Drawing.StringFormat objFormat = CreateFormat();
            return new FlowItemMeasureEventArgs(this, objGraphics, objNormalFont, objSelectedFont, objHoverFont, objFormat, objHoverItem);
        }

        /// <summary>
        /// The minimum content height, so an empty control still gets one line of font height.
        /// </summary>
        [Browsable(false)]
        public virtual float LineHeight {
            get {
                return Font.Height;
            }
        }

        protected virtual SizeF MeasureItem(IFlowItem objItem, IFlowItemMeasureEventArgs e, float fltMaxWidth)
        {
            return objItem.OnMeasure(e, fltMaxWidth);
        }


        /// <summary>
        /// Sealed so the flow layout is the only content-size logic. Only a width recalculation
        /// triggers layout; otherwise the proposed size is returned unchanged.
        /// </summary>
        protected sealed override Size GetFixedContentSize(FixedSizeArgs e)
        {
            if ((e.LayoutUpdated & EFixedSizeLayoutOptions.Width) != EFixedSizeLayoutOptions.Width) {
                return e.ControlSize;
            } else {
                m_objHoverItem = null; //reset the hover option because everything changes here!
                // The tooltip is given a null item because item positions are about to change.
                ShowTooltip(TooltipComponent, null);
                // Reporting both dimensions makes SetBoundsCore mark width and height as
                // specified.
                e.LayoutUpdated = EFixedSizeLayoutOptions.Size;

                // The canvas is derived from the display size the same way CanvasRectangle derives
                // it from the client area, so the measuring width matches the drawing width.
                RectangleF rcInitial = new RectangleF(PointF.Empty, e.DisplaySize);
                RectangleF rcCanvas = GetCanvasRectangle(rcInitial);

                PointF pntLocation = default(PointF);
                float fltLineHeight = this.LineHeight;

                m_objDescriptors = null;
                float fltMaxLineAscent = 0f;
                // The line count starts at 1, while descriptor lines are zero-based, so the first
                // line is 0.
                m_intLines = 1;
                
                int intCount = Items.Count;
                if (intCount > 0) {
                    // A temporary Graphics, disposed after measuring, gets the same settings as
                    // painting through InitializeGraphics.
                    using (Graphics objGraphics = this.CreateGraphics()) {

                        InitializeGraphics(objGraphics);

                        int intSpace = this.Space;
                        using (IFlowItemMeasureEventArgs objMeasureArgs = CreateMeasureArgs(objGraphics, m_objHoverItem)) {
                            m_objDescriptors = new Dictionary<IFlowItem, FlowItemDescriptor>(intCount);
                            for (int i = 0; i < intCount; i++) {

                                IFlowItem objItem = (IFlowItem)Items[i];
                                // Each item gets the full canvas width as its limit.
                                SizeF sz = MeasureItem(objItem, objMeasureArgs, rcCanvas.Width);
                                if (fltMaxLineAscent < sz.Height) {
                                    fltMaxLineAscent = sz.Height;
                                }

                                float fltLineAscent = Math.Max(fltMaxLineAscent, sz.Height);
                                // An item wraps when it does not fit in the rest of the line but
                                // would fit on an empty line. An item at least as wide as the
                                // canvas stays on the current line, and the first item never
                                // wraps. Example: with a canvas 100 wide, Space 3 and three items
                                // of 40x15, the first two go to (0,0) and (43,0). That leaves 14,
                                // so the third wraps to (0,18) and Lines becomes 2.
                                if (i > 0) {
                                    float fltWidthSpace = rcCanvas.Width - pntLocation.X;
                                    if (sz.Width > fltWidthSpace && sz.Width < rcCanvas.Width) {
                                        pntLocation.X = 0;
                                        pntLocation.Y += fltLineAscent + intSpace;
                                        fltMaxLineAscent = sz.Height;
                                        m_intLines++;
                                    }
                                }
                                objItem.Location = pntLocation;
                                FlowItemDescriptor descriptor  = CreateDescriptorInstance(objItem);
                                descriptor.Line = m_intLines - 1;
                                m_objDescriptors.Add(objItem, descriptor);

                                // The next X includes Space even after the last item on a line, so
                                // the fit test for the next item counts that gap.
                                pntLocation.X += (sz.Width + intSpace);

                                // Tracks the bottom edge of the lowest item; in the example above
                                // it becomes 18+15=33 unless Font.Height is larger.
                                if (fltLineHeight < pntLocation.Y + fltLineAscent) {
                                    fltLineHeight = pntLocation.Y + fltLineAscent;
                                }
                            }
                        }
                    }
                }

                fltLineHeight += rcCanvas.Y; //otherwise the canvas rectangle would be clipped!                    
                int intControlHeight = 0;
                // The height is top padding plus content, rounded up, plus bottom padding: 33 with
                // top and bottom padding of 2 gives ceiling(35)+2 = 37. The width stays the
                // proposed width, with a floor of 0.
                if (fltLineHeight > 0) {
                    int intHeightWithoutPadding = (int)Math.Ceiling(fltLineHeight);
                    Padding intPadding = this.Padding;
                    intControlHeight = intHeightWithoutPadding + intPadding.Bottom;
                }
                return new Size() { Width = Math.Max(e.ControlSize.Width, 0), Height = intControlHeight };

            }
        }

        /// <summary>
        /// Override to store extra per-item data; the layout fills in Line.
        /// </summary>
        protected virtual FlowItemDescriptor CreateDescriptorInstance(IFlowItem objItem)
        {
            return new FlowItemDescriptor();
        }


        /// <summary>
        /// Only valid for items placed by the last layout; throws ArgumentException before any
        /// layout has run or for any other item.
        /// </summary>
        protected int GetLine(IFlowItem objItem)
        {
            FlowItemDescriptor descriptor;
            if (m_objDescriptors == null || !m_objDescriptors.TryGetValue(objItem, out descriptor)) {
                throw new System.ArgumentException("No descriptor exists for the item!", "objItem");
            }
            return descriptor.Line;
        }

        /// <summary>
        /// The caller owns the new font.
        /// </summary>
        protected System.Drawing.Font CreateFont(System.Drawing.FontStyle intStyle)
        {
            return new System.Drawing.Font(this.Font, intStyle);
        }

        /// <summary>
        /// Limits each item to one text line, clipped and trimmed with an ellipsis: NoWrap is added
        /// and NoClip, LineLimit and FitBlackBox are removed from the typographic default.
        /// </summary>
        protected virtual System.Drawing.StringFormat CreateFormat()
        {
            System.Drawing.StringFormat format = Privivan.Drawing.StringFormatUtility.CreateTypographic();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.EllipsisCharacter;
            //clear these flags
            format.FormatFlags &= ~(StringFormatFlags.NoClip | StringFormatFlags.LineLimit | StringFormatFlags.FitBlackBox);
            return format;
        }

        /// <summary>
        /// Compares by reference, so nothing happens when the item is unchanged. Otherwise the old
        /// item gets MouseLeave and the new one MouseEnter, each is repainted, and the tooltip then
        /// follows the new item or null.
        /// </summary>
        private void SetHoverItem(IFlowItem objHoverItem)
        {
            if ((object)m_objHoverItem != (object)objHoverItem) {
                if (m_objHoverItem != null) {
                    IVisualItem vi = m_objHoverItem as IVisualItem;
                    if (vi != null) {
                        vi.OnMouseLeave(EventArgs.Empty);
                    }
                    Invalidate(m_objHoverItem);
                }

                m_objHoverItem = objHoverItem;
                if (m_objHoverItem != null) {
                    IVisualItem vi = m_objHoverItem as IVisualItem;
                    if (vi != null) {
                        vi.OnMouseEnter(EventArgs.Empty);
                    }
                    Invalidate(m_objHoverItem);
                }

                ShowTooltip(TooltipComponent, objHoverItem);
            }
        }


        /// <summary>
        /// Cursor precedence from lowest to highest is DefaultCursor, then the hovered item's
        /// ICursorProvider cursor, then TryGetControlCursor; the winner is applied at the end.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            IFlowItem objHoverItem = HitTest(e.Location);
            Cursor objCursor = this.DefaultCursor;
            SetHoverItem(objHoverItem);
            if (objHoverItem != null) {
                PointF pntItemLocation = ControlToItem(objHoverItem, e.Location); 

                Cursor objItemCursor;
                if (TryGetItemCursor(objHoverItem, pntItemLocation, out objItemCursor)) {
                    objCursor = objItemCursor;
                }

                IVisualItem objVisualItem = objHoverItem as IVisualItem;
                if (objVisualItem != null) {
                    // The item receives both the control point and the point in its own
                    // coordinates, and can change the cursor through the args.
                    VisualItemMouseEventArgs objItemMouseArgs = new VisualItemMouseEventArgs(e.Button, e.Clicks, e.Location, pntItemLocation,  e.Delta, this.Cursor, false);
                    objVisualItem.OnMouseMove(objItemMouseArgs);
                    if (this.Cursor != objItemMouseArgs.Cursor) {
                        this.Cursor = objItemMouseArgs.Cursor;
                    }
                }
            }

            Cursor objControlCursor;
            if (TryGetControlCursor(e.Location, out objControlCursor)) {
                objCursor = objControlCursor;
            }

            if (this.Cursor != objCursor) {
                this.Cursor = objCursor;
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Override to force a cursor for a control point, regardless of any item.
        /// </summary>
        protected virtual bool TryGetControlCursor(System.Drawing.Point pntLocation, out Cursor objOutCursor)
        {
            objOutCursor = null;
            return false;
        }

        /// <summary>
        /// Returns true only when the item is an ICursorProvider and returns a non-null cursor for
        /// the point.
        /// </summary>
        protected bool TryGetItemCursor(IFlowItem objItem, System.Drawing.PointF pntItemLocation, out System.Windows.Forms.Cursor objOutCursor)
        {
            objOutCursor = null;
            ICursorProvider cp = objItem as ICursorProvider;
            if (cp != null) {
                Cursor objItemCursor = cp.GetCursor(pntItemLocation);
                if (objItemCursor != null) {
                    objOutCursor = objItemCursor;
                    return true;
                }
            }
            return false;
            
        }

        /// <summary>
        /// Clears the hover state and repaints the whole control.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            SetHoverItem(null);
            base.Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Maps a control point to an item point by subtracting the canvas origin, then the item
        /// Location. Example: with the canvas at (2,2) and the item at (43,0), the point (60,10)
        /// gives (15,8).
        /// </summary>
        protected System.Drawing.PointF ControlToItem(IFlowItem objItem, System.Drawing.PointF pntLocation)
        {
            //translate to canvas
            System.Drawing.RectangleF rcCanvas = CanvasRectangle;

            PointF loc = Drawing.PointUtility.OffsetF(pntLocation, -rcCanvas.X, -rcCanvas.Y);
            //translate to item;
            PointF pntItemLocation = objItem.Location;
            Drawing.PointUtility.OffsetF(ref loc, -pntItemLocation.X, -pntItemLocation.Y);
            return loc;
        }

        /// <summary>
        /// Items are tested in list order, each with the point in its own coordinates; the first
        /// one that accepts the point wins, and null is returned when none does.
        /// </summary>
        protected IFlowItem HitTest(System.Drawing.PointF pntLocation)
        {
            for (int i = 0; i < Items.Count; ++i) {

                IFlowItem objItem = (IFlowItem)Items[i];
                PointF pntItemLocation = ControlToItem(objItem, pntLocation);
                if (objItem.HitTest(pntItemLocation)) {
                    return objItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Any item change relayouts the whole control; the item itself is not used.
        /// </summary>
        void IFlowItemControl.AdjustSize(IFlowItem objItem)
        {
            AdjustSize();
        }

        /// <summary>
        /// Releases the tooltip, and the item list if it is disposable, and drops the layout and
        /// hover state.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed) {
                if (bIsDisposing) {
                    if (m_objTooltipComponent != null) {
                        m_objTooltipComponent.Dispose();
                        m_objTooltipComponent = null;
                    }

                    if (m_objItems != null) {
                        System.IDisposable disposable = m_objItems as System.IDisposable;
                        if (disposable != null) {
                            disposable.Dispose();
                        }
                        m_objItems = null;
                    }
                    m_objHoverItem = null;
                    m_objDescriptors = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        bool IFlowItemControl.Enabled {
            get { return this.Enabled; }
        }

        private int m_intSpace = DefaultSpace;
        private System.Collections.IList m_objItems;
        private IFlowItem m_objHoverItem;
        private System.ComponentModel.Component  m_objTooltipComponent;
        private int m_intLines;
        private Dictionary<IFlowItem, FlowItemDescriptor> m_objDescriptors;
    }

    /// <summary>
    /// The per-item layout result kept by FlowItemControl, holding the zero-based line the item was
    /// placed on.
    /// </summary>
    public class FlowItemDescriptor
    {
        public FlowItemDescriptor()
        {
        }

        public int Line {
            get;
            set;
        }
    }
}
