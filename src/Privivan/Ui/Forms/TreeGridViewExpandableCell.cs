/*
 * Draws and handles mouse input for the tree column of a TreeGridView. Each cell indents its
 * content by the node's depth, draws dotted connector lines and a plus/minus glyph, and places
 * either a loading progress indicator or a per-item image before the text. Level, sibling index,
 * parent, children count and image come from the grid's IBindingTreeView, keyed by the row's
 * DataBoundItem. Loading and expanded state come from the TreeGridView itself. GetInheritedStyle
 * computes the left padding that holds all of this, and HitTestGlyph reuses that padding, so a
 * press anywhere left of the text toggles the node. The padding is only applied while the cell is
 * sited, and the owning TreeGridViewNode forwards its Sited and UnSited calls to its cells.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
    public class TreeGridViewExpandableCell : DataGridViewUITypeEditorCell
    {
        /// <summary>
        /// Pixels per tree level. Also the width of the glyph rectangle and the horizontal step
        /// between ancestor connector lines.
        /// </summary>
        private const int INDENT_WIDTH = 20;
        /// <summary>
        /// Offset of the glyph rectangle from the start of its level's indent.
        /// </summary>
        private const int INDENT_MARGIN = 5;
        /// <summary>
        /// Distance from the glyph rectangle's left edge to where the progress indicator or image
        /// is drawn.
        /// </summary>
        private const int GLYPH_WIDTH = 15;
        /// <summary>
        /// Extra pixels added to the progress or image height when deciding whether it fits
        /// vertically in the cell.
        /// </summary>
        private const int IMAGE_BORDER = 2;
        /// <summary>
        /// Side length of the square progress indicator. GetInheritedStyle also uses it as the
        /// extra padding while loading.
        /// </summary>
        public const int ProgressSize = 16;

        /// <summary>
        /// Sited flag stored as an int and read or changed only through SafeSignal.
        /// </summary>
        private int m_intIsSited;

        public TreeGridViewExpandableCell()
        {
        }
        protected override bool ShowPreviewControl
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Renderers are fetched on each access. Paint uses them only when
        /// VisualStyleRendererUtility.IsSupported is true.
        /// </summary>
        private static VisualStyleRenderer OpenGlyphRenderer
        {
            get
            {
                return VisualStyleRendererUtility.GetRenderer(VisualStyleElement.TreeView.Glyph.Opened);
            }
        }
        private static VisualStyleRenderer ClosedGlyphRenderer
        {
            get
            {
                return VisualStyleRendererUtility.GetRenderer(VisualStyleElement.TreeView.Glyph.Closed);
            }
        }
        protected override bool SetValue(int rowIndex, object value)
        {
            return base.SetValue(rowIndex, value);
        }
        
        public TreeGridView TreeGridView
        {
            get
            {
                return DataGridView as TreeGridView;
            }
        }

        public override object Clone()
        {
            return (TreeGridViewExpandableCell)base.Clone();
        }
        /// <summary>
        /// Clears the sited flag. If SafeSignal.TrySet reports failure, this throws; the message
        /// ties that failure to the cell not being sited. Sited is the counterpart.
        /// </summary>
        protected internal virtual void UnSited()
        {
            if (!SafeSignal.TrySet(ref m_intIsSited, false))
            {
                throw new ApplicationException("The node is not sited!");
            }
        }
        private bool IsSited
        {
            get
            {
                return SafeSignal.Get(ref m_intIsSited);
            }
        }
        /// <summary>
        /// Sets the sited flag. A failed TrySet throws, so a second Sited call without an UnSited
        /// in between raises an exception.
        /// </summary>
        protected internal virtual void Sited()
        {
            if (!SafeSignal.TrySet(ref m_intIsSited, true))
            {
                throw new ApplicationException("The node is already sited!");
            }
        }

        /// <summary>
        /// Replaces the base style's padding with left-only padding: (Level + 1) * INDENT_WIDTH
        /// plus room for the progress indicator or image, each plus 7. For example, level 2 with a
        /// 16-pixel-wide image gives 3 * 20 + 16 + 7 = 83. Loading takes precedence over the image.
        /// Unsited cells keep the base padding. HitTestGlyph treats this left padding as the
        /// clickable glyph area.
        /// </summary>
        public override DataGridViewCellStyle GetInheritedStyle(DataGridViewCellStyle inheritedCellStyle, int rowIndex, bool includeColors)
        {
            DataGridViewCellStyle objStyle = base.GetInheritedStyle(inheritedCellStyle, rowIndex, includeColors);
            
            if (IsSited)
            {
                int intLevel = this.Level;
                int intTotalAddPadding = 0;
                if (IsLoading())
                {
                    intTotalAddPadding = ProgressSize;
                    intTotalAddPadding += 7;
                }
                else if (SupportsImage())
                {
                    intTotalAddPadding = GetImageSize().Width;
                    intTotalAddPadding += 7;
                }
                objStyle.Padding = new Padding((intLevel + 1) * INDENT_WIDTH + intTotalAddPadding, 0, 0, 0);
            }

            return objStyle;
        }
        private bool IsDataBound
        {
            get
            {
                return GetBindingTreeView() != null;
            }
        }
        /// <summary>
        /// Returns null when the cell is not in a TreeGridView or the grid has no binding tree
        /// view. Every tree query below falls back to a default in that case.
        /// </summary>
        private IBindingTreeView GetBindingTreeView()
        {
            TreeGridView objGrid = this.TreeGridView;
            if (objGrid != null)
            {
                return objGrid.BindingTreeView;
            }
            return null;
        }
        public int Level
        {
            get
            {
                return GetLevel();
            }
        }
        /// <summary>
        /// Returns 0 when there is no row, no binding tree view, or a new row without a bound item.
        /// A bound, non-new row with no DataBoundItem throws instead of guessing a level.
        /// </summary>
        private int GetLevel()
        {
            DataGridViewRow objRow = this.OwningRow;
            if (objRow != null)
            {
                IBindingTreeView objBindingTreeView = GetBindingTreeView();
                if (objBindingTreeView != null)
                {
                    object objBoundItem = objRow.DataBoundItem;
                    if (objBoundItem != null)
                    {
                        return objBindingTreeView.GetLevel(objBoundItem);
                    }
                    else if (!objRow.IsNewRow)
                    {
                        throw new ApplicationException("Should never happen!");
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Drawing is delegated to the binding tree view with the item's expanded state. Nothing is
        /// drawn for unbound rows.
        /// </summary>
        private void PaintImage(Graphics objGraphics, Rectangle rcBounds, Rectangle rcImageBounds)
        {
            DataGridViewRow objRow = this.OwningRow;
            if (objRow != null)
            {
                IBindingTreeView objBindingTreeView = GetBindingTreeView();
                if (objBindingTreeView != null)
                {
                    object objBoundItem = objRow.DataBoundItem;
                    if (objBoundItem != null)
                    {
                        bool bIsExpanded = objBindingTreeView.IsExpanded(objBoundItem);
                        objBindingTreeView.PaintImage(new BindingTreeViewPaintImageEventArgs(objBoundItem, bIsExpanded, objGraphics, rcBounds, rcImageBounds));
                    }
                }
            }
        }
        /// <summary>
        /// Returns an empty Size when unbound. Callers check SupportsImage first, which is false in
        /// the same cases.
        /// </summary>
        private Size GetImageSize()
        {
            DataGridViewRow objRow = this.OwningRow;
            if (objRow != null)
            {
                IBindingTreeView objBindingTreeView = GetBindingTreeView();
                if (objBindingTreeView != null)
                {
                    object objBoundItem = objRow.DataBoundItem;
                    if (objBoundItem != null)
                    {
                        bool bIsExpanded = objBindingTreeView.IsExpanded(objBoundItem);
                        return objBindingTreeView.GetImageSize(new BindingTreeViewImageEventArgs(objBoundItem, bIsExpanded));
                    }
                }
            }
            return default(Size);
        }
        private bool SupportsImage()
        {
            DataGridViewRow objRow = this.OwningRow;
            if (objRow != null)
            {
                IBindingTreeView objBindingTreeView = GetBindingTreeView();
                if (objBindingTreeView != null)
                {
                    object objBoundItem = objRow.DataBoundItem;
                    if (objBoundItem != null)
                    {
                        bool bIsExpanded = objBindingTreeView.IsExpanded(objBoundItem);
                        return objBindingTreeView.SupportsImage(new BindingTreeViewImageEventArgs(objBoundItem, bIsExpanded));
                    }
                }
            }
            return false;
        }
        private bool HasChildren
        {
            get
            {
                DataGridViewRow objRow = this.OwningRow;
                if (objRow != null)
                {
                    IBindingTreeView objBindingTreeView = GetBindingTreeView();
                    if (objBindingTreeView != null)
                    {
                        object objBoundItem = objRow.DataBoundItem;
                        if (objBoundItem != null)
                        {
                            return GetHasChildren(objBindingTreeView, objBoundItem);
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Both conditions must hold. Short-circuiting means GetChildrenCount is not called for
        /// items that do not support children.
        /// </summary>
        private bool GetHasChildren(IBindingTreeView objBindingTreeView, object objBoundItem)
        {
            return objBindingTreeView.SupportsChildren(objBoundItem) && objBindingTreeView.GetChildrenCount(objBoundItem) > 0;
        }
        /// <summary>
        /// Index among siblings as reported by the binding tree view. Without a binding tree view
        /// it falls back to the row index, so unbound rows act as one flat list of level-0
        /// siblings. Returns -1 when there is no row, or when the row is bound but has no item.
        /// </summary>
        private int ItemIndex
        {
            get
            {
                DataGridViewRow objRow = this.OwningRow;
                if (objRow != null)
                {
                    IBindingTreeView objBindingTreeView = GetBindingTreeView();
                    if (objBindingTreeView != null)
                    {
                        object objBoundItem = objRow.DataBoundItem;
                        if (objBoundItem != null)
                        {
                            return objBindingTreeView.GetIndex(objBoundItem);
                        }
                    }
                    else
                    {
                        return objRow.Index;
                    }
                }
                return -1;
            }
        }
        private bool IsFirstSibling
        {
            get
            {
                return this.ItemIndex == 0;
            }
        }
        /// <summary>
        /// Defaults to true when nothing can be looked up. In an unbound grid, row 0 is therefore
        /// both first and last, and later rows are last but not first.
        /// </summary>
        private bool IsLastSibling
        {
            get
            {
                DataGridViewRow objRow = this.OwningRow;
                if (objRow != null)
                {
                    IBindingTreeView objBindingTreeView = GetBindingTreeView();
                    if (objBindingTreeView != null)
                    {
                        object objBoundItem = objRow.DataBoundItem;
                        if (objBoundItem != null)
                        {
                            return GetIsLastSibling(objBindingTreeView, objBoundItem);
                        }
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Compares the item's index with the last index among its parent's children, or among the
        /// root items when the parent is null. With 3 root items, index 2 is the last sibling.
        /// </summary>
        private bool GetIsLastSibling(IBindingTreeView objBindingTreeView, object objBoundItem)
        {
            int intItemIndex = objBindingTreeView.GetIndex(objBoundItem);
            object objParent = objBindingTreeView.GetParent(objBoundItem);
            int intChildrenCount = 0;
            if (objParent == null)
            {
                intChildrenCount = objBindingTreeView.GetRootChildrenCount();
            }
            else
            {
                intChildrenCount = objBindingTreeView.GetChildrenCount(objParent);
            }
            return intItemIndex == intChildrenCount - 1;
        }

        /// <summary>
        /// Left offset of the glyph for a level: level 0 gives 5, level 2 gives 2 * 20 + 5 = 45.
        /// GetInheritedStyle computes its padding from INDENT_WIDTH directly, not through this
        /// method.
        /// </summary>
        protected virtual int GetGlyphMargin(int intLevel)
        {
            return intLevel * INDENT_WIDTH + INDENT_MARGIN;
        }
        
        public override Type EditType
        {
            get
            {
                return base.EditType;
            }
        }
        public override Type FormattedValueType
        {
            get
            {
                return base.FormattedValueType;
            }
        }
        
        /// <summary>
        /// False when the cell has no TreeGridView or no owning row. Otherwise the grid's
        /// IsNodeLoading for this row decides.
        /// </summary>
        private bool IsLoading()
        {
            TreeGridView objGrid = this.TreeGridView;
            return objGrid != null && IsLoading(objGrid);
        }
        private bool IsLoading(TreeGridView objGrid)
        {
            DataGridViewRow objRow = this.OwningRow;
            return objRow != null && objGrid.IsNodeLoading(objRow);
        }
        /// <summary>
        /// Produces a string directly instead of calling the base formatting. Uses the value
        /// converter when it can convert to string. If that conversion throws for a non-null value,
        /// the exception is rethrown with its stack trace preserved. For a null value the error is
        /// swallowed and the result falls back to an empty string. Either result gets the loading
        /// suffix when the node is loading.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (valueTypeConverter != null && valueTypeConverter.CanConvertTo(typeof(string)))
            {
                try
                {
                    string strValue = (string)valueTypeConverter.ConvertTo(value, typeof(string));
                    return AppendLoadingText(strValue);
                }
                catch(Exception ex)
                {
                    if (value != null)
                    {
                        throw ExceptionUtility.PreserveStackTrace(ex);
                    }
                }
            }
            return AppendLoadingText(value != null ? value.ToString() : string.Empty);
        }
        /// <summary>
        /// While loading, "Name" becomes "Name (" + LoadingText + ")". The space separator is added
        /// only when the text is non-empty, so an empty value becomes just "(" + LoadingText + ")".
        /// </summary>
        private string AppendLoadingText(string strValue)
        {
            if (IsLoading())
            {
                System.Text.StringBuilder objBuilder = new System.Text.StringBuilder();
                objBuilder.Append(strValue);
                if (objBuilder.Length > 0)
                {
                    Privivan.Text.StringBuilderUtility.AppendSpace(objBuilder);
                }
                objBuilder.Append("(");
                objBuilder.Append(FireFoxProgressRenderer.LoadingText);
                objBuilder.Append(")");
                return objBuilder.ToString();
            }
            return strValue;
        }
        /// <summary>
        /// A loading node is always read-only. The setter stores only the base value, which applies
        /// again once loading ends.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly || IsLoading();
            }
            set
            {
                base.ReadOnly = value;
            }
        }
        /// <summary>
        /// Paint order matters here. The base paints the background and padded text first. Then
        /// come the focus rectangle, the line below an expanded node, the progress indicator or
        /// image, the connector lines, and last the glyph on top. New rows stop after the image and
        /// get no lines or glyph. Loading nodes get no glyph because bHasChildren is forced false.
        /// </summary>
        protected override void Paint(Graphics objGraphics, Rectangle clipBounds, Rectangle rcCellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            DataGridViewRow objRow = this.OwningRow;
            if (objRow != null)
            {
                
                DataGridView objGrid = this.DataGridView;
                TreeGridView objTreeGridView = this.TreeGridView;
                using (Pen objLinesPen = new Pen(SystemBrushes.ControlDark, 1))
                {
                    objLinesPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    TreeGridView objGridView = this.TreeGridView;
                    int intLevel = this.Level;
                    bool bIsExpanded = objGridView.IsExpanded(objRow);
                    bool bIsLoading = IsLoading(objGridView);
                    bool bHasChildren = !bIsLoading && HasChildren;
                    // Glyph rectangle starts at GetGlyphMargin(level), is INDENT_WIDTH wide and
                    // one pixel shorter than the cell.
                    Rectangle rcGlyphRect = new Rectangle(rcCellBounds.X + GetGlyphMargin(intLevel), rcCellBounds.Y, INDENT_WIDTH, rcCellBounds.Height - 1);
                    base.Paint(objGraphics, clipBounds, rcCellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                    bool bIsCurrent = DataGridViewUtility.IsCurrentCell(this, rowIndex);
                    bool bIsInEditMode = bIsCurrent && objGrid.EditingControl != null;

                    bool bSelected = (cellState & DataGridViewElementStates.Selected) != 0;
                    // Selection background counts only when that paint part is requested, the cell
                    // is selected, and it is not being edited. The result picks the focus
                    // rectangle's back color and is passed to the progress drawing.
                    bool bDrawSelectionBackground = (paintParts & DataGridViewPaintParts.SelectionBackground) == DataGridViewPaintParts.SelectionBackground && bSelected && !bIsInEditMode;
                    if (bIsCurrent && !bIsInEditMode && (paintParts & DataGridViewPaintParts.Focus) == DataGridViewPaintParts.Focus)
                    {
                        // Draw the focus rectangle
                        if (objGrid.Focused && rcCellBounds.Width > 0 && rcCellBounds.Height > 0)
                        {
                            Color clrDrawBack = bDrawSelectionBackground ? cellStyle.SelectionBackColor : cellStyle.BackColor;
                            ControlPaint.DrawFocusRectangle(objGraphics, rcCellBounds, Color.Empty, clrDrawBack);
                        }
                    }
                    
                    // For an expanded node with children, draws a vertical line from just below
                    // the text's centre to the cell bottom. X is glyph X + 24, which matches a
                    // child's connector column: the child's glyph is 20 further right, plus the
                    // same 4. With a 22-pixel cell and 14-pixel font, the line starts at Top + 18.
                    if (bHasChildren && bIsExpanded && objGridView.ShowLines)
                    {
                        int intX = rcGlyphRect.X + 4 + INDENT_WIDTH;
                        int intFontHeight = cellStyle.Font.Height;
                        objGraphics.DrawLine(objLinesPen, intX, rcCellBounds.Top + (rcCellBounds.Height + intFontHeight) / 2, intX, rcCellBounds.Bottom);
                    }
                    if (bIsLoading)
                    {
                        int intSizeNeed = ProgressSize + IMAGE_BORDER;
                        // Centres the indicator vertically when it fits, otherwise pins it to the
                        // top. A 22-pixel cell needs 16 + 2 = 18, giving Y = Top + (22 - 18) / 2 =
                        // Top + 2.
                        Point ptProgressLocation = (intSizeNeed > rcCellBounds.Height) ? new Point(rcGlyphRect.X + GLYPH_WIDTH, rcCellBounds.Y) :
                            new Point(rcGlyphRect.X + GLYPH_WIDTH, (rcCellBounds.Height - intSizeNeed) / 2 + rcCellBounds.Y);

                        // The graphics container confines the progress drawing to the cell.
                        // EndContainer in finally restores the previous clip even if drawing
                        // throws.
                        var objGraphicsState = objGraphics.BeginContainer();
                        try
                        {
                            objGraphics.SetClip(rcCellBounds);
                            objTreeGridView.DrawCellProgress(objGraphics, new RectangleF(ptProgressLocation, new SizeF(ProgressSize, ProgressSize)), bDrawSelectionBackground);
                        }
                        finally
                        {
                            objGraphics.EndContainer(objGraphicsState);
                        }
                    }
                    else if (SupportsImage())
                    {
                        Size objImageSize = GetImageSize();
                        int intSizeNeed = objImageSize.Height + IMAGE_BORDER;

                        Point ptImageLocation = (intSizeNeed > rcCellBounds.Height) ? new Point(rcGlyphRect.X + GLYPH_WIDTH, rcCellBounds.Y) :
                            new Point(rcGlyphRect.X + GLYPH_WIDTH, (rcCellBounds.Height - intSizeNeed) / 2 + rcCellBounds.Y);

                        // Narrows the glyph rectangle by however much the image is narrower than
                        // INDENT_WIDTH, which shortens the horizontal connector drawn to its Right
                        // edge. A 16-pixel image makes the width 20 - 4 = 16. Images 20 pixels or
                        // wider leave it unchanged.
                        rcGlyphRect.Width = rcGlyphRect.Width - Math.Max(INDENT_WIDTH - objImageSize.Width, 0);

                        Rectangle rcImageLocation = new Rectangle(ptImageLocation, objImageSize);
                        // Saves the current clip, limits image painting to the cell, then puts the
                        // saved clip back.
                        using (Region objOldClip = objGraphics.Clip)
                        {
                            objGraphics.IntersectClip(rcCellBounds);
                            this.PaintImage(objGraphics, rcImageLocation, rcImageLocation);
                            objGraphics.Clip = objOldClip;
                        }
                    }
                    if (objRow.IsNewRow)
                        return;


                    if (objGridView.ShowLines)
                    {
                        bool bIsFirstSibling = this.IsFirstSibling;
                        bool bIsLastSibling = this.IsLastSibling;
                        // Root-level lines: a lone root gets only the horizontal stub. The last
                        // root adds the upper half of the vertical line, the first root adds the
                        // lower half, and any middle root gets the full height.
                        if (intLevel == 0)
                        {
                            if (bIsFirstSibling && bIsLastSibling)
                            {
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.GetCenterY(), rcGlyphRect.Right, rcCellBounds.GetCenterY());
                            }
                            else if (bIsLastSibling)
                            {
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.GetCenterY(), rcGlyphRect.Right, rcCellBounds.GetCenterY());
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.Top, rcGlyphRect.X + 4, rcCellBounds.GetCenterY());
                            }
                            else if (bIsFirstSibling)
                            {
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.GetCenterY(), rcGlyphRect.Right, rcCellBounds.GetCenterY());
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.GetCenterY(), rcGlyphRect.X + 4, rcCellBounds.Bottom);
                            }
                            else
                            {
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.GetCenterY(), rcGlyphRect.Right, rcCellBounds.GetCenterY());
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.Top, rcGlyphRect.X + 4, rcCellBounds.Bottom);
                            }
                        }
                        else
                        {
                            // Below the root, the vertical line is cut at the centre only for the
                            // last sibling. There is no first-sibling case because the parent's
                            // line above always connects.
                            if (bIsLastSibling)
                            {
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.GetCenterY(), rcGlyphRect.Right, rcCellBounds.GetCenterY());
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.Top, rcGlyphRect.X + 4, rcCellBounds.GetCenterY());
                            }
                            else
                            {
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.GetCenterY(), rcGlyphRect.Right, rcCellBounds.GetCenterY());
                                objGraphics.DrawLine(objLinesPen, rcGlyphRect.X + 4, rcCellBounds.Top, rcGlyphRect.X + 4, rcCellBounds.Bottom);
                            }
                            // Walks up the ancestors, starting one INDENT_WIDTH left at the
                            // parent's connector column and moving 20 pixels further left per
                            // level. A full-height line is drawn wherever an ancestor has children
                            // and is not a last sibling, so the line continues down to that
                            // ancestor's later siblings.
                            int intNewX = rcGlyphRect.X + 4 - INDENT_WIDTH;
                            IBindingTreeView objBindingTreeView = this.GetBindingTreeView();
                            if (objBindingTreeView != null)
                            {
                                object objBoundItem = objRow.DataBoundItem;
                                object objParent = null;
                                if (objBoundItem != null)
                                {
                                    objParent = objBindingTreeView.GetParent(objBoundItem);
                                }
                                while (objParent != null)
                                {
                                    bool bParentHasChildren = this.GetHasChildren(objBindingTreeView, objParent);
                                    bIsLastSibling = this.GetIsLastSibling(objBindingTreeView, objParent);

                                    if (bParentHasChildren && !bIsLastSibling)
                                    {
                                        objGraphics.DrawLine(objLinesPen, intNewX, rcCellBounds.Top, intNewX, rcCellBounds.Bottom);
                                    }

                                    objParent = objBindingTreeView.GetParent(objParent);
                                    intNewX -= INDENT_WIDTH;
                                }
                            }
                            
                        }
                    }
                    // Visual-style glyphs are drawn as a 10x10 square starting 4 pixels above the
                    // vertical centre. Without visual styles, DrawSimpleGlyph draws a plain box.
                    if (bHasChildren)
                    {
                        if (bIsExpanded)
                        {
                            // Draw a -
                            if (VisualStyleRendererUtility.IsSupported)
                            {
                                var objGlyphRectangle = new Rectangle(rcGlyphRect.X, rcGlyphRect.Y + rcGlyphRect.Height / 2 - 4, 10, 10);

                                OpenGlyphRenderer.DrawBackground(objGraphics, objGlyphRectangle);
                            }
                            else
                            {
                                DrawSimpleGlyph(objGraphics, rcGlyphRect, true);
                            }
                        }
                        else
                        {
                            // Draw a +
                            if (VisualStyleRendererUtility.IsSupported)
                            {
                                var objGlyphRectangle = new Rectangle(rcGlyphRect.X, rcGlyphRect.Y + rcGlyphRect.Height / 2 - 4, 10, 10);

                                ClosedGlyphRenderer.DrawBackground(objGraphics, objGlyphRectangle);
                            }
                            else
                            {
                                DrawSimpleGlyph(objGraphics, rcGlyphRect, false);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws an 8x8 box with a white fill and a horizontal bar. A collapsed node also gets a
        /// vertical bar, turning the minus into a plus.
        /// </summary>
        private void DrawSimpleGlyph(Graphics objGraphics, Rectangle rcGlyphRect, bool bIsExpanded)
        {
            int intHeight = 8;
            int intSize = 8;
            int intX = rcGlyphRect.X;
            int intY = rcGlyphRect.Y + rcGlyphRect.Height / 2 - 4;
            objGraphics.DrawRectangle(new Pen(SystemBrushes.ControlDark), intX, intY, intSize, intHeight);
            objGraphics.FillRectangle(new SolidBrush(Color.White), intX + 1, intY + 1, intSize - 1, intHeight - 1);
            objGraphics.DrawLine(new Pen(new SolidBrush(Color.Black)), intX + 2, intY + 4, intX + intSize - 2, intY + 4);
            if (!bIsExpanded)
            {
                objGraphics.DrawLine(new Pen(new SolidBrush(Color.Black)), intX + 4, intY + 2, intX + 4, intY + intHeight - 2);
            }
        }

        /// <summary>
        /// The base handler is skipped while the node is loading or while a glyph press is in
        /// progress. In that case the mouse-up that ends an expand/collapse click is swallowed. The
        /// capture flag is reset on every mouse-up when a TreeGridView is present.
        /// </summary>
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            TreeGridView objGrid = this.TreeGridView;

            if (objGrid != null)
            {
                if (!IsLoading(objGrid))
                {
                    if (!objGrid.IsInExpandCollapseMouseCapture)
                    {
                        base.OnMouseUp(e);
                    }
                }

                objGrid.IsInExpandCollapseMouseCapture = false;
            }
            else
            {
                base.OnMouseUp(e);
            }
        }
        /// <summary>
        /// A press in the glyph area toggles the node instead of reaching the base handler. Editing
        /// is ended first by clearing the current cell. The capture flag set here is consumed by
        /// OnMouseUp. A glyph press does nothing while the node is loading, when there is no
        /// TreeGridView, or when the row is not a TreeGridViewNode.
        /// </summary>
        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (this.HitTestGlyph(e))
            {
                TreeGridView objGrid = this.TreeGridView;
                if (objGrid != null && !IsLoading(objGrid))
                {
                    this.TreeGridView.IsInExpandCollapseMouseCapture = true;
                    TreeGridViewNode objOwningNode = this.OwningNode;
                    if (objOwningNode != null)
                    {
                        if (objGrid.IsCurrentCellInEditMode)
                        {
                            objGrid.CurrentCell = null;
                        }
                        if (!objGrid.IsExpanded(objOwningNode))
                        {
                            objGrid.ExpandNode(objOwningNode);
                        }
                        else
                        {
                            objGrid.CollapseNode(objOwningNode);
                        }
                    }
                }
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// Clicks inside the glyph area are not passed on, so toggling a node does not also raise
        /// the grid's cell click handling.
        /// </summary>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (!this.HitTestGlyph(e))
            {
                // The mouse position is outside of the expand/collapse glyph.
                base.OnMouseClick(e);
            }
        }

        /// <summary>
        /// The glyph area is everything from the cell's left edge up to the inherited left padding;
        /// DataGridViewCellMouseEventArgs coordinates are cell-relative. At level 0 with no image
        /// and not loading, the padding is 20, so X from 0 to 20 hits. Header positions, with a
        /// negative row or column index, never hit.
        /// </summary>
        private bool HitTestGlyph(DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                DataGridViewCellStyle objCellStyle = this.GetInheritedStyle(null, e.RowIndex, true);
                Padding objPadding = objCellStyle.Padding;
                return (e.X <= objPadding.Left);
            }
            return false;
        }

        /// <summary>
        /// Null when the owning row is not a TreeGridViewNode.
        /// </summary>
        public TreeGridViewNode OwningNode
        {
            get
            {
                return OwningRow as TreeGridViewNode;
            }
        }
    }
}
