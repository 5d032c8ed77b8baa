/*
 * Turns cell values and check box states into painted glyphs. DrawCheckBox with a point first maps
 * the value through GetCheckState. Flat and popup styles then go to the private ControlPaint
 * helper, and other styles go to CheckBoxRenderer. DrawCheckBox with a rectangle uses the visual
 * style renderer when it is supported. Otherwise it splits the state into a check value and a
 * button look for the same helper. GetGlyphSize reports the fixed flat size or the renderer's
 * size, matching what the point overload draws, so callers can lay out cells before painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Drawing
{
    /// <summary>
    /// Paints check box glyphs outside a CheckBox control (grid cells, property lists, image lists):
    /// with visual styles where they are supported and with ControlPaint otherwise; a flat or popup
    /// style is always drawn flat.
    /// </summary>
    public static class CheckBoxRendererUtility
    {
        /// <summary>The size of a flat check box glyph (the standard one is 13 pixels without visual styles).</summary>
        private const int FLAT_GLYPH_SIZE = 11;

        #region GetGlyphSize

        public static Size GetGlyphSize(Graphics objGraphics, FlatStyle intFlatStyle)
        {
            // Flat and popup glyphs get a fixed size equal to the rectangle the point overload
            // hands to ControlPaint; other styles read the renderer's size for the unchecked
            // normal state.
            if (CheckBoxRendererUtility.IsFlat(intFlatStyle))
            {
                return new Size(FLAT_GLYPH_SIZE, FLAT_GLYPH_SIZE);
            }

            return CheckBoxRenderer.GetGlyphSize(objGraphics, CheckBoxState.UncheckedNormal);
        }

        #endregion

        #region DrawCheckBox

        /// <summary>
        /// Draws the glyph at the location for a cell's value: true or Checked draws checked, false or
        /// Unchecked unchecked, and anything else (null, DBNull, Indeterminate) indeterminate.
        /// </summary>
        public static void DrawCheckBox(Graphics objGraphics, Point pntLocation, FlatStyle intFlatStyle, object objValue)
        {
            // A null value gives Indeterminate, so an empty cell draws a mixed glyph.
            CheckState intCheckState = CheckBoxRendererUtility.GetCheckState(objValue);

            if (CheckBoxRendererUtility.IsFlat(intFlatStyle))
            {
                // The flat path passes ButtonState.Flat to the private helper, which draws with
                // ControlPaint and never consults visual styles.
                CheckBoxRendererUtility.DrawCheckBox(objGraphics,
                    new Rectangle(pntLocation, new Size(FLAT_GLYPH_SIZE, FLAT_GLYPH_SIZE)),
                    intCheckState, ButtonState.Flat);
                return;
            }

            // bEnabled is fixed to true here, so this overload never draws a disabled glyph.
            CheckBoxRenderer.DrawCheckBox(objGraphics, pntLocation, CheckBoxRendererUtility.GetCheckBoxState(intCheckState, true));
        }

        /// <summary>
        /// Draws the glyph in the state so that it fills the bounds.
        /// </summary>
        public static void DrawCheckBox(Graphics objGraphics, Rectangle rcBounds, CheckBoxState intState)
        {
            // Bounds with zero or negative width or height return without drawing.
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            if (VisualStyleRendererUtility.IsSupported)
            {
                // The check box element and intState go to the renderer, whose background is drawn
                // within rcBounds.
                VisualStyleRendererUtility.GetRenderer(VisualStyleElement.Button.CheckBox.UncheckedNormal, intState)
                    .DrawBackground(objGraphics, rcBounds);
                return;
            }

            // Without visual styles the state is split in two; for example CheckedPressed gives
            // Checked here and Pushed below.
            CheckState intCheckState;
            switch (intState)
            {
                case CheckBoxState.CheckedNormal:
                case CheckBoxState.CheckedHot:
                case CheckBoxState.CheckedPressed:
                case CheckBoxState.CheckedDisabled:
                    intCheckState = CheckState.Checked;
                    break;
                case CheckBoxState.MixedNormal:
                case CheckBoxState.MixedHot:
                case CheckBoxState.MixedPressed:
                case CheckBoxState.MixedDisabled:
                    intCheckState = CheckState.Indeterminate;
                    break;
                default:
                    intCheckState = CheckState.Unchecked;
                    break;
            }

            // Normal and hot states keep ButtonState.Normal, since ButtonState has no hot value.
            ButtonState intButtonState = ButtonState.Normal;
            switch (intState)
            {
                case CheckBoxState.UncheckedPressed:
                case CheckBoxState.CheckedPressed:
                case CheckBoxState.MixedPressed:
                    intButtonState = ButtonState.Pushed;
                    break;
                case CheckBoxState.UncheckedDisabled:
                case CheckBoxState.CheckedDisabled:
                case CheckBoxState.MixedDisabled:
                    intButtonState = ButtonState.Inactive;
                    break;
            }

            CheckBoxRendererUtility.DrawCheckBox(objGraphics, rcBounds, intCheckState, intButtonState);
        }

        private static void DrawCheckBox(Graphics objGraphics, Rectangle rcBounds, CheckState intCheckState, ButtonState intButtonState)
        {
            switch (intCheckState)
            {
                // ButtonState.Checked is ORed onto the incoming look for checked and mixed glyphs,
                // so a flat checked box passes Flat | Checked.
                case CheckState.Checked:
                    ControlPaint.DrawCheckBox(objGraphics, rcBounds, intButtonState | ButtonState.Checked);
                    break;
                case CheckState.Indeterminate:
                    ControlPaint.DrawMixedCheckBox(objGraphics, rcBounds, intButtonState | ButtonState.Checked);
                    break;
                default:
                    ControlPaint.DrawCheckBox(objGraphics, rcBounds, intButtonState);
                    break;
            }
        }

        #endregion

        #region States

        /// <summary>
        /// The check state that a cell's value stands for (see <see cref="DrawCheckBox(Graphics, Point, FlatStyle, object)"/>).
        /// </summary>
        public static CheckState GetCheckState(object objValue)
        {
            // Only a boxed bool or CheckState is recognised; an int 1, for instance, falls through
            // to Indeterminate.
            if (objValue is bool)
            {
                return (bool)objValue ? CheckState.Checked : CheckState.Unchecked;
            }
            if (objValue is CheckState)
            {
                return (CheckState)objValue;
            }
            return CheckState.Indeterminate;
        }

        public static CheckBoxState GetCheckBoxState(CheckState intCheckState, bool bEnabled)
        {
            // A CheckState outside the three named values reaches the default branch and is drawn
            // unchecked.
            switch (intCheckState)
            {
                case CheckState.Checked:
                    return bEnabled ? CheckBoxState.CheckedNormal : CheckBoxState.CheckedDisabled;
                case CheckState.Indeterminate:
                    return bEnabled ? CheckBoxState.MixedNormal : CheckBoxState.MixedDisabled;
                default:
                    return bEnabled ? CheckBoxState.UncheckedNormal : CheckBoxState.UncheckedDisabled;
            }
        }

        /// <summary>
        /// Standard, System and any other style take the renderer path.
        /// </summary>
        private static bool IsFlat(FlatStyle intFlatStyle)
        {
            return intFlatStyle == FlatStyle.Flat || intFlatStyle == FlatStyle.Popup;
        }

        #endregion
    }
}
