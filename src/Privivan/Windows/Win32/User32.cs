namespace Privivan.Windows.Win32
{
    /// <summary>
    /// The user32 window messages the text services are sent, as Windows declares them (winuser.h),
    /// with the rich edit messages (richedit.h, EM_*) among them.
    /// </summary>
    public static class User32
    {
        public enum WM : uint
        {
            SETFOCUS = 0x0007,
            KILLFOCUS = 0x0008,
            SETTEXT = 0x000C,
            KEYDOWN = 0x0100,
            KEYUP = 0x0101,
            CHAR = 0x0102,
            TIMER = 0x0113,
            MOUSEMOVE = 0x0200,
            LBUTTONDOWN = 0x0201,
            LBUTTONUP = 0x0202,
            LBUTTONDBLCLK = 0x0203,
            RBUTTONDOWN = 0x0204,
            RBUTTONUP = 0x0205,
            RBUTTONDBLCLK = 0x0206,
            MBUTTONDOWN = 0x0207,
            MBUTTONUP = 0x0208,
            MBUTTONDBLCLK = 0x0209,
            CLEAR = 0x0303,
            USER = 0x0400,
            /// <summary>EM_GETEVENTMASK</summary>
            GETEVENTMASK = USER + 59,
            /// <summary>EM_REQUESTRESIZE</summary>
            REQUESTRESIZE = USER + 65,
            /// <summary>EM_SETEVENTMASK</summary>
            SETEVENTMASK = USER + 69,
            /// <summary>EM_SETOLECALLBACK</summary>
            SETOLECALLBACK = USER + 70,
            /// <summary>EM_AUTOURLDETECT</summary>
            SETAUTOURLDETECT = USER + 91,
            /// <summary>EM_GETAUTOURLDETECT</summary>
            GETAUTOURLDETECT = USER + 92
        }
    }
}
