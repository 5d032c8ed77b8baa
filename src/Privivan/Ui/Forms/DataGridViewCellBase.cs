/*
 * Provides shared layout helpers for custom DataGridView cells: each side's border width taken
 * from the grid's advanced border style, which dimension a preferred-size constraint leaves free,
 * and matching TextFormatFlags and StringFormat settings built from one alignment, right-to-left
 * and wrap setting. It also places the error icon inside a cell's value bounds, mirrored for
 * right-to-left grids. The text helpers are static and need no cell, while the border and icon
 * members read the owning grid.
 */
using Privivan.Drawing;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public abstract class DataGridViewCellBase : DataGridViewCell
    {
        /// <summary>
        /// Icon size in pixels; ComputeErrorIconBounds places an icon only when the value bounds
        /// are at least 8 pixels larger than this in each direction.
        /// </summary>
        public const int ErrorIconWidth = 12;
        public const int ErrorIconHeight = 11;

        protected DataGridViewCellBase()
        {
        }

        public override DataGridViewElementStates State => base.State;
        /// <summary>
        /// Gives the left, top, right and bottom border widths in the X, Y, Width and Height of a
        /// Rectangle, as BorderWidths returns them, or an empty rectangle when the cell is not in a
        /// grid.
        /// </summary>
        protected Rectangle StandardBorderWidths
        {
            get
            {
                if (DataGridView is DataGridView objDataGridView)
                {
                    // The new style is the buffer AdjustCellBorderStyle may fill; passing false
                    // for every flag gives the grid's style as it applies to a cell that is not
                    // the first displayed row or column.
                    var objDefaultCellBorderStyle = new DataGridViewAdvancedBorderStyle();
                    var objCellAdvancedBorderStyle = AdjustCellBorderStyle(objDataGridView.AdvancedCellBorderStyle, objDefaultCellBorderStyle, singleVerticalBorderAdded: false, singleHorizontalBorderAdded: false, isFirstDisplayedColumn: false, isFirstDisplayedRow: false);
                    return BorderWidths(objCellAdvancedBorderStyle);
                }

                return default;
            }
        }

        /// <summary>
        /// A zero component marks that dimension as free: (0, 40) gives Width, (120, 0) gives
        /// Height and (0, 0) gives Both. A constraint with both components nonzero throws, because
        /// at least one dimension must be free.
        /// </summary>
        protected static EDataGridViewFreeDimension GetFreeDimensionFromConstraint(Size szConstraintSize)
        {
            if (szConstraintSize.Width == 0)
            {
                if (szConstraintSize.Height == 0)
                {
                    return EDataGridViewFreeDimension.Both;
                }
                else
                {
                    return EDataGridViewFreeDimension.Width;
                }
            }
            else
            {
                if (szConstraintSize.Height == 0)
                {
                    return EDataGridViewFreeDimension.Height;
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(szConstraintSize));
                }
            }
        }

        /// <summary>
        /// Left and right are swapped under right-to-left so they name the reading start and end
        /// edges. For example, MiddleLeft with right-to-left and wrapping gives VerticalCenter |
        /// Right | WordBreak | NoPrefix | PreserveGraphicsClipping | RightToLeft. Any alignment not
        /// listed, such as NotSet, falls back to centered both ways.
        /// </summary>
        protected static TextFormatFlags ComputeTextFormatFlagsForCellStyleAlignment(bool bIsRightToLeft, DataGridViewContentAlignment intAlignment, DataGridViewTriState intWrapMode)
        {
            TextFormatFlags objFormatFlags = TextFormatFlags.Default;

            switch (intAlignment)
            {
                case DataGridViewContentAlignment.TopLeft:
                    objFormatFlags = TextFormatFlags.Default;

                    if (bIsRightToLeft)
                    {
                        objFormatFlags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.TopCenter:
                    objFormatFlags = TextFormatFlags.HorizontalCenter;
                    break;

                case DataGridViewContentAlignment.TopRight:
                    objFormatFlags = TextFormatFlags.Default;

                    if (!bIsRightToLeft)
                    {
                        objFormatFlags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.MiddleLeft:
                    objFormatFlags = TextFormatFlags.VerticalCenter;

                    if (bIsRightToLeft)
                    {
                        objFormatFlags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.MiddleCenter:
                    objFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;

                case DataGridViewContentAlignment.MiddleRight:
                    objFormatFlags = TextFormatFlags.VerticalCenter;

                    if (!bIsRightToLeft)
                    {
                        objFormatFlags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.BottomLeft:
                    objFormatFlags = TextFormatFlags.Bottom;

                    if (bIsRightToLeft)
                    {
                        objFormatFlags |= TextFormatFlags.Right;
                    }
                    break;

                case DataGridViewContentAlignment.BottomCenter:
                    objFormatFlags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                    break;

                case DataGridViewContentAlignment.BottomRight:
                    objFormatFlags = TextFormatFlags.Bottom;

                    if (!bIsRightToLeft)
                    {
                        objFormatFlags |= TextFormatFlags.Right;
                    }
                    break;

                default:
                    objFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
            }

            // Only an explicit False turns wrapping off; True and NotSet both break lines at
            // words.
            if (intWrapMode == DataGridViewTriState.False)
            {
                objFormatFlags |= TextFormatFlags.SingleLine;
            }
            else
            {
                objFormatFlags |= TextFormatFlags.WordBreak;
            }

            // NoPrefix keeps an ampersand in cell text from being drawn as a mnemonic underline,
            // and PreserveGraphicsClipping keeps the clip already set on the Graphics.
            objFormatFlags |= TextFormatFlags.NoPrefix;
            objFormatFlags |= TextFormatFlags.PreserveGraphicsClipping;

            if (bIsRightToLeft)
            {
                objFormatFlags |= TextFormatFlags.RightToLeft;
            }

            return objFormatFlags;
        }

        /// <summary>
        /// The caller owns the returned StringFormat and must dispose it. Right-to-left is
        /// expressed here only through the DirectionRightToLeft flag, and text that does not wrap
        /// is cut with an ellipsis.
        /// </summary>
        protected static StringFormat CreateStringFormatForCellStyleAlignment(bool bIsRightToLeft, DataGridViewContentAlignment intAlignment, DataGridViewTriState intWrapMode)
        {
            StringFormat objFormat = StringFormatUtility.CreateTypographic();

            objFormat.SetAlignment(intAlignment);

            if (bIsRightToLeft)
            {
                objFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }

            if (intWrapMode == DataGridViewTriState.False)
            {
                objFormat.FormatFlags |= StringFormatFlags.NoWrap;
                objFormat.Trimming |= StringTrimming.EllipsisCharacter;
            }
            else
            {
                // NoWrap is cleared explicitly so wrapping holds whatever flags the typographic
                // base format starts with.
                objFormat.FormatFlags &= ~(StringFormatFlags.NoWrap);
                objFormat.Trimming |= StringTrimming.Word;
            }

            return objFormat;
        }

        /// <summary>
        /// Places a 12 by 11 rectangle 4 pixels inside the trailing edge (the left edge in a
        /// right-to-left grid) and centers it vertically. For example, bounds (0, 0, 100, 30) in a
        /// left-to-right grid give X = 100 - 4 - 12 = 84 and Y = (30 - 11) / 2 = 9. Bounds narrower
        /// than 20 or shorter than 19 pixels give Rectangle.Empty. The cell must belong to a grid,
        /// because the grid's RightToLeft is read.
        /// </summary>
        public Rectangle ComputeErrorIconBounds(Rectangle rcCellValueBounds)
        {
            if (rcCellValueBounds.Width >= ErrorIconWidth + 8 && rcCellValueBounds.Height >= ErrorIconHeight + 8)
            {
                int intIconX = (DataGridView.RightToLeft == RightToLeft.Yes) ? rcCellValueBounds.Left + 4 : rcCellValueBounds.Right - 4 - ErrorIconWidth;
                int intIconY = rcCellValueBounds.Y + (rcCellValueBounds.Height - ErrorIconHeight) / 2;

                return new Rectangle(intIconX, intIconY, ErrorIconWidth, ErrorIconHeight);
            }
            else
            {
                return Rectangle.Empty;
            }
        }

        public override string ToString() => GetType().Name + " { ColumnIndex=" + ColumnIndex.ToString(CultureInfo.CurrentCulture) + ", RowIndex=" + RowIndex.ToString(CultureInfo.CurrentCulture) + " }";
    }
}
