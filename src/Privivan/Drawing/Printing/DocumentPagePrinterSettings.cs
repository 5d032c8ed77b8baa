/*
 * Holds one document page's print settings (colour, orientation, paper size, paper source and
 * resolution) and converts them to and from a Win32 DEVMODE block. The ApplyTo methods write these
 * values into a DEVMODE and the ApplyFrom methods read them back. Both act only on fields that are
 * named in the flags argument and also marked in the block's dmFields. GetHDevMode takes the
 * printer's DEVMODE, writes the document-wide settings and then these page settings into it, and
 * pushes the result to the printer. The device context, information context and hard margin
 * methods build on that block and free it once used. Most methods run under one instance lock.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Privivan.Collections;
using Privivan.Windows.Win32;

namespace Privivan.Drawing.Printing
{
    public sealed class DocumentPagePrinterSettings
    {
        public const bool DefaultUseColor = true;
        public const bool DefaultLandscape = false;

        /// <summary>
        /// Monitor locks are reentrant, so methods here can call each other while holding this lock
        /// without deadlocking, as GetHDevMode does into ApplyTo and GetPaperBounds into PaperSize.
        /// The auto-properties UseColor, Orientation, PaperSource and PrinterResolution are read
        /// and written without it.
        /// </summary>
        readonly object m_objLock = new object();

        public DocumentPagePrinterSettings(DocumentPrinterSettings objDocumentPrinterSettings)
        {
            DocumentPrinterSettings = objDocumentPrinterSettings;
        }

        /// <summary>
        /// Assigned only by the constructor. Several methods check it for null and then either
        /// throw InvalidOperationException or do nothing.
        /// </summary>
        public DocumentPrinterSettings DocumentPrinterSettings { get; private set; }
        /// <summary>
        /// Null until a paper size is assigned or read from a DEVMODE. ApplyTo skips every paper
        /// field while it is null.
        /// </summary>
        PrinterPaperSizeF m_objPaperSize;

        public bool UseColor { get; set; } = DefaultUseColor;
        public EPaperOrientation Orientation { get; set; }
        public PrinterPaperSizeF PaperSize
        {
            get
            {
                lock (m_objLock)
                {
                    return m_objPaperSize;
                }
            }
            // Assigning the current value does nothing. Otherwise a printer must be set, or
            // ArgumentException is thrown. A size found in the printer's list is stored as given.
            // Any other size is matched against that list by raw kind, kind, size and unit, and
            // the size the match returns is stored in its place. With no match,
            // ArgumentOutOfRangeException is thrown and the old size stays.
            set
            {
                lock (m_objLock)
                {
                    if (m_objPaperSize != value)
                    {
                        Printer objPrinter = DocumentPrinterSettings.Printer;
                        if (objPrinter != null)
                        {
                            if (!objPrinter.PaperSizes.Contains(value))
                            {
                                if (!PaperSizeF.TryGetPaperSize(objPrinter.PaperSizes, value.RawKind, value.Kind, null, value.Size, value.Unit, out PrinterPaperSizeF objPaperSize))
                                {
                                    throw new ArgumentOutOfRangeException("value");
                                }
                                m_objPaperSize = objPaperSize;
                                return;
                            }
                            m_objPaperSize = value;
                            return;
                        }
                        throw new ArgumentException("Printer has not been set!", "value");
                    }
                }
            }
        }
        public PrinterPaperSource PaperSource { get; set; }
        public PrinterDeviceResolution PrinterResolution { get; set; }

        /// <summary>
        /// Copies every setting into a new instance bound to another document printer settings
        /// object. The paper size is copied straight into the field, so it is not checked against
        /// the new owner's printer the way the PaperSize setter would check it.
        /// </summary>
        public DocumentPagePrinterSettings Clone(DocumentPrinterSettings objPrinterSettings)
        {
            lock (m_objLock)
            {
                return new DocumentPagePrinterSettings(objPrinterSettings)
                {
                    UseColor = this.UseColor,
                    Orientation = this.Orientation,
                    m_objPaperSize = m_objPaperSize,
                    PaperSource = this.PaperSource,
                    PrinterResolution = this.PrinterResolution,
                };
            }
        }

        public ScaleUnitRectangleF GetPaperBounds()
        {
            lock (m_objLock)
            {
                return GetPaperBounds(this.Orientation);
            }
        }

        /// <summary>
        /// Delegates to the current paper size, so a paper size has to be set before this is
        /// called. The parameterless overload passes the stored Orientation.
        /// </summary>
        public ScaleUnitRectangleF GetPaperBounds(EPaperOrientation intOrientation)
        {
            lock (m_objLock)
            {
                return PaperSize.GetPaperBounds(intOrientation);
            }
        }

        /// <summary>Gets the physical paper margins of the document printer settings's printer object.</summary>
        public PaperMarginsF GetHardPaperMargins(EScaleUnit intUnit)
        {
            lock (m_objLock)
            {
                DocumentPrinterSettings objDocumentPrinterSettings = DocumentPrinterSettings;
                if (objDocumentPrinterSettings != null)
                {
                    Printer objPrinter = objDocumentPrinterSettings.Printer;
                    if (objPrinter != null)
                    {
                        // Builds the merged DEVMODE (printer defaults, then document settings,
                        // then page settings) so the information context is created with this
                        // page's paper and orientation. The context is disposed and the block
                        // freed before the margins are returned.
                        IntPtr hDevMode = GetHDevMode(objPrinter);
                        try
                        {
                            using (PrinterDeviceContext objContext = objPrinter.CreateInformationContext(hDevMode))
                            {
                                return objContext.GetHardPaperMargins(intUnit);
                            }
                        }
                        finally
                        {
                            if (hDevMode != IntPtr.Zero)
                            {
                                NativeMethods.FreeDevMode(hDevMode);
                            }
                        }
                    }
                }
            }
            // Reached only when there is no document printer settings object or no printer.
            throw new InvalidOperationException();
        }

        /// <summary>Gets the printable area of the document printer settings's printer object.</summary>
        public ScaleUnitRectangleF GetPrintableArea(IDpiProvider objPrinterDpiProvider, EScaleUnit intUnit, PaperMarginsF objPaperMarginsInScaleUnits, EPaperOrientation intOrientation)
        {
            lock (m_objLock)
            {
                return PaperSize.GetPrintableArea(objPrinterDpiProvider, intUnit, objPaperMarginsInScaleUnits, intOrientation);
            }
        }

        public bool ApplyFrom(IntPtr hDevMode, NativeMethods.DEVMODE_FIELD_FLAGS intFields)
        {
            lock (m_objLock)
            {
                // With no fields requested, the pointer is never read and false is returned.
                if (intFields != 0)
                {
                    // Copies the native block into a managed DEVMODE. Reading settings from it
                    // never changes the block.
                    var objDevMode = System.Runtime.InteropServices.Marshal.PtrToStructure<NativeMethods.DEVMODE>(hDevMode);
                    return ApplyFrom(objDevMode, intFields);
                }
            }
            return false;
        }

        public bool ApplyFrom(in NativeMethods.DEVMODE objDevMode, NativeMethods.DEVMODE_FIELD_FLAGS intFields)
        {
            // Only fields that the DEVMODE marks valid in dmFields and that the caller requested
            // are applied. Example: dmFields holding DM_COLOR and DM_ORIENTATION, with intFields
            // set to DM_COLOR, applies colour only. When no field is left, the method returns
            // false and changes nothing.
            NativeMethods.DEVMODE_FIELD_FLAGS intRequestedFields = objDevMode.dmFields & intFields;
            if (intRequestedFields != 0)
            {
                lock (m_objLock)
                {
                    Printer objPrinter = DocumentPrinterSettings.Printer;
                    // Each step compares the new value with the current one before assigning it,
                    // so the method returns true only if at least one setting actually differed.
                    bool booChanged = false;

                    if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLOR) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLOR)
                    {
                        // Any dmColor other than DMCOLOR_COLOR counts as monochrome, and any
                        // dmOrientation other than DMORIENT_LANDSCAPE maps to Portrait.
                        bool booColor = objDevMode.dmColor == NativeMethods.DMCOLOR.DMCOLOR_COLOR;
                        booChanged |= (UseColor != booColor);
                        this.UseColor = booColor;
                    }

                    if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_ORIENTATION) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_ORIENTATION)
                    {
                        EPaperOrientation intOrientation = (objDevMode.dmOrientation == NativeMethods.DMORIENT.DMORIENT_LANDSCAPE) ? EPaperOrientation.Landscape : EPaperOrientation.Portrait;
                        booChanged |= (this.Orientation != intOrientation);
                        this.Orientation = intOrientation;
                    }

                    PrinterPaperSizeF objPaperSize = null;

                    if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERSIZE) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERSIZE)
                    {
                        // Looks the DMPAPER code up among the printer's paper sizes. An unknown
                        // code leaves objPaperSize null.
                        objPrinter.PaperSizes.TryGetValue((PaperKind)objDevMode.dmPaperSize, out objPaperSize);
                    }

                    // Falls back to explicit dimensions only when the code gave no match and both
                    // width and length are present. Example: dmPaperWidth 2100 and dmPaperLength
                    // 2970 give a custom size of 2100 by 2970 tenths of a millimetre. That size is
                    // then matched by size and unit against the printer's list, with 0 passed for
                    // raw kind and kind and an information context supplied. If nothing matches,
                    // the custom size is kept.
                    if ((objPaperSize == null) && ((intRequestedFields & (NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH | NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH)) == (NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH | NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH)))
                    {
                        objPaperSize = new CustomPaperSizeF(objDevMode.dmPaperWidth, objDevMode.dmPaperLength, EScaleUnit.TenthsOfAMillimeter);
                        using (PrinterDeviceContext objCtx = objPrinter.CreateInformationContext())
                        {
                            if (PaperSizeF.TryGetPaperSize(objPrinter.PaperSizes, 0, 0, objCtx, objPaperSize.Size, objPaperSize.Unit, out PrinterPaperSizeF objNewPaperSize))
                            {
                                objPaperSize = objNewPaperSize;
                            }
                        }
                    }

                    if (objPaperSize != null)
                    {
                        booChanged |= (PaperSize != objPaperSize);

                        // Goes through the PaperSize setter, which checks the size once more
                        // against the printer's list and throws if it cannot be matched.
                        PaperSize = objPaperSize;
                    }

                    if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE)
                    {
                        // A bin code that the printer does not list still becomes a source, named
                        // "Unknown", so its raw code is written out again by a later ApplyTo.
                        if (!objPrinter.PaperSources.TryGetValue((PaperSourceKind)objDevMode.dmDefaultSource, out PrinterPaperSource objPaperSource))
                        {
                            objPaperSource = new PrinterPaperSource((PaperSourceKind)objDevMode.dmDefaultSource, "Unknown");
                        }
                        booChanged |= (this.PaperSource != objPaperSource);
                        this.PaperSource = objPaperSource;
                    }

                    // Runs when either resolution field is present. When both fields are present
                    // and dmPrintQuality is non-negative, the values are dots per inch and must
                    // match a listed resolution in both axes; for example, 600 and 600 pick a 600
                    // by 600 entry. Otherwise dmPrintQuality is compared with each entry's Kind as
                    // an integer, since negative values stand for the device-independent levels,
                    // such as PrinterResolutionKind.High at -4.
                    if ((intRequestedFields & (NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY | NativeMethods.DEVMODE_FIELD_FLAGS.DM_YRESOLUTION)) != 0)
                    {
                        PrinterDeviceResolution objDeviceResolution = null;
                        int intResolutionCount = objPrinter.PrinterResolutions.Count;
                        for (int intIndex = 0; intIndex < intResolutionCount; intIndex++)
                        {
                            PrinterDeviceResolution objCandidate = objPrinter.PrinterResolutions[intIndex];
                            if (((intRequestedFields & (NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY | NativeMethods.DEVMODE_FIELD_FLAGS.DM_YRESOLUTION)) == (NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY | NativeMethods.DEVMODE_FIELD_FLAGS.DM_YRESOLUTION)) && (objDevMode.dmPrintQuality >= 0))
                            {
                                if ((objCandidate.DpiX == objDevMode.dmPrintQuality) && (objCandidate.DpiY == objDevMode.dmYResolution))
                                {
                                    objDeviceResolution = objCandidate;
                                    break;
                                }
                                else
                                {
                                    // In the dots-per-inch case only the exact match counts, and
                                    // the kind test below is skipped for this candidate.
                                    continue;
                                }
                            }
                            if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY)
                            {
                                if ((int)objCandidate.Kind == objDevMode.dmPrintQuality)
                                {
                                    objDeviceResolution = objCandidate;
                                    break;
                                }
                            }
                        }
                        // When no listed entry matches, a Custom resolution is built from the raw
                        // values. With only DM_YRESOLUTION requested the loop can never match, so
                        // the result is always Custom.
                        if (objDeviceResolution == null)
                        {
                            objDeviceResolution = new PrinterDeviceResolution(PrinterResolutionKind.Custom, objDevMode.dmPrintQuality, objDevMode.dmYResolution);
                        }

                        booChanged |= (PrinterResolution != objDeviceResolution);

                        PrinterResolution = objDeviceResolution;
                    }

                    return booChanged;
                }
            }

            return false;
        }

        public void ApplyTo(IntPtr hDevMode, NativeMethods.DEVMODE_FIELD_FLAGS intFields)
        {
            // Nothing is read or written when intFields is 0.
            if (intFields != 0)
            {
                lock (m_objLock)
                {
                    // The block is read, changed and written back as one step under the lock.
                    // Passing false to StructureToPtr means nothing the old block points to is
                    // freed.
                    var objDevMode = System.Runtime.InteropServices.Marshal.PtrToStructure<NativeMethods.DEVMODE>(hDevMode);
                    ApplyTo(ref objDevMode, intFields);
                    System.Runtime.InteropServices.Marshal.StructureToPtr(objDevMode, hDevMode, false);
                }
            }
        }

        public void ApplyTo(ref NativeMethods.DEVMODE objInOutDevMode, NativeMethods.DEVMODE_FIELD_FLAGS intFields)
        {
            // As in ApplyFrom, a field is considered only if dmFields already marks it and the
            // caller requested it. Paper width and length are the exception noted below.
            NativeMethods.DEVMODE_FIELD_FLAGS intRequestedFields = objInOutDevMode.dmFields & intFields;
            if (intRequestedFields != 0)
            {
                lock (m_objLock)
                {
                    if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLOR) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLOR)
                    {
                        objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_COLOR;
                        // UseColor false is written as DMCOLOR_MONOCHROME, and any orientation
                        // other than Landscape is written as DMORIENT_PORTRAIT.
                        objInOutDevMode.dmColor = this.UseColor ? NativeMethods.DMCOLOR.DMCOLOR_COLOR : NativeMethods.DMCOLOR.DMCOLOR_MONOCHROME;
                    }

                    if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_ORIENTATION) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_ORIENTATION)
                    {
                        objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_ORIENTATION;
                        objInOutDevMode.dmOrientation = (this.Orientation == EPaperOrientation.Landscape) ? NativeMethods.DMORIENT.DMORIENT_LANDSCAPE : NativeMethods.DMORIENT.DMORIENT_PORTRAIT;
                    }

                    if (PaperSize != null)
                    {
                        // The paper is sent as its DMPAPER code (0 for a size of no kind) and as width
                        // and length in tenths of a millimetre, which Windows takes over the code. A size
                        // with raw kind 0 is always sent as width and length, even when only DM_PAPERSIZE
                        // was requested. Example: 8.5 by 11 inches becomes 2159 by 2794. The cast to short
                        // limits each side to 32767, about 3.27 m.
                        if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERSIZE) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERSIZE)
                        {
                            objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERSIZE;
                            objInOutDevMode.dmPaperSize = (short)PaperSize.RawKind;
                        }
                        if ((PaperSize.RawKind == default) || ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH))
                        {
                            objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERWIDTH;
                            objInOutDevMode.dmPaperWidth = (short)ScaleUnitUtility.Convert(PaperSize.Width, PaperSize.Unit, EScaleUnit.TenthsOfAMillimeter);
                        }
                        if ((PaperSize.RawKind == default) || ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH))
                        {
                            objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_PAPERLENGTH;
                            objInOutDevMode.dmPaperLength = (short)ScaleUnitUtility.Convert(PaperSize.Height, PaperSize.Unit, EScaleUnit.TenthsOfAMillimeter);
                        }
                    }

                    if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE)
                    {
                        // The source is written only if one has been set; its raw bin code goes
                        // into dmDefaultSource.
                        if (PaperSource != null)
                        {
                            objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_DEFAULTSOURCE;
                            objInOutDevMode.dmDefaultSource = (short)PaperSource.RawKind;
                        }
                    }

                    if (PrinterResolution != null)
                    {
                        // A Custom resolution is written as dots per inch into dmPrintQuality and
                        // dmYResolution, each only if requested. Any other kind has its negative
                        // kind code written into dmPrintQuality; for example, High is written as
                        // -4.
                        if (PrinterResolution.Kind == PrinterResolutionKind.Custom)
                        {
                            if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY)
                            {
                                objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY;
                                objInOutDevMode.dmPrintQuality = (short)PrinterResolution.DpiX;
                            }
                            if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_YRESOLUTION) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_YRESOLUTION)
                            {
                                objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_YRESOLUTION;
                                objInOutDevMode.dmYResolution = (short)PrinterResolution.DpiY;
                            }
                        }
                        else
                        {
                            if ((intRequestedFields & NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY) == NativeMethods.DEVMODE_FIELD_FLAGS.DM_PRINTQUALITY)
                            {
                                objInOutDevMode.dmFields |= NativeMethods.DEVMODE_FIELD_FLAGS.DM_YRESOLUTION;
                                objInOutDevMode.dmPrintQuality = (short)PrinterResolution.Kind;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the merged settings to the printer and reads the same block back into both
        /// settings objects. Returns true when either object reports a change.
        /// </summary>
        public bool EnsureValidPrinterSettings()
        {
            lock (m_objLock)
            {
                DocumentPrinterSettings objDocumentPrinterSettings = DocumentPrinterSettings;
                if (objDocumentPrinterSettings != null)
                {
                    Printer objPrinter = objDocumentPrinterSettings.Printer;
                    if (objPrinter != null)
                    {
                        // The printer's own DEVMODE is the starting point, and the finally block
                        // frees it whether or not a step throws.
                        IntPtr hDevMode = objPrinter.GetHDevMode();
                        try
                        {
                            // Casting -1 sets every flag bit, so each field the block marks valid
                            // is a candidate. The document-wide settings are written first and the
                            // page settings second, so any field both write ends up with the page
                            // value.
                            objDocumentPrinterSettings.ApplyTo(hDevMode, unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)(-1)));
                            this.ApplyTo(hDevMode, unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)(-1)));

                            NativeMethods.SetPrinterHDevMode(objPrinter.PrinterName, hDevMode, true);

                            // The non-short-circuit | makes sure both objects read the block back,
                            // even when the first one already reports a change.
                            return objDocumentPrinterSettings.ApplyFrom(hDevMode, unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)(-1))) | this.ApplyFrom(hDevMode, unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)(-1)));
                        }
                        finally
                        {
                            if (hDevMode != IntPtr.Zero)
                            {
                                NativeMethods.FreeDevMode(hDevMode);
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the document and page settings into the given block, pushes it to the named
        /// printer and returns the same pointer. The caller keeps ownership and must free it, as
        /// the methods here do with FreeDevMode.
        /// </summary>
        public IntPtr GetHDevMode(string strPrinterName, IntPtr hPrinterDevMode)
        {
            lock (m_objLock)
            {
                DocumentPrinterSettings objDocumentPrinterSettings = DocumentPrinterSettings;

                if (objDocumentPrinterSettings != null)
                {
                    objDocumentPrinterSettings.ApplyTo(hPrinterDevMode, unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)(-1)));
                    ApplyTo(hPrinterDevMode, unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)(-1)));

                    NativeMethods.SetPrinterHDevMode(strPrinterName, hPrinterDevMode, true);

                    return hPrinterDevMode;
                }
            }

            throw new InvalidOperationException();
        }

        public IntPtr GetHDevMode()
        {
            lock (m_objLock)
            {
                DocumentPrinterSettings objDocumentPrinterSettings = DocumentPrinterSettings;
                if (objDocumentPrinterSettings != null)
                {
                    Printer objPrinter = objDocumentPrinterSettings.Printer;
                    if (objPrinter != null) return GetHDevMode(objPrinter);
                }
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Takes a fresh DEVMODE from the printer on each call, so the result always starts from
        /// the printer's current settings. A zero handle ends in InvalidOperationException.
        /// </summary>
        public IntPtr GetHDevMode(Printer objPrinter)
        {
            lock (m_objLock)
            {
                IntPtr hPrinterDevMode = objPrinter.GetHDevMode();
                if (hPrinterDevMode != IntPtr.Zero)
                {
                    return GetHDevMode(objPrinter.PrinterName, hPrinterDevMode);
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Reads the block into the document-wide settings first and then into these page settings,
        /// using the same flags for both. The block itself is neither changed nor freed.
        /// </summary>
        public void SetHDevMode(IntPtr hDevMode, NativeMethods.DEVMODE_FIELD_FLAGS intFlags = unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)(-1)))
        {
            lock (m_objLock)
            {
                DocumentPrinterSettings objDocumentPrinterSettings = DocumentPrinterSettings;
                if (objDocumentPrinterSettings != null)
                {
                    objDocumentPrinterSettings.ApplyFrom(hDevMode, intFlags);
                    this.ApplyFrom(hDevMode, intFlags);
                }
            }
        }

        /// <summary>
        /// Reloads settings from the printer's current DEVMODE, limited to intFlags. Does nothing
        /// when there is no document printer settings object or no printer.
        /// </summary>
        public void LoadDefaultSettings(NativeMethods.DEVMODE_FIELD_FLAGS intFlags = unchecked((NativeMethods.DEVMODE_FIELD_FLAGS)(-1)))
        {
            lock (m_objLock)
            {
                DocumentPrinterSettings objDocumentPrinterSettings = DocumentPrinterSettings;
                if (objDocumentPrinterSettings != null)
                {
                    Printer objPrinter = objDocumentPrinterSettings.Printer;
                    if (objPrinter != null)
                    {
                        IntPtr hDevMode = objPrinter.GetHDevMode();
                        try
                        {
                            SetHDevMode(hDevMode, intFlags);
                        }
                        finally
                        {
                            if (hDevMode != IntPtr.Zero)
                            {
                                NativeMethods.FreeDevMode(hDevMode);
                            }
                        }
                    }
                }
            }
        }

        public PrinterDeviceContext CreateDeviceContext()
        {
            lock (m_objLock)
            {
                DocumentPrinterSettings objDocumentPrinterSettings = DocumentPrinterSettings;
                if (objDocumentPrinterSettings != null)
                {
                    Printer objPrinter = objDocumentPrinterSettings.Printer;
                    if (objPrinter != null)
                    {
                        // The merged block is freed in finally right after the context is created.
                        // The returned context belongs to the caller, who must dispose it.
                        IntPtr hDevMode = GetHDevMode();
                        try
                        {
                            return objPrinter.CreateDeviceContext(hDevMode);
                        }
                        finally
                        {
                            if (hDevMode != IntPtr.Zero)
                            {
                                NativeMethods.FreeDevMode(hDevMode);
                            }
                        }
                    }
                }
            }
            throw new InvalidOperationException();
        }

        public PrinterDeviceContext CreateInformationContext()
        {
            lock (m_objLock)
            {
                DocumentPrinterSettings objDocumentPrinterSettings = DocumentPrinterSettings;
                if (objDocumentPrinterSettings != null)
                {
                    Printer objPrinter = objDocumentPrinterSettings.Printer;
                    if (objPrinter != null)
                    {
                        // Same steps as CreateDeviceContext, but opens an information context,
                        // which can query the device but not print.
                        IntPtr hDevMode = GetHDevMode();
                        try
                        {
                            return objPrinter.CreateInformationContext(hDevMode);
                        }
                        finally
                        {
                            if (hDevMode != IntPtr.Zero)
                            {
                                NativeMethods.FreeDevMode(hDevMode);
                            }
                        }
                    }
                }
            }
            throw new InvalidOperationException();
        }
    }
}
