/*
 * Wraps two WinINet calls: one asks whether the machine has an internet connection, the other
 * requests that one be dialed. Both go through the nested P/Invoke declarations, and the reported
 * connection-type flags are discarded.
 */
using System;
using System.Runtime.InteropServices;

namespace Privivan.Net;

public static class InternetUtility
{
    public static bool IsConnectedToNetwork
    {
        get
        {
            NativeMethods.InternetConnectionState flags;
            // Only the boolean result is used; the flag set describing modem, LAN or proxy is read
            // into a local and dropped.
            return NativeMethods.InternetGetConnectedState(out flags, 0);
        }
    }
    public static bool TryConnectToNetwork()
    {
        IntPtr lpdwConnection = IntPtr.Zero;
        // The call dials with an empty connectoid name and INTERNET_DIAL_FORCE_PROMPT. Success is
        // judged solely by a zero return code, and the connection handle written into
        // lpdwConnection is not kept.
        return NativeMethods.InternetDial(IntPtr.Zero, string.Empty, NativeMethods.InternetDialOptions.INTERNET_DIAL_FORCE_PROMPT, ref lpdwConnection, 0) == NativeMethods.ERROR_SUCCESS;
    }
    private static class NativeMethods
    {
        // MSDN Reference: http://msdn2.microsoft.com/en-us/library/aa384702.aspx
        [Flags]
        public enum InternetConnectionState : int
        {
            /// <summary>
            /// Under [Flags] these bit values combine with OR; for example, LAN through a proxy
            /// reads as 0x02 | 0x04 = 0x06.
            /// </summary>
            INTERNET_CONNECTION_MODEM = 0x01,
            INTERNET_CONNECTION_LAN = 0x02,
            INTERNET_CONNECTION_PROXY = 0x04,
            INTERNET_RAS_INSTALLED = 0x10,
            INTERNET_CONNECTION_OFFLINE = 0x20,
            INTERNET_CONNECTION_CONFIGURED = 0x40
        }
        [Flags]
        public enum InternetDialOptions : int
        {
            INTERNET_DIAL_UNATTENDED = 0x8000,
            INTERNET_DIAL_SHOW_OFFLINE = 0x4000,
            INTERNET_DIAL_FORCE_PROMPT = 0x2000
        }

        // MSDN Reference: http://msdn2.microsoft.com/en-us/library/aa384702.aspx
        [DllImport("wininet.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern bool InternetGetConnectedState(out InternetConnectionState lpdwFlags, int dwReserved);

        // MSDN Reference: http://msdn2.microsoft.com/en-us/library/aa384697.aspx        
        [DllImport("Wininet.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern int InternetDial(IntPtr hwndParent, string lpszConnectoid, InternetDialOptions dwFlags, ref IntPtr lpdwConnection, int dwReserved);

        public const int ERROR_SUCCESS = 0;
        public const int ERROR_INVALID_PARAMETER = 135;
    }
}
