/*
 * Sends Win32 edit-control messages to read and set a TextBox's left and right text margins, and
 * computes the outer window size needed for a given client size from window styles. Both margin
 * methods send their message straight to the handle returned by ControlUtility.GetSafeHandle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// <para>Provides utilty methods for <see cref="T:System.Windows.Forms.TextBox"/> controls.</para>
    /// <para>See MSDN
    /// http://msdn.microsoft.com/en-us/library/windows/desktop/dd162472(v=vs.85).aspx
    /// and
    /// http://msdn.microsoft.com/en-us/library/windows/desktop/bb760844(v=vs.85).aspx
    /// for additional information.</para>
    /// </summary>
    public static class TextBoxUtility
    {
        #region Constants
        /// <summary>
        /// The EM_SETMARGINS message.
        /// </summary>
        private const int EM_SETMARGINS = 211;

        /// <summary>
        /// The EM_GETMARGINS message. 
        /// </summary>
        private const int EM_GETMARGINS = 212;

        /// <summary>
        /// The EC_LEFTMARGIN value. 
        /// </summary>
        private const int EC_LEFTMARGIN = 1;

        /// <summary>
        /// The EC_RIGHTMARGIN value. 
        /// </summary>
        private const int EC_RIGHTMARGIN = 2;
        #endregion

        #region Set-/GetMargins
        public static void SetMargins(TextBox objTextBox, Int16 intLeft, Int16 intRight, ETextBoxMargins intMargins)
        {
            // wParam carries the EC_ flags that say which margins to change; lParam packs the left
            // margin in the low word and the right margin in the high word.
            Int32 wParam = 0;
            Int32 lParam = 0;

            if ((intMargins & ETextBoxMargins.Left) == ETextBoxMargins.Left)
            {
                // The mask stops a negative Int16 from sign-extending into the high word. Example:
                // left 4 and right 6 with both flags give wParam 3 and lParam 0x00060004.
                lParam = intLeft & 0xFFFF;
                wParam |= EC_LEFTMARGIN;
            }

            if ((intMargins & ETextBoxMargins.Right) == ETextBoxMargins.Right)
            {
                // With only Right requested the low word stays 0, but without the EC_LEFTMARGIN
                // flag the left margin is left unchanged.
                lParam |= intRight << 16;
                wParam |= EC_RIGHTMARGIN;
            }

            NativeMethods.SendMessage(ControlUtility.GetSafeHandle(objTextBox), EM_SETMARGINS, (IntPtr)wParam, (IntPtr)lParam);
        }

        public static Padding GetMargins(TextBox objTextBox)
        {
            // The reply packs both margins into one value: left in the low word, right in the high
            // word.
            Int32 lResult = (Int32)NativeMethods.SendMessage(ControlUtility.GetSafeHandle(objTextBox), EM_GETMARGINS, IntPtr.Zero, IntPtr.Zero);

            Int32 intLeft = NativeMethods.LOWORD(lResult);
            Int32 intRight = NativeMethods.HIWORD(lResult);

            // Edit margins are horizontal only, so top and bottom are zero.
            return new Padding(intLeft, 0, intRight, 0);
        }
        #endregion

        #region GetSizeFromClientSize
        public static Size GetSizeFromClientSize(CreateParams objCreateParams, Size szWindow)
        {
            return GetSizeFromClientSize(objCreateParams, szWindow.Width, szWindow.Height);
        }

        /// <summary>
        /// Starts from a client rectangle at the origin and lets AdjustWindowRectEx grow it by the
        /// borders and caption implied by Style and ExStyle, with no menu; the adjusted rectangle
        /// gives the outer window size.
        /// </summary>
        public static Size GetSizeFromClientSize(CreateParams objCreateParams, Int32 intWidth, Int32 intHeight)
        {
            NativeMethods.RECT rect = new NativeMethods.RECT(0, 0, intWidth, intHeight);
            NativeMethods.AdjustWindowRectEx(ref rect, objCreateParams.Style, false, objCreateParams.ExStyle);

            return rect.Size;
        }
        #endregion
    }
}
