using System;
using System.Runtime.InteropServices;

namespace Privivan.Ui.Forms.WebCamera.Api
{
	/// <summary>Represents the native User32 Wrapper.</summary>
	internal static class User32
	{
		/// <summary>Style constant: The capture window is created in WS_CHILD style.</summary>
		public const UInt32 WS_CHILD = 0x40000000;

		/// <summary>Style constant: A window with this style is displayed initially.</summary>
		public const UInt32 WS_VISIBLE = 0x10000000;

		/// <summary>Base constant: For user-defined messages.</summary>
		public const UInt32 WM_USER = 0x400;

		/// <summary>Message constant: Assigns a callback to capture frames.</summary>
		public const UInt32 WM_CAP_SET_CALLBACK_FRAME = 0x405;

		/// <summary>Message constant: Connects the capture window to a video capture driver.</summary>
		public const UInt32 WM_CAP_DRIVER_CONNECT = 0x40A;

		/// <summary>Message constant: Disconnects the capture window from a video capture driver.</summary>
		public const UInt32 WM_CAP_DRIVER_DISCONNECT = 0x40B;

		/// <summary>Message constant: Displays a video source dialog box.</summary>
		public const UInt32 WM_CAP_DLG_VIDEOSOURCE = 0x42A;

		/// <summary>Message constant: Retrieves the current video format.</summary>
		public const UInt32 WM_CAP_GET_VIDEOFORMAT = 0x42C;

		/// <summary>Message constant: Sets the current video format.</summary>
		public const UInt32 WM_CAP_SET_VIDEOFORMAT = 0x42D;

		/// <summary>Message constant: Sets the capture mode to preview mode.</summary>
		public const UInt32 WM_CAP_SET_PREVIEW = 0x432;

		/// <summary>Message constant: Sets the preview frame rate, in milliseconds.</summary>
		public const UInt32 WM_CAP_SET_PREVIEWRATE = 0x434;

		/// <summary>Message constant: Enables scaling from the video format size to the size of the capture window.</summary>
		public const UInt32 WM_CAP_SET_SCALE = 0x435;

		/// <summary>Message constant: Grabs a single frame from the capture driver.</summary>
		public const UInt32 WM_CAP_GRAB_FRAME = 0x43C;

		/// <summary>Message constant: Grabs a single frame from the capture driver without prior disablement of the overlay. This greatly improves performance.</summary>
		public const UInt32 WM_CAP_GRAB_FRAME_NOSTOP = 0x43D;

		/// <summary>Dispatches messages to a window procedure.</summary>
		[DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>Changes the size, position, and Z order of a child, pop-up, or top-level window.</summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, Int32 X, Int32 Y, Int32 cx, Int32 cy, UInt32 uFlags);

		/// <summary>Destroys the specified window.</summary>
		[DllImport("user32.dll")]
		public static extern IntPtr DestroyWindow(IntPtr hWnd);
	}
}
