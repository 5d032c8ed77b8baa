namespace Privivan.Ui.Forms {
    using Privivan.Drawing;
    using Privivan.Text;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Item component of token text box.
    /// </summary>
    public class TokenItem : IFlowItem, IArrangableItem, IVisualItem, ITokenItem, ICursorProvider, ITooltipProvider {
        // *** CONSTANTS ***

        /// <summary>
        /// Space between close button and text.
        /// </summary>
        private const float BUTTON_TEXT_SPACE = 0f;

        /// <summary>
        /// Space between image and text.
        /// </summary>
        private const float IMAGE_TEXT_SPACE = 6f;

        /// <summary>
        /// Total space between text and item borders.
        /// </summary>
        public const float ITEM_PADDING = 4f;

        /// <summary>
        /// Default error state.
        /// </summary>
        public const ETokenItemErrorState DefaultErrorState = ETokenItemErrorState.None;

        // *** FIELDS ***

        /// <summary>
        /// Parent control.
        /// </summary>
        private ITokenTextBoxControl m_objParent;

        /// <summary>
        /// Location.
        /// </summary>
        private PointF m_pntLocation;

        /// <summary>
        /// Size.
        /// </summary>
        private SizeF m_szSize;

        /// <summary>
        /// Text.
        /// </summary>
        private string m_strText;

        /// <summary>
        /// Progress bounds.
        /// </summary>
        private RectangleF m_rcProgressBounds;

        /// <summary>
        /// Text bounds.
        /// </summary>
        private RectangleF m_rcTextBounds;

        /// <summary>
        /// Close button bounds.
        /// </summary>
        private RectangleF m_rcCloseButtonBounds;

        /// <summary>
        /// Is hover on close button?
        /// </summary>
        private bool m_bIsHoverCloseButton = false;

        /// <summary>
        /// Error state.
        /// </summary>
        private ETokenItemErrorState m_intErrorState;

        /// <summary>
        /// Tooltip text for item.
        /// </summary>
        private string m_strTooltipText;

        /// <summary>
        /// Tooltip title text for item.
        /// </summary>
        private string m_strTooltipTitle;

        /// <summary>
        /// Tooltip icon text for item.
        /// </summary>
        private ToolTipIcon m_intTooltipIcon;

        // *** CONSTRUCTORS ***

        /// <summary>
        /// Create new instance of <see cref="TokenItem"/>.
        /// </summary>
        public TokenItem() {
        }

        // *** PROPERTIES ***

        /// <summary>
        /// Parent control.
        /// </summary>
        protected ITokenTextBoxControl Parent {
            // Null until the owning token text box assigns it through ITokenItem.Parent; every
            // member that reaches the parent tolerates null and then does nothing.
            get { return m_objParent; }
            private set { m_objParent = value; }
        }

        /// <summary>
        /// Item text.
        /// </summary>
        public string Text {
            get { return m_strText; }
            set {
                // Only a real change triggers a re-measure, so assigning the same text does not
                // cause a relayout.
                if (m_strText != value) {
                    m_strText = value;
                    // Adjust size
                    this.AdjustSize();
                }
            }
        }

        /// <summary>
        /// Error state.
        /// </summary>
        public ETokenItemErrorState ErrorState {
            get { return m_intErrorState; }
            set {
                // Error state affects only colours, not geometry, so a redraw is enough and no
                // re-measure is requested.
                if (m_intErrorState != value) {
                    m_intErrorState = value;
                    // Redraw
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Location of item.
        /// </summary>
        protected PointF Location {
            get { return m_pntLocation; }
            private set { m_pntLocation = value; }
        }

        /// <summary>
        /// Current measured size.
        /// </summary>
        public SizeF Size {
            get { return m_szSize; }
            private set { m_szSize = value; }
        }

        /// <summary>
        /// Progress bounds relative to token item.
        /// </summary>
        protected RectangleF ProgressBounds {
            get { return m_rcProgressBounds; }
            private set { m_rcProgressBounds = value; }
        }

        /// <summary>
        /// Text bounds relative to token item.
        /// </summary>
        protected RectangleF TextBounds {
            get { return m_rcTextBounds; }
            private set { m_rcTextBounds = value; }
        }

        /// <summary>
        /// Close button bounds relative to token item.
        /// </summary>
        protected RectangleF CloseButtonBounds {
            get { return m_rcCloseButtonBounds; }
            private set { m_rcCloseButtonBounds = value; }
        }

        /// <summary>
        /// Is hover on close button?
        /// </summary>
        protected bool IsHoverCloseButton {
            get { return m_bIsHoverCloseButton; }
            private set { m_bIsHoverCloseButton = value; }
        }

        // *** METHODS ***

        /// <summary>
        /// Starts loading of this token.
        /// </summary>
        public void StartLoading() {
            // Loading state is held by the parent, not by the item, so without a parent these
            // calls are silently ignored.
            var objParent = this.Parent;
            if (objParent != null) {
                objParent.StartTokenLoading(this);
            }
        }

        /// <summary>
        /// Stops loading of this token.
        /// </summary>
        public void StopLoading() {
            var objParent = this.Parent;
            if (objParent != null) {
                objParent.StopTokenLoading(this);
            }
        }

        /// <summary>
        /// Is this token loading?
        /// </summary>
        public bool IsLoading {
            get {
                var objParent = this.Parent;
                // A detached item always reports false, whatever was requested before it was
                // attached.
                return objParent != null && objParent.IsLoadingToken(this);
            }
        }

        /// <summary>
        /// Returns current item state.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private ETokenItemState GetItemState(IFlowItemMeasureEventArgs e) {
            // Error takes precedence over loading: an item that is both in error and loading is
            // styled as an error. Disabled overrides selection, hover, error and loading alike.
            var objControl = (ITokenTextBoxControl) e.Control;
            bool bIsHover = e.IsHoverItem(this);
            bool bIsError = ErrorState != ETokenItemErrorState.None;
            bool bIsLoading = objControl.IsLoadingToken(this);
            if (e.Enabled) {
                // Selection is checked against the control's SelectedItems collection, so an item
                // belonging to another control is never treated as selected here.
                if (objControl.SelectedItems.Contains(this)) {
                    if (bIsHover) {
                        return bIsError ? ETokenItemState.ErrorSelectedHover : (bIsLoading ? ETokenItemState.LoadingSelectedHover : ETokenItemState.SelectedHover);
                    } else {
                        return bIsError ? ETokenItemState.ErrorSelectedNormal : (bIsLoading ? ETokenItemState.LoadingSelectedNormal : ETokenItemState.SelectedNormal);
                    }
                } else {
                    if (bIsHover) {
                        return bIsError ? ETokenItemState.ErrorHover : (bIsLoading ? ETokenItemState.LoadingHover : ETokenItemState.Hover);
                    } else {
                        return bIsError ? ETokenItemState.ErrorNormal : (bIsLoading ? ETokenItemState.LoadingNormal : ETokenItemState.Normal);
                    }
                }
            } else {
                return ETokenItemState.Disabled;
            }
        }

        /// <summary>
        /// Returns style for given item state.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        /// <param name="intItemState">Item state.</param>
        protected virtual TokenItemNormalStateStyle GetItemStyle(IFlowItemMeasureEventArgs e, ETokenItemState intItemState) {
            // Each state maps to exactly one style; a state added to ETokenItemState without a
            // case here throws at paint and measure time.
            var objControl = (ITokenTextBoxControl) e.Control;
            switch (intItemState) {
                case ETokenItemState.Normal:
                    return objControl.ItemNormalStyle.Normal;

                case ETokenItemState.Hover:
                    return objControl.ItemNormalStyle.Hover;

                case ETokenItemState.SelectedNormal:
                    return objControl.ItemSelectedStyle.Normal;

                case ETokenItemState.SelectedHover:
                    return objControl.ItemSelectedStyle.Hover;

                case ETokenItemState.ErrorNormal:
                    return objControl.ItemErrorNormalStyle.Normal;

                case ETokenItemState.ErrorHover:
                    return objControl.ItemErrorNormalStyle.Hover;

                case ETokenItemState.ErrorSelectedNormal:
                    return objControl.ItemErrorSelectedStyle.Normal;

                case ETokenItemState.ErrorSelectedHover:
                    return objControl.ItemErrorSelectedStyle.Hover;

                case ETokenItemState.LoadingNormal:
                    return objControl.ItemLoadingNormalStyle.Normal;

                case ETokenItemState.LoadingHover:
                    return objControl.ItemLoadingNormalStyle.Hover;

                case ETokenItemState.LoadingSelectedNormal:
                    return objControl.ItemLoadingSelectedStyle.Normal;

                case ETokenItemState.LoadingSelectedHover:
                    return objControl.ItemLoadingSelectedStyle.Hover;

                case ETokenItemState.Disabled:
                    return objControl.ItemDisabledStyle;

                default:
                    throw new ArgumentOutOfRangeException("intItemState");
            }
        }

        /// <summary>
        /// Returns back color for given style.
        /// </summary>
        /// <param name="objItemStyle">Item style.</param>
        /// <param name="intItemState">Item state.</param>
        protected virtual Color GetBackColor(TokenItemNormalStateStyle objItemStyle, ETokenItemState intItemState) {
            return objItemStyle.BackColor;
        }

        /// <summary>
        /// Returns border color for given style.
        /// </summary>
        /// <param name="objItemStyle">Item style.</param>
        /// <param name="intItemState">Item state.</param>
        protected virtual Color GetBorderColor(TokenItemNormalStateStyle objItemStyle, ETokenItemState intItemState) {
            return objItemStyle.BorderColor;
        }

        /// <summary>
        /// Returns fore color for given style.
        /// </summary>
        /// <param name="objItemStyle">Item style.</param>
        /// <param name="intItemState">Item state.</param>
        protected virtual Color GetForeColor(TokenItemNormalStateStyle objItemStyle, ETokenItemState intItemState) {
            return objItemStyle.ForeColor;
        }

        /// <summary>
        /// Returns close button image for given style.
        /// </summary>
        /// <param name="objItemStyle">Item style.</param>
        /// <param name="intItemState">Item state.</param>
        protected virtual Image GetCloseButtonImage(TokenItemNormalStateStyle objItemStyle, ETokenItemState intItemState) {
            // The hover image is only used when the style is a TokenItemHoverStateStyle; otherwise
            // the normal close image is shown even while hovering.
            if (this.IsHoverCloseButton) {
                TokenItemHoverStateStyle objHoverStyle = objItemStyle as TokenItemHoverStateStyle;
                if (objHoverStyle != null) {
                    return objHoverStyle.CloseButtonHoverImage;
                }
            }
            return objItemStyle.CloseButtonImage;
        }

        /// <summary>
        /// Paints item.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        public virtual void OnPaint(TokenItemPaintEventArgs e) {
            var objGraphics = e.Graphics;
            var objControl = e.Control;
            // Loading is read from the control in the arguments rather than from Parent, so
            // painting does not depend on the parent reference being set.
            bool bIsLoading = objControl.IsLoadingToken(this);
            // Get location
            RectangleF rcBounds = ArrangableItemUtility.GetRelativeBounds(this);
            // An item that has not been measured or arranged yet has zero size and paints nothing.
            if (rcBounds.Width > 0F && rcBounds.Height > 0F) {
                // Get state
                ETokenItemState intItemState = this.GetItemState(e);
                // Get item style
                TokenItemNormalStateStyle objItemStyle = this.GetItemStyle(e, intItemState);
                // Get smoothing mode
                SmoothingMode intOldSmoothingMode = objGraphics.SmoothingMode;
                // Smoothing mode is restored in finally because the Graphics is shared with the
                // rest of the control's painting.
                try {
                    objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                    // Create rounded rectangle
                    using (GraphicsPath objPath = GraphicsPathFactory.CreateRoundedRectanglePath(ref rcBounds, 5F)) {
                        // Draw background
                        Color clrBackColor = this.GetBackColor(objItemStyle, intItemState);
                        // Fully transparent colours skip brush and pen creation entirely instead
                        // of drawing invisibly.
                        if (!ColorUtility.IsTransparent(clrBackColor)) {
                            using (Brush objBackBrush = new SolidBrush(clrBackColor)) {
                                objGraphics.FillPath(objBackBrush, objPath);
                            }
                        }
                        // Get border color
                        Color clrBorderColor= this.GetBorderColor(objItemStyle, intItemState);
                        if (!ColorUtility.IsTransparent(clrBorderColor)) {
                            // Draw border
                            using (Pen objPen = new Pen(clrBorderColor, 1F)) {
                                objGraphics.DrawPath(objPen, objPath);
                            }
                        }
                    }
                    // Check if item is in progress
                    if (bIsLoading) {
                        // Draw progress
                        objControl.DrawTokenProgress(objGraphics, this.ProgressBounds);
                    }
                    // Get text
                    string strText = this.Text;
                    // ProgressBounds, TextBounds and CloseButtonBounds are relative to the item
                    // and are only valid after OnMeasure; painting reuses the values from the last
                    // measure.
                    if(!String.IsNullOrEmpty(strText)) {
                        RectangleF rcTextBounds = this.TextBounds;
                        // Get fore color
                        Color clrForeColor = this.GetForeColor(objItemStyle, intItemState);
                        if (rcTextBounds.Width > 0F && rcTextBounds.Height > 0F) {
                            if (!ColorUtility.IsTransparent(clrForeColor)) {
                                // Draw text
                                using (Brush objForeBrush = new SolidBrush(clrForeColor)) {
                                    if(bIsLoading) {
                                        // A loading token draws its text in an italic copy of the
                                        // normal font; the copy is created and disposed on every
                                        // paint.
                                        using (Font objLoadingFont = new Font(e.NormalFont, FontStyle.Italic)) {
                                            objGraphics.DrawString(strText, objLoadingFont, objForeBrush, rcTextBounds, e.Format);
                                        }
                                    } else {
                                        objGraphics.DrawString(strText, e.NormalFont, objForeBrush, rcTextBounds, e.Format);
                                    }
                                }
                            }
                        }
                    }
                    // Check if close button image is visible
                    Image objCloseButtonImage = GetCloseButtonImage(objItemStyle, intItemState);
                    if (objCloseButtonImage != null) {
                        // The image is locked during drawing because GDI+ images cannot be drawn
                        // from more than one thread at once, and style images may be shared.
                        lock (objCloseButtonImage) {
                            // Draw image
                            objGraphics.DrawImage(objCloseButtonImage, this.CloseButtonBounds);
                        }
                    }
                } finally {
                    objGraphics.SmoothingMode = intOldSmoothingMode;
                }
            }
        }

        /// <summary>
        /// Returns measured size and finish measurement.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        /// <param name="fltMaxWidth">Maximum width.</param>
        public virtual SizeF OnMeasure(TokenItemMeasureEventArgs e, float fltMaxWidth) {
            // Measuring also lays out the progress, text and close button rectangles used later by
            // OnPaint and hit testing.
            var objGraphics = e.Graphics;
            var objControl = e.Control;
            // Space
            float fltSpace = objControl.Space;
            // Get current item state
            ETokenItemState intItemState = this.GetItemState(e);
            // Get item style
            TokenItemNormalStateStyle objItemStyle = this.GetItemStyle(e, intItemState);
            // Get close button image
            Image objCloseButtonImage = this.GetCloseButtonImage(objItemStyle, intItemState);
            SizeF szCloseButton = objCloseButtonImage != null ? (SizeF) objCloseButtonImage.Size : SizeF.Empty;
            // Get occupied size by close button
            float fltOccupiedSize = BUTTON_TEXT_SPACE + 2F * ITEM_PADDING + szCloseButton.Width;
            // Get text
            string strText = this.Text;
            // Empty or whitespace-only text is measured as "0", so an empty token still gets the
            // width and height of one character instead of collapsing.
            strText = StringUtility.Trim(strText);
            if(String.IsNullOrEmpty(strText)) {
                strText = "0";
            }
            // Get font
            Font objFont = e.NormalFont;
            // Measure string
            SizeF szTextSize = GraphicsExtension.MeasureString(objGraphics, strText, objFont, fltMaxWidth - fltOccupiedSize, e.Format);
            // Calculate item height
            float fltItemHeight = objControl.LineHeight;
            // Adjust text bounds
            float fltProgressOccupiedSize = 0F;
            // The spinner is square and fills the line height minus padding, e.g. a 22 px line
            // gives an 14 px spinner and 14 + 6 = 20 px of extra width before the text.
            if(objControl.IsLoadingToken(this)) {
                float fltProgressSize = fltItemHeight - 2F*ITEM_PADDING;
                fltProgressOccupiedSize = fltProgressSize + IMAGE_TEXT_SPACE;
                ProgressBounds = new RectangleF(ITEM_PADDING, ITEM_PADDING, fltProgressSize, fltProgressSize);
            }
            // Calculate size of the item
            SizeF szItemSize = new SizeF(fltOccupiedSize + fltProgressOccupiedSize + szTextSize.Width, fltItemHeight);
            // Calculate text bounds
            TextBounds = new RectangleF(ITEM_PADDING + fltProgressOccupiedSize, ITEM_PADDING, szTextSize.Width, fltItemHeight);
            // Calculate close button bounds
            CloseButtonBounds = new RectangleF(szItemSize.Width - szCloseButton.Width - ITEM_PADDING, (szItemSize.Height - szCloseButton.Height) / 2F, szCloseButton.Width, szCloseButton.Height);
            // Store size
            Size = szItemSize;;
            // Return size
            return szItemSize;
        }

        /// <summary>
        /// Tests whether given location hits the item.
        /// </summary>
        /// <param name="pntLocation">Relative location.</param>
        public virtual bool HitTest(PointF pntLocation) {
            // Get bounds
            RectangleF rcBounds = new RectangleF(PointF.Empty, this.Size);
            // Test
            return rcBounds.Contains(pntLocation);
        }
        
        /// <summary>
        /// Updates hover state of close button.
        /// </summary>
        /// <param name="bIsHover">Is hover state?</param>
        private void CloseButtonHover(bool bIsHover) {
            // Hover changes are applied only on transition, so mouse moves within the button do
            // not invalidate repeatedly.
            if (bIsHover != this.IsHoverCloseButton) {
                this.IsHoverCloseButton = bIsHover;
                // Invalidate
                this.Invalidate();
            }
        }

        /// <summary>
        /// Forces item to be redrawn.
        /// </summary>
        protected void Invalidate() {
            // Redraw goes through the parent because the item is not a control and has no window
            // of its own.
            var objParent = this.Parent;
            if(objParent != null) {
                objParent.Invalidate(this);
            }
        }

        /// <summary>
        /// Recalculates size of item.
        /// </summary>
        protected void AdjustSize() {
            var objParent = this.Parent;
            if(objParent != null) {
                objParent.AdjustSize(this);
            }
        }

        // Tooltip

        /// <summary>
        /// Tooltip text for item.
        /// </summary>
        public virtual string TooltipText {
            get { return m_strTooltipText; }
            set { m_strTooltipText = value; }
        }

        /// <summary>
        /// Tooltip title text for item.
        /// </summary>
        public virtual string TooltipTitle {
            get { return m_strTooltipTitle; }
            set { m_strTooltipTitle = value; }
        }

        /// <summary>
        /// Tooltip icon text for item.
        /// </summary>
        public virtual ToolTipIcon TooltipIcon {
            get { return m_intTooltipIcon; }
            set { m_intTooltipIcon = value; }
        }

        // Form
        void IFlowItem.OnPaint(IFlowItemPaintEventArgs e) {
            this.OnPaint((TokenItemPaintEventArgs)e);
        }

        SizeF IFlowItem.OnMeasure(IFlowItemMeasureEventArgs e, float fltMaxWidth) {
            return this.OnMeasure((TokenItemMeasureEventArgs)e, fltMaxWidth);
        }

        /// <summary>
        /// Rectangle calculating redraw area.
        /// </summary>
        RectangleF IFlowItem.InvalidateRectangle {
            // The redraw area is inflated by 2 px so the antialiased rounded border, which extends
            // beyond the item rectangle, is fully repainted.
            get {
                // Create bounds
                RectangleF rcItem = ArrangableItemUtility.GetBounds(this);
                RectangleUtility.InflateF(ref rcItem, 2F);
                return rcItem;
            }
        }

        /// <summary>
        /// Returns cursor for given location.
        /// </summary>
        /// <param name="pntLocation">Location.</param>
        public virtual Cursor GetCursor(PointF pntLocation) {
            return Cursors.Hand;
        }

        // Arrangable
        /// <summary>
        /// Location of item.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(PointFConverter))]
        PointF IArrangableItem.Location {
            get { return this.Location; }
            set { this.Location = value; }
        }

        /// <summary>
        /// Current measured size.
        /// </summary>
        SizeF IArrangableItem.Size {
            get { return this.Size; }
            set { this.Size = value; }
        }

        // Visual Item
        void IVisualItem.OnMouseEnter(EventArgs e) {
        }

        /// <summary>
        /// Leaving the item clears close-button hover, since no further mouse move arrives to clear
        /// it.
        /// </summary>
        void IVisualItem.OnMouseLeave(EventArgs e) {
            this.CloseButtonHover(false);
        }

        void IVisualItem.OnMouseDown(VisualItemMouseEventArgs e) {
            // A click removes the item only if the pointer was last reported over the close
            // button, so the hover flag must be kept up to date by OnMouseMove. Handled is set so
            // the control does not also process the click, for example as a selection.
            if (this.IsHoverCloseButton) {
                var objParent = this.Parent;
                if (objParent != null) {
                    e.Handled = true;
                    // Close tag
                    objParent.Items.Remove(this);
                }
            }
        }

        void IVisualItem.OnMouseUp(VisualItemMouseEventArgs e) {
        }

        void IVisualItem.OnMouseMove(VisualItemMouseEventArgs e) {
            // The mouse location is compared with item-relative button bounds, so it is expected
            // relative to the item.
            if (this.CloseButtonBounds.Contains(e.Location)) {
                this.CloseButtonHover(true);
            } else {
                this.CloseButtonHover(false);
            }
        }

        void IVisualItem.OnDblClick(VisualItemClickEventArgs e) {
        }

        // Token Item
        ITokenTextBoxControl ITokenItem.Parent {
            get { return this.Parent; }
            set { this.Parent = value; }
        }
    } // class TokenItem
} // namespace Privivan.Ui.Forms
