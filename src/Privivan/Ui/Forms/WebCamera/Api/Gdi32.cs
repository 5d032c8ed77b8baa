using System;
using System.Runtime.InteropServices;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms.WebCamera.Api
{
	/// <summary>Represents the native Gdi32 wrapper.</summary>
	internal static class Gdi32
	{
		/// <summary>Dispatches messages to a window procedure.</summary>
		[DllImport("user32", EntryPoint = "SendMessage")]
		public static extern Int32 SendBitmapMessage(IntPtr hWnd, UInt32 wMsg, Int32 wParam, ref NativeMethods.BITMAPINFO lParam);
	}
}
