using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Privivan.Windows.Win32;

namespace Privivan.Drawing
{
	/// <summary>
	/// Icons of the Windows shell, as bitmaps the caller owns. Each returns null when the shell
	/// has no icon to give.
	/// </summary>
	public static class IconFactory
	{
		// SHGSI_ICON: SHGetStockIconInfo returns an icon handle. The other SHGSI flags are the
		// values of EStockIconOptions.
		private const uint SHGSI_ICON = 0x000000100;

		/// <summary>
		/// The shell's stock icon (the printer or fax icon, for instance).
		/// </summary>
		public static Image GetStockIcon(NativeMethods.SHSTOCKICONID intStockIcon, EStockIconOptions intOptions)
		{
			var objInfo = new NativeMethods.SHSTOCKICONINFO();
			objInfo.cbSize = (uint)Marshal.SizeOf(typeof(NativeMethods.SHSTOCKICONINFO));

			if (NativeMethods.SHGetStockIconInfo(intStockIcon, SHGSI_ICON | (uint)intOptions, ref objInfo) != NativeMethods.S_OK)
				return null;

			return ToImageInternal(objInfo.hIcon);
		}

		/// <summary>
		/// The icon the shell shows for files of this name (by its extension; the file need not
		/// exist).
		/// </summary>
		public static Image ExtractAssociatedIcon(string strFileName, EShellIconSize intSize, FileAttributes intAttributes)
		{
			var objInfo = new NativeMethods.SHFILEINFO();
			NativeMethods.SHGFI intFlags = NativeMethods.SHGFI.ICON | NativeMethods.SHGFI.USEFILEATTRIBUTES |
				(intSize == EShellIconSize.Small ? NativeMethods.SHGFI.SMALLICON : NativeMethods.SHGFI.LARGEICON);

			if (NativeMethods.SHGetFileInfo(strFileName, (uint)intAttributes, ref objInfo, (uint)Marshal.SizeOf(typeof(NativeMethods.SHFILEINFO)), intFlags) == IntPtr.Zero)
				return null;

			return ToImageInternal(objInfo.hIcon);
		}

		/// <summary>
		/// Copies the icon into a bitmap and frees the icon handle.
		/// </summary>
		private static Image ToImageInternal(IntPtr hIcon)
		{
			if (hIcon == IntPtr.Zero)
				return null;

			try
			{
				using (Icon objIcon = Icon.FromHandle(hIcon))
				{
					return BitmapFactory.CreateFromIcon(objIcon);
				}
			}
			finally
			{
				NativeMethods.DestroyIcon(hIcon);
			}
		}
	}
}
