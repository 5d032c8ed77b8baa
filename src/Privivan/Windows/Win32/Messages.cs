namespace Privivan.Windows.Win32
{
    /// <summary>
    /// The mouse messages an EN_LINK notification carries (ENLINK.msg), as Windows declares them
    /// (winuser.h).
    /// </summary>
    public static class Messages
    {
        public const int WM_SETCURSOR = 0x0020;
        public const int WM_MOUSEMOVE = 0x0200;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;
        public const int WM_LBUTTONDBLCLK = 0x0203;
        public const int WM_RBUTTONDOWN = 0x0204;
        public const int WM_RBUTTONUP = 0x0205;
        public const int WM_RBUTTONDBLCLK = 0x0206;
    }
}
