using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Privivan.Ui.Forms.WebCamera.Api
{
	/// <summary>Represents the native Avicap32 Wrapper.</summary>
	internal static class Avicap32
	{
		/// <summary>
		/// Number of driver indexes; with indexes starting at 0, a lookup loop covers 0 through 9.
		/// </summary>
		public const ushort MAX_DEVICES = 10;

		/// <summary>Copies the name and provider of a video device driver to the specified buffers.</summary>
		[DllImport("avicap32.dll")]
		public static extern IntPtr capGetDriverDescription(ushort index, StringBuilder name, Int32 nameCapacity, StringBuilder description, Int32 descriptionCapacity);

		/// <summary>Creates a capture window that can conduct audio/video capture sessions.</summary>
		[DllImport("avicap32.dll")]
		public static extern IntPtr capCreateCaptureWindow(String title, UInt32 style, Int32 x, Int32 y, Int32 width, Int32 height, IntPtr window, Int32 id);

		/// <summary>A structure containing global capture information. An application can use this information to access audio samples, video buffers, VBI buffers and time code data.</summary>
		public struct VIDEOHEADER
		{
			/// <summary>
			/// Field order and types follow the native header layout, so reordering or retyping a
			/// field changes how the callback's ref argument is marshalled. lpData points into
			/// native memory, so copy the dwBytesUsed bytes out before the callback returns.
			/// </summary>
			public IntPtr lpData;
			public UInt32 dwBufferLength;
			public UInt32 dwBytesUsed;
			public UInt32 dwTimeCaptured;
			public UInt32 dwUser;
			public UInt32 dwFlags;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			IntPtr[] dwReserved;
		}
		
		/// <summary>A callback message to capture frames.</summary>
		public delegate void VideoHeaderCallback(IntPtr hwnd, ref VIDEOHEADER hdr);

		/// <summary>Dispatches messages to a window procedure.</summary>
		[DllImport("user32", EntryPoint = "SendMessage")]
		public static extern IntPtr SendHeaderMessage(IntPtr hWnd, UInt32 wMsg, Int32 wParam, [MarshalAs(UnmanagedType.FunctionPtr)] VideoHeaderCallback lParam);
	}
}
