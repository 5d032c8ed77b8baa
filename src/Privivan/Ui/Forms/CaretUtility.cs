using System.Drawing;
using System.Windows.Forms;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The system caret of a control's window: one caret a thread, created when the control gets
    /// the focus and destroyed when it loses it. A control without a window handle has no caret,
    /// so the calls then do nothing.
    /// </summary>
    public static class CaretUtility
    {
        /// <summary>
        /// Creates a solid caret of the size for the control's window; it starts hidden.
        /// </summary>
        public static bool CreateCaret(Control objControl, int intWidth, int intHeight)
        {
            if (objControl.IsHandleCreated == false)
            {
                return false;
            }

            return NativeMethods.CreateCaret(objControl.Handle, System.IntPtr.Zero, intWidth, intHeight);
        }

        /// <summary>
        /// Destroys the caret of the thread (the control's, while it has the focus).
        /// </summary>
        public static bool DestroyCaret(Control objControl)
        {
            if (objControl.IsHandleCreated == false)
            {
                return false;
            }

            return NativeMethods.DestroyCaret();
        }

        public static bool ShowCaret(Control objControl)
        {
            if (objControl.IsHandleCreated == false)
            {
                return false;
            }

            return NativeMethods.ShowCaret(objControl.Handle);
        }

        public static bool HideCaret(Control objControl)
        {
            if (objControl.IsHandleCreated == false)
            {
                return false;
            }

            return NativeMethods.HideCaret(objControl.Handle);
        }

        /// <summary>
        /// Moves the caret to the location, in the control's client coordinates.
        /// </summary>
        public static bool SetCaretPosition(Control objControl, Point pntLocation)
        {
            if (objControl.IsHandleCreated == false)
            {
                return false;
            }

            return NativeMethods.SetCaretPos(pntLocation.X, pntLocation.Y);
        }
    }
}
