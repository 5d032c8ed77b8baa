// Stand-in for the Windows print spooler and its printer device contexts, the functions that
// File > Print reaches: winspool OpenPrinter, ClosePrinter, GetPrinter (level 2),
// DocumentProperties and DeviceCapabilities (DC_FIELDS, DC_SIZE, DC_EXTRA), and gdi32 CreateDC,
// CreateIC, ResetDC, DeleteDC, GetDeviceCaps of a printer context, StartDoc, StartPage, EndPage,
// EndDoc and AbortDoc. Mono has no winspool.drv and its gdi32 (libgdiplus) has none of them, so
// these members of the project's Win32 class are written here in managed code that hands on to
// Mono's own printing (System.Drawing.Printing, which talks to CUPS):
// - the printers, the default one, their papers, resolutions and settings are those that
//   PrinterSettings gives; a printer handle names an installed printer; a DEVMODE holds the
//   printer's default page settings, merged with the fields a caller hands in. What
//   PrinterSettings does not tell (port, driver, comment, location) stays empty, and there is no
//   driver dialog to prompt with (Printer.ShowProperties, which asks DocumentProperties for one,
//   has no caller).
// - a printer context is a page bitmap at 96 dpi, the resolution libgdiplus lays text out at
//   (see HOST_PAGE_DPI); its handle is the bitmap graphics' GetHdc(), so Graphics.FromHdc draws
//   into the bitmap. An information context has a one pixel bitmap and only answers
//   GetDeviceCaps.
// - StartPage clears the page; a page already started stays as it is (GDI keeps a started flag,
//   so a second StartPage adds no page). EndPage keeps a copy of the page's printable area, and
//   EndDoc sends the pages through a PrintDocument to the printer (a file when the job names
//   one), a landscape page as an upright page of the turned paper; AbortDoc and DeleteDC drop
//   them. A failure to print comes out of EndDoc as Mono's exception.
// - ResetDC cannot give the context a new handle, so the page bitmap is made for either
//   orientation of the paper; a paper larger than that is refused as Windows refuses a reset
//   within a page.
// GetDeviceCaps (NativeMethods.Host.DeviceContext.cs) hands the printer contexts on to this file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using PrinterUtility = Privivan.Drawing.Printing.PrinterUtility;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Printers

		private const int SP_ERROR = -1;
		/// <summary>
		/// The resolution of a page bitmap. libgdiplus lays text out in pixels as at 96 dpi on any
		/// bitmap (a 32 point line is as wide at 300 dpi as at 96), and its text layout fails under
		/// a world scale of more than about 45 pixels a unit (a centimetre at 115 dpi), leaving the
		/// font broken for the whole process; so a page is drawn at 96 dpi, whatever the printer's
		/// resolution.
		/// </summary>
		private const int HOST_PAGE_DPI = 96;
		private const short DMPAPER_USER = 256;

		private static readonly object s_objPrinterHostLock = new object();
		private static readonly Dictionary<IntPtr, string> s_objOpenPrinters = new Dictionary<IntPtr, string>();
		private static readonly Dictionary<IntPtr, HostPrinterContext> s_objPrinterContexts = new Dictionary<IntPtr, HostPrinterContext>();
		private static long s_lngLastPrinterHandle;
		private static int s_intLastPrintJob;

		private static bool OpenPrinterNative(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault)
		{
			phPrinter = IntPtr.Zero;
			if (string.IsNullOrEmpty(pPrinterName) || PrinterUtility.IsValid(pPrinterName, null) == false)
			{
				return false;
			}
			lock (s_objPrinterHostLock)
			{
				phPrinter = new IntPtr(++s_lngLastPrinterHandle);
				s_objOpenPrinters.Add(phPrinter, pPrinterName);
			}
			return true;
		}

		public static bool ClosePrinter(IntPtr hPrinter)
		{
			lock (s_objPrinterHostLock)
			{
				return s_objOpenPrinters.Remove(hPrinter);
			}
		}

		private static bool GetPrinterNative(IntPtr hPrinter, int dwLevel, IntPtr pPrinter, int cbBuf, out int pcbNeeded)
		{
			pcbNeeded = 0;
			string strPrinterName = GetOpenPrinterName(hPrinter);
			if (strPrinterName == null)
			{
				return false;
			}
			if (dwLevel != 2)
			{
				return false;
			}
			// CUPS queues every job, on a queue of this machine.
			PRINTER_ATTRIBUTE_FLAGS intAttributes = PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_QUEUED | PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_LOCAL;
			if (PrinterUtility.IsDefaultPrinter(strPrinterName))
			{
				intAttributes |= PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_DEFAULT;
			}
			return WriteHostStructure(new PRINTER_INFO_2W { pPrinterName = strPrinterName, Attributes = intAttributes }, pPrinter, cbBuf, out pcbNeeded);
		}

		private static int DocumentProperties(IntPtr hWnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode)
		{
			string strPrinterName = GetOpenPrinterName(hPrinter);
			if (strPrinterName == null)
			{
				return SP_ERROR;
			}
			if (fMode == 0)
			{
				return Marshal.SizeOf<DEVMODE>();
			}
			PrinterSettings objSettings = PrinterUtility.CreatePrinterSettings(strPrinterName);
			DEVMODE objDevMode = CreateHostDevMode(objSettings, (fMode & DM_IN_BUFFER) == DM_IN_BUFFER ? pDevModeInput : IntPtr.Zero);
			if ((fMode & DM_OUT_BUFFER) == DM_OUT_BUFFER && pDevModeOutput != IntPtr.Zero)
			{
				Marshal.StructureToPtr(objDevMode, pDevModeOutput, false);
			}
			return IDOK;
		}

		public static int DeviceCapabilities(string pDevice, string pPort, short fwCapability, IntPtr pOutput, IntPtr pDevMode)
		{
			PrinterSettings objSettings = PrinterUtility.CreatePrinterSettings(pDevice);
			if (objSettings.IsValid == false)
			{
				return -1;
			}
			switch (fwCapability)
			{
				case DC_FIELDS:
					return (int)GetHostDevModeFields(objSettings);
				case DC_SIZE:
					return Marshal.SizeOf<DEVMODE>();
				case DC_EXTRA:
					return 0;
				default:
					return -1;
			}
		}

		private static string GetOpenPrinterName(IntPtr hPrinter)
		{
			lock (s_objPrinterHostLock)
			{
				return s_objOpenPrinters.TryGetValue(hPrinter, out string strPrinterName) ? strPrinterName : null;
			}
		}

		/// <summary>
		/// Writes the structure into the caller's buffer with its strings after it, as the spooler
		/// does; false with the bytes needed when the buffer is too small.
		/// </summary>
		private static bool WriteHostStructure(object objStructure, IntPtr pBuffer, int cbBuf, out int pcbNeeded)
		{
			int intSize = Marshal.SizeOf(objStructure.GetType());
			List<KeyValuePair<int, string>> lstStrings = new List<KeyValuePair<int, string>>();
			pcbNeeded = intSize;
			foreach (var objField in objStructure.GetType().GetFields())
			{
				if (objField.FieldType == typeof(string) && objField.GetValue(objStructure) is string strValue)
				{
					lstStrings.Add(new KeyValuePair<int, string>(Marshal.OffsetOf(objStructure.GetType(), objField.Name).ToInt32(), strValue));
					objField.SetValue(objStructure, null);
					pcbNeeded += (strValue.Length + 1) * 2;
				}
			}
			if (pBuffer == IntPtr.Zero || cbBuf < pcbNeeded)
			{
				return false;
			}
			Marshal.StructureToPtr(objStructure, pBuffer, false);
			int intOffset = intSize;
			foreach (var objString in lstStrings)
			{
				IntPtr pString = IntPtr.Add(pBuffer, intOffset);
				Marshal.Copy((objString.Value + "\0").ToCharArray(), 0, pString, objString.Value.Length + 1);
				Marshal.WriteIntPtr(pBuffer, objString.Key, pString);
				intOffset += (objString.Value.Length + 1) * 2;
			}
			return true;
		}

		#endregion

		#region Device modes

		private static DEVMODE_FIELD_FLAGS GetHostDevModeFields(PrinterSettings objSettings)
		{
			DEVMODE_FIELD_FLAGS intFields = DEVMODE_FIELD_FLAGS.DM_ORIENTATION | DEVMODE_FIELD_FLAGS.DM_PAPERSIZE | DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH
				| DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH | DEVMODE_FIELD_FLAGS.DM_COPIES | DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY | DEVMODE_FIELD_FLAGS.DM_YRESOLUTION
				| DEVMODE_FIELD_FLAGS.DM_COLLATE;
			if (objSettings.SupportsColor)
			{
				intFields |= DEVMODE_FIELD_FLAGS.DM_COLOR;
			}
			if (objSettings.CanDuplex)
			{
				intFields |= DEVMODE_FIELD_FLAGS.DM_DUPLEX;
			}
			if (objSettings.PaperSources.Count > 0)
			{
				intFields |= DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE;
			}
			return intFields;
		}

		/// <summary>
		/// The printer's default settings as a DEVMODE, with the fields that the DEVMODE at
		/// pDevModeInput sets and the printer takes (when it is given).
		/// </summary>
		private static DEVMODE CreateHostDevMode(PrinterSettings objSettings, IntPtr pDevModeInput)
		{
			PageSettings objPageSettings = objSettings.DefaultPageSettings;
			DEVMODE objDevMode = new DEVMODE
			{
				dmSize = (ushort)Marshal.SizeOf<DEVMODE>(),
				dmFields = GetHostDevModeFields(objSettings),
				dmOrientation = objPageSettings.Landscape ? DMORIENT.DMORIENT_LANDSCAPE : DMORIENT.DMORIENT_PORTRAIT,
				dmCopies = objSettings.Copies,
				dmPrintQuality = (short)objPageSettings.PrinterResolution.X,
				dmYResolution = (short)objPageSettings.PrinterResolution.Y,
				dmColor = objPageSettings.Color ? DMCOLOR.DMCOLOR_COLOR : DMCOLOR.DMCOLOR_MONOCHROME,
				dmDuplex = objSettings.Duplex == Duplex.Default ? DMDUP.DMDUP_SIMPLEX : (DMDUP)objSettings.Duplex,
				dmCollate = objSettings.Collate ? DMCOLLATE.DMCOLLATE_TRUE : DMCOLLATE.DMCOLLATE_FALSE
			};
			if (objSettings.PaperSources.Count > 0)
			{
				objDevMode.dmDefaultSource = (short)objPageSettings.PaperSource.RawKind;
			}
			// The default paper is the printer's own entry of that name.
			PaperSize objPaperSize = objPageSettings.PaperSize;
			foreach (PaperSize objListed in objSettings.PaperSizes)
			{
				if (objListed.PaperName == objPaperSize.PaperName)
				{
					objPaperSize = objListed;
					break;
				}
			}
			SetHostPaper(ref objDevMode, objPaperSize);
			if (pDevModeInput != IntPtr.Zero)
			{
				MergeHostDevMode(ref objDevMode, Marshal.PtrToStructure<DEVMODE>(pDevModeInput), objSettings);
			}
			return objDevMode;
		}

		private static void MergeHostDevMode(ref DEVMODE objDevMode, DEVMODE objInput, PrinterSettings objSettings)
		{
			DEVMODE_FIELD_FLAGS intFields = objInput.dmFields & objDevMode.dmFields;
			if ((intFields & DEVMODE_FIELD_FLAGS.DM_ORIENTATION) != 0)
			{
				objDevMode.dmOrientation = objInput.dmOrientation;
			}
			if ((intFields & DEVMODE_FIELD_FLAGS.DM_COPIES) != 0 && objInput.dmCopies > 0)
			{
				objDevMode.dmCopies = objInput.dmCopies;
			}
			if ((intFields & DEVMODE_FIELD_FLAGS.DM_COLOR) != 0)
			{
				objDevMode.dmColor = objInput.dmColor;
			}
			if ((intFields & DEVMODE_FIELD_FLAGS.DM_DUPLEX) != 0)
			{
				objDevMode.dmDuplex = objInput.dmDuplex;
			}
			if ((intFields & DEVMODE_FIELD_FLAGS.DM_COLLATE) != 0)
			{
				objDevMode.dmCollate = objInput.dmCollate;
			}
			if ((intFields & DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE) != 0)
			{
				objDevMode.dmDefaultSource = objInput.dmDefaultSource;
			}
			// A resolution that the printer lists is taken; quality levels (negative) are not
			// resolutions here and keep the printer's.
			foreach (PrinterResolution objResolution in objSettings.PrinterResolutions)
			{
				if ((intFields & DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY) != 0 && objResolution.X == objInput.dmPrintQuality
					&& ((intFields & DEVMODE_FIELD_FLAGS.DM_YRESOLUTION) == 0 || objResolution.Y == objInput.dmYResolution))
				{
					objDevMode.dmPrintQuality = (short)objResolution.X;
					objDevMode.dmYResolution = (short)objResolution.Y;
					break;
				}
			}
			// The paper: a width and length given (in tenths of a millimetre) override the kind, as
			// Windows takes them: a listed paper of that size, else that size as a paper of its own;
			// without them, a kind the printer lists.
			PaperSize objPaperSize = null;
			bool bHasSize = (intFields & (DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH | DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH)) == (DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH | DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH)
				&& objInput.dmPaperWidth > 0 && objInput.dmPaperLength > 0;
			foreach (PaperSize objListed in objSettings.PaperSizes)
			{
				if (bHasSize == false && (intFields & DEVMODE_FIELD_FLAGS.DM_PAPERSIZE) != 0 && objInput.dmPaperSize != 0 && objInput.dmPaperSize != DMPAPER_USER
					&& (short)PrinterUtility.GetPaperKind(objListed) == objInput.dmPaperSize)
				{
					objPaperSize = objListed;
					break;
				}
				if (bHasSize && objPaperSize == null && Math.Abs(objListed.Width * 2.54 - objInput.dmPaperWidth) <= 2.54 && Math.Abs(objListed.Height * 2.54 - objInput.dmPaperLength) <= 2.54)
				{
					objPaperSize = objListed;
				}
			}
			if (objPaperSize == null && bHasSize)
			{
				objPaperSize = new PaperSize("Custom", (int)Math.Round(objInput.dmPaperWidth / 2.54), (int)Math.Round(objInput.dmPaperLength / 2.54));
			}
			if (objPaperSize != null)
			{
				SetHostPaper(ref objDevMode, objPaperSize);
			}
		}

		/// <summary>Sets the paper's kind (DMPAPER_USER for a paper of no kind), name, width and length.</summary>
		private static void SetHostPaper(ref DEVMODE objDevMode, PaperSize objPaperSize)
		{
			short intKind = (short)PrinterUtility.GetPaperKind(objPaperSize);
			objDevMode.dmPaperSize = intKind != 0 ? intKind : DMPAPER_USER;
			objDevMode.dmPaperWidth = (short)Math.Round(objPaperSize.Width * 2.54);
			objDevMode.dmPaperLength = (short)Math.Round(objPaperSize.Height * 2.54);
			objDevMode.dmFormName = objPaperSize.PaperName.Length > 31 ? objPaperSize.PaperName.Substring(0, 31) : objPaperSize.PaperName;
		}

		/// <summary>The page settings of the printer that the DEVMODE names.</summary>
		private static PageSettings CreateHostPageSettings(PrinterSettings objSettings, DEVMODE objDevMode)
		{
			PageSettings objPageSettings = (PageSettings)objSettings.DefaultPageSettings.Clone();
			objPageSettings.Landscape = objDevMode.dmOrientation == DMORIENT.DMORIENT_LANDSCAPE;
			objPageSettings.Color = objDevMode.dmColor != DMCOLOR.DMCOLOR_MONOCHROME;
			objPageSettings.PaperSize = null;
			foreach (PaperSize objListed in objSettings.PaperSizes)
			{
				if (objListed.PaperName == objDevMode.dmFormName && Math.Abs(objListed.Width * 2.54 - objDevMode.dmPaperWidth) <= 2.54)
				{
					objPageSettings.PaperSize = objListed;
					break;
				}
			}
			if (objPageSettings.PaperSize == null)
			{
				objPageSettings.PaperSize = new PaperSize(objDevMode.dmFormName, (int)Math.Round(objDevMode.dmPaperWidth / 2.54), (int)Math.Round(objDevMode.dmPaperLength / 2.54));
			}
			objPageSettings.PrinterResolution = new PrinterResolution { Kind = PrinterResolutionKind.Custom, X = objDevMode.dmPrintQuality, Y = objDevMode.dmYResolution };
			return objPageSettings;
		}

		#endregion

		#region Printer contexts

		/// <summary>A printer or information context: the page bitmap and the settings it was made with.</summary>
		private sealed class HostPrinterContext
		{
			public PrinterSettings Settings;
			public DEVMODE DevMode;
			public PageSettings PageSettings;
			public bool IsInformation;
			public Bitmap Page;
			public Graphics PageGraphics;
			/// <summary>The paper in pixels, as the orientation turns it.</summary>
			public Size PaperSize;
			/// <summary>The hard margins (the offset of the printable area) in pixels.</summary>
			public Size Offset;
			public bool IsPageStarted;
			public string DocumentName;
			public string OutputFilename;
			/// <summary>The finished pages of the document that StartDoc began; null outside a document.</summary>
			public List<KeyValuePair<Bitmap, PageSettings>> Pages;

			public Size PrintableSize
			{
				get { return new Size(PaperSize.Width - 2 * Offset.Width, PaperSize.Height - 2 * Offset.Height); }
			}

			/// <summary>Takes the DEVMODE's page settings; false when the page bitmap cannot hold its paper.</summary>
			public bool Apply(DEVMODE objDevMode)
			{
				PageSettings objPageSettings = CreateHostPageSettings(Settings, objDevMode);
				Size szPaper = new Size(objPageSettings.PaperSize.Width * HOST_PAGE_DPI / 100, objPageSettings.PaperSize.Height * HOST_PAGE_DPI / 100);
				if (objPageSettings.Landscape)
				{
					szPaper = new Size(szPaper.Height, szPaper.Width);
				}
				if (Page != null && (IsInformation == false) && (szPaper.Width > Page.Width || szPaper.Height > Page.Height))
				{
					return false;
				}
				DevMode = objDevMode;
				PageSettings = objPageSettings;
				PaperSize = szPaper;
				Offset = new Size((int)(objPageSettings.HardMarginX * HOST_PAGE_DPI / 100), (int)(objPageSettings.HardMarginY * HOST_PAGE_DPI / 100));
				return true;
			}
		}

		public static IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData)
		{
			return CreateHostPrinterContext(lpszDevice, lpInitData, false);
		}

		public static IntPtr CreateIC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData)
		{
			return CreateHostPrinterContext(lpszDevice, lpInitData, true);
		}

		private static IntPtr CreateHostPrinterContext(string strPrinterName, IntPtr pDevMode, bool bIsInformation)
		{
			if (string.IsNullOrEmpty(strPrinterName))
			{
				return IntPtr.Zero;
			}
			PrinterSettings objSettings = PrinterUtility.CreatePrinterSettings(strPrinterName);
			if (objSettings.IsValid == false)
			{
				return IntPtr.Zero;
			}
			HostPrinterContext objContext = new HostPrinterContext { Settings = objSettings, IsInformation = bIsInformation };
			objContext.Apply(CreateHostDevMode(objSettings, pDevMode));
			// The page can take the paper either way round, so a reset to the other orientation
			// keeps the handle.
			int intSide = bIsInformation ? 1 : Math.Max(objContext.PaperSize.Width, objContext.PaperSize.Height);
			objContext.Page = new Bitmap(intSide, intSide);
			objContext.Page.SetResolution(HOST_PAGE_DPI, HOST_PAGE_DPI);
			objContext.PageGraphics = Graphics.FromImage(objContext.Page);
			IntPtr hDC = objContext.PageGraphics.GetHdc();
			lock (s_objPrinterHostLock)
			{
				s_objPrinterContexts.Add(hDC, objContext);
			}
			return hDC;
		}

		private static HostPrinterContext GetHostPrinterContext(IntPtr hdc)
		{
			lock (s_objPrinterHostLock)
			{
				return s_objPrinterContexts.TryGetValue(hdc, out HostPrinterContext objContext) ? objContext : null;
			}
		}

		public static IntPtr ResetDC(IntPtr hdc, IntPtr lpInitData)
		{
			HostPrinterContext objContext = GetHostPrinterContext(hdc);
			if (objContext == null || objContext.IsPageStarted || objContext.Apply(CreateHostDevMode(objContext.Settings, lpInitData)) == false)
			{
				return IntPtr.Zero;
			}
			return hdc;
		}

		public static bool DeleteDC(IntPtr hdc)
		{
			HostPrinterContext objContext;
			lock (s_objPrinterHostLock)
			{
				if (s_objPrinterContexts.TryGetValue(hdc, out objContext) == false)
				{
					return false;
				}
				s_objPrinterContexts.Remove(hdc);
			}
			DropHostPages(objContext);
			objContext.PageGraphics.ReleaseHdc(hdc);
			objContext.PageGraphics.Dispose();
			objContext.Page.Dispose();
			return true;
		}

		/// <summary>
		/// GetDeviceCaps of a printer context (the device context stand-in hands them on here): false
		/// for any other handle.
		/// </summary>
		private static bool TryGetHostPrinterDeviceCaps(IntPtr hdc, DeviceCap nIndex, out int intValue)
		{
			HostPrinterContext objContext = GetHostPrinterContext(hdc);
			intValue = 0;
			if (objContext == null)
			{
				return false;
			}
			intValue = nIndex switch
			{
				DeviceCap.LOGPIXELSX or DeviceCap.LOGPIXELSY => HOST_PAGE_DPI,
				DeviceCap.HorizontalResolution => objContext.PrintableSize.Width,
				DeviceCap.VerticalResolution => objContext.PrintableSize.Height,
				DeviceCap.PhysicalWidth => objContext.PaperSize.Width,
				DeviceCap.PhysicalHeight => objContext.PaperSize.Height,
				DeviceCap.PhysicalOffsetX => objContext.Offset.Width,
				DeviceCap.PhysicalOffsetY => objContext.Offset.Height,
				// SCALINGFACTORX: the printer does not scale.
				_ => 0
			};
			return true;
		}

		#endregion

		#region Print jobs

		public static int StartDoc(IntPtr hdc, ref DOCINFOW lpdi)
		{
			HostPrinterContext objContext = GetHostPrinterContext(hdc);
			if (objContext == null || objContext.IsInformation || objContext.Pages != null)
			{
				return SP_ERROR;
			}
			objContext.DocumentName = lpdi.lpszDocName;
			objContext.OutputFilename = lpdi.lpszOutput;
			objContext.Pages = new List<KeyValuePair<Bitmap, PageSettings>>();
			lock (s_objPrinterHostLock)
			{
				return ++s_intLastPrintJob;
			}
		}

		public static int StartPage(IntPtr hdc)
		{
			HostPrinterContext objContext = GetHostPrinterContext(hdc);
			if (objContext == null || objContext.Pages == null)
			{
				return SP_ERROR;
			}
			if (objContext.IsPageStarted == false)
			{
				using (Graphics objGraphics = Graphics.FromImage(objContext.Page))
				{
					objGraphics.Clear(Color.White);
				}
				objContext.IsPageStarted = true;
			}
			return 1;
		}

		public static int EndPage(IntPtr hdc)
		{
			HostPrinterContext objContext = GetHostPrinterContext(hdc);
			if (objContext == null || objContext.IsPageStarted == false)
			{
				return SP_ERROR;
			}
			Bitmap objPage = objContext.Page.Clone(new Rectangle(Point.Empty, objContext.PrintableSize), objContext.Page.PixelFormat);
			objPage.SetResolution(HOST_PAGE_DPI, HOST_PAGE_DPI);
			objContext.Pages.Add(new KeyValuePair<Bitmap, PageSettings>(objPage, objContext.PageSettings));
			objContext.IsPageStarted = false;
			return 1;
		}

		public static int EndDoc(IntPtr hdc)
		{
			HostPrinterContext objContext = GetHostPrinterContext(hdc);
			if (objContext == null || objContext.Pages == null)
			{
				return SP_ERROR;
			}
			try
			{
				if (objContext.Pages.Count > 0)
				{
					PrintHostPages(objContext);
				}
			}
			finally
			{
				DropHostPages(objContext);
			}
			return 1;
		}

		public static int AbortDoc(IntPtr hdc)
		{
			HostPrinterContext objContext = GetHostPrinterContext(hdc);
			if (objContext == null || objContext.Pages == null)
			{
				return SP_ERROR;
			}
			DropHostPages(objContext);
			return 1;
		}

		private static void DropHostPages(HostPrinterContext objContext)
		{
			if (objContext.Pages != null)
			{
				foreach (var objPage in objContext.Pages)
				{
					objPage.Key.Dispose();
				}
				objContext.Pages = null;
			}
			objContext.IsPageStarted = false;
		}

		/// <summary>
		/// Sends the pages to the printer through a PrintDocument: each page is drawn at the
		/// printable area's corner in its own size.
		/// </summary>
		private static void PrintHostPages(HostPrinterContext objContext)
		{
			PrinterSettings objSettings = objContext.Settings;
			objSettings.Copies = objContext.DevMode.dmCopies;
			objSettings.Collate = objContext.DevMode.dmCollate == DMCOLLATE.DMCOLLATE_TRUE;
			if (objSettings.CanDuplex)
			{
				objSettings.Duplex = (Duplex)objContext.DevMode.dmDuplex;
			}
			using (PrintDocument objDocument = new PrintDocument())
			{
				objDocument.PrinterSettings = objSettings;
				objDocument.DocumentName = objContext.DocumentName;
				objDocument.PrintController = new StandardPrintController();
				if (string.IsNullOrEmpty(objContext.OutputFilename) == false)
				{
					objSettings.PrintToFile = true;
					objSettings.PrintFileName = objContext.OutputFilename;
				}
				// Mono makes the job's surface from the document's page settings.
				objDocument.DefaultPageSettings = GetHostUprightPageSettings(objContext.Pages[0].Value);
				int intPageIndex = 0;
				objDocument.QueryPageSettings += (objSender, e) =>
				{
					e.PageSettings = GetHostUprightPageSettings(objContext.Pages[intPageIndex].Value);
				};
				objDocument.PrintPage += (objSender, e) =>
				{
					Bitmap objPage = objContext.Pages[intPageIndex].Key;
					e.Graphics.PageUnit = GraphicsUnit.Display;
					e.Graphics.DrawImage(objPage, new RectangleF(0, 0, objPage.Width * 100f / objPage.HorizontalResolution, objPage.Height * 100f / objPage.VerticalResolution));
					intPageIndex++;
					e.HasMorePages = intPageIndex < objContext.Pages.Count;
				};
				objDocument.Print();
			}
		}

		/// <summary>
		/// A landscape page as an upright page of the turned paper: Mono hands CUPS a landscape job
		/// as its upright paper with "landscape", which turns every page after the first and cuts it
		/// to a square.
		/// </summary>
		private static PageSettings GetHostUprightPageSettings(PageSettings objPageSettings)
		{
			if (objPageSettings.Landscape == false)
			{
				return objPageSettings;
			}
			PageSettings objUpright = (PageSettings)objPageSettings.Clone();
			objUpright.Landscape = false;
			objUpright.PaperSize = new PaperSize(objPageSettings.PaperSize.PaperName, objPageSettings.PaperSize.Height, objPageSettings.PaperSize.Width);
			return objUpright;
		}

		#endregion
	}
}
