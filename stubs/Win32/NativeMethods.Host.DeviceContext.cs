// Stand-in for the Windows device-context functions that reading the screen resolution reaches
// (user32 GetDC and ReleaseDC, gdi32 GetDeviceCaps), as copying shapes to the clipboard renders
// them for the screen. Mono has no user32.dll or gdi32.dll, so these members of the project's Win32
// class are written here in managed code over System.Drawing: a device context is a Graphics of
// the window (of the screen for the zero window), kept under a handle until it is released, and
// its capabilities are those the Graphics tells, the resolution; a printer context's are those of
// its page (NativeMethods.Host.Printing.cs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		private static readonly Dictionary<IntPtr, Graphics> s_objDeviceContexts = new Dictionary<IntPtr, Graphics>();

		public static IntPtr GetDC(IntPtr hWnd)
		{
			// The Graphics' own HDC would keep it busy, so the handle is one of this table.
			Graphics objGraphics = Graphics.FromHwnd(hWnd);
			GCHandle hGraphics = GCHandle.Alloc(objGraphics);
			IntPtr hDC = GCHandle.ToIntPtr(hGraphics);
			lock (s_objDeviceContexts)
			{
				s_objDeviceContexts[hDC] = objGraphics;
			}
			return hDC;
		}

		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			Graphics objGraphics;
			lock (s_objDeviceContexts)
			{
				objGraphics = s_objDeviceContexts[hDC];
				s_objDeviceContexts.Remove(hDC);
			}
			GCHandle.FromIntPtr(hDC).Free();
			objGraphics.Dispose();
			return 1;
		}

		public static int GetDeviceCaps(IntPtr hdc, DeviceCap nIndex)
		{
			if (TryGetHostPrinterDeviceCaps(hdc, nIndex, out int intPrinterCaps))
			{
				return intPrinterCaps;
			}
			Graphics objGraphics;
			lock (s_objDeviceContexts)
			{
				objGraphics = s_objDeviceContexts[hdc];
			}
			switch (nIndex)
			{
				case DeviceCap.LOGPIXELSX:
					return (int)Math.Round(objGraphics.DpiX);
				case DeviceCap.LOGPIXELSY:
					return (int)Math.Round(objGraphics.DpiY);
				default:
					throw new NotSupportedException("The device capability " + nIndex + " is not known here.");
			}
		}
	}
}
