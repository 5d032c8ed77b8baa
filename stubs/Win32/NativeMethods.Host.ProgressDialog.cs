// Stand-in for the user32 functions that the progress dialog reaches (ProgressDialog and the print
// progress dialog): MsgWaitForMultipleObjectsEx, which the modal message loops (the progress
// dialog's first half second, the light box, the drop-down editor) call through
// DialogUtility.DoEventsModal after pumping so that they do not spin the CPU, and
// SetForegroundWindow, which brings the shown dialog to the front. Mono has no user32.dll, so they
// are managed members of the project's Win32 class here. Mono's Windows Forms keeps its message
// queue to itself, so no queued input can end the wait: it sleeps one short slice (or the timeout,
// where that is shorter) and answers as a timeout does; the caller's loop then pumps again. The
// foreground window is the form that owns the window, activated through Windows Forms.
using System;
using System.Threading;
using System.Windows.Forms;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		private const uint WAIT_TIMEOUT = 0x00000102;
		private const uint MSGWAIT_SLICE_MILLISECONDS = 10;

		/// <summary>Waits, without handles, until input of the wake mask is queued or the timeout passes.</summary>
		public static uint MsgWaitForMultipleObjectsEx(uint dwMilliseconds, QS dwWakeMask, MWMO dwFlags)
		{
			Thread.Sleep((int)Math.Min(dwMilliseconds, MSGWAIT_SLICE_MILLISECONDS));
			return WAIT_TIMEOUT;
		}

		public static bool SetForegroundWindow(IntPtr hWnd)
		{
			Form objForm = Control.FromHandle(hWnd) as Form;
			if (objForm == null)
			{
				return false;
			}
			objForm.Activate();
			return true;
		}
	}
}
