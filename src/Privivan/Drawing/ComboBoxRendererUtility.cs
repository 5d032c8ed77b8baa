using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Drawing
{
    /// <summary>
    /// Paints a combo box's drop-down button with visual styles where they are supported, and with
    /// ControlPaint otherwise; the button states are those of a push button.
    /// </summary>
    public static class ComboBoxRendererUtility
    {
        public static void DrawDropDownButton(Graphics objGraphics, Rectangle rcBounds, PushButtonState intState)
        {
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            if (ComboBoxRenderer.IsSupported)
            {
                ComboBoxRenderer.DrawDropDownButton(objGraphics, rcBounds, ComboBoxRendererUtility.GetComboBoxState(intState));
            }
            else
            {
                ControlPaint.DrawComboButton(objGraphics, rcBounds, ButtonRendererUtility.GetButtonStateFromPushButtonState(intState));
            }
        }

        /// <summary>
        /// Paints the button, and a focus rectangle inside it when it is focused.
        /// </summary>
        public static void DrawDropDownButton(Graphics objGraphics, Rectangle rcBounds, bool bIsFocused, PushButtonState intState)
        {
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            ComboBoxRendererUtility.DrawDropDownButton(objGraphics, rcBounds, intState);
            if (bIsFocused)
            {
                ButtonRendererUtility.DrawButtonFocusRectangle(objGraphics, rcBounds, intState);
            }
        }

        /// <summary>
        /// The combo box state that shows the push button state (Default, which a drop-down button
        /// does not have, shows as Normal).
        /// </summary>
        public static ComboBoxState GetComboBoxState(PushButtonState intState)
        {
            switch (intState)
            {
                case PushButtonState.Hot:
                    return ComboBoxState.Hot;
                case PushButtonState.Pressed:
                    return ComboBoxState.Pressed;
                case PushButtonState.Disabled:
                    return ComboBoxState.Disabled;
                default:
                    return ComboBoxState.Normal;
            }
        }
    }
}
