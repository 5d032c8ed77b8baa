using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Spooler lock

		/// <summary>
		/// The lock every spooler conversation of the program is taken under, so form changes,
		/// device mode exchanges and print jobs of one printer do not interleave.
		/// </summary>
		public static readonly object PrinterLock = new object();

		#endregion

		#region DEVMODE

		/// <summary>The dmFields bits of DEVMODE naming the members that are set.</summary>
		[Flags]
		public enum DEVMODE_FIELD_FLAGS : uint
		{
			None = 0,
			DM_ORIENTATION = 0x00000001,
			DM_PAPERSIZE = 0x00000002,
			DM_PAPERLENGTH = 0x00000004,
			DM_PAPERWIDTH = 0x00000008,
			DM_COPIES = 0x00000100,
			DM_DEFAULTSOURCE = 0x00000200,
			DM_PRINTQUALITY = 0x00000400,
			DM_COLOR = 0x00000800,
			DM_DUPLEX = 0x00001000,
			DM_YRESOLUTION = 0x00002000,
			DM_COLLATE = 0x00008000,
			DM_FORMNAME = 0x00010000,
			/// <summary>Every field.</summary>
			ALL = 0xFFFFFFFF
		}

		public enum DMCOLOR : short
		{
			DMCOLOR_MONOCHROME = 1,
			DMCOLOR_COLOR = 2
		}

		public enum DMORIENT : short
		{
			DMORIENT_PORTRAIT = 1,
			DMORIENT_LANDSCAPE = 2
		}

		public enum DMDUP : short
		{
			DMDUP_SIMPLEX = 1,
			DMDUP_VERTICAL = 2,
			DMDUP_HORIZONTAL = 3
		}

		public enum DMCOLLATE : short
		{
			DMCOLLATE_FALSE = 0,
			DMCOLLATE_TRUE = 1
		}

		/// <summary>DEVMODEW as printers use it (the printer members of the union); the driver's private data follows dmSize bytes after its start.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct DEVMODE
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmDeviceName;
			public ushort dmSpecVersion;
			public ushort dmDriverVersion;
			public ushort dmSize;
			public ushort dmDriverExtra;
			public DEVMODE_FIELD_FLAGS dmFields;
			public DMORIENT dmOrientation;
			public short dmPaperSize;
			public short dmPaperLength;
			public short dmPaperWidth;
			public short dmScale;
			public short dmCopies;
			public short dmDefaultSource;
			public short dmPrintQuality;
			public DMCOLOR dmColor;
			public DMDUP dmDuplex;
			public short dmYResolution;
			public short dmTTOption;
			public DMCOLLATE dmCollate;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmFormName;
			public ushort dmLogPixels;
			public uint dmBitsPerPel;
			public uint dmPelsWidth;
			public uint dmPelsHeight;
			public uint dmNup;
			public uint dmDisplayFrequency;
			public uint dmICMMethod;
			public uint dmICMIntent;
			public uint dmMediaType;
			public uint dmDitherType;
			public uint dmReserved1;
			public uint dmReserved2;
			public uint dmPanningWidth;
			public uint dmPanningHeight;
		}

		/// <summary>Frees a device mode handle that GetPrinterHDevMode handed out.</summary>
		public static void FreeDevMode(IntPtr hDevMode)
		{
			if (hDevMode != IntPtr.Zero)
			{
				GlobalFree(hDevMode);
			}
		}

		#endregion

		#region Printers

		/// <summary>The access rights asked for when a printer is opened.</summary>
		public enum PRINTER_ACCESS : uint
		{
			USE = 0x00000008
		}

		/// <summary>The Attributes of PRINTER_INFO_2.</summary>
		[Flags]
		public enum PRINTER_ATTRIBUTE_FLAGS : uint
		{
			PRINTER_ATTRIBUTE_QUEUED = 0x00000001,
			PRINTER_ATTRIBUTE_DIRECT = 0x00000002,
			PRINTER_ATTRIBUTE_DEFAULT = 0x00000004,
			PRINTER_ATTRIBUTE_SHARED = 0x00000008,
			PRINTER_ATTRIBUTE_NETWORK = 0x00000010,
			PRINTER_ATTRIBUTE_LOCAL = 0x00000040,
			PRINTER_ATTRIBUTE_ENABLE_DEVQ = 0x00000080,
			PRINTER_ATTRIBUTE_KEEPPRINTEDJOBS = 0x00000100,
			PRINTER_ATTRIBUTE_DO_COMPLETE_FIRST = 0x00000200,
			PRINTER_ATTRIBUTE_WORK_OFFLINE = 0x00000400,
			PRINTER_ATTRIBUTE_ENABLE_BIDI = 0x00000800,
			PRINTER_ATTRIBUTE_RAW_ONLY = 0x00001000,
			PRINTER_ATTRIBUTE_PUBLISHED = 0x00002000,
			PRINTER_ATTRIBUTE_FAX = 0x00004000,
			PRINTER_ATTRIBUTE_TS = 0x00008000
		}

		/// <summary>The dwPrinterDriverAttributes of DRIVER_INFO_8.</summary>
		[Flags]
		public enum PRINTER_DRIVER_ATTRIBUTES : uint
		{
			None = 0,
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct PRINTER_INFO_2W
		{
			public string pServerName;
			public string pPrinterName;
			public string pShareName;
			public string pPortName;
			public string pDriverName;
			public string pComment;
			public string pLocation;
			public IntPtr pDevMode;
			public string pSepFile;
			public string pPrintProcessor;
			public string pDatatype;
			public string pParameters;
			public IntPtr pSecurityDescriptor;
			public PRINTER_ATTRIBUTE_FLAGS Attributes;
			public uint Priority;
			public uint DefaultPriority;
			public uint StartTime;
			public uint UntilTime;
			public uint Status;
			public uint cJobs;
			public uint AveragePPM;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct PRINTER_INFO_6W
		{
			public Privivan.Drawing.Printing.EPrinterStatus dwStatus;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct DRIVER_INFO_8W
		{
			public uint cVersion;
			public string pName;
			public string pEnvironment;
			public string pDriverPath;
			public string pDataFile;
			public string pConfigFile;
			public string pHelpFile;
			public string pDependentFiles;
			public string pMonitorName;
			public string pDefaultDataType;
			public string pszzPreviousNames;
			/// <summary>FILETIME of the driver date, as DateTime.FromFileTime takes it.</summary>
			public long ftDriverDate;
			public ulong dwlDriverVersion;
			public string pszMfgName;
			public string pszOEMUrl;
			public string pszHardwareID;
			public string pszProvider;
			public string pszPrintProcessor;
			public string pszVendorSetup;
			public string pszzColorProfiles;
			public string pszInfPath;
			public PRINTER_DRIVER_ATTRIBUTES dwPrinterDriverAttributes;
			public string pszzCoreDriverDependencies;
			public long ftMinInboxDriverVerDate;
			public ulong dwlMinInboxDriverVerVersion;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct PRINTER_DEFAULTS
		{
			public IntPtr pDatatype;
			public IntPtr pDevMode;
			public PRINTER_ACCESS DesiredAccess;
		}

		/// <summary>Opens the printer with the access; the caller closes it with ClosePrinter. A failure throws Win32Exception.</summary>
		public static IntPtr OpenPrinter(string strPrinterName, PRINTER_ACCESS intAccess)
		{
			PRINTER_DEFAULTS objDefaults = new PRINTER_DEFAULTS { DesiredAccess = intAccess };
			if (!OpenPrinterNative(strPrinterName, out IntPtr hPrinter, ref objDefaults))
			{
				throw new Win32Exception(Marshal.GetLastWin32Error(), "The printer '" + strPrinterName + "' cannot be opened.");
			}
			return hPrinter;
		}

		/// <summary>The PRINTER_INFO_n structure of the level for the printer.</summary>
		public static T GetPrinterInfo<T>(string strPrinterName, int intLevel) where T : struct
		{
			IntPtr hPrinter = OpenPrinter(strPrinterName, PRINTER_ACCESS.USE);
			try
			{
				GetPrinterNative(hPrinter, intLevel, IntPtr.Zero, 0, out int intNeeded);
				if (intNeeded <= 0)
				{
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				IntPtr pBuffer = Marshal.AllocHGlobal(intNeeded);
				try
				{
					if (!GetPrinterNative(hPrinter, intLevel, pBuffer, intNeeded, out intNeeded))
					{
						throw new Win32Exception(Marshal.GetLastWin32Error());
					}
					return Marshal.PtrToStructure<T>(pBuffer);
				}
				finally
				{
					Marshal.FreeHGlobal(pBuffer);
				}
			}
			finally
			{
				ClosePrinter(hPrinter);
			}
		}

		[DllImport("winspool.drv", EntryPoint = "GetPrinterDriverW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool GetPrinterDriverNative(IntPtr hPrinter, string pEnvironment, int Level, IntPtr pDriverInfo, int cbBuf, out int pcbNeeded);

		/// <summary>The DRIVER_INFO_n structure of the level for the printer's driver; a null environment is the current one.</summary>
		public static T GetPrinterDriverInfo<T>(string strPrinterName, string strEnvironment, int intLevel) where T : struct
		{
			IntPtr hPrinter = OpenPrinter(strPrinterName, PRINTER_ACCESS.USE);
			try
			{
				GetPrinterDriverNative(hPrinter, strEnvironment, intLevel, IntPtr.Zero, 0, out int intNeeded);
				if (intNeeded <= 0)
				{
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				IntPtr pBuffer = Marshal.AllocHGlobal(intNeeded);
				try
				{
					if (!GetPrinterDriverNative(hPrinter, strEnvironment, intLevel, pBuffer, intNeeded, out intNeeded))
					{
						throw new Win32Exception(Marshal.GetLastWin32Error());
					}
					return Marshal.PtrToStructure<T>(pBuffer);
				}
				finally
				{
					Marshal.FreeHGlobal(pBuffer);
				}
			}
			finally
			{
				ClosePrinter(hPrinter);
			}
		}

		private const int DM_OUT_BUFFER = 2;
		private const int DM_IN_PROMPT = 4;
		private const int DM_IN_BUFFER = 8;
		private const int IDOK = 1;

		/// <summary>The printer's default device mode in new global memory; the caller frees it with FreeDevMode.</summary>
		public static IntPtr GetPrinterHDevMode(string strPrinterName)
		{
			IntPtr hPrinter = OpenPrinter(strPrinterName, PRINTER_ACCESS.USE);
			try
			{
				int intSize = DocumentProperties(IntPtr.Zero, hPrinter, strPrinterName, IntPtr.Zero, IntPtr.Zero, 0);
				if (intSize <= 0)
				{
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				IntPtr hDevMode = GlobalAlloc(GMEM.DEFAULT, new UIntPtr((uint)intSize));
				if (hDevMode == IntPtr.Zero)
				{
					throw new OutOfMemoryException();
				}
				IntPtr pDevMode = GlobalLock(hDevMode);
				try
				{
					if (DocumentProperties(IntPtr.Zero, hPrinter, strPrinterName, pDevMode, IntPtr.Zero, DM_OUT_BUFFER) < 0)
					{
						throw new Win32Exception(Marshal.GetLastWin32Error());
					}
				}
				catch
				{
					GlobalUnlock(hDevMode);
					GlobalFree(hDevMode);
					throw;
				}
				GlobalUnlock(hDevMode);
				return hDevMode;
			}
			finally
			{
				ClosePrinter(hPrinter);
			}
		}

		/// <summary>
		/// Hands the device mode to the printer's driver, which merges it with the printer's
		/// settings; with bGetNewValue the merged, driver-checked device mode is written back into
		/// hDevMode.
		/// </summary>
		public static void SetPrinterHDevMode(string strPrinterName, IntPtr hDevMode, bool bGetNewValue)
		{
			IntPtr hPrinter = OpenPrinter(strPrinterName, PRINTER_ACCESS.USE);
			try
			{
				IntPtr pDevMode = GlobalLock(hDevMode);
				try
				{
					if (DocumentProperties(IntPtr.Zero, hPrinter, strPrinterName, bGetNewValue ? pDevMode : IntPtr.Zero, pDevMode, DM_IN_BUFFER | (bGetNewValue ? DM_OUT_BUFFER : 0)) < 0)
					{
						throw new Win32Exception(Marshal.GetLastWin32Error());
					}
				}
				finally
				{
					GlobalUnlock(hDevMode);
				}
			}
			finally
			{
				ClosePrinter(hPrinter);
			}
		}

		/// <summary>Shows the driver's document properties dialog for the device mode, which is updated in place when the user confirms it.</summary>
		public static bool ShowPrinterProperties(IntPtr hWndOwner, string strPrinterName, IntPtr hDevMode)
		{
			IntPtr hPrinter = OpenPrinter(strPrinterName, PRINTER_ACCESS.USE);
			try
			{
				IntPtr pDevMode = GlobalLock(hDevMode);
				try
				{
					return DocumentProperties(hWndOwner, hPrinter, strPrinterName, pDevMode, pDevMode, DM_IN_BUFFER | DM_IN_PROMPT | DM_OUT_BUFFER) == IDOK;
				}
				finally
				{
					GlobalUnlock(hDevMode);
				}
			}
			finally
			{
				ClosePrinter(hPrinter);
			}
		}

		public const short DC_MAXEXTENT = 5;

		/// <summary>Whether the printer takes paper of a custom size: its driver reports a maximum paper extent.</summary>
		public static bool SupportsCustomPaperSizes(string strPrinterName, string strPortName)
		{
			int intExtent = DeviceCapabilities(strPrinterName, strPortName, DC_MAXEXTENT, IntPtr.Zero, IntPtr.Zero);
			return intExtent != -1 && LOWORD(intExtent) > 0 && HIWORD(intExtent) > 0;
		}

		#endregion

		#region Forms

		/// <summary>FORM_INFO_1W, a paper form of the spooler; sizes in thousandths of a millimeter.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct FORM_INFO_1
		{
			/// <summary>FORM_USER (0), FORM_BUILTIN (1) or FORM_PRINTER (2).</summary>
			public uint Flags;
			public string pName;
			public SIZE Size;
			public RECT ImageableArea;
		}

		[DllImport("winspool.drv", EntryPoint = "AddFormW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool AddFormNative(IntPtr hPrinter, int Level, ref FORM_INFO_1 pForm);

		[DllImport("winspool.drv", EntryPoint = "DeleteFormW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool DeleteFormNative(IntPtr hPrinter, string pFormName);

		[DllImport("winspool.drv", EntryPoint = "SetFormW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetFormNative(IntPtr hPrinter, string pFormName, int Level, ref FORM_INFO_1 pForm);

		/// <summary>Adds the form to the printer's server; on failure the Win32 error is given back.</summary>
		public static bool AddForm(IntPtr hPrinter, int intLevel, ref FORM_INFO_1 objForm, ref int intOutLastWin32Error)
		{
			if (AddFormNative(hPrinter, intLevel, ref objForm))
			{
				return true;
			}
			intOutLastWin32Error = Marshal.GetLastWin32Error();
			return false;
		}

		/// <summary>Deletes the form from the printer's server; the Win32 error is given back (ERROR_SUCCESS on success).</summary>
		public static bool DeleteForm(IntPtr hPrinter, string strFormName, out int intOutLastWin32Error)
		{
			if (DeleteFormNative(hPrinter, strFormName))
			{
				intOutLastWin32Error = ERROR_SUCCESS;
				return true;
			}
			intOutLastWin32Error = Marshal.GetLastWin32Error();
			return false;
		}

		/// <summary>Changes the form of the printer's server; on failure the Win32 error is given back.</summary>
		public static bool SetForm(IntPtr hPrinter, string strFormName, int intLevel, ref FORM_INFO_1 objForm, ref int intOutLastWin32Error)
		{
			if (SetFormNative(hPrinter, strFormName, intLevel, ref objForm))
			{
				return true;
			}
			intOutLastWin32Error = Marshal.GetLastWin32Error();
			return false;
		}

		#endregion

		#region Print jobs

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct DOCINFOW
		{
			public int cbSize;
			public string lpszDocName;
			public string lpszOutput;
			public string lpszDatatype;
			public int fwType;
		}

		#endregion
	}
}
