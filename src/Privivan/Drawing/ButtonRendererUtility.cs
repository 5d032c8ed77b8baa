/*
 * Paints push-button faces, focus rectangles and button colours. Each public method checks
 * VisualStyleRendererUtility.IsSupported itself, so callers never choose a path. When visual
 * styles are supported it draws through a renderer for the themed push-button element; otherwise
 * it falls back to ControlPaint classic drawing and fixed system colours. PushButtonState values
 * are mapped to the classic ButtonState when the themed renderer is not used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Privivan.Drawing
{
    public static class ButtonRendererUtility
    {
        #region Constants

        /// <summary>
        /// The classic focus rectangle is inset from the bounds by this many pixels. It is public
        /// so callers can leave the same margin.
        /// </summary>
        public const int FocusPadding = 3;

        #endregion
        #region Static fields

        /// <summary>
        /// Only the element is fixed here. The visual state is passed to GetRenderer on each call.
        /// </summary>
        private static readonly VisualStyleElement ButtonElement = VisualStyleElement.Button.PushButton.Normal;

        #endregion
        #region Private members

        /// <summary>
        /// The default of Normal serves callers whose result does not depend on state, such as the
        /// parent background and colours.
        /// </summary>
        private static VisualStyleRenderer GetRenderer(PushButtonState intState = PushButtonState.Normal)
        {
            return VisualStyleRendererUtility.GetRenderer(ButtonElement, intState);
        }

        #endregion
        #region IsBackgroundPartiallyTransparent

        public static bool IsBackgroundPartiallyTransparent(PushButtonState intState)
        {
            // The && short-circuits, so without visual styles no renderer is requested and the
            // result is false.
            return VisualStyleRendererUtility.IsSupported && GetRenderer(intState).IsBackgroundPartiallyTransparent();
        }

        #endregion
        #region DrawParentBackground

        public static void DrawParentBackground(Graphics objGraphics, in Rectangle rcBounds, Control objChildControl)
        {
            if (VisualStyleRendererUtility.IsSupported)
            {
                // In classic mode nothing is drawn, so the parent background is left as it is.
                GetRenderer().DrawParentBackground(objGraphics, rcBounds, objChildControl);
            }
        }

        #endregion
        #region DrawButton

        /// <summary>
        /// rcBounds is taken by value, so the Inflate below changes only this copy and never the
        /// caller's rectangle.
        /// </summary>
        public static void DrawButton(Graphics objGraphics, Rectangle rcBounds, PushButtonState intState)
        {
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            if (VisualStyleRendererUtility.IsSupported)
            {
                var objRenderer = GetRenderer(intState);

                // Only the themed background is drawn on the enlarged rectangle; the classic path
                // uses the bounds unchanged.
                RectangleUtility.Inflate(ref rcBounds, 1);

                objRenderer.DrawBackground(objGraphics, rcBounds);
            }
            else
            {
                // Unknown states make the mapping throw ApplicationException before anything is
                // drawn.
                var intCompatibleState = GetButtonStateFromPushButtonState(intState);
                ControlPaint.DrawButton(objGraphics, rcBounds, intCompatibleState);
            }
        }

        public static void DrawButton(Graphics objGraphics, in Rectangle rcBounds, bool bIsFocused, PushButtonState intState)
        {
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            // The in rectangle is passed to the by-value overload, which works on its own copy.
            // The focus rectangle below is therefore computed from the original, not the inflated,
            // bounds.
            DrawButton(objGraphics, rcBounds, intState);
            if (bIsFocused)
            {
                DrawButtonFocusRectangle(objGraphics, rcBounds, intState);
            }
        }

        #endregion
        #region DrawButtonFocusRectangle

        public static void DrawButtonFocusRectangle(Graphics objGraphics, Rectangle rcBounds, PushButtonState intState = PushButtonState.Normal)
        {
            if (VisualStyleRendererUtility.IsSupported)
            {
                // In themed mode the theme's content area of the button replaces the bounds, so
                // the focus outline sits inside the themed border.
                rcBounds = GetRenderer(intState).GetBackgroundContentRectangle(objGraphics, rcBounds);
            }
            else
            {
                RectangleUtility.Deflate(ref rcBounds, FocusPadding);
            }

            // The check comes after shrinking because a small button can lose all its area once
            // the inset or content area is taken.
            if (rcBounds.Width <= 0 || rcBounds.Height <= 0) return;

            ControlPaint.DrawFocusRectangle(objGraphics, rcBounds);
        }

        #endregion
        #region GetColor

        /// <summary>
        /// With visual styles any property is passed to the renderer. In classic mode only the two
        /// properties below are handled; any other throws ArgumentOutOfRangeException.
        /// </summary>
        public static Color GetColor(ColorProperty intProperty)
        {
            if (VisualStyleRendererUtility.IsSupported)
            {
                return GetRenderer().GetColor(intProperty);
            }
            
            switch (intProperty)
            {
                case ColorProperty.TextColor:
                    return SystemColors.ControlText;
                case ColorProperty.TextShadowColor:
                    return SystemColors.GrayText;
                default:
                    throw new ArgumentOutOfRangeException(nameof(intProperty));
            }
        }

        #endregion
        #region GetButtonStateFromPushButtonState

        /// <summary>
        /// The classic style has no hot look, so Hot draws as Normal. Default draws as Normal,
        /// Pressed maps to Flat, and other values throw.
        /// </summary>
        public static ButtonState GetButtonStateFromPushButtonState(PushButtonState intButtonState)
        {
            switch (intButtonState)
            {
                case PushButtonState.Normal:
                    return ButtonState.Normal;
                case PushButtonState.Hot:
                    return ButtonState.Normal;
                case PushButtonState.Default:
                    return ButtonState.Normal;
                case PushButtonState.Pressed:
                    return ButtonState.Flat;
                case PushButtonState.Disabled:
                    // Disabled maps to Inactive, which is the classic greyed-out look.
                    return ButtonState.Inactive;
                default:
                    // This is reached by any value outside the five named states, such as a cast
                    // integer.
                    throw new ApplicationException("Unknown state!");
            }
        }

        #endregion
    }
}
