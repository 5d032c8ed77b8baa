using Privivan.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Implements a <see cref="DataGridViewCell"/> that displays the paper size.
    /// </summary>
    public class DataGridViewPaperSizeCell
        : DataGridViewCellBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DataGridViewPaperSizeCell()
            : base()
        {
        }

        /// <summary>
        /// The owning column as a <see cref="DataGridViewPaperSizeColumn"/>.
        /// </summary>
        public new DataGridViewPaperSizeColumn OwningColumn
        {
            get { return (DataGridViewPaperSizeColumn)base.OwningColumn; }
        }

        #region Overrides

        /// <summary>
        /// Calculates and returns the bounds of the textual content of the
        /// <see cref="DataGridViewCell"/>.
        /// </summary>
        /// <remarks>
        /// This function computes the bounding rectangle that is occupied by the textual
        /// content of the cell, using the given graphics object, cell style, and row
        /// index. Cell width and height are ignored.
        /// </remarks>
        /// <param name="objGraphics">The <see cref="Graphics"/> object that is used to
        /// compute the return value.</param>
        /// <param name="objCellStyle">A <see cref="DataGridViewCellStyle"/> that contains
        /// formatting and style information about the cell.</param>
        /// <param name="intRowIndex">The row index of the cell.</param>
        /// <returns>A <see cref="Rectangle"/> that contains the dimensions of the content
        /// area of the cell, in pixels, relative to the client area of the
        /// <see cref="DataGrid"/> control.</returns>
        protected override Rectangle GetContentBounds(
            Graphics objGraphics, DataGridViewCellStyle objCellStyle, int intRowIndex)
        {
            // Without a grid, a valid row or a paper-size column there is nothing to measure, so
            // an empty rectangle is returned.
            if ((this.DataGridView == null) ||
                (intRowIndex < 0) ||
                (this.OwningColumn == null))
            {
                return Rectangle.Empty;
            }
            object objValue = this.GetValue(intRowIndex);
            // Any formatted value that is not a PaperSizeF becomes null, and PaintPrivate then
            // reports no content bounds.
            PaperSizeF objPaperSize = this.GetFormattedValue(
                objValue, intRowIndex, ref objCellStyle,
                null, null, DataGridViewDataErrorContexts.Formatting) as PaperSizeF;

            DataGridViewAdvancedBorderStyle objAdvancedBorderStyle;
            DataGridViewElementStates intState;
            DataGridViewUtility.ComputeBorderStyleCellState(
                this, intRowIndex, out objAdvancedBorderStyle, out intState);

            // Bounds are computed relative to the cell's own top-left corner, as the callers
            // expect, not in grid coordinates.
            Rectangle rcBounds = new Rectangle(Point.Empty, GetSize(intRowIndex));

            // Measures only: bShouldPaint is false, so PaintPrivate computes the content rectangle
            // without drawing.
            return PaintPrivate(
                objGraphics, rcBounds, rcBounds, intRowIndex, intState,
                objPaperSize, null, objCellStyle, objAdvancedBorderStyle,
                DataGridViewPaintParts.ContentForeground, true, false, false);
        }

        /// <summary>
        /// Calculates and returns the row-relative bounds of the error icon.
        /// </summary>
        /// <param name="objGraphics">The <see cref="Graphics"/> object that is used to
        /// compute the return value.</param>
        /// <param name="objCellStyle">A <see cref="DataGridViewCellStyle"/> that contains
        /// formatting and style information about the cell.</param>
        /// <param name="intRowIndex">The row index of the cell.</param>
        /// <returns>A <see cref="Rectangle"/> that contains the dimensions, in pixels, of
        /// the error icon relative to the upper-left corner of the cell.</returns>
        protected override Rectangle GetErrorIconBounds(
            Graphics objGraphics, DataGridViewCellStyle objCellStyle, int intRowIndex)
        {
            // The error icon has bounds only when the grid shows cell errors and this row actually
            // has error text.
            if ((this.DataGridView == null) ||
                (intRowIndex < 0) ||
                (this.OwningColumn == null) ||
                (!this.DataGridView.ShowCellErrors) ||
                String.IsNullOrEmpty(GetErrorText(intRowIndex)))
            {
                return Rectangle.Empty;
            }

            DataGridViewAdvancedBorderStyle objAdvancedBorderStyle;
            DataGridViewElementStates intState;
            DataGridViewUtility.ComputeBorderStyleCellState(
                this, intRowIndex, out objAdvancedBorderStyle, out intState);

            Rectangle rcBounds = new Rectangle(Point.Empty, GetSize(intRowIndex));

            // No paper size is passed, so PaintPrivate takes the error-icon branch instead of
            // measuring content.
            return PaintPrivate(
                objGraphics, rcBounds, rcBounds,
                intRowIndex, intState, null, GetErrorText(intRowIndex), objCellStyle,
                objAdvancedBorderStyle, DataGridViewPaintParts.ContentForeground,
                false, true, false);
        }

        protected override Size GetPreferredSize(
            Graphics objGraphics, DataGridViewCellStyle objCellStyle,
            int rowIndex, Size constraintSize)
        {
            DataGridView objDataGridView = this.DataGridView;
            if (objDataGridView == null)
            {
                // A size of (-1, -1) is returned when the cell belongs to no grid.
                return new Size(-1, -1);
            }

            Rectangle rcBorderWidths = StandardBorderWidths;
            Padding objPadding = objCellStyle.Padding;

            int intHeightPadding = rcBorderWidths.Bottom + objPadding.Vertical;
            int intWidthPadding = rcBorderWidths.Right + objPadding.Horizontal;

            object objFormattedValue = GetFormattedValue(
                GetValue(rowIndex),
                rowIndex,
                ref objCellStyle,
                null,
                null,
                DataGridViewDataErrorContexts.Formatting
                | DataGridViewDataErrorContexts.PreferredSize);
            string strValue = objFormattedValue as string;
            PaperSizeF objPaperSize = objFormattedValue as PaperSizeF;

            // An empty value is measured as a single space, so the row still gets the height of
            // one line of text.
            if ((strValue == null) || (strValue.Length == 0))
            {
                strValue = " ";
            }

            TextFormatFlags flags = ComputeTextFormatFlagsForCellStyleAlignment(
                objDataGridView.RightToLeft == RightToLeft.Yes,
                objCellStyle.Alignment, objCellStyle.WrapMode);

            EDataGridViewFreeDimension intFree = GetFreeDimensionFromConstraint(
                constraintSize);

            Size objPreferredSize = new Size();

            // A paper size is measured the same way PaintPrivate draws it. Its icon is as tall as
            // the content, so a free height is taken from the row's current height, which is
            // also the height reported.
            if ((objPaperSize != null) && (this.OwningColumn != null))
            {
                int intContentHeight = Math.Max(1, (intFree == EDataGridViewFreeDimension.Width
                    ? constraintSize.Height : GetSize(rowIndex).Height) - intHeightPadding
                    - (objCellStyle.WrapMode == DataGridViewTriState.True ? 1 : 2) - 1);
                using (StringFormat objFormat = CreateStringFormatForCellStyleAlignment(
                    objDataGridView.RightToLeft == RightToLeft.Yes,
                    objCellStyle.Alignment, objCellStyle.WrapMode))
                {
                    RectangleF rcTextBounds = new RectangleF(0F, 0F,
                        intFree == EDataGridViewFreeDimension.Height
                        ? Math.Max(1, constraintSize.Width - intWidthPadding) : float.MaxValue,
                        intContentHeight);
                    Size objMeasured = Size.Ceiling(objPaperSize.Measure(objGraphics,
                        ref rcTextBounds, 0, objCellStyle.Font, objFormat,
                        this.OwningColumn.DisplayUnit, CultureInfo.CurrentCulture).Size);
                    objPreferredSize = new Size(
                        intFree == EDataGridViewFreeDimension.Height ? 0 : objMeasured.Width,
                        intFree == EDataGridViewFreeDimension.Width ? 0 : intContentHeight);
                }
            }
            // Without wrapping, or with a single character, the text is measured as one
            // unconstrained line.
            else if ((objCellStyle.WrapMode != DataGridViewTriState.True) ||
                (strValue.Length <= 1))
            {
                switch (intFree)
                {
                    case EDataGridViewFreeDimension.Height:
                        objPreferredSize = new Size(
                            0, MeasureTextSize(
                            objGraphics, strValue, objCellStyle.Font, flags).Height);
                        break;

                    case EDataGridViewFreeDimension.Width:
                        objPreferredSize = new Size(
                            MeasureTextSize(
                            objGraphics, strValue, objCellStyle.Font, flags).Width, 0);
                        break;

                    default:
                        objPreferredSize = MeasureTextSize(
                            objGraphics, strValue, objCellStyle.Font, flags);
                        break;
                }
            }
            else
            {
                // With wrapping, the free dimension is measured against the fixed one minus
                // padding; the two extra pixels match the vertical text offset used in
                // PaintPrivate. The result is at least 1, so a tiny constraint never becomes zero
                // or negative.
                int intConstraintHeightMinusPadding = Math.Max(
                    1, constraintSize.Height - intHeightPadding - 1 - 1);
                int intConstraintWidthMinusPadding = Math.Max(
                    1, constraintSize.Width - intWidthPadding);
                switch (intFree)
                {
                    case EDataGridViewFreeDimension.Width:
                        int intWidth = MeasureTextWidth(
                            objGraphics, strValue, objCellStyle.Font,
                            intConstraintHeightMinusPadding, flags);
                        objPreferredSize = new Size(intWidth, 0);
                        break;

                    case EDataGridViewFreeDimension.Height:
                        int intHeight = MeasureTextHeight(
                            objGraphics, strValue, objCellStyle.Font,
                            intConstraintWidthMinusPadding, flags);
                        objPreferredSize = new Size(0, intHeight);
                        break;

                    default:
                        objPreferredSize = MeasureTextPreferredSize(
                            objGraphics, strValue, objCellStyle.Font, 5F, flags);
                        break;
                }
            }

            // Padding is added only to constrained dimensions, since a free dimension is reported
            // as 0.
            if (intFree != EDataGridViewFreeDimension.Height)
            {
                objPreferredSize.Width += intWidthPadding;
                if (objDataGridView.ShowCellErrors)
                {
                    // When errors are shown, the width is at least enough for the error icon:
                    // padding + 8 + 12; with 4 px padding that is 24.
                    objPreferredSize.Width = Math.Max(
                        objPreferredSize.Width,
                        intWidthPadding + 8 + 12);
                }
            }

            if (intFree != EDataGridViewFreeDimension.Width)
            {
                // This matches the 1 or 2 pixel top offset and the 1 pixel bottom trim that
                // PaintPrivate applies before drawing the text.
                int intDeltaH =
                    objCellStyle.WrapMode == DataGridViewTriState.True ? 1 : 2;
                objPreferredSize.Height += intDeltaH + 1 + intHeightPadding;
                if (objDataGridView.ShowCellErrors)
                {
                    objPreferredSize.Height = Math.Max(
                        objPreferredSize.Height,
                        intHeightPadding + 8 + 11);
                }
            }

            return objPreferredSize;
        }

        /// <summary>Paints the current <see cref="DataGridViewCell"/>.</summary>
        /// <param name="graphics">The <see cref="Graphics"/> used to paint the
        /// <see cref="DataGridViewCell"/>.</param>
        /// <param name="clipBounds">A <see cref="Rectangle"/> that represents the area of
        /// the <see cref="DataGridView"/> that needs to be repainted.</param>
        /// <param name="cellBounds">A <see cref="Rectangle"/> that represents the bounds
        /// of the <see cref="DataGridViewCell"/> that is being painted.</param>
        /// <param name="rowIndex">The row index of the cell that is being painted.
        /// Necessary for accessing the correct data.</param>
        /// <param name="cellState">A bitwise combination of
        /// <see cref="DataGridViewElementState"/> values that specifies the state of the
        /// cell.</param>
        /// <param name="value">The data of the <see cref="DataGridViewCell"/> that is to
        /// be painted.</param>
        /// <param name="formattedValue">The formatted data of the
        /// <see cref="DataGridViewCell"/> that is to be painted. Obtained from a call to
        /// this.GetFormattedValue(...).</param>
        /// <param name="errorText">An error message that is associated with the cell.</param>
        /// <param name="cellStyle">A <see cref="DataGridViewCellStyle"/> that contains
        /// formatting and style information about the cell.</param>
        /// <param name="advancedBorderStyle">A <see cref="DataGridViewCellStyle"/>
        /// obtained from a call to
        /// AdjustCellBorderStyle() to replace variable dimensions (Inset) by fixed
        /// values.</param>
        /// <param name="paintParts">A bitwise combination of
        /// <see cref="DataGridViewPaintPart"/> values that specifies which parts of the
        /// cell need to be painted.</param>
        protected override void Paint(
            Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates cellState,
            object value, object objFormattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle
            advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // A formatted value that is not a PaperSizeF is drawn as an empty cell; only
            // background, focus and error icon are painted.
            PaintPrivate(
                graphics, clipBounds, cellBounds,
                rowIndex, cellState, objFormattedValue as PaperSizeF, errorText,
                cellStyle, advancedBorderStyle, paintParts,
                false, false, true);
        }

        #endregion

        #region Private

        /// <summary>
        /// Makes the actual paint work for <see cref="Paint"/>,
        /// <see cref="GetContentBounds"/> and <see cref="GetErrorIconBounds"/>.
        /// </summary>
        /// <param name="objGraphics">The <see cref="Graphics"/> used to paint the
        /// <see cref="DataGridViewCell"/>.</param>
        /// <param name="rcClipBounds">A <see cref="Rectangle"/> that represents the area
        /// of the <see cref="DataGridView"/> that needs to be repainted.</param>
        /// <param name="rcCellBounds">A <see cref="Rectangle"/> that represents the bounds
        /// of the <see cref="DataGridViewCell"/> that is being painted.</param>
        /// <param name="intRowIndex">The row index of the cell that is being painted.
        /// Necessary for accessing the correct data.</param>
        /// <param name="intCellState">A bitwise combination of
        /// <see cref="DataGridViewElementState"/> values that specifies the state of the
        /// cell.</param>
        /// <param name="objPaperSize">The formatted data of the
        /// <see cref="DataGridViewCell"/> that is to be painted. Obtained from a call to
        /// this.GetFormattedValue(...).</param>
        /// <param name="strErrorText">An error message that is associated with the cell.</param>
        /// <param name="objCellStyle">A <see cref="DataGridViewCellStyle"/> that contains
        /// formatting and style information about the cell.</param>
        /// <param name="objAdvancedBorderStyle">A <see cref="DataGridViewCellStyle"/>
        /// obtained from a call to
        /// AdjustCellBorderStyle() to replace variable dimensions (Inset) by fixed
        /// values.</param>
        /// <param name="intPaintParts">A bitwise combination of
        /// <see cref="DataGridViewPaintPart"/> values that specifies which parts of the
        /// cell need to be painted.</param>
        /// <param name="bComputeContentBounds"><c>true</c> if the bounds rectangle for the
        /// displayed content should be computed; otherwise, <c>false</c>.</param>
        /// <param name="bComputeErrorIconBounds"><c>true</c> if the error icon bounds
        /// rectangle should be computed; otherwise, <c>false</c>.</param>
        /// <param name="bShouldPaint"><c>true</c> if the cell should be painted;
        /// otherwise, <c>false</c>.</param>
        /// <returns>A <see cref="Rectangle"/> representing the content or the error icon
        /// bounds depending on the (bComputeContentBounds, bComputeErrorIconBounds)
        /// paramater configuration, or an empty rectangle.</returns>
        private Rectangle PaintPrivate(
            Graphics objGraphics, Rectangle rcClipBounds, Rectangle rcCellBounds,
            int intRowIndex, DataGridViewElementStates intCellState,
            PaperSizeF objPaperSize, string strErrorText,
            DataGridViewCellStyle objCellStyle,
            DataGridViewAdvancedBorderStyle objAdvancedBorderStyle,
            DataGridViewPaintParts intPaintParts,
            bool bComputeContentBounds, bool bComputeErrorIconBounds,
            bool bShouldPaint)
        {
            // Shared worker for painting and for measuring content or error-icon bounds; the three
            // flags choose which one runs, and only one rectangle is ever returned.
            var objDataGridView = this.DataGridView;
            if (bShouldPaint && ((intPaintParts & DataGridViewPaintParts.Border)
                == DataGridViewPaintParts.Border))
            {
                PaintBorder(
                    objGraphics, rcClipBounds, rcCellBounds, objCellStyle,
                    objAdvancedBorderStyle);
            }

            Rectangle rcBorderWidths = BorderWidths(objAdvancedBorderStyle);
            Rectangle rcContentBounds = rcCellBounds;
            // The content area is the cell minus its borders: left and top move the origin, while
            // right and bottom shrink the size.
            rcContentBounds.Offset(rcBorderWidths.X, rcBorderWidths.Y);
            rcContentBounds.Width -= rcBorderWidths.Right;
            rcContentBounds.Height -= rcBorderWidths.Bottom;

            bool bCurrent = DataGridViewUtility.IsCurrentCell(this, intRowIndex);
            // While the cell is being edited, the editing control draws the value, so this cell
            // skips its own text and paints the selection colour behind it.
            bool bEditing = bCurrent && objDataGridView.EditingControl != null;

            // Determine whether the cell is selected
            bool bSelected = ((intCellState & DataGridViewElementStates.Selected)
                == DataGridViewElementStates.Selected);

            // Print the cell background
            using (var objCellBackgroundBrush = ((intPaintParts
                & DataGridViewPaintParts.SelectionBackground)
                == DataGridViewPaintParts.SelectionBackground) && bSelected || bEditing
                ? new SolidBrush(objCellStyle.SelectionBackColor)
                : new SolidBrush(objCellStyle.BackColor))
            {
                // A zero-size area or a fully transparent colour is not filled, which saves a
                // useless GDI+ call.
                if (bShouldPaint
                    && (intPaintParts & DataGridViewPaintParts.Background)
                    == DataGridViewPaintParts.Background
                    && !ColorUtility.IsTransparent(objCellBackgroundBrush.Color)
                    && rcContentBounds.Width > 0 && rcContentBounds.Height > 0)
                {
                    objGraphics.FillRectangle(objCellBackgroundBrush, rcContentBounds);
                }

                Padding objPadding = objCellStyle.Padding;
                // Padding is removed after the background fill, so the padded margin still gets
                // the cell colour.
                if (objPadding != Padding.Empty)
                {
                    bool bRightToLeft =
                        objDataGridView.RightToLeft == RightToLeft.Yes;
                    // Shave off the padding of the bounds rectangle
                    rcContentBounds.Deflate(ref objPadding, bRightToLeft);
                }

                // The focus rectangle is drawn only on the current, non-editing cell while the
                // grid itself has focus.
                if (bShouldPaint && bCurrent && !bEditing && ((intPaintParts
                    & DataGridViewPaintParts.Focus) == DataGridViewPaintParts.Focus)
                    && objDataGridView.Focused && rcContentBounds.Width > 0
                    && rcContentBounds.Height > 0)
                {
                    ControlPaint.DrawFocusRectangle(objGraphics, rcContentBounds,
                        Color.Empty, objCellBackgroundBrush.Color);
                }
            }

            Rectangle rcContent = new Rectangle();
            // The error icon is placed inside the padded content area, before the text offset
            // below moves it.
            Rectangle rcErrorIcon = rcContentBounds;

            // Print the content foreground
            if ((objPaperSize != null)
                && ((bShouldPaint && !bEditing) || bComputeContentBounds))
            {
                int intVerticalOffset =
                    objCellStyle.WrapMode == DataGridViewTriState.True ? 1 : 2;
                // Matches the offsets added in GetPreferredSize; for example, without wrapping the
                // text starts 2 px lower and loses 3 px of height.
                rcContentBounds.Y += intVerticalOffset;
                rcContentBounds.Height -= intVerticalOffset + 1;

                if (rcContentBounds.Width > 0 && rcContentBounds.Height > 0)
                {
                    // OwningColumn is cast to the paper-size column here, so this cell must belong
                    // to a DataGridViewPaperSizeColumn.
                    EScaleUnit intDisplayUnit = OwningColumn.DisplayUnit;
                    using (StringFormat objFormat =
                        CreateStringFormatForCellStyleAlignment(
                        objDataGridView.RightToLeft == RightToLeft.Yes,
                        objCellStyle.Alignment, objCellStyle.WrapMode))
                    {
                        RectangleF rcTextBounds = rcContentBounds;
                        if (bShouldPaint)
                        {
                            if ((intPaintParts & DataGridViewPaintParts.ContentForeground)
                                == DataGridViewPaintParts.ContentForeground)
                            {
                                objPaperSize.Draw(objGraphics, ref rcTextBounds,
                                    rcBorderWidths.Left, objCellStyle.Font, objFormat,
                                    bSelected ? DrawItemState.Selected : DrawItemState.Default,
                                    intDisplayUnit, CultureInfo.CurrentCulture);
                            }
                        }
                        else
                        {
                            // Measuring and painting use the same format and rectangle, so the
                            // reported bounds match what is drawn.
                            rcContent = Rectangle.Round(objPaperSize.Measure(objGraphics,
                                ref rcTextBounds, rcBorderWidths.Left,
                                objCellStyle.Font, objFormat, intDisplayUnit,
                                CultureInfo.CurrentCulture));
                        }
                    }
                }
            }
            else if (bComputeErrorIconBounds
                && !String.IsNullOrEmpty(strErrorText))
            {
                rcContent = ComputeErrorIconBounds(rcErrorIcon);
            }

            // The icon is painted for every cell whenever the part is requested; PaintErrorIcon
            // receives the error text, which may be empty.
            if (objDataGridView.ShowCellErrors && bShouldPaint
                && ((intPaintParts & DataGridViewPaintParts.ErrorIcon)
                == DataGridViewPaintParts.ErrorIcon))
            {
                PaintErrorIcon(objGraphics, rcCellBounds, rcErrorIcon, strErrorText);
            }

            return rcContent;
        }

        #endregion
    }
}
