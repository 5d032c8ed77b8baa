using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Provides methods for manipulating tootips.
    /// </summary>
    public static class TooltipUtility
    {
        /// <summary>
        /// The maximum length of a title.
        /// </summary>
        private const int MAX_TITLE_LENGTH = 99;

        /// <summary>
        /// Shows a tooltip at the specified control.
        /// </summary>
        /// <param name="objControl">
        /// The <see cref="Control"/> instance to show the tooltip over.
        /// </param>
        /// <param name="objToolTip">
        /// The <see cref="ToolTip"/> instance to show the tooltip on.
        /// </param>
        /// <param name="objItem">
        /// The item to provide the tooltip informations.
        /// </param>
        public static void ShowTooltip(Control objControl, ToolTip objToolTip, ITooltipProvider objItem)
        {
            if (objItem != null)
            {
                // Null text and title become empty strings so the comparisons below match what the
                // ToolTip returns.
                var strToolTipText = objItem.TooltipText ?? string.Empty;
                var strToolTipTitle = objItem.TooltipTitle ?? string.Empty;
                var intTooltipIcon = objItem.TooltipIcon;

                ShowTooltip(objControl, objToolTip, strToolTipTitle, strToolTipText, intTooltipIcon);
            }
            else
            {
                // A null provider hides any existing tooltip.
                HideTooltip(objControl, objToolTip);
            }
        }

        /// <summary>
        /// Shows a tooltip at the specified control.
        /// </summary>
        /// <param name="objControl">
        /// The <see cref="Control"/> instance to show the tooltip over.
        /// </param>
        /// <param name="objToolTip">
        /// The <see cref="ToolTip"/> instance to show the tooltip on.
        /// </param>
        /// <param name="strToolTipTitle">
        /// The title of the tooltip.
        /// </param>
        /// <param name="strToolTipText">
        /// The text of the tooltip.
        /// </param>
        /// <param name="intTooltipIcon">
        /// The icon of the tooltip.
        /// </param>
        public static void ShowTooltip(Control objControl, ToolTip objToolTip, string strToolTipTitle, string strToolTipText, ToolTipIcon intTooltipIcon)
        {
            if (!string.IsNullOrEmpty(strToolTipTitle))
            {
                strToolTipTitle = Text.StringUtility.TruncateWithDots(strToolTipTitle, MAX_TITLE_LENGTH);
            }

            // Shows a tooltip only if there is a title or text; with both empty it is hidden.
            if (!string.IsNullOrEmpty(strToolTipTitle) || !string.IsNullOrEmpty(strToolTipText))
            {
                // The tooltip is updated only when text, title or icon differ, so repeated calls,
                // such as from mouse moves, do not make it flicker.
                if (objToolTip.GetToolTip(objControl) != strToolTipText ||
                    objToolTip.ToolTipTitle != strToolTipTitle ||
                    objToolTip.ToolTipIcon != intTooltipIcon)
                {
                    // The tooltip is deactivated while text, title and icon change together, then
                    // reactivated.
                    objToolTip.Active = false;
                    {
                        objToolTip.SetToolTip(objControl, strToolTipText);
                        objToolTip.ToolTipTitle = strToolTipTitle;
                        objToolTip.ToolTipIcon = intTooltipIcon;
                    }
                    objToolTip.Active = true;
                }
            }
            else
            {
                HideTooltip(objControl, objToolTip);
            }
        }

        /// <summary>
        /// Shows a modal tooltip relative to a specified location.
        /// </summary>
        /// <param name="objControl">
        /// The <see cref="Control"/> instance to show the tooltip over.
        /// </param>
        /// <param name="objToolTip">
        /// The <see cref="ToolTip"/> instance to show the tooltip on.
        /// </param>
        /// <param name="objItem">
        /// The item to provide the tooltip informations.
        /// </param>
        /// <param name="pntLocation">
        /// The location to show the tooltip at.
        /// </param>
        /// <param name="intDuration">
        /// The duration of the tooltip.
        /// </param>
        public static void ShowModalTooltip(Control objControl, ToolTip objToolTip, ITooltipProvider objItem, Point pntLocation, int intDuration)
        {
            if (objItem != null)
            {
                var strToolTipText = objItem.TooltipText ?? string.Empty;
                var strToolTipTitle = objItem.TooltipTitle ?? string.Empty;
                var intTooltipIcon = objItem.TooltipIcon;

                ShowModalTooltip(objControl, objToolTip, strToolTipTitle, strToolTipText, intTooltipIcon, pntLocation, intDuration);
            }
            else
            {
                HideTooltip(objControl, objToolTip);
            }
        }

        /// <summary>
        /// Shows a modal tooltip relative to a specified location.
        /// </summary>
        /// <param name="objControl">
        /// The <see cref="Control"/> instance to show the tooltip over.
        /// </param>
        /// <param name="objToolTip">
        /// The <see cref="ToolTip"/> instance to show the tooltip on.
        /// </param>
        /// <param name="strToolTipTitle">
        /// The title of the tooltip.
        /// </param>
        /// <param name="strToolTipText">
        /// The text of the tooltip.
        /// </param>
        /// <param name="intTooltipIcon">
        /// The icon of the tooltip.
        /// </param>
        /// <param name="pntLocation">
        /// The location to show the tooltip at.
        /// </param>
        /// <param name="intDuration">
        /// The duration of the tooltip.
        /// </param>
        public static void ShowModalTooltip(Control objControl, ToolTip objToolTip, string strToolTipTitle, string strToolTipText, ToolTipIcon intTooltipIcon, Point pntLocation, int intDuration)
        {
            if (!string.IsNullOrEmpty(strToolTipTitle))
            {
                strToolTipTitle = Text.StringUtility.TruncateWithDots(strToolTipTitle, MAX_TITLE_LENGTH);
            }

            if (!string.IsNullOrEmpty(strToolTipTitle) || !string.IsNullOrEmpty(strToolTipText))
            {
                if (objToolTip.GetToolTip(objControl) != strToolTipText ||
                    objToolTip.ToolTipTitle != strToolTipTitle ||
                    objToolTip.ToolTipIcon != intTooltipIcon)
                {
                    objToolTip.Active = false;
                    {
                        // Unlike ShowTooltip, the text is not registered on the control; it is
                        // passed to Show for this timed display only.
                        objToolTip.ToolTipTitle = strToolTipTitle;
                        objToolTip.ToolTipIcon = intTooltipIcon;
                    }
                    objToolTip.Active = true;

                    // The location is relative to the control, and the duration is in
                    // milliseconds.
                    objToolTip.Show(strToolTipText, objControl, pntLocation, intDuration);
                }
            }
            else
            {
                HideTooltip(objControl, objToolTip);
            }
        }

        /// <summary>
        /// Hides an existing tooltip.
        /// </summary>
        /// <param name="objControl">
        /// <see cref="Control"/> instance the tooltip is shown over.
        /// </param>
        /// <param name="objToolTip">
        /// The <see cref="ToolTip"/> instance the tooltip is shown on.
        /// </param>
        public static void HideTooltip(Control objControl, ToolTip objToolTip)
        {
            // This does nothing if no text is registered for the control.
            if (objToolTip.GetToolTip(objControl) != string.Empty)
            {
                objToolTip.Hide(objControl);
                // Clearing the registered text makes later comparisons in ShowTooltip see a change
                // and show the tooltip again.
                objToolTip.Active = false;
                {
                    objToolTip.SetToolTip(objControl, string.Empty);
                }
                objToolTip.Active = true;
            }
        }
    }
}
