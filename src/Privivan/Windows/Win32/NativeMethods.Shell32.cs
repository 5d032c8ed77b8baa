using System;
using System.Runtime.InteropServices;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Shell folders

		/// <summary>CSIDL folder identifiers.</summary>
		public enum CSIDL
		{
			CSIDL_PRINTERS = 0x0004,
		}

		/// <summary>IID_IShellFolder, passed by reference to IShellFolder.BindToObject.</summary>
		public static Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");

		/// <summary>The type of IShellFolder, for Marshal.GetTypedObjectForIUnknown.</summary>
		public static readonly Type ShellFolderType = typeof(IShellFolder);

		[ComImport, Guid("000214E6-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IShellFolder
		{
			[PreserveSig] int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, uint pchEaten, out IntPtr ppidl, uint pdwAttributes);
			[PreserveSig] int EnumObjects(IntPtr hwnd, int grfFlags, out IntPtr ppenumIDList);
			[PreserveSig] int BindToObject(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, ref IntPtr ppv);
			[PreserveSig] int BindToStorage(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, out IntPtr ppv);
			[PreserveSig] int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);
			[PreserveSig] int CreateViewObject(IntPtr hwndOwner, [In] ref Guid riid, out IntPtr ppv);
			[PreserveSig] int GetAttributesOf(uint cidl, [In, MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, ref uint rgfInOut);
			[PreserveSig] int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [In, MarshalAs(UnmanagedType.LPArray)] IntPtr[] apidl, [In] ref Guid riid, IntPtr rgfReserved, out IntPtr ppv);
			[PreserveSig] int GetDisplayNameOf(IntPtr pidl, uint uFlags, IntPtr pName);
			[PreserveSig] int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName, uint uFlags, out IntPtr ppidlOut);
		}

		[DllImport("shell32.dll", EntryPoint = "SHGetDesktopFolder")]
		private static extern int SHGetDesktopFolderNative([MarshalAs(UnmanagedType.Interface)] out IShellFolder ppshf);

		/// <summary>The IShellFolder of the desktop, the root of the shell namespace.</summary>
		public static IShellFolder GetDesktopFolder()
		{
			ProcessHR(SHGetDesktopFolderNative(out IShellFolder objFolder));
			return objFolder;
		}

		[DllImport("shell32.dll")]
		public static extern int SHGetFolderLocation(IntPtr hwndOwner, CSIDL nFolder, IntPtr hToken, uint dwReserved, out IntPtr ppidl);

		[DllImport("shell32.dll")]
		public static extern IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

		[DllImport("shell32.dll")]
		public static extern void ILFree(IntPtr pidl);

		#endregion

		#region File information and icons

		/// <summary>SHGetFileInfo flags.</summary>
		[Flags]
		public enum SHGFI : uint
		{
			LARGEICON = 0x000000000,
			SMALLICON = 0x000000001,
			PIDL = 0x000000008,
			USEFILEATTRIBUTES = 0x000000010,
			ADDOVERLAYS = 0x000000020,
			ICON = 0x000000100,
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

		/// <summary>SHSTOCKICONID, the stock icons of the shell.</summary>
		public enum SHSTOCKICONID
		{
			SIID_PRINTER = 16,
			SIID_PRINTERFAX = 52,
		}

		#endregion
	}
}
