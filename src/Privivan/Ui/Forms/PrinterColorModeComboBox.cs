/*
 * A sealed owner-drawn combo box whose items are PrinterColorMode objects. Each row is drawn by
 * OnDrawItem as a six-point gradient polygon with a black outline, followed by the mode's
 * localized text. The icon is a full-color wheel for Color and its grayscale version for
 * GrayScale. Rows are twice the font height plus padding tall. The selection can be read or set as
 * the item object, as an EPrinterColorMode value, or as a UseColor flag, and each of these goes
 * through the same SelectedItem.
 */
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Resource;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Implements the visual part of the printer color mode configuration.
    /// </summary>
    /// <remarks>
    /// Item data type: <see cref="PrinterColorMode"/>.
    /// </remarks>
    public sealed class PrinterColorModeComboBox
        : CustomComboBox
    {
        /// <summary>
        /// Public constructor.
        /// </summary>
        public PrinterColorModeComboBox()
        {
        }

        /// <summary>
        /// Overridden to return a customized height.
        /// </summary>
        /// <returns>A customized height.</returns>
        protected override int GetItemHeight()
        {
            // For example, a 15-pixel font with a top and bottom padding of 2 gives 15 * 2 + 4 =
            // 34 pixels per row.
            return Font.Height * 2 + Padding.Vertical;
        }

        /// <summary>
        /// The selected color mode.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrinterColorMode SelectedColorMode
        {
            get { return SelectedItem as PrinterColorMode; }
            set { SelectedItem = value; }
        }

        /// <summary>
        /// The selected color mode as an enumerator value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EPrinterColorMode SelectedColorModeValue
        {
            get { return this.GetSelectedValue(EPrinterColorMode.Color); }
            set { this.SetSelectedValue(value); }
        }

        /// <summary>
        /// Whether or not to use color printing.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseColor
        {
            // Only Color counts as true, so any other selected mode reads as false.
            get { return SelectedColorModeValue == EPrinterColorMode.Color; }
            set
            {
                // Setting false selects GrayScale; the mode must be one of the items for the
                // selection to take effect.
                SelectedColorModeValue = value
                    ? EPrinterColorMode.Color : EPrinterColorMode.GrayScale;
            }
        }

        /// <summary>
        /// Overridden to draw items in the customized manner.
        /// </summary>
        /// <param name="e">Parameters.</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Graphics gfx = e.Graphics;
            int intIndex = e.Index;

            // The background is drawn on every call, even when the index check below rejects the
            // index, such as -1, which WinForms passes when there is no item to draw.
            e.DrawBackground();
            if (Items.IsIndexInBounds(intIndex))
            {
                PrinterColorMode objMode = Items[intIndex] as PrinterColorMode;
                // Items of any other type are left with only their background.
                if (objMode != null)
                {
                    Rectangle rcBounds = e.Bounds;
                    DrawItemState intState = e.State;

                    // The Graphics is shared with the rest of the painting, so the smoothing mode
                    // is saved here and put back at the end of the item.
                    SmoothingMode intRestoreMode = gfx.SmoothingMode;
                    gfx.SmoothingMode = SmoothingMode.AntiAlias;

                    Padding objPadding = Padding;

                    RectangleF rcIcon = GetIconBounds(e);
                    // The bounds go in by ref, and the icon's right edge is later used to place
                    // the text.
                    PointF[] points = PointUtility.CreatePolygon(ref rcIcon, 6, 0);

                    switch (objMode.ColorMode)
                    {
                        case EPrinterColorMode.Color:
                            // PathGradientBrush assigns the surround colors in order to the
                            // polygon's points and blends them toward the white center.
                            using (PathGradientBrush objBrush = new PathGradientBrush(
                                points, WrapMode.TileFlipXY))
                            {
                                objBrush.CenterColor = Color.White;
                                objBrush.SurroundColors = new[] {
                                    Color.Red,Color.Yellow,Color.Lime,
                                    Color.Cyan,Color.Blue,Color.Magenta
                                };
                                gfx.FillPolygon(
                                    objBrush, points, FillMode.Alternate);
                            }
                            break;

                        case EPrinterColorMode.GrayScale:
                            using (PathGradientBrush objBrush = new PathGradientBrush(
                                points, WrapMode.TileFlipXY))
                            {
                                objBrush.CenterColor = Color.White;
                                // The same six hues, turned to gray, so the two icons differ only
                                // in color.
                                objBrush.SurroundColors = new[] {
                                    ColorUtility.ColorToGrayScale(Color.Red),
                                    ColorUtility.ColorToGrayScale(Color.Yellow),
                                    ColorUtility.ColorToGrayScale(Color.Lime),
                                    ColorUtility.ColorToGrayScale(Color.Cyan),
                                    ColorUtility.ColorToGrayScale(Color.Blue),
                                    ColorUtility.ColorToGrayScale(Color.Magenta)
                                };
                                gfx.FillPolygon(
                                    objBrush, points, FillMode.Alternate);
                            }
                            break;

                        default:
                            // Any other enum value stops the drawing with an exception.
                            throw new ApplicationException("Unknown color mode: " +
                                objMode.ColorMode.ToString());
                    }

                    // The outline is drawn after the fill so that the gradient cannot cover it.
                    gfx.DrawPolygon(Pens.Black, points);

                    // Draw text.
                    string strText = objMode.ToString(CurrentUICulture,
                        EStringResourceOptions.None);
                    if (!String.IsNullOrEmpty(strText))
                    {
                        using (StringFormat objFormat =
                            StringFormatUtility.CreateTypographic())
                        {
                            StringFormatUtility.SetAlignment(objFormat,
                                ContentAlignment.MiddleLeft);
                            // Keeps the label on one line and ends it with an ellipsis when it
                            // does not fit.
                            objFormat.FormatFlags |= StringFormatFlags.NoWrap;
                            objFormat.Trimming = StringTrimming.EllipsisCharacter;

                            // These are shared system brushes, so they are not disposed. A
                            // disabled state takes priority over a selected one.
                            Brush objBrush = SystemBrushes.ControlText;

                            if ((intState & DrawItemState.Disabled) == DrawItemState.Disabled)
                            {
                                objBrush = SystemBrushes.GrayText;
                            }
                            else if ((intState & DrawItemState.Selected)
                                == DrawItemState.Selected)
                            {
                                objBrush = SystemBrushes.HighlightText;
                            }

                            // The text starts after the icon plus the left padding. For example,
                            // with a row width of 200, an icon right edge of 30 and left and right
                            // padding of 3, the text starts at x = 33 and is 164 wide.
                            gfx.DrawString(strText, this.Font, objBrush,
                                new RectangleF(rcIcon.Right + objPadding.Left,
                                rcBounds.Top + objPadding.Top,
                                rcBounds.Width - rcIcon.Right - objPadding.Left
                                    - objPadding.Right,
                                rcBounds.Height - objPadding.Vertical),
                                objFormat);
                        }
                    }

                    // The focus rectangle is drawn only for the item that has the focus state.
                    if ((intState & DrawItemState.Focus) == DrawItemState.Focus)
                    {
                        e.DrawFocusRectangle();
                    }

                    gfx.SmoothingMode = intRestoreMode;
                }
            }
        }
    }
}
