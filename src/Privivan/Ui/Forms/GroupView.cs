/*
 * Shows a grid view of menu items grouped by category. Before each measure, the control's items
 * are regrouped into sorted categories. Measuring then lays out each category heading followed by
 * lines of items and stores their bounds. Painting draws each category and item at its stored
 * bounds, shifted by the canvas scroll. Mouse handling hit-tests against the item bounds and keeps
 * one hovered item and one pressed item, whose draw-state flags and cursor it updates. A click
 * event is raised when the left button is released.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{

    public sealed class GroupView : ActiveMenuView
    {
        #region constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupView" /> class.
        /// </summary>
        public GroupView()
            : base()
        {
        }
        #endregion structors

        #region properties (3)

        static public readonly Color RED_COLOR = Color.FromArgb(153, 0, 0);
        static public readonly Color GRAY_COLOR = Color.FromArgb(142, 144, 156);

        /// <summary>
        /// Created on first access, so every method works on the same collection. BuildCategories
        /// refills it before each measure.
        /// </summary>
        private ActiveMenuCategoryCollection Categories
        {
            get
            {
                if (m_objCategories == null)
                {
                    m_objCategories = new ActiveMenuCategoryCollection();
                }

                return m_objCategories;
            }
        }
        #endregion properties

        #region methods (14)

        /// <summary>
        /// Invalidates the specified item.
        /// </summary>
        /// <param name="objItem">The item.</param>
        public override void Invalidate(ActiveMenuObject objItem)
        {
            // Item bounds are in canvas coordinates; the overload below moves them into view
            // coordinates.
            this.Invalidate(objItem.Bounds);
        }
        /// <summary>
        /// Performs the hit test.
        /// </summary>
        /// <param name="pntLocation">The point location.</param>
        /// <returns></returns>
        public override ActiveMenuHittestResult Hittest(PointF pntLocation)
        {
            // Converts the point from view coordinates into canvas coordinates by adding the
            // scroll offset, so it can be compared with the stored item bounds.
            pntLocation.X += this.Control.CanvasScrollF.X;
            pntLocation.Y += this.Control.CanvasScrollF.Y;

            // Only items are tested, never category headings. The first item in Items order whose
            // bounds contain the point wins, and an empty result is returned when none does.
            foreach (ActiveMenuItem objItem in this.Control.Items)
            {
                if (objItem.Bounds.Contains(pntLocation))
                {
                    return new ActiveMenuHittestResult(objItem);
                }
            }

            return new ActiveMenuHittestResult();
        }
        ///<summary>
        ///Invalidates the specified rect inflate.
        ///</summary>
        ///<param name="rcInvalidate">The rc inflate.</param>
        protected override void Invalidate(RectangleF rcInvalidate)
        {
            // Subtracts the scroll location to turn a canvas rectangle into the visible area
            // before it is passed to the base class.
            rcInvalidate.Offset(-this.ScrollLocation.X, -this.ScrollLocation.Y);

            base.Invalidate(rcInvalidate);
        }
        /// <summary>
        /// Builds the categories.
        /// </summary>
        private void BuildCategories()
        {
            // The dictionary maps a title to its category, so items sharing a title end up in one
            // category. Items keep their order from Items.
            var objDict = new Dictionary<string, ActiveMenuCategory>();
            var colItems = this.Control.Items;

            // The previous categories are cleared and disposed before regrouping.
            this.Categories.ClearAndDisposeItems();

            if (colItems.Count > 0)
            {
                foreach (var objItem in colItems)
                {
                    string strCategoryTitle = objItem.Category;

                    if (strCategoryTitle == null)
                    {
                        // Items without a category are grouped under "Misc".
                        strCategoryTitle = "Misc";
                    }

                    ActiveMenuCategory objCategory;

                    if (!objDict.TryGetValue(strCategoryTitle, out objCategory))
                    {
                        objCategory = new ActiveMenuCategory(strCategoryTitle, strCategoryTitle);

                        this.Categories.Add(objCategory);
                        objDict.Add(strCategoryTitle, objCategory);
                    }

                    objCategory.Items.Add(objItem);
                }

                // Sorting happens after all items are added. The order follows the category type's
                // own comparison.
                this.Categories.Sort();
            }
        }
        /// <summary>
        /// Called when [before measure].
        /// </summary>
        /// <param name="e">The <see cref="ContentLayoutEventArgs"/> instance containing the event data.</param>
        protected override void OnBeforeMeasure(ContentLayoutEventArgs e)
        {
            // Regrouping before every measure keeps the categories in step with the current Items.
            this.BuildCategories();
        }
        /// <summary>
        /// Called when [after measure].
        /// </summary>
        /// <param name="e">The <see cref="ContentLayoutEventArgs"/> instance containing the event data.</param>
        protected override void OnAfterMeasure(ContentLayoutEventArgs e)
        {
            // The measure pass that stores the category and item bounds.
            this.MeasureContentLayout(e, true);
        }
        /// <summary>
        /// Measures the content layout.
        /// </summary>
        /// <param name="e">The <see cref="ContentLayoutEventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override SizeF MeasureContentLayout(ContentLayoutEventArgs e)
        {
            // A size-only measure: the layout is computed but no bounds are written.
            return this.MeasureContentLayout(e, false);
        }
        /// <summary>
        /// Measures the content layout.
        /// </summary>
        /// <param name="e">The <see cref="Privivan.Ui.Forms.ContentLayoutEventArgs"/> instance containing the event data.</param>
        /// <param name="bSetValues">if set to <c>true</c> [b set values].</param>
        /// <returns></returns>
        private SizeF MeasureContentLayout(ContentLayoutEventArgs e, bool bSetValues)
        {
            var gDraw = e.Drawing.Graphics;
            var rcCanvas = (RectangleF)this.GetCanvasRectangleInPixels(new GraphicsDpiProvider(gDraw));
            var colItems = this.Control.Items;

            int intMaxItemsInCategory = this.GetMaxItemsInCategories();

            // Calculate how many items
            int intMaxItemsEachLine = (int)((rcCanvas.Width - ITEM_BORDER_WIDTH) / 286);

            // Check the maximum
            if (intMaxItemsEachLine > intMaxItemsInCategory)
            {
                // The count is capped at the largest category's item count and raised to at least
                // 1 for narrow canvases.
                intMaxItemsEachLine = intMaxItemsInCategory;
            }
            else if (intMaxItemsEachLine < 1)
            {
                intMaxItemsEachLine = 1;
            }

            // Spreads the leftover width evenly across the items in a line. Example: width 900
            // with 2 per line gives 200 + (875 - 572) / 2 = 351.5. The result is then clamped to
            // the range 200 to 600.
            float fltTextWidth = ITEM_TEXT_MIN_WIDTH + (rcCanvas.Width - ITEM_BORDER_WIDTH - 286 * intMaxItemsEachLine) / intMaxItemsEachLine;

            // Adjust again
            if (fltTextWidth < ITEM_TEXT_MIN_WIDTH)
            {
                fltTextWidth = ITEM_TEXT_MIN_WIDTH;
            }
            else if (fltTextWidth > ITEM_TEXT_MAX_WIDTH)
            {
                fltTextWidth = ITEM_TEXT_MAX_WIDTH;
            }

            var rcBoundingRect = new RectangleF();
            // Example: with 351.5 and width 900, this is max(412.5, 850) = 850.
            float fltDisplayWidth = Math.Max(61 + fltTextWidth, rcCanvas.Width - 50);

            return this.MeasureCategoriesAndItems(e, bSetValues, intMaxItemsEachLine, fltDisplayWidth, fltTextWidth, ref rcBoundingRect);
        }
        /// <summary>
        /// Returns the item count of the largest category, or 0 when there are no categories.
        /// </summary>
        private int GetMaxItemsInCategories()
        {
            int intMax = 0;

            foreach (var objCategory in this.Categories)
            {
                int intCount = objCategory.Items.Count;

                if (intMax < intCount)
                {
                    intMax = intCount;
                }
            }

            return intMax;
        }
        /// <summary>
        /// Lays out each category in turn. Every category starts at X = 25 after a 25-pixel gap, is
        /// followed by its heading, then by lines of up to intMaxItemsEachLine items, with another
        /// 25 added after it. The returned width is the display width plus one border, and the
        /// height is the final Y.
        /// </summary>
        private SizeF MeasureCategoriesAndItems(ContentLayoutEventArgs e, bool bSetValues, int intMaxItemsEachLine, float fltDisplayWidth, float fltTextWidth, ref RectangleF rcBoundingRect)
        {
            float X = 0;
            float Y = 0;

            using (ActiveMenuStyle objCategoryStyle = new ActiveMenuCategoryStyle())
            using (ActiveMenuStyle objItemStyle = new ActiveMenuItemStyle())
            {
                foreach (var objCategory in this.Categories)
                {
                    X = ITEM_BORDER_WIDTH;
                    Y += ITEM_BORDER_WIDTH;

                    var sizCategory = objCategory.MeasureLayout(e, objCategoryStyle, fltDisplayWidth, bSetValues);

                    if (bSetValues)
                    {
                        objCategory.Bounds = new RectangleF(new PointF(X, Y), sizCategory);
                    }

                    Y += sizCategory.Height;

                    int intCurrentItemIndex = 0;

                    while (intCurrentItemIndex < objCategory.Items.Count)
                    {
                        X = ITEM_BORDER_WIDTH;
                        Y += ITEM_BORDER_WIDTH;

                        float fltMaxHeightInThisRow = 0;

                        // Example: 5 items with 2 per line are laid out as lines of 2, 2 and 1.
                        int intRestItemCount = objCategory.Items.Count - intCurrentItemIndex;

                        int intItemsToProcess = Math.Min(intRestItemCount, intMaxItemsEachLine);

                        int intCurrentItemIndexLimit = intCurrentItemIndex + intItemsToProcess;

                        float fltTitleHeight = 0;

                        // First pass: the tallest title in this line, measured at the shared text
                        // width.
                        for (int i = intCurrentItemIndex; i < intCurrentItemIndexLimit; i++)
                        {
                            // Measure title only to determine longest title
                            SizeF sizTitle = objCategory.Items[i].MeasureLayout(e, objItemStyle, EActiveMenuItemMeasureOptions.TitleOnly, fltTextWidth, 0, 0, false);

                            if (fltTitleHeight < sizTitle.Height)
                            {
                                fltTitleHeight = sizTitle.Height;
                            }
                        }

                        float fltDescriptionHeight = 0;

                        // Second pass: title and description measured at that title height, which
                        // gives the tallest description in this line.
                        for (int i = intCurrentItemIndex; i < intCurrentItemIndexLimit; i++)
                        {
                            // Measure description only to determine longest description
                            SizeF sizDescription = objCategory.Items[i].MeasureLayout(e, objItemStyle, EActiveMenuItemMeasureOptions.TitleAndDescriptionOnly, fltTextWidth, fltTitleHeight, 0, false);

                            if (fltDescriptionHeight < sizDescription.Height)
                            {
                                fltDescriptionHeight = sizDescription.Height;
                            }
                        }

                        // Final pass: each item is measured with the shared title and description
                        // heights, so the items in a line share title and description heights.
                        // Items sit 25 pixels apart horizontally.
                        while (intCurrentItemIndex < intCurrentItemIndexLimit)
                        {
                            var objItem = objCategory.Items[intCurrentItemIndex];

                            // Measure everything to the longest title and longest description.
                            SizeF sizMeasured = objCategory.Items[intCurrentItemIndex].MeasureLayout(e, objItemStyle, EActiveMenuItemMeasureOptions.All, fltTextWidth, fltTitleHeight, fltDescriptionHeight, bSetValues);

                            if (bSetValues)
                            {
                                objItem.Bounds = new RectangleF(X, Y, sizMeasured.Width, sizMeasured.Height);
                            }

                            float fltItemHeight = sizMeasured.Height;

                            if (fltItemHeight > fltMaxHeightInThisRow)
                            {
                                fltMaxHeightInThisRow = fltItemHeight;
                            }

                            // X advances by the item's current Bounds width plus the border.
                            X += objItem.Bounds.Width + ITEM_BORDER_WIDTH;

                            intCurrentItemIndex++;
                        }

                        // The next line starts below the tallest item of this line.
                        Y += fltMaxHeightInThisRow;
                    }

                    Y += ITEM_BORDER_WIDTH;
                }
            }

            return new SizeF(fltDisplayWidth + ITEM_BORDER_WIDTH, Y);
        }
        /// <summary>
        /// Paints the items.
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnPaint(ControlDrawingContext e)
        {
            // The base class paints first, then categories and items are drawn over it.
            base.OnPaint(e);

            var gDraw = e.Graphics;

            gDraw.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

            // The clip is read before it is narrowed to the paint rectangle, and is put back at
            // the end.
            using (var objRegion = gDraw.Clip)
            {
                gDraw.IntersectClip(e.ClipRectangleInPixels);

                // Shifting by the negative scroll lets drawing use canvas coordinates.
                gDraw.TranslateTransform(-this.Control.CanvasScrollF.X, -this.Control.CanvasScrollF.Y);

                using (ActiveMenuStyle objCategoryStyle = new ActiveMenuCategoryStyle())
                using (ActiveMenuStyle objItemStyle = new ActiveMenuItemStyle())
                {
                    foreach (var objCategory in this.Categories)
                    {
                        // Each category and item is drawn with its own origin at its bounds'
                        // top-left. Save and Restore undo that shift, so the next one starts from
                        // the scrolled origin again.
                        GraphicsState objState = gDraw.Save();
                        gDraw.TranslateTransform(objCategory.Bounds.X, objCategory.Bounds.Y);
                        objCategory.FireOnPaint(e, objCategoryStyle);
                        gDraw.Restore(objState);

                        foreach (var objItem in objCategory.Items)
                        {
                            objState = gDraw.Save();
                            gDraw.TranslateTransform(objItem.Bounds.X, objItem.Bounds.Y);
                            objItem.FireOnPaint(e, objItemStyle);
                            gDraw.Restore(objState);
                        }
                    }
                }

                // Undoes the scroll shift applied before drawing.
                gDraw.TranslateTransform(this.Control.CanvasScrollF.X, this.Control.CanvasScrollF.Y);
                gDraw.Clip = objRegion;
            }
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="bIsDisposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed guard makes a second call skip the disposal, while the base Dispose
            // is still called every time.
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objCategories != null)
                    {
                        m_objCategories.Dispose();
                        m_objCategories = null;
                    }

                    // The hover and pressed references are dropped without changing those items'
                    // draw states.
                    m_objHoverItem = null;
                    m_objPressedItem = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
        #endregion methods

        #region fields (5)

        public const float ITEM_TEXT_MIN_WIDTH = 200;
        public const float ITEM_TEXT_MAX_WIDTH = 600;
        public const float ITEM_BORDER_WIDTH = 25;
        public const float ITEM_IMAGE_SIZE = 48;
        public const float ITEM_IMAGE_BORDER_WIDTH = 13;
        public const float ITEM_LINE_HEIGHT = 1;
        public const float ITEM_TITLE_LINE_SPACE = 2;
        public const float ITEM_TITLE_MAX_HEIGHT = 100;
        public const float ITEM_DESCRIPTION_LINE_SPACE = 5;
        public const float ITEM_DESCRIPTION_MAX_HEIGHT = 200;
        public const float ITEM_PROGRESSBAR_SPACE = 15;
        public const float ITEM_PROGRESSBAR_WIDTH = 100;
        public const float ITEM_PROGRESSBAR_HEIGHT = 15;
        public const float ITEM_PROGRESSBAR_AREA_HEIGHT = 35;
        /// <summary>
        /// Works out to 48 + 13 + 200 = 261.
        /// </summary>
        public const float ITEM_MIN_WIDTH = ITEM_IMAGE_SIZE + ITEM_IMAGE_BORDER_WIDTH + ITEM_TEXT_MIN_WIDTH;

        private ActiveMenuCategoryCollection m_objCategories;
        private ActiveMenuObject m_objHoverItem;
        private ActiveMenuObject m_objPressedItem;
        #endregion fields
        #region methods

        /// <summary>
        /// Called when [mouse leave].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // Leaving the view clears the pressed state and any hover, and resets the cursor.
            this.RestorePressedItem();
            this.DoHover(null);
        }
        /// <summary>
        /// Called when [mouse move].
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The hit-test result is disposed once the hover state has been updated.
            using (var objHittest = this.Hittest(e.Location))
            {
                this.DoHover(objHittest);
            }
        }
        /// <summary>
        /// Called when [mouse down].
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any earlier pressed item is released first, so at most one item holds the Pressed
            // flag.
            this.RestorePressedItem();

            using (var objHittest = this.Hittest(e.Location))
            {
                if (objHittest.IsValid)
                {
                    var objItem = objHittest.Item as ActiveMenuItem;

                    // Only a left press on an enabled item that is not in progress becomes the
                    // pressed item.
                    if (e.Button == MouseButtons.Left && objItem != null && !objItem.InProgress && objItem.Enabled)
                    {
                        // The item's area is invalidated both before and after the Pressed flag is
                        // set.
                        this.Invalidate(objItem.Bounds);

                        objItem.DrawState |= EActiveMenuItemDrawState.Pressed;

                        m_objPressedItem = objItem;

                        this.Invalidate(objItem.Bounds);
                    }
                }
            }

            base.OnMouseDown(e);

        }
        /// <summary>
        /// Called when [mouse up].
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            using (var objHittest = this.Hittest(e.Location))
            {
                if (objHittest.IsValid)
                {
                    // The pressed item is released whenever the button comes up over any item. The
                    // click is raised for the pressed item, not for the item under the pointer. If
                    // the button is released over empty space, the pressed item stays set until
                    // the next mouse down or mouse leave.
                    var objItem = this.RestorePressedItem() as ActiveMenuItem;

                    if (e.Button == MouseButtons.Left && objItem != null && !objItem.InProgress && objItem.Enabled)
                    {
                        this.Control.FireOnItemClick(new ActiveMenuItemClickEventArgs(objItem));
                    }
                }
            }

            base.OnMouseUp(e);
        }
        /// <summary>
        /// Clears the pressed field, removes the Pressed flag with invalidation around the change,
        /// and returns the former item, or null if nothing was pressed.
        /// </summary>
        private ActiveMenuObject RestorePressedItem()
        {
            var objItem = m_objPressedItem;

            if (objItem != null)
            {
                m_objPressedItem = null;

                this.Invalidate(objItem.Bounds);

                objItem.DrawState &= ~EActiveMenuItemDrawState.Pressed;

                this.Invalidate(objItem.Bounds);
            }

            return objItem;
        }
        private void DoHover(ActiveMenuHittestResult objHittest)
        {
            // On a valid hit, the old hover flag is removed first. The field itself is replaced
            // only when the new target is an enabled item that is not in progress.
            if (objHittest != null && objHittest.IsValid)
            {
                if (m_objHoverItem != null)
                {
                    this.Invalidate(m_objHoverItem.Bounds);
                    m_objHoverItem.DrawState &= ~EActiveMenuItemDrawState.Hover;
                    this.Invalidate(m_objHoverItem.Bounds);
                }

                var objItem = objHittest.Item as ActiveMenuItem;

                if (objItem != null)
                {
                    if (!objItem.InProgress)
                    {
                        if (objItem.Enabled)
                        {
                            this.Invalidate(objItem.Bounds);

                            objItem.DrawState |= EActiveMenuItemDrawState.Hover;

                            m_objHoverItem = objItem;
                            // A hand cursor is shown only for enabled items that are not in
                            // progress; items in progress show the wait cursor.
                            this.Cursor = Cursors.Hand;

                            this.Invalidate(objItem.Bounds);
                        }
                        else
                        {
                            this.Cursor = Cursors.Default;
                        }
                    }
                    else
                    {
                        this.Cursor = Cursors.WaitCursor;
                    }
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
            else
            {
                // A null or invalid hit clears the hovered item entirely and resets the cursor to
                // the default.
                if (m_objHoverItem != null)
                {
                    this.Invalidate(m_objHoverItem.Bounds);
                    m_objHoverItem.DrawState &= ~EActiveMenuItemDrawState.Hover;
                    this.Invalidate(m_objHoverItem.Bounds);

                    m_objHoverItem = null;
                }

                this.Cursor = Cursors.Default;
            }
        }
        #endregion methods
    }
}
