using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime;
using Privivan;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Provides some utility methods regarding mouse events.
    /// Observed issue, at least with DotNet 1.1 and 2.0:
    /// When using the Application.OnModalLoop method within the tick event of a timer,
    /// custom non-client area mouse events are messed up. It seams, as on mouse move outside
    /// the client area, an NC mouse move event is sent constatnly to the control. If you then
    /// try to restore it by sending a WM_NCMOUSELEAVE or a WM_MOUSELEAVE, the
    /// control is not restored, if it lost the mouse over. It seams as if this message flushes
    /// the whole mouse event queue.
    /// </summary>
    public static class MouseEventUtility
    {
        /// <summary>
        /// The lock object for the collection of NC mouse leave timers, which need to be disposed
        /// during the application shutdown process.
        /// </summary>
        private static readonly object s_objMouseLeaveTimersLock = new object();

        /// <summary>
        /// The user collection of NC mouse leave timers. Use the <see cref="s_objMouseLeaveTimersLock"/> to
        /// lock it while enumeration! This collection is also being updated from the separate timer threads.
        /// </summary>
        private static List<NcMouseLeaveTimer> s_objMouseLeaveTimers = null;

        /// <summary>
        /// Taken from the system hover time once, when the class is first used; later changes to
        /// that setting are not seen.
        /// </summary>
        public static readonly int DefaultMouseLeaveTime = SystemInformation.MouseHoverTime;

        /// <summary>
        /// Tracks the mouse to get a WM_NCMOUSELEAVE message when the mouse leaves the
        /// non-client area. Click events into non-client areas disturb this monitoring
        /// heavily. Uses a <see cref="DefaultMouseLeaveTime"/> as time-out interval.
        /// </summary>
        /// <param name="hWnd">
        /// The window handle to track.
        /// </param>
        /// <param name="intScope">
        /// Determines whether to track the nonclient area or the whole window.
        /// This setting does not seem to matter, because of the margin rectangles within the windows.
        /// </param>
        /// <returns>
        /// True, if the specified window has been successfully sent TrackMouseEvent() message.
        /// False, if tracking is already in progress.
        /// </returns>
        public static bool TrackMouseLeave(IntPtr hWnd, ETrackMouseLeaveScope intScope)
        {
            return TrackMouseLeave(hWnd, intScope, DefaultMouseLeaveTime);
        }

        /// <summary>
        /// Tracks the mouse to get a WM_NCMOUSELEAVE message when the mouse leaves the
        /// non-client area. Click events into non-client areas disturb this monitoring
        /// heavily.
        /// </summary>
        /// <param name="hWnd">
        /// The window handle to track.
        /// </param>
        /// <param name="intScope">
        /// Determines whether to track the nonclient area or the whole window.
        /// This setting does not seem to matter, because of the margin rectangles within the windows.
        /// </param>
        /// <param name="intInterval">
        /// The time-out interval in milliseconds.
        /// </param>
        /// <returns>
        /// True, if the specified window has been successfully sent TrackMouseEvent() message.
        /// False, if tracking is already in progress.
        /// </returns>
        public static bool TrackMouseLeave(IntPtr hWnd, ETrackMouseLeaveScope intScope, int intInterval)
        {
            // The same lock guards the timer list in the constructor, Check and Dispose, so the
            // scan and the registration of a new timer happen as one step; the lock must allow
            // re-entry because the constructor takes it again on this thread.
            lock (s_objMouseLeaveTimersLock)
            {
                bool blnSend = true;
                if (s_objMouseLeaveTimers != null)
                {
                    // The loop runs backwards because Check disposes the timer, and Dispose
                    // removes it from this list while it is being walked.
                    for (int i = s_objMouseLeaveTimers.Count - 1; i >= 0; i--)
                    {
                        NcMouseLeaveTimer objTimer = s_objMouseLeaveTimers[i];
                        // A timer already running for the same window and scope suppresses a new
                        // one, so each pair has at most one timer at a time.
                        if (objTimer.HWnd == hWnd && objTimer.Scope == intScope)
                        {
                            blnSend = false;
                        }
                        else
                        {
                            // Every other pending timer is checked early and disposed, so starting
                            // tracking on one window settles all earlier ones at once.
                            objTimer.Check();
                        }
                    }
                }
                if (!blnSend)
                {
                    return false;
                }
                new NcMouseLeaveTimer(intInterval, hWnd, intScope).Start();
                return true;
            }
        }

        /// <summary>
        /// Implements the NC mouse leave timer.
        /// </summary>
        private sealed class NcMouseLeaveTimer : SafeTimer
        {
            private readonly ETrackMouseLeaveScope m_intScope;
            private IntPtr m_hWnd = IntPtr.Zero;

            /// <summary>
            /// Initializes a new instance of NcMouseLeaveTimer.
            /// </summary>
            public NcMouseLeaveTimer(double dblInterval, IntPtr hWnd, ETrackMouseLeaveScope intScope)
                : base(dblInterval)
            {
                m_hWnd = hWnd;
                m_intScope = intScope;
                // The list is created on first use, and the shutdown hook is registered only then,
                // so it is registered once per list.
                lock (s_objMouseLeaveTimersLock)
                {
                    if (s_objMouseLeaveTimers == null)
                    {
                        s_objMouseLeaveTimers = new List<NcMouseLeaveTimer>();
                        ApplicationUtility.RegisterShutdown(delegate {
                            lock (s_objMouseLeaveTimersLock)
                            {
                                // Disposes still existing timers.
                                if (s_objMouseLeaveTimers != null)
                                {
                                    // Disposing removes each timer from the list, so the walk goes
                                    // backwards; the list is then set to null so a later timer
                                    // starts a new list and a new hook.
                                    for (int i = s_objMouseLeaveTimers.Count - 1; i >= 0; i--)
                                    {
                                        s_objMouseLeaveTimers[i].Dispose();
                                    }
                                    s_objMouseLeaveTimers = null;
                                }
                            }
                        });
                    }
                    s_objMouseLeaveTimers.Add(this);
                }
            }

            /// <summary>
            /// Not supported!
            /// </summary>
            ///
            /// <exception cref="NotSupportedException">
            /// Generated always! Use the corresponding constructor instead!
            /// </exception>
            public NcMouseLeaveTimer(System.ComponentModel.IContainer objContainer)
                : base(objContainer)
            {
                // Only the interval constructor registers the timer in the shared list, so this
                // overload always fails.
                throw new NotSupportedException();
            }

            public IntPtr HWnd
            {
                get { return m_hWnd; }
            }

            public ETrackMouseLeaveScope Scope
            {
                get { return m_intScope; }
            }

            /// <summary>
            /// Checks where the mouse is, posts the matching leave message and stops the timer.
            /// </summary>
            public void Check()
            {
                Point pntScreen = Cursor.Position;
                // The cursor position is read before the lock, so the checks below use a point
                // that may be slightly stale.
                IntPtr hWndTop = NativeMethods.WindowFromPoint(pntScreen.X, pntScreen.Y);

                lock (s_objMouseLeaveTimersLock)
                {
                    // Any other top window, including a child window of this one, counts as the
                    // mouse having left.
                    if (m_hWnd != hWndTop)
                    {
                        // Over another window.
                        if (m_intScope == default(ETrackMouseLeaveScope))
                        {
                            NativeMethods.PostMessage(m_hWnd, (int)NativeMethods.WM_MOUSELEAVE, IntPtr.Zero, IntPtr.Zero);
                        }
                        else
                        {
                            NativeMethods.PostMessage(m_hWnd, (int)NativeMethods.WM_NCMOUSELEAVE, IntPtr.Zero, IntPtr.Zero);
                        }
                    }
                    else
                    {
                        // Still over this window, either its client or its NC area.
                        IntPtr intHitTest = NativeMethods.SendMessage(m_hWnd, (int)NativeMethods.WM_NCHITTEST, IntPtr.Zero, NativeMethods.MAKELPARAM(pntScreen.X, pntScreen.Y));
                        // A client hit ends only non-client tracking; any other hit code ends only
                        // whole-window tracking. Other scopes get no message here.
                        if (intHitTest.ToInt32() == (int)NativeMethods.ENcHitTest.Client)
                        {
                            if (m_intScope == ETrackMouseLeaveScope.NonClient)
                            {
                                NativeMethods.PostMessage(m_hWnd, (int)NativeMethods.WM_NCMOUSELEAVE, IntPtr.Zero, IntPtr.Zero);
                            }
                        }
                        else
                        {
                            if (m_intScope == default(ETrackMouseLeaveScope))
                            {
                                NativeMethods.PostMessage(m_hWnd, (int)NativeMethods.WM_MOUSELEAVE, IntPtr.Zero, IntPtr.Zero);
                            }
                        }
                    }
                    // Regardless, stop tracking it.
                    Dispose();
                }
            }

            protected override void OnTick(SafeTimerTickEventArgs e)
            {
                // Check if the mouse is still within the rectangle.
                Check();
            }

            /// <summary>
            /// Releases unmanaged resources and disposes all managed objects referenced by the instance of this type.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                // Guarding on IsDisposed keeps a second Dispose, as from Check and then the
                // shutdown hook, from touching the list again.
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        lock (s_objMouseLeaveTimersLock)
                        {
                            if (s_objMouseLeaveTimers != null)
                            {
                                int intIndex = s_objMouseLeaveTimers.IndexOf(this);
                                if (intIndex >= 0)
                                {
                                    s_objMouseLeaveTimers.RemoveAt(intIndex);
                                }
                            }
                        }
                        // Dereference unmanaged resource.
                        m_hWnd = IntPtr.Zero; // Not owned here!
                    }
                }
                base.Dispose(bIsDisposing);
            }
        } // NcMouseLeaveTimer
    } // MouseEventUtility
} // Privivan.Ui.Forms
