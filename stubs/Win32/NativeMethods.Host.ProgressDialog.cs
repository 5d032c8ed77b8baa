// Stand-in for the user32 functions that the progress dialog reaches (ProgressDialog and the print
// progress dialog): MsgWaitForMultipleObjectsEx, which the modal message loops (the progress
// dialog's first half second, the light box, the drop-down editor) call through
// DialogUtility.DoEventsModal after pumping so that they do not spin the CPU, and
// SetForegroundWindow, which brings the shown dialog to the front. Mono has no user32.dll, so they
// are managed members of the project's Win32 class here. Mono's Windows Forms keeps its message
// queue to itself, so no queued input can end the wait: it sleeps one short slice and answers as a
// timeout does; the caller's loop then pumps again. The foreground window is the form of the
// window, activated through Windows Forms.
using System;
using System.Threading;
using System.Windows.Forms;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		private const uint WAIT_TIMEOUT = 0x00000102;
		private const int MSGWAIT_SLICE_MILLISECONDS = 10;

		/// <summary>Sleeps one slice, as no queued input of the wake mask can be seen here.</summary>
		public static uint MsgWaitForMultipleObjectsEx(uint dwMilliseconds, QS dwWakeMask, MWMO dwFlags)
		{
			Thread.Sleep(MSGWAIT_SLICE_MILLISECONDS);
			return WAIT_TIMEOUT;
		}

		public static bool SetForegroundWindow(IntPtr hWnd)
		{
			((Form)Control.FromHandle(hWnd)).Activate();
			return true;
		}
	}
}
