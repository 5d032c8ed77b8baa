using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Privivan.Io
{
	/// <summary>
	/// The Windows SetupAPI declarations used by the device classes.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// The data area passed to a system call is too small.
		/// </summary>
		public const int ERROR_INSUFFICIENT_BUFFER = 122;

		/// <summary>
		/// The handle SetupDiGetClassDevs returns when it fails.
		/// </summary>
		public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		/// <summary>
		/// Flags of SetupDiGetClassDevs.
		/// </summary>
		[Flags]
		public enum ClassDevsFlags : uint
		{
			DIGCF_DEFAULT			= 0x00000001,
			DIGCF_PRESENT			= 0x00000002,
			DIGCF_ALLCLASSES		= 0x00000004,
			DIGCF_PROFILE			= 0x00000008,
			DIGCF_DEVICEINTERFACE	= 0x00000010
		}

		/// <summary>
		/// SP_DEVINFO_DATA: one device of a device information set.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class SP_DEVINFO_DATA
		{
			public int cbSize;
			public Guid ClassGuid;
			public uint DevInst;
			public IntPtr Reserved;
		}

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "SetupDiClassNameFromGuidW")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetupDiClassNameFromGuid(ref Guid ClassGuid, StringBuilder ClassName, uint ClassNameSize, out uint RequiredSize);

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "SetupDiGetClassDescriptionW")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetupDiGetClassDescription(ref Guid ClassGuid, StringBuilder ClassDescription, uint ClassDescriptionSize, out uint RequiredSize);

		[DllImport("setupapi.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetupDiLoadClassIcon(ref Guid ClassGuid, out IntPtr LargeIcon, out int MiniIconIndex);

		[DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "SetupDiGetClassDevsW")]
		public static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, IntPtr Enumerator, IntPtr hwndParent, ClassDevsFlags Flags);

		[DllImport("setupapi.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, uint MemberIndex, [In, Out] SP_DEVINFO_DATA DeviceInfoData);

		[DllImport("setupapi.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);
	}
}
