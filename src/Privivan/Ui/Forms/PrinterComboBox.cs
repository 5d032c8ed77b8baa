/*
 * Owner-drawn combo box whose rows show a Printer's icon, when it has one, followed by its name on
 * a single line, cut with an ellipsis when the name is too long. Each row is twice the font height
 * plus the vertical padding.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Drawing.Printing;

namespace Privivan.Ui.Forms;

public sealed class PrinterComboBox : CustomComboBox
{
    public PrinterComboBox()
    {
    }

    /// <summary>
    /// Example: with a 15-pixel font and 2 pixels of top and bottom padding, each row is 15 * 2 + 4
    /// = 34 pixels.
    /// </summary>
    protected override int GetItemHeight()
    {
        return (Font.Height * 2) + Padding.Vertical;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Printer? SelectedPrinter
    {
        // Yields null when nothing is selected or when the selected item is not a Printer.
        get => SelectedItem as Printer;
        set => SelectedItem = value;
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        var grfx = e.Graphics;
        var iIndex = e.Index;

        // The background is drawn for every index, so a row with no valid item or a non-Printer
        // item stays blank.
        e.DrawBackground();
        if (CollectionUtility.IsIndexInBounds(Items, iIndex))
        {
            if (Items[iIndex] is Printer objPrinter)
            {
                var objBounds = e.Bounds;
                var intStates = e.State;

                // The smoothing mode is saved and restored at the end because the Graphics belongs
                // to the draw event, not to this row.
                var objSmoothingModeBackup = grfx.SmoothingMode;
                grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                var objPadding = Padding;

                // The default icon bounds are replaced only when an icon exists; the text starts
                // after objIconBounds.Right in either case.
                var objIconBounds = GetIconBounds(e);

                if (objPrinter.TryGetPrinterIcon(out var objPrinterIcon))
                {
                    objIconBounds = GetIconBounds(e, objPrinterIcon);
                    grfx.DrawImage(objPrinterIcon, objIconBounds);
                }

                var strPrinter = objPrinter.PrinterName;

                if (!string.IsNullOrEmpty(strPrinter))
                {
                    using var objFormat = StringFormatUtility.CreateTypographic();
                    StringFormatUtility.SetAlignment(objFormat, ContentAlignment.MiddleLeft);
                    objFormat.FormatFlags |= StringFormatFlags.NoWrap;
                    objFormat.Trimming = StringTrimming.EllipsisCharacter;

                    var objBrush = SystemBrushes.ControlText;
                    // Disabled takes precedence over Selected; a selected row uses the highlight
                    // text colour.
                    if ((intStates & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        objBrush = SystemBrushes.GrayText;
                    }
                    else if ((intStates & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        objBrush = SystemBrushes.HighlightText;
                    }

                    // Example: bounds 200 wide starting at x 0, an icon whose right edge is at 36,
                    // and padding of 2 on each side give a text box that starts at 38 and is 200 -
                    // 36 - 2 - 2 = 160 wide.
                    grfx.DrawString(
                        strPrinter,
                        Font,
                        objBrush,
                        new RectangleF(
                            objIconBounds.Right + objPadding.Left,
                            objBounds.Top + objPadding.Top,
                            objBounds.Width - objIconBounds.Right - objPadding.Left - objPadding.Right,
                            objBounds.Height - objPadding.Vertical
                        ),
                        objFormat
                    );
                }

                if ((intStates & DrawItemState.Focus) == DrawItemState.Focus)
                {
                    e.DrawFocusRectangle();
                }

                grfx.SmoothingMode = objSmoothingModeBackup;
            }
        }
    }
}
