using Privivan.Drawing;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a <see cref="DataGridView"/> row with its index number displayed in <see cref="DataGridView.RowHeadersVisible"/>.
    /// </summary>
    public class DataGridViewNumberedRow : DataGridViewRow
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridViewNumberedRow"/> class.
        /// </summary>
        public DataGridViewNumberedRow()
        {
        }

        #endregion

        #region Protected Overrides

        /// <summary>
        /// Draws the one-based row number in the row header after the base header has been painted.
        /// </summary>
        protected override void PaintHeader(Graphics objGraphics, Rectangle rcClipBounds, Rectangle rcRowBounds, int intRowIndex, DataGridViewElementStates intRowState, bool bIsFirstDisplayedRow, bool bIsLastVisibleRow, DataGridViewPaintParts intPaintParts)
        {
            base.PaintHeader(objGraphics, rcClipBounds, rcRowBounds, intRowIndex, intRowState, bIsFirstDisplayedRow, bIsLastVisibleRow, intPaintParts);

            DataGridView? objOwner = DataGridView;

            if (objOwner is not null)
            {
                // The number is skipped when an error icon is painted in this row, so the two
                // never overlap.
                if (((intPaintParts & DataGridViewPaintParts.ErrorIcon) != DataGridViewPaintParts.ErrorIcon) // Error icon not to be painted, or...
                    || string.IsNullOrEmpty(GetErrorText(intRowIndex))) // ... there is no error icon to paint in this row.
                {
                    // It is also skipped for the row being edited and for the new row, which keep
                    // their standard header glyphs.
                    if (!(objOwner.IsCurrentCellInEditMode && objOwner.CurrentCell is not null && objOwner.CurrentCell.RowIndex == intRowIndex)
                        && (intRowIndex != objOwner.NewRowIndex))
                    {
                        // Calculate the bounds of the area left of the cell with the triangle and exclamation mark
                        // (i.e. the row header cell).
                        Rectangle rcBounds = new Rectangle(rcRowBounds.Left, rcRowBounds.Top, objOwner.RowHeadersWidth, rcRowBounds.Height);

                        // Check if the row is currently selected
                        bool bIsSelected = (intRowState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;

                        // Get the current cell style for the data grid view.
                        var objCellStyle = objOwner.DefaultCellStyle;

                        // Prepare a StringFormat instance with the options set to achieve the desired result.
                        using (StringFormat objTextFormat = StringFormatUtility.CreateTypographic())
                        {
                            objTextFormat.Alignment     = StringAlignment.Center;
                            objTextFormat.LineAlignment = StringAlignment.Center;
                            objTextFormat.FormatFlags   |= StringFormatFlags.NoWrap;

                            using (Brush objTextBrush = new SolidBrush(bIsSelected ? objCellStyle.SelectionForeColor : objCellStyle.ForeColor))
                            {
                                // Actually draw the generated text string to the specified area.
                                objGraphics.DrawString((intRowIndex + 1).ToString(NumberFormatInfo.InvariantInfo), objCellStyle.Font ?? objOwner.Font, objTextBrush, rcBounds, objTextFormat);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
