using System;
using System.Runtime.InteropServices;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Device capabilities

		// DeviceCapabilities indices (wingdi.h); DC_MAXEXTENT is declared with DeviceCapabilities.
		public const short DC_FIELDS = 1;
		public const short DC_MINEXTENT = 4;
		public const short DC_SIZE = 8;
		public const short DC_EXTRA = 9;
		public const short DC_COLLATE = 22;

		#endregion

		#region Forms

		/// <summary>EnumFormsW: fills the buffer with the printer's forms at the level asked (1: FORM_INFO_1); called with no buffer it gives the bytes needed.</summary>
		[DllImport("winspool.drv", EntryPoint = "EnumFormsW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumForms(IntPtr hPrinter, int Level, IntPtr pForm, int cbBuf, out int pcbNeeded, out int pcReturned);

		#endregion

		#region Stock icons and file icons

		/// <summary>SHSTOCKICONINFO, filled by SHGetStockIconInfo; cbSize is set before the call.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SHSTOCKICONINFO
		{
			public uint cbSize;
			public IntPtr hIcon;
			public int iSysImageIndex;
			public int iIcon;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szPath;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		public static extern int SHGetStockIconInfo(SHSTOCKICONID siid, uint uFlags, ref SHSTOCKICONINFO psii);

		/// <summary>SHGetFileInfoW of a path (with SHGFI.USEFILEATTRIBUTES the file need not exist).</summary>
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

		#endregion
	}
}
