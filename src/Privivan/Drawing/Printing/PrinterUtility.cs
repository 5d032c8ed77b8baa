using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using Privivan.Windows.Win32;

namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Asks the printing system about an installed printer: its capabilities, papers, trays,
	/// resolutions and forms. Answers that <see cref="PrinterSettings"/> gives are taken from it;
	/// the rest (DEVMODE layout, collation, paper extents, forms) come from the spooler.
	/// </summary>
	internal static class PrinterUtility
	{
		#region Installed printers

		/// <summary>
		/// The names of the installed printers, local and connected.
		/// </summary>
		public static List<string> GetInstalledPrinterNames()
		{
			var lstNames = new List<string>();

			foreach (string strPrinterName in PrinterSettings.InstalledPrinters)
				lstNames.Add(strPrinterName);

			return lstNames;
		}

		public static bool IsDefaultPrinter(string strPrinterName)
		{
			return CreatePrinterSettings(strPrinterName).IsDefaultPrinter;
		}

		/// <summary>
		/// Whether the name stands for a printer the system can print to.
		/// </summary>
		public static bool IsValid(string strPrinterName, string strPortName)
		{
			return CreatePrinterSettings(strPrinterName).IsValid;
		}

		internal static PrinterSettings CreatePrinterSettings(string strPrinterName)
		{
			return new PrinterSettings() { PrinterName = strPrinterName };
		}

		#endregion

		#region Capabilities

		public static bool SupportsDuplex(string strPrinterName, string strPortName)
		{
			return CreatePrinterSettings(strPrinterName).CanDuplex;
		}

		public static bool SupportsColor(string strPrinterName, string strPortName)
		{
			return CreatePrinterSettings(strPrinterName).SupportsColor;
		}

		/// <summary>
		/// 90 or 270 (the turn of landscape against portrait), or 0 when the printer has no
		/// landscape.
		/// </summary>
		public static int GetLandscapeAngle(string strPrinterName, string strPortName)
		{
			return CreatePrinterSettings(strPrinterName).LandscapeAngle;
		}

		public static short GetMaximumCopies(string strPrinterName, string strPortName)
		{
			int intCopies = CreatePrinterSettings(strPrinterName).MaximumCopies;
			return (short)Math.Max(1, Math.Min(short.MaxValue, intCopies));
		}

		public static bool SupportsCollate(string strPrinterName, string strPortName)
		{
			return GetDeviceCapability(strPrinterName, strPortName, NativeMethods.DC_COLLATE) == 1;
		}

		/// <summary>
		/// The size of the public part of the printer's DEVMODE, in bytes.
		/// </summary>
		public static int GetHDevModeSize(string strPrinterName, string strPortName)
		{
			return Math.Max(0, GetDeviceCapability(strPrinterName, strPortName, NativeMethods.DC_SIZE));
		}

		/// <summary>
		/// The size of the driver's private part that follows the DEVMODE, in bytes.
		/// </summary>
		public static int GetHDevModeDriverExtra(string strPrinterName, string strPortName)
		{
			return Math.Max(0, GetDeviceCapability(strPrinterName, strPortName, NativeMethods.DC_EXTRA));
		}

		/// <summary>
		/// The DEVMODE fields the driver supports; none when the printer cannot be asked.
		/// </summary>
		public static NativeMethods.DEVMODE_FIELD_FLAGS GetSupportedHDevModeFields(string strPrinterName, string strPortName)
		{
			int intFields = GetDeviceCapability(strPrinterName, strPortName, NativeMethods.DC_FIELDS);
			return intFields == -1 ? 0 : (NativeMethods.DEVMODE_FIELD_FLAGS)(uint)intFields;
		}

		/// <summary>
		/// The largest paper the printer takes (tenths of a millimetre, as the driver states it);
		/// null when the printer cannot be asked.
		/// </summary>
		public static ScaleUnitSizeF GetMaximumPaperSize(string strPrinterName, string strPortName)
		{
			return GetPaperExtent(strPrinterName, strPortName, NativeMethods.DC_MAXEXTENT);
		}

		/// <summary>
		/// The smallest paper the printer takes; null when the printer cannot be asked.
		/// </summary>
		public static ScaleUnitSizeF GetMinimumPaperSize(string strPrinterName, string strPortName)
		{
			return GetPaperExtent(strPrinterName, strPortName, NativeMethods.DC_MINEXTENT);
		}

		/// <summary>
		/// DC_MINEXTENT and DC_MAXEXTENT return the extent as a POINTS value: width in the low
		/// word, length in the high word, both in tenths of a millimetre.
		/// </summary>
		private static ScaleUnitSizeF GetPaperExtent(string strPrinterName, string strPortName, short intCapability)
		{
			int intExtent = GetDeviceCapability(strPrinterName, strPortName, intCapability);

			if (intExtent == -1)
				return null;

			int intWidth = (ushort)(intExtent & 0xFFFF);
			int intHeight = (ushort)((intExtent >> 16) & 0xFFFF);

			return new ScaleUnitSizeF(intWidth, intHeight, EScaleUnit.TenthsOfAMillimeter);
		}

		private static int GetDeviceCapability(string strPrinterName, string strPortName, short intCapability)
		{
			return NativeMethods.DeviceCapabilities(strPrinterName, strPortName, intCapability, IntPtr.Zero, IntPtr.Zero);
		}

		#endregion

		#region Papers, trays and resolutions

		/// <summary>
		/// The paper sizes of the printer, in hundredths of an inch as the driver lists them.
		/// </summary>
		public static PrinterPaperSizeFCollection GetPaperSizes(string strPrinterName, string strPortName)
		{
			PrinterSettings.PaperSizeCollection objPaperSizes = CreatePrinterSettings(strPrinterName).PaperSizes;
			var objResult = new PrinterPaperSizeFCollection(objPaperSizes.Count);

			for (int intI = 0; intI < objPaperSizes.Count; intI++)
			{
				PaperSize objPaperSize = objPaperSizes[intI];
				objResult.AddReadOnly(new PrinterPaperSizeF(objPaperSize.PaperName, objPaperSize.Width, objPaperSize.Height,
					EScaleUnit.HundredthsPerInch, GetPaperKind(objPaperSize)));
			}

			return objResult;
		}

		/// <summary>
		/// The kind of the printer's paper. Mono's CUPS printing cuts the points a printer states
		/// down to whole hundredths of an inch and lists standard papers such as A4 (826 x 1169) as
		/// Custom, and printers state them in whole points (cups-pdf's A5 is 421 x 595, Mono's
		/// 584 x 826); such a paper takes the kind of the standard printer paper it is within two
		/// hundredths of an inch (half a millimetre) of.
		/// </summary>
		internal static PaperKind GetPaperKind(PaperSize objPaperSize)
		{
			if (objPaperSize.Kind == PaperKind.Custom)
			{
				foreach (StandardPaperSizeF objStandardPaperSize in StandardPaperSizeF.StandardPrinterPaperSizes)
				{
					SizeF szSize = objStandardPaperSize.ConvertTo(EScaleUnit.HundredthsPerInch, null);
					if (Math.Abs(szSize.Width - objPaperSize.Width) <= 2 && Math.Abs(szSize.Height - objPaperSize.Height) <= 2)
						return objStandardPaperSize.RawKind;
				}
			}

			return (PaperKind)objPaperSize.RawKind;
		}

		public static PrinterPaperSourceCollection GetPaperSources(string strPrinterName, string strPortName)
		{
			PrinterSettings.PaperSourceCollection objPaperSources = CreatePrinterSettings(strPrinterName).PaperSources;
			var objResult = new PrinterPaperSourceCollection(objPaperSources.Count);

			for (int intI = 0; intI < objPaperSources.Count; intI++)
			{
				PaperSource objPaperSource = objPaperSources[intI];
				objResult.AddReadOnly(new PrinterPaperSource((PaperSourceKind)objPaperSource.RawKind, objPaperSource.SourceName));
			}

			return objResult;
		}

		public static PrinterDeviceResolutionCollection GetPrinterResolutions(string strPrinterName, string strPortName)
		{
			PrinterSettings.PrinterResolutionCollection objResolutions = CreatePrinterSettings(strPrinterName).PrinterResolutions;
			var objResult = new PrinterDeviceResolutionCollection(objResolutions.Count);

			for (int intI = 0; intI < objResolutions.Count; intI++)
			{
				PrinterResolution objResolution = objResolutions[intI];
				objResult.AddReadOnly(new PrinterDeviceResolution(objResolution.Kind, objResolution.X, objResolution.Y));
			}

			return objResult;
		}

		#endregion

		#region Forms

		/// <summary>
		/// The forms the spooler knows for the printer (built in, the printer's own and user
		/// defined ones), in thousandths of a millimetre as the spooler states them. A printer
		/// that cannot be opened or asked gives an empty collection.
		/// </summary>
		public static PrinterFormPaperSizeFCollection GetForms(string strPrinterName)
		{
			var objResult = new PrinterFormPaperSizeFCollection();

			lock (NativeMethods.PrinterLock)
			{
				IntPtr hPrinter = NativeMethods.OpenPrinter(strPrinterName, NativeMethods.PRINTER_ACCESS.USE);

				try
				{
					// The first call asks for the buffer size, the second fills the buffer.
					NativeMethods.EnumForms(hPrinter, 1, IntPtr.Zero, 0, out int intBytesNeeded, out int intCount);

					if (intBytesNeeded <= 0)
						return objResult;

					IntPtr pForms = Marshal.AllocHGlobal(intBytesNeeded);

					try
					{
						if (!NativeMethods.EnumForms(hPrinter, 1, pForms, intBytesNeeded, out intBytesNeeded, out intCount))
							return objResult;

						int intStructureSize = Marshal.SizeOf(typeof(NativeMethods.FORM_INFO_1));

						for (int intI = 0; intI < intCount; intI++)
						{
							var objFormInfo = (NativeMethods.FORM_INFO_1)Marshal.PtrToStructure(
								new IntPtr(pForms.ToInt64() + (long)intI * intStructureSize), typeof(NativeMethods.FORM_INFO_1));

							var objSize = new ScaleUnitSizeF(objFormInfo.Size.Width, objFormInfo.Size.Height, EScaleUnit.ThousandthsOfAMillimeter);
							var objImageableArea = new ScaleUnitRectangleF(objFormInfo.ImageableArea.ToRectangleF(), EScaleUnit.ThousandthsOfAMillimeter);

							objResult.AddReadOnly(new PrinterFormPaperSizeF(objFormInfo.pName, (EPrinterFormOptions)objFormInfo.Flags, objSize, objImageableArea));
						}
					}
					finally
					{
						Marshal.FreeHGlobal(pForms);
					}
				}
				finally
				{
					NativeMethods.ClosePrinter(hPrinter);
				}
			}

			return objResult;
		}

		#endregion
	}
}
