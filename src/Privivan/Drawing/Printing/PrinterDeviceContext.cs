/*
 * Wraps a native printer device context handle and its DEVMODE handle, answers page geometry
 * queries in pixels or other scale units, and drives the spooler's document and page calls.
 * Instances come only from the two static factories, which create either a drawing-capable DC or a
 * query-only information context around the supplied DEVMODE. Every measurement re-reads
 * GetDeviceCaps from the current handle, so results follow the settings last pushed through Apply.
 * A print job runs StartDoc, then StartPage and EndPage for each page, then EndDoc, or AbortDoc to
 * cancel; Dispose deletes the DC.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Privivan.Windows.Win32;
using IOFile = System.IO.File;
using IOPath = System.IO.Path;
using FrameworkPrintDocument = System.Drawing.Printing.PrintDocument;
using FrameworkWin32Exception = System.ComponentModel.Win32Exception;
using NativePrinterMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Drawing.Printing
{
    public class PrinterDeviceContext : DisposableObject, IPrinterDeviceContext, IDpiProvider, System.Drawing.IDeviceContext
    {
        #region construction
        /// <summary>
        /// Native DC owned by this instance; Dispose deletes it once and zeroes the field so a
        /// second call does nothing.
        /// </summary>
        private nint m_hDC = IntPtr.Zero;
        /// <summary>
        /// DEVMODE handle the DC was created with; Apply writes settings into it and feeds it back
        /// to ResetDC.
        /// </summary>
        private nint m_hDevMode = IntPtr.Zero;

        /// <summary>
        /// Only reached through CreateDeviceContext or CreateInformationContext, which delete the
        /// handle if construction throws.
        /// </summary>
        private PrinterDeviceContext(nint hDC, nint hDevMode)
        {
            m_hDC = hDC;
            m_hDevMode = hDevMode;
        }
        #endregion

        #region data
        public nint Hdc { get { return m_hDC; } }
        public nint HDevMode { get { return m_hDevMode; } }
        #endregion

        #region IDeviceContext
        nint System.Drawing.IDeviceContext.GetHdc()
        {
            return this.Hdc;
        }

        /// <summary>
        /// Does nothing: the handle stays valid for the object's lifetime and is released only by
        /// Dispose, so callers of GetHdc must not delete it.
        /// </summary>
        void System.Drawing.IDeviceContext.ReleaseHdc()
        {
        }
        #endregion

        #region IDpiProvider
        /// <summary>
        /// Each read queries the device again; the float IDpiProvider members below forward to
        /// these integer values, so unit conversion sees the same DPI.
        /// </summary>
        public int DpiX { get => NativeMethods.GetDpiX(this.Hdc); }
        float IDpiProvider.DpiX { get => this.DpiX; }
        float IDpiProvider.DpiY { get => this.DpiY; }
        public int DpiY { get => NativeMethods.GetDpiY(this.Hdc); }
        public Size Dpi { get => NativeMethods.GetDpi(this.Hdc); }
        #endregion

        #region measurement
        //Physical Printer Area Offset..
        public int PhysicalOffsetXInPixels { get => NativeMethods.GetDeviceCaps(this.Hdc, NativeMethods.DeviceCap.PhysicalOffsetX); }
        public int PhysicalOffsetYInPixels { get => NativeMethods.GetDeviceCaps(this.Hdc, NativeMethods.DeviceCap.PhysicalOffsetY); }
        /// <summary>
        /// Full sheet size in device pixels, including the unprintable border; e.g. a letter sheet
        /// at 300 DPI reads 2550 by 3300.
        /// </summary>
        public int PhysicalWidthInPixels { get => NativeMethods.GetDeviceCaps(Hdc, NativeMethods.DeviceCap.PhysicalWidth); }
        public int PhysicalHeightInPixels { get => NativeMethods.GetDeviceCaps(Hdc, NativeMethods.DeviceCap.PhysicalHeight); }

        //Printable Area...
        public int PrintableWidthInPixels { get => NativeMethods.GetDeviceCaps(this.Hdc, NativeMethods.DeviceCap.HorizontalResolution); }
        /// <summary>
        /// HORZRES and VERTRES give the printable area only, so they exclude the unprintable border
        /// that the physical offsets describe.
        /// </summary>
        public int PrintableHeightInPixels { get => NativeMethods.GetDeviceCaps(this.Hdc, NativeMethods.DeviceCap.VerticalResolution); }

        /// <summary>
        /// Square pages report Portrait; e.g. 3300 wide by 2550 high gives Landscape.
        /// </summary>
        public EPaperOrientation Orientation
        {
            get
            {
                // A physical width greater than the physical height is taken as landscape;
                // otherwise the page reads as portrait.
                if (this.PhysicalWidthInPixels > this.PhysicalHeightInPixels) { return EPaperOrientation.Landscape; }
                else { return EPaperOrientation.Portrait; }
            }
        }

        #region paper
        /// <summary>
        /// Builds the size from the physical pixels and converts only when another unit is
        /// requested, passing this context as the DPI source; a Pixel request returns the raw
        /// values.
        /// </summary>
        public ScaleUnitSizeF GetPaperSize(EScaleUnit intUnit)
        {
            //Device context utilizes pixels...
            SizeF objPixelSize = new SizeF(this.PhysicalWidthInPixels, this.PhysicalHeightInPixels);
            if (intUnit != EScaleUnit.Pixel)
            {
                ScaleUnitUtility.Convert(ref objPixelSize, EScaleUnit.Pixel, intUnit,  this);
            }
            return new ScaleUnitSizeF(objPixelSize, intUnit);
        }

        /// <summary>
        /// Same as GetPaperSize but as a rectangle anchored at 0,0, the paper's own top-left
        /// corner.
        /// </summary>
        public ScaleUnitRectangleF GetPaperBounds(EScaleUnit intUnit)
        {
            //Device context utilizes pixels...
            RectangleF objPixelBounds = new RectangleF(0, 0, this.PhysicalWidthInPixels, this.PhysicalHeightInPixels);
            if (intUnit != EScaleUnit.Pixel)
            {
                ScaleUnitUtility.Convert(ref objPixelBounds, EScaleUnit.Pixel, intUnit,  this);
            }
            return new ScaleUnitRectangleF(objPixelBounds, intUnit);
        }
        #endregion

        #region margins
        /// <summary>
        /// Hard margins come from the physical offsets of the printable area; right and bottom
        /// reuse the left and top offsets, so offsets of 75 and 60 give left and right 75 and top
        /// and bottom 60 pixels.
        /// </summary>
        public PaperMarginsF GetHardPaperMargins(EScaleUnit intUnit)
        {
            //Device context utilizes pixels...
            float HardMarginX = this.PhysicalOffsetXInPixels;
            float HardMarginY = this.PhysicalOffsetYInPixels;
            PaddingF objPixelHardMargins = new PaddingF(HardMarginX, HardMarginY, HardMarginX, HardMarginY);

            if (intUnit != EScaleUnit.Pixel)
            {
                ScaleUnitUtility.Convert(ref objPixelHardMargins, EScaleUnit.Pixel, intUnit, this);
            }
            return new PaperMarginsF(objPixelHardMargins, intUnit);
        }
        #endregion

        #region printable area
        /// <summary>
        /// Places the printable rectangle at the physical offset within the sheet, so offsets 75,60
        /// with HORZRES 2400 and VERTRES 3180 give the pixel rectangle (75, 60, 2400, 3180) before
        /// conversion.
        /// </summary>
        public ScaleUnitRectangleF GetPrintableArea(EScaleUnit intUnit)
        {
            //Device context utilizes pixels...
            RectangleF objPixelBounds = new RectangleF(
                (float)this.PhysicalOffsetXInPixels,
                (float)this.PhysicalOffsetYInPixels,
                this.PrintableWidthInPixels,
                this.PrintableHeightInPixels
                );

            if (intUnit != EScaleUnit.Pixel)
            {
                ScaleUnitUtility.Convert(ref objPixelBounds, EScaleUnit.Pixel, intUnit,  this);
            }
            return new ScaleUnitRectangleF(objPixelBounds, intUnit);
        }
        #endregion
        #endregion

        #region graphics
        /// <summary>
        /// The returned Graphics draws onto this DC; the caller disposes it, and it must not be
        /// used after this context is disposed.
        /// </summary>
        public Graphics CreateGraphics()
        {
            return System.Drawing.Graphics.FromHdc(this.Hdc);
        }

        /// <summary>
        /// GDI puts the Graphics origin at the corner of the printable area, not the sheet edge, so
        /// the net shift is the requested margin minus the hard margin; e.g. a 1-inch margin on a
        /// device with a 0.25-inch hard margin moves the origin 0.75 inch. Both translations add to
        /// the existing transform and assume the Graphics page unit matches objMargins.Unit.
        /// </summary>
        public void SetMargins(Graphics objGraphics, ScaleUnitPaddingF objMargins)
        {
            // Hard margins are fetched in the caller's unit so both translations use the same
            // unit.
            ScaleUnitPaddingF objHardMargins = this.GetHardPaperMargins(objMargins.Unit);

            //Apply the Hard Margins first..negate the Hard Margins because the DeviceContext measured in 0,0 and we are finedtuning to the origin..
            objGraphics.TranslateTransform(-objHardMargins.Left, -objHardMargins.Top);
            //Shifting Gears..
            objGraphics.TranslateTransform(objMargins.Left, objMargins.Top);
        }
        #endregion

        #region settings
        /// <summary>
        /// Writing into the DEVMODE alone does not change the DC; ResetDC makes the device context
        /// adopt the updated settings, so the two calls must stay in this order.
        /// </summary>
        public void Apply(DocumentPagePrinterSettings objPagePrinterSettings)
        {
            //Sync up settings...
            objPagePrinterSettings.ApplyTo(this.HDevMode, NativeMethods.DEVMODE_FIELD_FLAGS.ALL);

            //Sync up device context with our settings changes..
            NativeMethods.ResetDC(this.Hdc, this.HDevMode);
        }
        #endregion

        #region Document operations..
        /// <summary>
        /// Returns the spooler's job identifier, positive on success and zero or less on failure;
        /// the caller must check it before StartPage.
        /// </summary>
        public int StartDoc(IPrintDocument objDocument)
        {
            NativePrinterMethods.DOCINFOW documentInfo = new NativePrinterMethods.DOCINFOW
            {
                cbSize = Marshal.SizeOf<Privivan.Windows.Win32.NativeMethods.DOCINFOW>(),
                lpszDocName = objDocument.Name,
                lpszOutput = null,
                lpszDatatype = null,
                fwType = 0
            };

            // A non-null lpszOutput sends spooled output to that file instead of the printer port;
            // otherwise it stays null and the job goes to the printer.
            if (objDocument.OutputSettings.ShouldPrintToFile)
            {
                documentInfo.lpszOutput = objDocument.OutputSettings.PrintToFilename;
            }
            return NativePrinterMethods.StartDoc(this.Hdc, ref documentInfo);
        }

        /// <summary>
        /// Starts an unnamed job that prints to the device, since every DOCINFOW field other than
        /// cbSize keeps its default.
        /// </summary>
        public int StartDoc()
        {
            NativePrinterMethods.DOCINFOW documentInfo = new NativePrinterMethods.DOCINFOW
            {
                cbSize = Marshal.SizeOf<Privivan.Windows.Win32.NativeMethods.DOCINFOW>()
            };

            return NativePrinterMethods.StartDoc(this.Hdc, ref documentInfo);
        }

        //Start to Print the Documentation Data Buffer..
        public void EndDoc()
        {
            // Must follow the last EndPage of the job; the native return value is discarded here.
            NativePrinterMethods.EndDoc(this.Hdc);
        }

        //Abort Document..
        public void AbortDoc()
        {
            // Used instead of EndDoc to cancel the job begun by StartDoc.
            NativePrinterMethods.AbortDoc(this.Hdc);
        }
        #endregion

        #region Page operations...
        /// <summary>
        /// Each page sits between StartPage and EndPage inside a started document, and drawing
        /// happens between the two.
        /// </summary>
        public void StartPage()
        {
            NativePrinterMethods.StartPage(this.Hdc);
        }

        public void EndPage()
        {
            NativePrinterMethods.EndPage(this.Hdc);
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Native cleanup runs only on the explicit Dispose path; the DEVMODE handle is only
        /// forgotten, not freed, by this class.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (this.IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    //release device context...if it's created..
                    if (m_hDC != IntPtr.Zero)
                    {
                        NativePrinterMethods.DeleteDC(m_hDC);
                        // Zeroing the field keeps the Hdc property and later Dispose calls from
                        // using a deleted handle.
                        m_hDC = IntPtr.Zero;
                    }
                    if (m_hDevMode != IntPtr.Zero)
                    {
                        m_hDevMode = IntPtr.Zero;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
        #endregion

        #region static methods...
        //Create a Printing Stream Context..
        public static PrinterDeviceContext CreateDeviceContext(String strDriverName, String strPrinterName, nint hDevMode)
        {
            // Creates a DC that can render output with the given DEVMODE; the handle is wrapped
            // right away so it has a single owner.
            nint hDC = NativePrinterMethods.CreateDC(strDriverName, strPrinterName, null, hDevMode);

            // If wrapping throws, the new DC is deleted before rethrowing with the original stack
            // trace, so no handle is left behind.
            try
            {
                return new PrinterDeviceContext(hDC, hDevMode);
            }
            catch (Exception ex)
            {
                if (hDC != IntPtr.Zero)
                {
                    NativePrinterMethods.DeleteDC(hDC);
                    hDC = IntPtr.Zero;
                }
                throw ExceptionUtility.PreserveStackTrace(ex);
            }
        }

        public static PrinterDeviceContext CreateInformationContext(String strDriverName, String strPrinterName, nint hDevMode)
        {
            // An information context supports the capability and DPI queries above but not
            // drawing, so it suits measuring paper without starting a print job.
            nint hDC = NativePrinterMethods.CreateIC(strDriverName, strPrinterName, null, hDevMode);

            try
            {
                return new PrinterDeviceContext(hDC, hDevMode);
            }
            catch (Exception ex)
            {
                if (hDC != IntPtr.Zero)
                {
                    NativePrinterMethods.DeleteDC(hDC);
                    hDC = IntPtr.Zero;
                }
                throw ExceptionUtility.PreserveStackTrace(ex);
            }
        }
        #endregion
    }
}
