/*
 * Wraps printer driver details and the set of installed printers, loading native data only on
 * first use and caching it. PrinterDriver fills all of its fields with one level-8
 * GetPrinterDriverInfo call for the owning printer's name. Every getter calls Load under a single
 * lock, and Refresh clears the fields so the next read loads them again. PrinterManager builds its
 * PrinterCollection from the installed printer names on first access. It creates default
 * DocumentPrinterSettings for a printer and builds a per-name icon cache from the Shell Printers
 * folder the first time an icon is requested, falling back to stock icons. Its Refresh disposes
 * both caches, so later reads rebuild them from the system.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Privivan.Collections;

namespace Privivan.Drawing.Printing
{
    #region PrinterDriver

    /// <summary>
    /// Holds one printer's driver information, read lazily from the spooler and cached until
    /// Refresh or disposal.
    /// </summary>
    public class PrinterDriver : DisposableObject
    {
        #region Consts

        public const short DefaultMaximumCopies = 99;

        #endregion

        #region Fields

        private Printer m_objPrinter;
        /// <summary>
        /// Guards every field. Locks in C# are re-entrant, so a getter that already holds this lock
        /// can call Load and the Printer getter, which take it again, without deadlocking.
        /// </summary>
        private readonly object m_objLock = new object();
        /// <summary>
        /// Set once Load has run and cleared by Refresh, and it is the only thing that decides
        /// whether Load calls into native code.
        /// </summary>
        private bool m_bIsDriverInfoLoaded;
        /// <summary>
        /// Holds DRIVER_INFO_8W.cVersion as given by the driver query.
        /// </summary>
        private uint m_intOsVersion;
        private string m_strEnvironment;
        private string m_strDriverPath;
        private string m_strDriverName;
        private string m_strConfigFilePath;
        private string m_strHelpFilePath;
        private string m_strDependentFiles;
        private string m_strMonitorName;
        private string m_strDefaultDataType;
        private string m_strPreviousNames;
        /// <summary>
        /// Local time, because Load converts the driver's file time with DateTime.FromFileTime.
        /// </summary>
        private DateTime m_dtDriverDate;
        private ulong m_lngDriverVersion;
        private string m_strManufacturerName;
        private string m_strManufacturerUrl;
        private string m_strHardwareId;
        private string m_strProvider;
        private string m_strPrintProcessor;
        private string m_strVendorDriverSetupDll;
        private string m_strColorProfiles;
        private string m_strDriverInfFilePath;
        /// <summary>
        /// Raw driver attribute flags copied from dwPrinterDriverAttributes.
        /// </summary>
        private Windows.Win32.NativeMethods.PRINTER_DRIVER_ATTRIBUTES m_intAttributes;
        private string m_strCoreDriverDependencies;

        #endregion

        #region Construction

        /// <summary>
        /// Only the owning printer is stored, and no native call is made until a getter or Load
        /// runs.
        /// </summary>
        internal PrinterDriver(Printer objPrinter)
        {
            m_objPrinter = objPrinter;
        }

        #endregion

        #region Printer

        /// <summary>
        /// Gets the printer which this driver belongs to.
        /// </summary>
        public Printer Printer
        {
            get
            {
                lock (m_objLock)
                {
                    return m_objPrinter;
                }
            }
        }

        #endregion

        #region Loading

        /// <summary>
        /// The flag is set before the native query, so if GetPrinterDriverInfo throws, the object
        /// stays marked as loaded with default field values until Refresh is called.
        /// Printer.PrinterName is read while this lock is held, which works because the lock is
        /// re-entrant.
        /// </summary>
        public void Load()
        {
            lock (m_objLock)
            {
                if (m_bIsDriverInfoLoaded == false)
                {
                    m_bIsDriverInfoLoaded = true;

                    // The query asks for information level 8 as a DRIVER_INFO_8W, with null for
                    // the environment argument, and every field below is copied from that one
                    // structure.
                    Windows.Win32.NativeMethods
                        .DRIVER_INFO_8W objDriverInfo8W =
                            Windows.Win32.NativeMethods.GetPrinterDriverInfo<Windows.Win32.NativeMethods.DRIVER_INFO_8W>(
                                Printer.PrinterName,
                                null,
                                8);

                    m_intOsVersion = objDriverInfo8W.cVersion;
                    m_strDriverName = objDriverInfo8W.pName;
                    m_strEnvironment = objDriverInfo8W.pEnvironment;
                    m_strDriverPath = objDriverInfo8W.pDriverPath;
                    m_strConfigFilePath = objDriverInfo8W.pConfigFile;
                    m_strHelpFilePath = objDriverInfo8W.pHelpFile;
                    m_strDependentFiles = objDriverInfo8W.pDependentFiles;
                    m_strMonitorName = objDriverInfo8W.pMonitorName;
                    m_strDefaultDataType = objDriverInfo8W.pDefaultDataType;
                    // The value is copied as a single string, so the separators of the
                    // double-null-terminated list stay inside it.
                    m_strPreviousNames = objDriverInfo8W.pszzPreviousNames;
                    m_dtDriverDate = DateTime.FromFileTime(objDriverInfo8W.ftDriverDate);
                    m_lngDriverVersion = objDriverInfo8W.dwlDriverVersion;
                    m_strManufacturerName = objDriverInfo8W.pszMfgName;
                    m_strManufacturerUrl = objDriverInfo8W.pszOEMUrl;
                    m_strHardwareId = objDriverInfo8W.pszHardwareID;
                    m_strProvider = objDriverInfo8W.pszProvider;
                    m_strPrintProcessor = objDriverInfo8W.pszPrintProcessor;
                    m_strVendorDriverSetupDll = objDriverInfo8W.pszVendorSetup;
                    m_strColorProfiles = objDriverInfo8W.pszzColorProfiles;
                    m_strDriverInfFilePath = objDriverInfo8W.pszInfPath;
                    m_intAttributes = objDriverInfo8W.dwPrinterDriverAttributes;
                    m_strCoreDriverDependencies = objDriverInfo8W.pszzCoreDriverDependencies;
                }
            }
        }

        /// <summary>
        /// Gets the hardware architecture type of the computer where the driver runs;
        /// for example, "Win32" or "x64". If the driver is 32-bit running on a 64-bit
        /// computer, then will be "Win32".
        /// </summary>
        public string Environment
        {
            get
            {
                lock (m_objLock)
                {
                    // Each getter follows this pattern: the first read of any of them loads every
                    // field at once, and later reads only return the cached value.
                    Load();

                    return m_strEnvironment;
                }
            }
        }

        /// <summary>
        /// Gets the path name to the Windows driver library module.
        /// </summary>
        public string DriverPath
        {
            get
            {
                lock (m_objLock)
                {
                    Load();

                    return m_strDriverPath;
                }
            }
        }

        /// <summary>
        /// Gets the name of the printer driver (for example, "HP LaserJet 5p").
        /// </summary>
        public string DriverName
        {
            get
            {
                lock (m_objLock)
                {
                    Load();

                    return m_strDriverName;
                }
            }
        }

        /// <summary>
        /// Gets the path name to the driver's character-mode user interface dynamic-link library.
        /// </summary>
        public string ConfigFilePath
        {
            get
            {
                lock (m_objLock)
                {
                    Load();

                    return m_strConfigFilePath;
                }
            }
        }

        /// <summary>
        /// Gets the path name to the help file for the printer driver.
        /// </summary>
        public string HelpFilePath
        {
            get
            {
                lock (m_objLock)
                {
                    Load();

                    return m_strHelpFilePath;
                }
            }
        }

        /// <summary>
        /// Gets a multisz containing the names of data and configuration files used by the driver.
        /// Any driver-supplied files should be listed through this member.
        /// </summary>
        public string DependentFiles
        {
            // The list is kept as one multi-sz string, which callers have to split on its null
            // separators themselves.
            get
            {
                lock (m_objLock)
                {
                    Load();

                    return m_strDependentFiles;
                }
            }
        }

        /// <summary>
        /// Gets the name of a language monitor (if any) that is associated with the printer driver.
        /// </summary>
        public string MonitorName
        {
            get
            {
                lock (m_objLock)
                {
                    Load();

                    return m_strMonitorName;
                }
            }
        }

        /// <summary>
        /// Gets the name of the driver's default data type. Applications that provide their own 
        /// print graphical user interface should use the default data type when spooling
        /// raw data through the print spooler. For more information about data types, see the 
        /// <see href="https://docs.microsoft.com/en-us/previous-versions//dd183539(v=vs.85)">data type</see> structure member description.
        /// </summary>
        public string DefaultDataType
        {
            get
            {
                lock (m_objLock)
                {
                    Load();

                    return m_strDefaultDataType;
                }
            }
        }

        /// <summary>
        /// Gets a multi-sz containing previous names for this print driver.
        /// </summary>
        public string PreviousNames
        {
            get
            {
                lock (m_objLock)
                {
                    Load();

                    return m_strPreviousNames;
                }
            }
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Clears the state of this object ready for it to re-load its data.
        /// </summary>
        public void Refresh()
        {
            lock (m_objLock)
            {
                // Every cached field goes back to its default and the loaded flag is cleared, so
                // the next getter queries the driver again. The owning printer is kept.
                m_intOsVersion = 0;
                m_strDriverName = null;
                m_strEnvironment = null;
                m_strDriverPath = null;
                m_strConfigFilePath = null;
                m_strHelpFilePath = null;
                m_strDependentFiles = null;
                m_strMonitorName = null;
                m_strDefaultDataType = null;
                m_strPreviousNames = null;
                m_dtDriverDate = default(DateTime);
                m_lngDriverVersion = 0;
                m_strManufacturerName = null;
                m_strManufacturerUrl = null;
                m_strHardwareId = null;
                m_strProvider = null;
                m_strPrintProcessor = null;
                m_strVendorDriverSetupDll = null;
                m_strColorProfiles = null;
                m_strDriverInfFilePath = null;
                m_intAttributes = 0;
                m_strCoreDriverDependencies = null;
                m_bIsDriverInfoLoaded = false;
            }
        }

        #endregion

        #region ToString

        public override string ToString()
        {
            lock (m_objLock)
            {
                // Reading DriverName can trigger the native load if nothing has been loaded yet.
                return DriverName;
            }
        }

        #endregion

        #region Disposal

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    lock (m_objLock)
                    {
                        // Clears the cached driver data first and then drops the printer link, so
                        // after disposal the Printer getter returns null.
                        Refresh();
                        m_objPrinter = null;
                    }
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion
    }

    #endregion

    #region PrinterManager

    /// <summary>
    /// A utility class to find full details of installed printers.
    /// 
    /// Documentation on the order of installed printers can be found here: 
    /// <see href="https://docs.microsoft.com/en-us/windows/win32/printdocs/enumprintersa"/>
    /// </summary>
    public class PrinterManager : DisposableObject
    {
        #region Fields

        /// <summary>
        /// Null until Printers is first read, and again after Refresh.
        /// </summary>
        private PrinterCollection m_objPrinters;
        private readonly object m_objLock = new object();
        /// <summary>
        /// Maps a printer name to its cached Image. Null until the first icon request, and it also
        /// holds the stock icons cached as fallbacks.
        /// </summary>
        private Dictionary<string, Image> m_objPrinterIcons;

        #endregion

        #region Construction

        /// <summary>
        /// Nothing is enumerated here. The installed printers are first read when Printers is
        /// accessed.
        /// </summary>
        public PrinterManager()
        {
        }

        #endregion

        #region Printers

        /// <summary>
        /// Gets all of the printers installed on this system in an unspecified order.
        /// </summary>
        public PrinterCollection Printers
        {
            get
            {
                lock (m_objLock)
                {
                    // The list is built only once and then cached, even when it is empty, until
                    // Refresh sets it back to null.
                    if (m_objPrinters == null)
                    {
                        m_objPrinters = new PrinterCollection();
                        var lstInstalledPrinterNames = PrinterUtility.GetInstalledPrinterNames();
                        if (lstInstalledPrinterNames != null && lstInstalledPrinterNames.Count > 0)
                        {
                            for (var i = 0; i < lstInstalledPrinterNames.Count; i++)
                            {
                                var strPrinterName = lstInstalledPrinterNames[i];
                                // Null or blank names returned by the system are skipped, so every
                                // Printer created here has a usable name and a link back to this
                                // manager.
                                if (!string.IsNullOrWhiteSpace(strPrinterName))
                                {
                                    var objPrinter = new Printer(this, strPrinterName);
                                    m_objPrinters.AddReadOnly(objPrinter);
                                }
                            }
                        }
                    }

                    return m_objPrinters;
                }
            }
        }

        #endregion

        #region Printer Settings

        /// <summary>
        /// Attempts to get the default document printer settings.
        /// </summary>
        /// <param name="objOutDocumentPrinterSettings"></param>
        public bool TryGetDefaultDocumentPrinterSettings(out DocumentPrinterSettings objOutDocumentPrinterSettings)
        {
            lock (m_objLock)
            {
                // Reading Printers may build the collection, and doing so while this lock is held
                // works because the lock is re-entrant. When there is no default printer, the
                // result is false with null settings.
                if (Printers.TryGetDefaultPrinter(out var objPrinter))
                {
                    objOutDocumentPrinterSettings = GetDefaultDocumentPrinterSettings(objPrinter);
                    return true;
                }
            }

            objOutDocumentPrinterSettings = null;
            return false;
        }

        public DocumentPrinterSettings GetDefaultDocumentPrinterSettings(Printer objPrinter)
        {
            lock (m_objLock)
            {
                var objPrinterSettings = new DocumentPrinterSettings();
                objPrinterSettings.Printer = objPrinter;
                // Casting -1 unchecked sets every bit of DEVMODE_FIELD_FLAGS, so no field is left
                // out of the load.
                objPrinterSettings.DefaultPagePrinterSettings.LoadDefaultSettings(
                    unchecked((Windows.Win32.NativeMethods.DEVMODE_FIELD_FLAGS)(-1))); // Load all default settings.
                return objPrinterSettings;
            }
        }

        #endregion

        #region PrinterIcons

        /// <summary>
        /// The cached icon images, including cached stock icons, are disposed and not only dropped,
        /// so any Image handed out earlier becomes unusable. The printer collection is disposed as
        /// well, and both caches are rebuilt on next use.
        /// </summary>
        public void Refresh()
        {
            lock (m_objLock)
            {
                if (m_objPrinterIcons != null)
                {
                    m_objPrinterIcons.ClearAndDisposeValues();
                    m_objPrinterIcons = null;
                }

                m_objPrinters?.Dispose();
                m_objPrinters = null;
            }
        }

        public bool TryGetPrinterIcon(
            Printer objPrinter,
            out Image objOutPrinterIcon)
        {
            // objPrinter must not be null, because its name and fax flag are read directly.
            return TryGetPrinterIcon(objPrinter.PrinterName, objPrinter.IsFax, out objOutPrinterIcon);
        }

        /// <summary>
        /// The first call builds the cache for every printer in Printers at once, and later calls
        /// are only dictionary lookups. Keys use the dictionary's default comparer, which is
        /// ordinal and case-sensitive. A name with no shell icon gets the fax or printer stock
        /// icon, which is then cached under that name. The result is false only when even the stock
        /// icon cannot be obtained.
        /// </summary>
        public bool TryGetPrinterIcon(
            string strPrinterName,
            bool bIsFax,
            out Image objOutPrinterIcon)
        {
            lock (m_objLock)
            {
                if (m_objPrinterIcons == null)
                {
                    // The dictionary is assigned before it is filled, so if an exception stops the
                    // loop, later calls treat the partial cache as complete and use stock icons
                    // for the printers that are missing.
                    m_objPrinterIcons = new Dictionary<string, Image>();

                    var hWndOwner = Windows.Win32.NativeMethods.GetDesktopWindow();
                    // Need to get the interface to the Shell Printers folder
                    var iDesktopFolder = Windows.Win32.NativeMethods.GetDesktopFolder();
                    try
                    {
                        // Get the system Printers folder PIDL
                        var intResult = Windows.Win32.NativeMethods.SHGetFolderLocation(
                            hWndOwner,
                            Windows.Win32.NativeMethods.CSIDL.CSIDL_PRINTERS,
                            IntPtr.Zero,
                            0,
                            out var pidlPrinters);
                        // A result of zero (S_OK) means pidlPrinters is valid. On any other result
                        // the cache stays empty, and every lookup falls through to the stock
                        // icons.
                        if (intResult == 0)
                        {
                            try
                            {
                                // Retrieve the desktop folder IShellFolder interface for the Printers folder
                                var psfPrinterFolder = IntPtr.Zero;
                                // BindToObject returns a raw IShellFolder pointer for the Printers
                                // folder, and GetTypedObjectForIUnknown wraps it so
                                // ParseDisplayName can be called from managed code.
                                iDesktopFolder.BindToObject(
                                    pidlPrinters,
                                    IntPtr.Zero,
                                    ref Windows.Win32.NativeMethods.IID_IShellFolder,
                                    ref psfPrinterFolder);
                                var iPrinterFolder =
                                    (Windows.Win32.NativeMethods.IShellFolder)Marshal.GetTypedObjectForIUnknown(
                                        psfPrinterFolder,
                                        Windows.Win32.NativeMethods.ShellFolderType);

                                try
                                {
                                    // Get each Printer 
                                    for (var i = 0; i < Printers.Count; i++)
                                    {
                                        // ParseDisplayName turns each printer name into a PIDL
                                        // relative to the Printers folder, and that PIDL must be
                                        // freed with ILFree.
                                        var strPrinterName2 = Printers[i].PrinterName;
                                        // Get the PIDL for the printer
                                        iPrinterFolder.ParseDisplayName(
                                            hWndOwner,
                                            IntPtr.Zero,
                                            strPrinterName2,
                                            0,
                                            out var pidlPrinter,
                                            0);
                                        try
                                        {
                                            // Create an absolute PIDL for the printer
                                            var pidlAbsolute =
                                                Windows.Win32.NativeMethods.ILCombine(pidlPrinters, pidlPrinter);
                                            try
                                            {
                                                // Get the icon for the printer
                                                var psfi = default(Windows.Win32.NativeMethods.SHFILEINFO);
                                                // Asks for the large icon with its overlays. The
                                                // result is written to psfi.hIcon, which is zero
                                                // when no icon was returned.
                                                Windows.Win32.NativeMethods.SHGetFileInfo(
                                                    pidlAbsolute,
                                                    0,
                                                    ref psfi,
                                                    (uint)Marshal.SizeOf(psfi),
                                                    Windows.Win32.NativeMethods.SHGFI.ICON |
                                                    Windows.Win32.NativeMethods.SHGFI.LARGEICON |
                                                    Windows.Win32.NativeMethods.SHGFI.ADDOVERLAYS |
                                                    Windows.Win32.NativeMethods.SHGFI.PIDL);
                                                var hIcon = psfi.hIcon;
                                                if (hIcon != IntPtr.Zero)
                                                {
                                                    try
                                                    {
                                                        // Icon.FromHandle does not take ownership of the
                                                        // handle, so disposing objIcon leaves hIcon alive,
                                                        // and it is destroyed explicitly in the finally
                                                        // block.
                                                        using (var objIcon = Icon.FromHandle(hIcon))
                                                        {
                                                            lock (objIcon)
                                                            {
                                                                // The icon is copied into a new bitmap before its
                                                                // handle is destroyed, so the cached Image does not
                                                                // depend on hIcon.
                                                                var objBitmap = BitmapFactory.CreateFromIcon(
                                                                    objIcon,
                                                                    InterpolationMode.HighQualityBicubic);

                                                                m_objPrinterIcons.Add(strPrinterName2, objBitmap);
                                                            }
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        // Handles are released in the reverse order they
                                                        // were obtained: the icon here, then the absolute
                                                        // PIDL, the child PIDL, the folder COM object, the
                                                        // Printers PIDL and finally the desktop folder.
                                                        if (hIcon != IntPtr.Zero)
                                                        {
                                                            Windows.Win32.NativeMethods.DestroyIcon(hIcon);
                                                            hIcon = IntPtr.Zero;
                                                        }
                                                    }
                                                }
                                            }
                                            finally
                                            {
                                                if (pidlAbsolute != IntPtr.Zero)
                                                {
                                                    Windows.Win32.NativeMethods.ILFree(pidlAbsolute);
                                                    pidlAbsolute = IntPtr.Zero;
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            if (pidlPrinter != IntPtr.Zero)
                                            {
                                                Windows.Win32.NativeMethods.ILFree(pidlPrinter);
                                                pidlPrinter = IntPtr.Zero;
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    if (iPrinterFolder != null)
                                    {
                                        if (Marshal.IsComObject(iPrinterFolder))
                                        {
                                            // Releases the runtime wrapper's reference at once
                                            // instead of waiting for finalization. The IsComObject
                                            // check comes first because ReleaseComObject only
                                            // accepts COM objects.
                                            Marshal.ReleaseComObject(iPrinterFolder);
                                        }

                                        iPrinterFolder = null;
                                    }
                                }
                            }
                            finally
                            {
                                if (pidlPrinters != IntPtr.Zero)
                                {
                                    Windows.Win32.NativeMethods.ILFree(pidlPrinters);
                                    pidlPrinters = IntPtr.Zero;
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (iDesktopFolder != null)
                        {
                            if (Marshal.IsComObject(iDesktopFolder))
                            {
                                Marshal.ReleaseComObject(iDesktopFolder);
                            }

                            iDesktopFolder = null;
                        }
                    }
                }

                // Printers that were cached by the shell pass above, or by an earlier fallback,
                // are returned here.
                if (m_objPrinterIcons.TryGetValue(strPrinterName, out objOutPrinterIcon))
                {
                    return true;
                }

                // Falls back to the stock printer or fax icon. It is cached under this name, so
                // the next request for the same name skips IconFactory.
                objOutPrinterIcon = IconFactory.GetStockIcon(
                    bIsFax
                        ? Windows.Win32.NativeMethods.SHSTOCKICONID.SIID_PRINTERFAX
                        : Windows.Win32.NativeMethods.SHSTOCKICONID.SIID_PRINTER,
                    EStockIconOptions.None);
                if (objOutPrinterIcon != null)
                {
                    m_objPrinterIcons.Add(strPrinterName, objOutPrinterIcon);
                    return true;
                }
            }

            // Reached only when no shell icon was cached and the stock icon came back null.
            return false;
        }

        #endregion

        #region Disposal

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Disposing the manager disposes the cached icons and the printer collection
                    // through Refresh.
                    Refresh();
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion
    }

    #endregion
}
