/*
 * Represents one named spooler printer and caches what the spooler and driver report about it.
 * Load reads the queue record (server, share, port, driver, comment, attributes, priorities) with
 * one level-2 query, and each getter for those fields calls Load first. Capability values such as
 * duplex, collate, color, supported DEVMODE fields, paper sizes, sources and resolutions are each
 * fetched through PrinterUtility on first read, using the printer name and the port name (reading
 * PortName triggers Load), and then kept until Refresh clears every cache and disposes the driver.
 * Status is never cached: each read runs a fresh level-6 query. The form methods open the printer,
 * run one native call per form, update the forms cache in place and drop the paper-size cache. All
 * state is guarded by m_objLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Runtime;
using Privivan.Text;
using Privivan.Windows.Win32;
using static Privivan.Windows.Win32.NativeMethods;
using AssertException = System.Diagnostics.Debug;

namespace Privivan.Drawing.Printing
{
    /// <summary>
    /// Equality and hashing use the printer name without regard to case, so two instances for the
    /// same queue compare equal even though each keeps its own separate caches.
    /// </summary>
    public class Printer : DisposableObject
    {
        #region Constants

        /// <summary>
        /// In this class the value is used only by the DefaultValue attribute on MaximumCopies;
        /// that getter returns whatever PrinterUtility.GetMaximumCopies reports, not this constant.
        /// </summary>
        public const Int16 DefaultMaximumCopies = 99;

        #endregion Constants

        #region Member Variables

        private PrinterManager m_objPrinterManager;
        private String m_strPrinterName;
        private PrinterDriver m_objDriver;
        /// <summary>
        /// Each nullable field from here to m_intMaximumCopies is a lazy cache: null means not yet
        /// asked, the matching getter fills it once while holding m_objLock, and Refresh sets it
        /// back to null.
        /// </summary>
        private bool? m_bIsValid;
        private bool? m_bSupportsDuplex;
        private bool? m_bSupportsCollate;
        private bool? m_bSupportsColor;
        private Int32? m_intDriverExtra;
        private bool? m_bSupportsForms;
        private NativeMethods.DEVMODE_FIELD_FLAGS? m_intSupportedHDevModeFields;
        private Int32? m_intHDevModeSize;
        private Int32? m_intLandscapeAngle;
        private Int16? m_intMaximumCopies;
        /// <summary>
        /// Reference-typed caches follow the same rule, with null meaning not fetched; if
        /// PrinterUtility itself returns null, the cache stays empty and the next read queries
        /// again.
        /// </summary>
        private ScaleUnitSizeF m_objMaximumPaperSize;
        private ScaleUnitSizeF m_objMinimumPaperSize;
        /// <summary>
        /// Held as an Int32 and read and written only through SafeSignal, so IsLoaded can read it
        /// without taking m_objLock while Load and Refresh change it under the lock.
        /// </summary>
        private Int32 m_bIsPrinterInfoLoaded; // = false;
        /// <summary>
        /// The fields from here down to m_intAttributes are filled together by Load from one
        /// PRINTER_INFO_2W record and cleared together by Refresh.
        /// </summary>
        private String m_strServerName;
        private String m_strShareName;
        private String m_strPortName;
        private String m_strDriverName;
        private String m_strComment;
        private String m_strLocation;
        private String m_strSeparatorPageFilename;
        private String m_strPrintProcessor;
        private String m_strDataType;
        private String m_strParameters;
        private Int32 m_intPriority;
        private Int32 m_intDefaultPriority;
        /// <summary>
        /// Bit set copied from the level-2 record; the Is*, Should*, WorkOffline, RawOnly and
        /// DevQueryPrintEnabled getters each test one bit of it. Refresh sets it to zero.
        /// </summary>
        private NativeMethods.PRINTER_ATTRIBUTE_FLAGS m_intAttributes;
        /// <summary>
        /// The paper-size cache is dropped after any successful form change and after the
        /// properties dialog returns OK, because forms can change the sizes the printer reports.
        /// </summary>
        private PrinterPaperSizeFCollection m_objPaperSizes;
        private PrinterPaperSourceCollection m_objPaperSources;
        private PrinterDeviceResolutionCollection m_objPrinterResolutions;
        /// <summary>
        /// Unlike the other caches, this one is edited in place by AddForms, DeleteForms and
        /// SetForms instead of being dropped after each change.
        /// </summary>
        private PrinterFormPaperSizeFCollection m_objForms;
        /// <summary>
        /// One lock guards every field. C# lock is reentrant on the same thread, so getters that
        /// call other locked getters or Load while holding it do not deadlock.
        /// </summary>
        private readonly Object m_objLock = new Object();

        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// Stores only the manager and name; nothing is asked of the spooler until a getter needs
        /// it. The name is the key for every later query.
        /// </summary>
        internal Printer(
            PrinterManager objPrinterManager,
            String strPrinterName)
        {
            // The manager is kept so TryGetPrinterIcon can delegate to it; Dispose sets it to
            // null.
            m_objPrinterManager=objPrinterManager;
            m_strPrinterName = strPrinterName;
        }

        #endregion Constructors

        #region Properties

        public PrinterManager PrinterManager
        {
            get
            {
                lock (m_objLock)
                {
                    return m_objPrinterManager;
                }
            }
        }

        public String PrinterName
        {
            get
            {
                lock (m_objLock)
                {
                    return m_strPrinterName;
                }
            }
        }

        /// <summary>
        /// Created on first read with this printer as its owner. Refresh disposes it and sets the
        /// field to null, so the next read builds a fresh driver object.
        /// </summary>
        public PrinterDriver Driver
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_objDriver == null)
                    {
                        m_objDriver = new PrinterDriver(this);
                    }
                    return m_objDriver;
                }
            }
        }

        /// <summary>
        /// True once Load has completed. Refresh resets it to false.
        /// </summary>
        public Boolean IsLoaded => SafeSignal.Get(ref m_bIsPrinterInfoLoaded);

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Safe to call repeatedly: after one successful load it only takes the lock and checks the
        /// flag.
        /// </summary>
        public void Load()
        {
            // The loaded flag is checked and set while holding m_objLock, and set only after the
            // fields are read, so only the first successful caller does the spooler query. The
            // fields are filled while holding m_objLock, and every getter takes that lock before
            // calling Load, so a getter never reads a half-filled set.
            lock (m_objLock)
            {
                if (!SafeSignal.Get(ref m_bIsPrinterInfoLoaded))
                {
                    // If this query throws, the flag below stays unset, so the next getter that
                    // calls Load tries the query again instead of returning empty fields.
                    var objInfo2 = GetPrinterInfo<PRINTER_INFO_2W>(
                        PrinterName,
                        2);

                    m_strServerName = objInfo2.pServerName;
                    m_strShareName = objInfo2.pShareName;
                    m_strPortName = objInfo2.pPortName;
                    m_strDriverName = objInfo2.pDriverName;
                    m_strComment = objInfo2.pComment;
                    m_strLocation = objInfo2.pLocation;
                    m_strSeparatorPageFilename = objInfo2.pSepFile;
                    m_strPrintProcessor = objInfo2.pPrintProcessor;
                    m_strDataType = objInfo2.pDatatype;
                    m_strParameters = objInfo2.pParameters;
                    // Both priorities are cast to Int32 for the public getters.
                    m_intPriority = (int)objInfo2.Priority;
                    m_intDefaultPriority = (int)objInfo2.DefaultPriority;
                    m_intAttributes = objInfo2.Attributes;
                    SafeSignal.Set(ref m_bIsPrinterInfoLoaded, true);
                }
            }
        }

        /// <summary>
        /// Not cached, unlike the other values: every read takes the lock and runs a level-6 query,
        /// so status text always reflects the spooler at the time of the call.
        /// </summary>
        public EPrinterStatus Status
        {
            get
            {
                lock (m_objLock)
                {
                    var objInfo = GetPrinterInfo<PRINTER_INFO_6W>(
                        PrinterName,
                        6);
                    // The status word is returned as an EPrinterStatus bit set that GetStatusText
                    // breaks into labels.
                    return objInfo.dwStatus;
                }
            }
        }

        /// <returns>The status for the printer or null.</returns>
        public String StatusText => GetStatusText(CultureInfo.CurrentCulture);

        /// <returns>The status for the printer or null.</returns>
        public String GetStatusText(CultureInfo objCulture)
        {
            lock (m_objLock)
            {
                // Status is read once so every flag test below sees the same snapshot rather than
                // running one spooler query per test.
                EPrinterStatus intStatus = Status;
                // A zero status word means no flag is set and is reported as the fixed word
                // "Ready".
                if (intStatus == 0)
                    return "Ready";

                // Each flag adds a fixed English label, in the order of the tests below; the
                // culture only picks the separator. For example, Busy plus Paused under a culture
                // whose list separator is "," gives "Busy, Paused".
                StringList objStatuses = new StringList();

                if ((intStatus & EPrinterStatus.Busy) == EPrinterStatus.Busy)
                    objStatuses.Add("Busy");
                if ((intStatus & EPrinterStatus.DoorOpen) == EPrinterStatus.DoorOpen)
                    objStatuses.Add("Door Open");
                if ((intStatus & EPrinterStatus.Error) == EPrinterStatus.Error)
                    objStatuses.Add("Error");
                if ((intStatus & EPrinterStatus.Initializing) == EPrinterStatus.Initializing)
                    objStatuses.Add("Initializing");
                if ((intStatus & EPrinterStatus.IoActive) == EPrinterStatus.IoActive)
                    objStatuses.Add("IO Active");
                if ((intStatus & EPrinterStatus.ManualFeed) == EPrinterStatus.ManualFeed)
                    objStatuses.Add("Manual Feed");
                if ((intStatus & EPrinterStatus.NoToner) == EPrinterStatus.NoToner)
                    objStatuses.Add("No Toner");
                if ((intStatus & EPrinterStatus.NotAvailable) == EPrinterStatus.NotAvailable)
                    objStatuses.Add("Not Available");
                if ((intStatus & EPrinterStatus.Offline) == EPrinterStatus.Offline)
                    objStatuses.Add("Offline");
                if ((intStatus & EPrinterStatus.OutOfMemory) == EPrinterStatus.OutOfMemory)
                    objStatuses.Add("Out of memory");
                if ((intStatus & EPrinterStatus.OutputBinFull) == EPrinterStatus.OutputBinFull)
                    objStatuses.Add("Output bin full");
                if ((intStatus & EPrinterStatus.PagePunt) == EPrinterStatus.PagePunt)
                    objStatuses.Add("Page punt");
                if ((intStatus & EPrinterStatus.PaperJam) == EPrinterStatus.PaperJam)
                    objStatuses.Add("Paper Jam");
                if ((intStatus & EPrinterStatus.PaperOut) == EPrinterStatus.PaperOut)
                    objStatuses.Add("Paper out");
                if ((intStatus & EPrinterStatus.PaperProblem) == EPrinterStatus.PaperProblem)
                    objStatuses.Add("PaperProblem");
                if ((intStatus & EPrinterStatus.Paused) == EPrinterStatus.Paused)
                    objStatuses.Add("Paused");
                if ((intStatus & EPrinterStatus.PendingDeletion) == EPrinterStatus.PendingDeletion)
                    objStatuses.Add("Pending deletion");
                if ((intStatus & EPrinterStatus.Printing) == EPrinterStatus.Printing)
                    objStatuses.Add("Printing");
                if ((intStatus & EPrinterStatus.Processing) == EPrinterStatus.Processing)
                    objStatuses.Add("Processing");
                if ((intStatus & EPrinterStatus.TonerLow) == EPrinterStatus.TonerLow)
                    objStatuses.Add("Toner low");
                if ((intStatus & EPrinterStatus.UserIntervention) == EPrinterStatus.UserIntervention)
                    objStatuses.Add("User intervention");
                if ((intStatus & EPrinterStatus.Waiting) == EPrinterStatus.Waiting)
                    objStatuses.Add("Waiting");
                if ((intStatus & EPrinterStatus.WarmingUp) == EPrinterStatus.WarmingUp)
                    objStatuses.Add("WarmingUp");

                // If the status is nonzero but none of the tested flags is set, the list stays
                // empty and control falls through to return null.
                if (objStatuses.Count > 0)
                {
                    var strSeparator = objCulture.TextInfo.ListSeparator;
                    return StringUtility.Join(objStatuses, strSeparator + " ");
                }
            }
            return null;
        }

        /// <returns>The description for the printer.</returns>
        public String StatusDescription => GetStatusDescription(CultureInfo.CurrentCulture);

        /// <returns>The description for the printer.</returns>
        public String GetStatusDescription(CultureInfo objCulture)
        {
            lock (m_objLock)
            {
                // Joins "Default" and the status text with the culture's list separator and a
                // space. For example, a default printer with status Paused gives "Default,
                // Paused"; a non-default ready printer gives "Ready".
                StringBuilder objBuilder = new StringBuilder();
                var strSeparator = objCulture.TextInfo.ListSeparator;
                // IsDefault does not force Load; it may ask PrinterUtility directly when the queue
                // record has not been read yet.
                var bIsDefault = IsDefault;
                if (bIsDefault)
                {
                    objBuilder.Append("Default");
                }

                // StatusText runs a fresh level-6 query. When it is null, the result is "Default"
                // for the default printer and an empty string otherwise, never null.
                String strStatus = StatusText;
                if (!String.IsNullOrEmpty(strStatus))
                {
                    if (objBuilder.Length > 0)
                    {
                        objBuilder.Append(strSeparator);
                        objBuilder.Append(" ");
                    }
                    objBuilder.Append(strStatus);
                }
                return objBuilder.ToString();
            }
        }

        #endregion Public Methods

        #region Public Properties

        public String ServerName
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strServerName;
                }
            }
        }

        public String ShareName
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strShareName;
                }
            }
        }

        public String PortName
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strPortName;
                }
            }
        }

        public String DriverName
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strDriverName;
                }
            }
        }

        public String Comment
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strComment;
                }
            }
        }

        public String Location
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strLocation;
                }
            }
        }

        /// <summary>
        /// Returns the first of Location, PortName and ServerName that has non-blank text, treating
        /// whitespace-only values as missing, or null if all three are blank. For example, an empty
        /// Location with port "LPT1:" gives "LPT1:".
        /// </summary>
        public String Where
        {
            get
            {
                lock (m_objLock)
                {
                    // Each property getter called here runs Load, but only the first call does the
                    // spooler query; the lock is reentrant, so these nested reads do not block.
                    if (!String.IsNullOrWhiteSpace(Location))
                        return Location;

                    if (!String.IsNullOrWhiteSpace(PortName))
                        return PortName;

                    if (!String.IsNullOrWhiteSpace(ServerName))
                        return ServerName;
                }
                return null;
            }
        }

        public String SeparatorPageFilename
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strSeparatorPageFilename;
                }
            }
        }

        public String PrintProcessor
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strPrintProcessor;
                }
            }
        }

        public String DataType
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strDataType;
                }
            }
        }

        public String Parameters
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_strParameters;
                }
            }
        }

        public Int32 Priority
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_intPriority;
                }
            }
        }

        public Int32 DefaultPriority
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return m_intDefaultPriority;
                }
            }
        }

        public Boolean IsQueued
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    // Each attribute getter from here on masks m_intAttributes with a single
                    // PRINTER_ATTRIBUTE flag, so its answer reflects the last level-2 query until
                    // Refresh clears the bits.
                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_QUEUED) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_QUEUED;
                }
            }
        }

        public Boolean IsDirect
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_DIRECT) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_DIRECT;
                }
            }
        }

        /// <summary>
        /// Unlike the other attribute getters, this one does not force Load: if the queue record is
        /// already loaded it tests the DEFAULT bit, and otherwise it asks PrinterUtility by name
        /// without running the level-2 query.
        /// </summary>
        public Boolean IsDefault
        {
            get
            {
                lock (m_objLock)
                {
                    if (IsLoaded)
                    {
                        return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_DEFAULT) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_DEFAULT;
                    }
                    return PrinterUtility.IsDefaultPrinter(PrinterName);
                }
            }
        }

        public Boolean IsShared
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_SHARED) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_SHARED;
                }
            }
        }

        public Boolean IsNetwork
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_NETWORK) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_NETWORK;
                }
            }
        }

        public Boolean IsLocal
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_LOCAL) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_LOCAL;
                }
            }
        }

        public Boolean DevQueryPrintEnabled
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_ENABLE_DEVQ) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_ENABLE_DEVQ;
                }
            }
        }

        public Boolean ShouldKeepPrintedJobs
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_KEEPPRINTEDJOBS) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_KEEPPRINTEDJOBS;
                }
            }
        }

        public Boolean ShouldDoCompleteFirst
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_DO_COMPLETE_FIRST) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_DO_COMPLETE_FIRST;
                }
            }
        }

        public Boolean WorkOffline
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_WORK_OFFLINE) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_WORK_OFFLINE;
                }
            }
        }

        public Boolean IsBiDirectionalCommunicationEnabled
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_ENABLE_BIDI) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_ENABLE_BIDI;
                }
            }
        }

        public Boolean RawOnly
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_RAW_ONLY) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_RAW_ONLY;
                }
            }
        }

        public Boolean IsPublished
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_PUBLISHED) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_PUBLISHED;
                }
            }
        }

        public Boolean IsFax
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_FAX) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_FAX;
                }
            }
        }

        public Boolean IsRedirectedTerminalServerPrinter
        {
            get
            {
                lock (m_objLock)
                {
                    // NOTE: ensure the info has been loaded.
                    Load();

                    return (m_intAttributes & NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_TS) == NativeMethods.PRINTER_ATTRIBUTE_FLAGS.PRINTER_ATTRIBUTE_TS;
                }
            }
        }

        /// <summary>
        /// Cached after the first check. Reading PortName here triggers Load, so this can also
        /// cause the level-2 query.
        /// </summary>
        public bool IsValid
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_bIsValid == null)
                    {
                        // The result is kept until Refresh; a printer that becomes valid or
                        // invalid later is not seen until then.
                        m_bIsValid = PrinterUtility.IsValid(
                            PrinterName,
                            PortName);
                    }

                    return m_bIsValid.Value;
                }
            }
        }

        /// <summary>
        /// This and the following Supports* getters without their own cache all read
        /// SupportedHDevModeFields, which is itself cached, so they cost one query in total.
        /// </summary>
        public bool SupportsCopies
        {
            get
            {
                lock (m_objLock)
                {
                    return (SupportedHDevModeFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_COPIES) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_COPIES;
                }
            }
        }

        public bool SupportsOrientation
        {
            get
            {
                lock (m_objLock)
                {
                    return (SupportedHDevModeFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_ORIENTATION) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_ORIENTATION;
                }
            }
        }

        /// <summary>
        /// Cached answer to whether custom forms can be used: always false for network printers,
        /// otherwise false unless DM_FORMNAME is supported and the native check agrees.
        /// </summary>
        public bool SupportsCustomPaperSizes
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_bSupportsForms == null)
                    {
                        // Set to false before the checks so every path that skips the native call
                        // still caches a definite answer.
                        m_bSupportsForms = false;

                        // IsNetwork triggers Load, so this getter can run the level-2 query as
                        // well as the DEVMODE field query.
                        if (!IsNetwork)
                        {
                            // Check to see whether the printer properties contains the DM_FORM field.
                            // Since some network printers are returning a TRUE so we double check this first to see if this is a local printer.
                            if ((SupportedHDevModeFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_FORMNAME) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_FORMNAME)
                            {
                                m_bSupportsForms = NativeMethods.SupportsCustomPaperSizes(PrinterName, PortName);
                            }
                        }
                    }

                    return m_bSupportsForms.Value;
                }
            }
        }

        /// <summary>
        /// Needs both the paper-width and paper-length bits; a driver reporting only one of them
        /// gives false.
        /// </summary>
        public bool SupportsCustomPaperSize
        {
            get
            {
                lock (m_objLock)
                {
                    return (SupportedHDevModeFields & (NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH | NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH)) == (NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH | NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH);
                }
            }
        }

        public bool SupportsPrinterResolution
        {
            get
            {
                lock (m_objLock)
                {
                    // Unlike SupportsCustomPaperSize, either bit is enough here: the result is
                    // true when DM_PRINTQUALITY or DM_YRESOLUTION is supported.
                    return (SupportedHDevModeFields & (NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY | NativeMethods.DEVMODE_FIELD_FLAGS.DM_YRESOLUTION)) != 0;
                }
            }
        }

        public bool SupportsPaperSource
        {
            get
            {
                lock (m_objLock)
                {
                    return (SupportedHDevModeFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE;
                }
            }
        }

        /// <summary>
        /// Cached combination of two checks: PrinterUtility's answer is kept only when DM_COLLATE
        /// is among the supported DEVMODE fields, otherwise false is cached.
        /// </summary>
        public bool SupportsCollate
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_bSupportsCollate == null)
                    {
                        // PrinterUtility is asked first even when DM_COLLATE turns out to be
                        // missing, so both queries always run on the first read.
                        m_bSupportsCollate = PrinterUtility.SupportsCollate(
                            PrinterName,
                            PortName);
                        // For example, PrinterUtility returning true with DM_COLLATE absent caches
                        // false; with DM_COLLATE present the cached value is PrinterUtility's
                        // answer unchanged.
                        m_bSupportsCollate = (
                            (SupportedHDevModeFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLLATE) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLLATE
                            ? m_bSupportsCollate
                            : false);
                    }

                    return m_bSupportsCollate.Value;
                }
            }
        }

        /// <summary>
        /// Same two-step check as SupportsCollate, using DM_DUPLEX as the gate on PrinterUtility's
        /// answer.
        /// </summary>
        public bool SupportsDuplex
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_bSupportsDuplex == null)
                    {
                        m_bSupportsDuplex = PrinterUtility.SupportsDuplex(
                            PrinterName,
                            PortName);
                        m_bSupportsDuplex = (
                            (SupportedHDevModeFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_DUPLEX) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_DUPLEX
                            ? m_bSupportsDuplex
                            : false);
                    }

                    return m_bSupportsDuplex.Value;
                }
            }
        }

        /// <summary>
        /// Same two-step check as SupportsCollate, using DM_COLOR as the gate on PrinterUtility's
        /// answer.
        /// </summary>
        public bool SupportsColor
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_bSupportsColor == null)
                    {
                        m_bSupportsColor = PrinterUtility.SupportsColor(
                            PrinterName,
                            PortName);
                        m_bSupportsColor = (
                            (SupportedHDevModeFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLOR) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLOR
                            ? m_bSupportsColor
                            : false);
                    }

                    return m_bSupportsColor.Value;
                }
            }
        }

        /// <summary>
        /// Cached on first read from PrinterUtility; reading PortName triggers Load.
        /// </summary>
        public int DriverExtra
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_intDriverExtra == null)
                    {
                        m_intDriverExtra = PrinterUtility.GetHDevModeDriverExtra(
                            PrinterName,
                            PortName);
                    }

                    return m_intDriverExtra.Value;
                }
            }
        }

        /// <summary>
        /// Cached on first read from PrinterUtility and kept until Refresh.
        /// </summary>
        public int HDevModeSize
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_intHDevModeSize == null)
                    {
                        m_intHDevModeSize = PrinterUtility.GetHDevModeSize(
                            PrinterName,
                            PortName);
                    }

                    return m_intHDevModeSize.Value;
                }
            }
        }

        /// <summary>
        /// Shared basis for the DEVMODE-based Supports* getters; one PrinterUtility query is reused
        /// by all of them until Refresh.
        /// </summary>
        public NativeMethods.DEVMODE_FIELD_FLAGS SupportedHDevModeFields
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_intSupportedHDevModeFields == null)
                    {
                        m_intSupportedHDevModeFields = PrinterUtility.GetSupportedHDevModeFields(
                            PrinterName,
                            PortName);
                    }

                    return m_intSupportedHDevModeFields.Value;
                }
            }
        }

        /// <summary>
        /// Cached on first read from PrinterUtility and kept until Refresh.
        /// </summary>
        public int LandscapeAngle
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_intLandscapeAngle == null)
                    {
                        m_intLandscapeAngle = PrinterUtility.GetLandscapeAngle(
                            PrinterName,
                            PortName);
                    }

                    return m_intLandscapeAngle.Value;
                }
            }
        }

        /// <summary>
        /// Cached on first read from PrinterUtility; see DefaultMaximumCopies for the attribute
        /// value.
        /// </summary>
        [DefaultValue(DefaultMaximumCopies)]
        public Int16 MaximumCopies
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_intMaximumCopies == null)
                    {
                        m_intMaximumCopies = PrinterUtility.GetMaximumCopies(
                            PrinterName,
                            PortName);
                    }

                    return m_intMaximumCopies.Value;
                }
            }
        }

        /// <summary>
        /// Cached on first read; used by GetMaximumPaperSizeText.
        /// </summary>
        public ScaleUnitSizeF MaximumPaperSize
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_objMaximumPaperSize == null)
                    {
                        m_objMaximumPaperSize = PrinterUtility.GetMaximumPaperSize(
                            PrinterName,
                            PortName
                            );
                    }

                    return m_objMaximumPaperSize;
                }
            }
        }

        public ScaleUnitSizeF MinimumPaperSize
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_objMinimumPaperSize == null)
                    {
                        m_objMinimumPaperSize = PrinterUtility.GetMinimumPaperSize(
                            PrinterName,
                            PortName
                            );
                    }

                    return m_objMinimumPaperSize;
                }
            }
        }

        /// <summary>
        /// Formats the maximum paper size in intUnit. When PaperSizeF.TryGetPaperSize finds an
        /// entry in PaperSizes that matches the maximum size in its unit, with
        /// objPrinterDpiProvider passed along for the match, that entry formats the text; otherwise
        /// the raw maximum size is formatted directly.
        /// </summary>
        public String GetMaximumPaperSizeText(CultureInfo objCulture, EScaleUnit intUnit, IDpiProvider objPrinterDpiProvider=null)
        {
            lock (m_objLock)
            {
                // Reading PaperSizes inside the lock may trigger its own query if the cache was
                // dropped by a form change.
                var objSize = MaximumPaperSize;
                if (PaperSizeF.TryGetPaperSize(PaperSizes, PaperKind.Custom, PaperKind.Custom, objPrinterDpiProvider, objSize.Size, objSize.Unit, out PrinterPaperSizeF objPaperSize))
                {
                    return objPaperSize.GetSizeCeilingString(objCulture, intUnit);
                }
                return objSize.GetSizeCeilingString(objCulture, intUnit);
            }
        }

        /// <summary>
        /// Cached until a form change, the properties dialog or Refresh drops it; the next read
        /// then queries again.
        /// </summary>
        public PrinterPaperSizeFCollection PaperSizes
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_objPaperSizes == null)
                    {
                        m_objPaperSizes = PrinterUtility.GetPaperSizes(
                            PrinterName,
                            PortName
                            );
                    }

                    return m_objPaperSizes;
                }
            }
        }

        /// <summary>
        /// Loaded by printer name only, unlike the other capability lists, which also pass the port
        /// name.
        /// </summary>
        public PrinterFormPaperSizeFCollection Forms
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_objForms == null)
                    {
                        m_objForms = PrinterUtility.GetForms(PrinterName);
                    }

                    return m_objForms;
                }
            }
        }

        /// <summary>
        /// True only when exactly one form was added. A null form is skipped by AddForms, so the
        /// result is false with an error code of 0.
        /// </summary>
        public bool AddForm(PrinterFormPaperSizeF objForm, out int intOutLastWin32Error)
        {
            return AddForms(new PrinterFormPaperSizeF[] { objForm }, out intOutLastWin32Error) == 1;
        }

        /// <summary>
        /// Adds forms in list order and stops at the first native failure, returning how many were
        /// added before it. Null entries are skipped and not counted; for example, [A, null, B]
        /// with B failing returns 1. An empty list returns 0 without opening the printer.
        /// </summary>
        public int AddForms(IList<PrinterFormPaperSizeF> objForms, out int intOutLastWin32Error)
        {
            // Stays 0 when nothing fails; after a failure it holds what NativeMethods.AddForm
            // wrote for the failing form.
            intOutLastWin32Error = 0;

            if (objForms.Count > 0)
            {
                lock (m_objLock)
                {
                    // Taken inside m_objLock, so every form method acquires the two locks in the
                    // same order.
                    lock (PrinterLock)
                    {
                        // Opened with use access for the whole batch; the finally block closes it
                        // even when the loop breaks or throws.
                        var hPrinter = OpenPrinter(
                            PrinterName,
                            PRINTER_ACCESS.USE);
                        try
                        {
                            int intCount = 0;
                            for (int i = 0; i < objForms.Count; i++)
                            {
                                var objForm = objForms[i];
                                if (objForm != null)
                                {
                                    var formInfo1W = objForm.ToFormInfo1W();
                                    if (!NativeMethods.AddForm(
                                        hPrinter,
                                        1,
                                        ref formInfo1W,
                                        ref intOutLastWin32Error
                                        ))
                                    {
                                        // Forms already added stay added and stay in the cache;
                                        // only the count before the failure is returned.
                                        break;
                                    }

                                    // A loaded Forms cache gets the new form directly, so it
                                    // matches the spooler without reloading every form; an empty
                                    // cache reads the new form with the rest on the next load.
                                    m_objForms?.AddReadOnly(
                                        objForm
                                        );

                                    intCount++;
                                }
                            }

                            // The paper-size cache is dropped only when at least one form changed;
                            // the forms cache is kept because it was already updated above.
                            if (intCount > 0)
                            {
                                RefreshPaperSizesInternal();
                            }
                            return intCount;
                        }
                        finally
                        {
                            // The check skips ClosePrinter when no handle was obtained.
                            if (hPrinter != IntPtr.Zero)
                            {
                                ClosePrinter(hPrinter);
                                hPrinter = IntPtr.Zero;
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// True only when exactly one form was deleted; a null or empty name is skipped by
        /// DeleteForms, so the result is false with an error code of 0.
        /// </summary>
        public bool DeleteForm(string strFormName, out int intOutLastWin32Error)
        {
            return DeleteForms(new String[] { strFormName }, out intOutLastWin32Error) == 1;
        }

        /// <summary>
        /// Deletes by name in list order, skipping null or empty names and stopping at the first
        /// native failure; returns how many were deleted before it. An empty list returns 0 without
        /// opening the printer.
        /// </summary>
        public int DeleteForms(IList<String> objFormNames, out int intOutLastWin32Error)
        {
            intOutLastWin32Error = 0;

            if (objFormNames.Count > 0)
            {
                lock (m_objLock)
                {
                    lock (PrinterLock)
                    {
                        var hPrinter = OpenPrinter(
                            PrinterName,
                            PRINTER_ACCESS.USE);
                        try
                        {
                            int intCount = 0;
                            for (int i = 0; i < objFormNames.Count; i++)
                            {
                                var strFormName = objFormNames[i];
                                if (!String.IsNullOrEmpty(strFormName))
                                {
                                    if (!NativeMethods.DeleteForm(
                                        hPrinter,
                                        strFormName,
                                        out intOutLastWin32Error))
                                    {
                                        break;
                                    }

                                    // Unlike AddForms, this goes through the Forms property. If
                                    // the cache was empty, that read loads the list after the
                                    // delete, and the removal is skipped when the name is not
                                    // found.
                                    var intIndex = Forms.IndexOf(strFormName);
                                    if (intIndex >= 0)
                                    {
                                        Forms.RemoveAtReadOnly(intIndex);
                                    }

                                    intCount++;
                                }
                            }

                            // Drops the paper-size cache only when at least one form was deleted.
                            if (intCount > 0)
                            {
                                RefreshPaperSizesInternal();
                            }
                            return intCount;
                        }
                        finally
                        {
                            if (hPrinter != IntPtr.Zero)
                            {
                                ClosePrinter(hPrinter);
                                hPrinter = IntPtr.Zero;
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// True only when exactly one form was updated; a null form is skipped, giving false with
        /// an error code of 0.
        /// </summary>
        public bool SetForm(PrinterFormPaperSizeF objForm, out int intOutLastWin32Error)
        {
            return SetForms(new PrinterFormPaperSizeF[] { objForm }, out intOutLastWin32Error) == 1;
        }

        /// <summary>
        /// Updates forms in list order, each identified by its Name, stops at the first native
        /// failure and returns how many were updated before it.
        /// </summary>
        public int SetForms(IList<PrinterFormPaperSizeF> objForms, out int intOutLastWin32Error)
        {
            intOutLastWin32Error = 0;

            if (objForms.Count > 0)
            {
                lock (m_objLock)
                {
                    lock (PrinterLock)
                    {
                        var hPrinter = OpenPrinter(
                            PrinterName,
                            PRINTER_ACCESS.USE);
                        try
                        {
                            int intCount = 0;
                            for (int i = 0; i < objForms.Count; i++)
                            {
                                var objForm = objForms[i];
                                if (objForm != null)
                                {
                                    var formInfo1W = objForm.ToFormInfo1W();
                                    // The form's own name selects which spooler form is replaced,
                                    // so a form whose name does not exist on the printer fails
                                    // here and ends the batch.
                                    if (!NativeMethods.SetForm(
                                        hPrinter,
                                        objForm.Name,
                                        1,
                                        ref formInfo1W,
                                        ref intOutLastWin32Error
                                        ))
                                    {
                                        break;
                                    }

                                    // Reading Forms may load the list from the spooler; when a
                                    // cached entry with the same name exists, it takes the new
                                    // values through Apply, so callers holding that entry see the
                                    // change.
                                    if (Forms.TryGetValue(
                                        objForm.Name,
                                        out PrinterFormPaperSizeF objOwningForm))
                                    {
                                        objOwningForm.Apply(objForm);
                                    }

                                    intCount++;
                                }
                            }

                            // Drops the paper-size cache only when at least one form was updated.
                            if (intCount > 0)
                            {
                                RefreshPaperSizesInternal();
                            }
                            return intCount;
                        }
                        finally
                        {
                            if (hPrinter != IntPtr.Zero)
                            {
                                ClosePrinter(hPrinter);
                                hPrinter = IntPtr.Zero;
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Cached on first read from PrinterUtility; Refresh clears it, but form changes do not.
        /// </summary>
        public PrinterPaperSourceCollection PaperSources
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_objPaperSources == null)
                    {
                        m_objPaperSources = PrinterUtility.GetPaperSources(
                            PrinterName,
                            PortName
                            );
                    }

                    return m_objPaperSources;
                }
            }
        }

        /// <summary>
        /// Cached on first read from PrinterUtility; Refresh clears it, but form changes do not.
        /// </summary>
        public PrinterDeviceResolutionCollection PrinterResolutions
        {
            get
            {
                lock (m_objLock)
                {
                    if (m_objPrinterResolutions == null)
                    {
                        m_objPrinterResolutions = PrinterUtility.GetPrinterResolutions(
                            PrinterName,
                            PortName
                            );
                    }

                    return m_objPrinterResolutions;
                }
            }
        }

        /// <summary>
        /// Clears every cache, resets the loaded flag and disposes the driver, so the next getter
        /// queries the spooler again. The printer name and manager are kept.
        /// </summary>
        public void Refresh()
        {
            lock (m_objLock)
            {
                m_bIsValid = null;
                m_bSupportsDuplex = null;
                m_bSupportsCollate = null;
                m_bSupportsColor = null;
                m_intLandscapeAngle = null;
                m_intMaximumCopies = null;
                m_intDriverExtra = null;
                m_intHDevModeSize = null;
                m_intSupportedHDevModeFields = null;
                m_objMaximumPaperSize = null;
                m_objMinimumPaperSize = null;
                m_strServerName = null;
                m_strShareName = null;
                m_strPortName = null;
                m_strDriverName = null;
                m_strComment = null;
                m_strLocation = null;
                m_strSeparatorPageFilename = null;
                m_strPrintProcessor = null;
                m_strDataType = null;
                m_strParameters = null;
                m_intPriority = 0;
                m_intDefaultPriority = 0;
                m_intAttributes = 0;
                // Reset under the same lock that Load holds, so a Load running on another thread
                // cannot mark stale fields as loaded after this point.
                SafeSignal.Set(ref m_bIsPrinterInfoLoaded, false);
                m_objPaperSources = null;
                m_objPrinterResolutions = null;
                // The driver is disposed before being dropped; a new one is made by the next
                // Driver read.
                if (m_objDriver != null)
                {
                    m_objDriver.Dispose();
                    m_objDriver = null;
                }
                // These helpers take m_objLock again, which the reentrant lock allows.
                RefreshPaperSizesInternal();
                RefreshFormsInternal();
            }
        }

        /// <summary>
        /// Also called by ShowProperties after the dialog returns OK; the next Forms read reloads
        /// the list.
        /// </summary>
        private void RefreshFormsInternal()
        {
            lock (m_objLock)
            {
                m_objForms = null;
            }
        }

        /// <summary>
        /// Called by the form methods, ShowProperties and Refresh; the next PaperSizes read queries
        /// again.
        /// </summary>
        private void RefreshPaperSizesInternal()
        {
            lock (m_objLock)
            {
                m_objPaperSizes = null;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Callers in this class free the returned handle with FreeDevMode when they are done with
        /// it.
        /// </summary>
        public IntPtr GetHDevMode()
        {
            lock (m_objLock)
            {
                return GetPrinterHDevMode(PrinterName);
            }
        }

        /// <summary>
        /// Forwards to SetPrinterHDevMode under the lock. Cached capability values are not cleared
        /// here; call Refresh to read them again.
        /// </summary>
        public void SetHDevMode(IntPtr hDevMode, bool bGetNewValue)
        {
            lock (m_objLock)
            {
                SetPrinterHDevMode(
                    PrinterName,
                    hDevMode,
                    bGetNewValue
                    );
            }
        }

        /// <summary>
        /// Reading DriverName triggers Load, so this can run the level-2 query before the context
        /// is created.
        /// </summary>
        public PrinterDeviceContext CreateDeviceContext(IntPtr hDevMode)
        {
            return PrinterDeviceContext.CreateDeviceContext(DriverName, PrinterName, hDevMode);
        }

        public PrinterDeviceContext CreateDeviceContext()
        {
            // The DEVMODE handle is freed after the context is created, whether creation succeeds
            // or throws.
            IntPtr hDevMode = GetHDevMode();
            try
            {
                return CreateDeviceContext(hDevMode);
            }
            finally
            {
                if (hDevMode != IntPtr.Zero)
                {
                    FreeDevMode(hDevMode);
                    hDevMode = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Reading DriverName triggers Load, so this can run the level-2 query before the context
        /// is created.
        /// </summary>
        public PrinterDeviceContext CreateInformationContext(IntPtr hDevMode)
        {
            return PrinterDeviceContext.CreateInformationContext(DriverName, PrinterName, hDevMode);
        }

        public PrinterDeviceContext CreateInformationContext()
        {
            // As in CreateDeviceContext, the handle is freed whether or not creation succeeds.
            IntPtr hDevMode = GetHDevMode();
            try
            {
                return CreateInformationContext(hDevMode);
            }
            finally
            {
                if (hDevMode != IntPtr.Zero)
                {
                    FreeDevMode(hDevMode);
                    hDevMode = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Delegates to the owning manager; returns false with a null image when there is no
        /// manager, as after Dispose, or when the manager finds no icon.
        /// </summary>
        public bool TryGetPrinterIcon(out Image objOutPrinterIcon)
        {
            lock (m_objLock)
            {
                if (PrinterManager != null && PrinterManager.TryGetPrinterIcon(
                    this,
                    out objOutPrinterIcon))
                    return true;
            }

            objOutPrinterIcon = null;
            return false;
        }

        /// <summary>
        /// Uses the server named in the queue record, or the local print server when that name is
        /// null or empty. Both returned objects are disposable and belong to the caller.
        /// </summary>
        public PrintServer GetPrintServer()
        {
            lock (m_objLock)
            {
                var strServerName = ServerName;
                if (!String.IsNullOrEmpty(strServerName))
                {
                    return new PrintServer(strServerName);
                }
            }
            return new LocalPrintServer();
        }

        /// <summary>
        /// Shows the driver's properties dialog on a DEVMODE taken from the page settings. On OK
        /// the forms and paper-size caches are dropped and both settings objects take every field
        /// from the edited DEVMODE; on cancel nothing changes. The handle is freed in all cases.
        /// </summary>
        public DialogResult ShowProperties(IWin32Window objOwner, DocumentPrinterSettings objDocumentSettings, DocumentPagePrinterSettings objPageSettings)
        {
            // A null owner gives a zero window handle.
            var hWndOwner = objOwner != null ? objOwner.Handle : IntPtr.Zero;

            var hDevMode = objPageSettings.GetHDevMode();
            try
            {
                if (ShowPrinterProperties(hWndOwner, PrinterName, hDevMode))
                {
                    RefreshPaperSizesInternal();
                    RefreshFormsInternal();

                    // The mask ~0 sets every bit, so ApplyFrom takes all DEVMODE fields rather
                    // than a chosen subset.
                    objDocumentSettings.ApplyFrom(hDevMode, unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)~0));
                    objPageSettings.ApplyFrom(hDevMode, unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)~0));

                    return DialogResult.OK;
                }
            }
            finally
            {
                if (hDevMode != IntPtr.Zero)
                {
                    FreeDevMode(hDevMode);
                    hDevMode = IntPtr.Zero;
                }
            }

            return DialogResult.Cancel;
        }

        #endregion Public Methods

        #region Base Class Member Overrides

        /// <summary>
        /// Hashes the name without regard to case, matching Equals. After Dispose the name is null,
        /// so the object falls back to the base hash.
        /// </summary>
        public override Int32 GetHashCode()
        {
            lock (m_objLock)
            {
                if (!String.IsNullOrEmpty(PrinterName))
                {
                    return StringComparer.OrdinalIgnoreCase.GetHashCode(PrinterName);
                }
            }

            return base.GetHashCode();
        }

        /// <summary>
        /// Matches printers by name without regard to case. Two printers whose names are both null,
        /// as after Dispose, compare equal because String.Equals treats two nulls as equal.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if (obj is Printer objPrinter)
            {
                if (ReferenceEquals(this, objPrinter))
                    return true;

                // The other printer's name is read, taking and releasing its lock, before this
                // one's lock is taken, so the two locks are never held at the same time.
                var strOtherName = objPrinter.PrinterName;
                lock (m_objLock)
                {
                    if (String.Equals(
                        PrinterName,
                        strOtherName,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the printer name, which is null after Dispose.
        /// </summary>
        public override String ToString()
        {
            lock (m_objLock)
            {
                return PrinterName;
            }
        }

        #endregion Base Class Member Overrides

        #region Disposable Pattern

        /// <summary>
        /// On explicit disposal, Refresh disposes the driver and clears every cache, then the name
        /// and manager are set to null, so PrinterName and ToString return null afterwards and
        /// TryGetPrinterIcon returns false. The base Dispose runs on every call.
        /// </summary>
        protected override void Dispose(Boolean bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    lock (m_objLock)
                    {
                        Refresh();

                        m_strPrinterName = null;
                        m_objPrinterManager = null;
                    }
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion Disposable Pattern
    }
}
