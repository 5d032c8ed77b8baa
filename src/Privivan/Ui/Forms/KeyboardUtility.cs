using System;
using System.Text;
using System.Windows.Forms;

using Privivan.Collections;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    public static class KeyboardUtility
    {
        /// <summary>
        /// Question: What's the Keyboard setting controlled by Typematic Rate Settings
        /// in Keyboard Control Panel? 
        /// Answer: Keyboard Speed setting. The Keyboard Speed setting has two slider
        /// bars = character repeat rate and cursor blink rate. Character repeat rate
        /// is sometimes called the keyboard typematic rate. 
        /// Url: http://support.microsoft.com/kb/186065 
        /// </summary>
        public static int KeyboardSpeedInMilliseconds
        {
            get
            {
                // SystemInformation.KeyboardSpeed runs 0 to 31 and maps linearly onto 2.5 to 30
                // repeats per second. Example: 0 gives 2.5/s, so 400 ms; 31 gives 30/s, so 33 ms
                // (integer truncation).
                float flMsec = 2.5F + ((float)SystemInformation.KeyboardSpeed / 31F * 27.5F);
                // Converts repeats per second into the interval between repeats in milliseconds.
                return (int)(1000F / flMsec);
            }
        }

        /// <summary>
        /// Question: What's the Keyboard setting controlled by Keyboard Repeat Delay in Typematic 
        /// Rate Settings in Keyboard Control Panel? 
        /// Answer: Keyboard Delay corresponds to the keyboard repeat delay, the interval
        /// between the initial key press and the start of repetition. 
        /// Url: http://support.microsoft.com/kb/186065 
        /// </summary>
        public static int KeyboardDelayInMilliseconds
        {
            // SystemInformation.KeyboardDelay runs 0 to 3, giving 250, 500, 750 or 1000 ms before
            // repetition starts.
            get { return (250 * (SystemInformation.KeyboardDelay + 1)); }
        }

        /// <summary>
        /// Gets all the valid alphabetical characters for the current keyboard type. 
        /// </summary>
        /// <returns></returns>
        public static string[] GetKeyboardLetters()
        {
            return (GetKeyboardLetters(InputLanguage.CurrentInputLanguage));
        }

        /// <summary>
        /// Gets all the valid alphabetical characters for the passed <paramref name="objInputLanguage"/>. 
        /// </summary>
        /// <returns></returns>
        public static string[] GetKeyboardLetters(InputLanguage objInputLanguage)
        {
            return (GetKeyboardLetters(objInputLanguage.Handle));
        }

        /// <summary>
        /// Gets all the valid alphabetical characters for the passed <paramref name="hInputLanguageHandle"/>. 
        /// </summary>
        /// <returns></returns>
        public static string[] GetKeyboardLetters(IntPtr hInputLanguageHandle)
        {
            #region Dim variables

            byte[] bKeyboardState;
            StringList objResultList;
            StringBuilder sbUnicodeBuffer;

            int intUnicodeBufferLength;
            uint intScanCode;
            uint intVirtualKeyCode;
            int intVirtualKeyTransitionState;

            #endregion

            #region Init variables

            // An all-zero key state means no Shift, Ctrl or Alt, so each key is translated in its
            // unshifted form.
            bKeyboardState = new byte[256];
            sbUnicodeBuffer = new StringBuilder(10);
            // The length passed to ToUnicodeEx must not exceed the buffer capacity, so it is taken
            // from the capacity itself.
            intUnicodeBufferLength = sbUnicodeBuffer.Capacity;
            objResultList = new StringList(26);

            #endregion

            #region For each virtual key code: 1-126

            // Only virtual key codes 1 to 126 are probed; code 0 is not a key.
            for (intVirtualKeyCode = 1; intVirtualKeyCode < 127; intVirtualKeyCode++)
            {
                // Map type 1 converts a virtual key code to a scan code for the given layout; 0
                // means the key does not exist in that layout and it is skipped.
                intScanCode = NativeMethods.MapVirtualKeyEx(intVirtualKeyCode, 1u, hInputLanguageHandle);
                if (intScanCode != 0)
                {
                    // ToUnicodeEx returns 1 only when exactly one character was produced; dead
                    // keys (negative) and multi-character results are ignored.
                    intVirtualKeyTransitionState = NativeMethods.ToUnicodeEx(intScanCode, intVirtualKeyCode, bKeyboardState, sbUnicodeBuffer, intUnicodeBufferLength, 0, hInputLanguageHandle);
                    if (intVirtualKeyTransitionState == 1)
                    {
                        #region Is Alpha?

                        // Digits, punctuation and control characters are dropped, so the result
                        // holds letters only.
                        if (char.IsLetter(sbUnicodeBuffer[0]))
                        {
                            objResultList.Add(sbUnicodeBuffer[0].ToString());
                        }

                        #endregion
                    }
                }
            }

            #endregion

            #region Sort and | or | return

            // Results are sorted so callers get a stable order regardless of the order of virtual
            // key codes.
            objResultList.Sort();

            return (objResultList.ToArray());

            #endregion
        }
    }
}
