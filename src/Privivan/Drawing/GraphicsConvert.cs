/*
 * Supplies the screen DPI, read once from the desktop device context and cached until cleared. The
 * first read under the lock attaches a DisplaySettingsChanged handler through a flag set by
 * SafeSignal. That handler clears the cache, so the next ScreenDpi read queries the device again.
 * ResetScreenDpi can also be called directly to force a fresh read.
 */
using System;
using System.Drawing;
using Privivan.Runtime;
using Privivan.Windows.Win32;
using Microsoft.Win32;

namespace Privivan.Drawing
{
    public static class GraphicsConvert
    {
        #region ScreenDpi

        private static readonly object s_objScreenDpiLock = new object();
        private static SizeF? s_szScreenDpi;
        /// <summary>
        /// This is an int flag for SafeSignal.TrySet. The handler is attached only when TrySet
        /// reports that it set the flag.
        /// </summary>
        private static int s_bHasEventListener;

        public static SizeF ScreenDpi
        {
            get
            {
                lock (s_objScreenDpiLock)
                {
                    // The lock covers both the check and the fill, so concurrent first reads query
                    // the device context only once.
                    if (s_szScreenDpi == null)
                    {
                        if (SafeSignal.TrySet(ref s_bHasEventListener, true))
                        {
                            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
                        }

                        // A zero window handle asks for the device context of the whole screen. It
                        // must be handed back through ReleaseDC, which the finally block does.
                        var hdcDesktop = NativeMethods.GetDC(IntPtr.Zero);
                        try
                        {
                            var szDpi = (SizeF)NativeMethods.GetDpi(hdcDesktop);
                            s_szScreenDpi = szDpi;
                        }
                        finally
                        {
                            if (hdcDesktop != IntPtr.Zero)
                            {
                                NativeMethods.ReleaseDC(IntPtr.Zero, hdcDesktop);
                                hdcDesktop = IntPtr.Zero;
                            }
                        }
                    }

                    // When GetDpi throws, s_szScreenDpi stays null, the exception leaves the
                    // getter, and the next read tries again.
                    return s_szScreenDpi.Value;
                }
            }
        }

        public static void ResetScreenDpi()
        {
            lock (s_objScreenDpiLock)
            {
                // Only the cache is cleared; the event handler stays attached, so later display
                // changes keep resetting it.
                s_szScreenDpi = null;
            }
        }

        private static void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            ResetScreenDpi();
        }

        #endregion
    }
}
