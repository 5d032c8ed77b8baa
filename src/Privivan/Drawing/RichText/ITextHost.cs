/*
 * Declares what a host supplies to a windowless rich-text engine: device contexts, geometry,
 * caret, mouse capture, timers, cursor, invalidation, notifications and drag hooks, plus settable
 * flags and a factory for the OLE callback. Implementers must also satisfy IDisposableObject and
 * IDpiProviderEx. Geometry is split by unit: methods named InPixels use device pixels, and
 * InHimetric ones use hundredths of a millimetre. For example, at 96 DPI, 100 pixels is 100 × 2540
 * / 96 ≈ 2646 HIMETRIC.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using Privivan.Io;
using Privivan.Ui.Forms;
using Privivan.Windows.Win32;

namespace Privivan.Drawing.RichText
{
    /// <summary>
    /// As an IUnknown-based COM interface, the member order here fixes the vtable slots that
    /// callers bind to, so reordering or inserting members changes that layout.
    /// </summary>
    [Guid("3EBD55AC-6920-4215-8961-55E50D5D27D4")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public interface ITextHost : IDisposableObject, IDpiProviderEx
    {
        // Device context operations
        IntPtr TxGetDC();
        /// <summary>
        /// Takes back a context obtained from TxGetDC, so each TxGetDC call should be paired with
        /// one release.
        /// </summary>
        bool TxReleaseDC(IntPtr hdc);

        // Client rectangle and coordinate conversion
        int TxGetClientRectInPixels(out NativeMethods.RECT rcOutClient);
        /// <summary>
        /// Converts the point in place through the ref argument, so the caller's POINT is
        /// overwritten.
        /// </summary>
        bool TxScreenToClientInPixels(ref NativeMethods.POINT lppt);
        bool TxClientToScreenInPixels(ref NativeMethods.POINT lppt);

        // Size and extent operations
        int TxGetExtentInHimetric(out NativeMethods.SIZE lpExtent);

        // UI operations
        bool TxShowScrollBar(NativeMethods.SB fnBar, bool fShow);

        // Property operations
        int TxGetPropertyBits(TXTBIT dwMask, out TXTBIT pdwBits);

        // Caret operations
        bool TxCreateCaret(IntPtr hbmp, int xWidth, int yHeight);
        /// <summary>
        /// Showing and positioning act on the caret made by TxCreateCaret, so that call has to come
        /// first.
        /// </summary>
        bool TxShowCaret(bool fShow);
        bool TxSetCaretPos(int x, int y);

        // Mouse operations
        void TxSetCapture(bool fCapture);
        void OnMouseCaptureReleased(EventArgs e);

        // Focus operations
        void TxSetFocus();

        // Timer operations
        bool TxSetTimer(uint idTimer, uint uTimeout);
        /// <summary>
        /// Stops the timer that TxSetTimer started under the same id.
        /// </summary>
        void TxKillTimer(uint idTimer);

        // Cursor operations
        void TxSetCursor(IntPtr hcur, bool fText);
        /// <summary>
        /// Takes the rectangle as a raw pointer rather than as a RECT value.
        /// </summary>
        void TxInvalidateRectInPixels(IntPtr prc, bool bShouldEraseBackground);

        // View operations
        int TxGetViewInsetInHimetric(out ScaleUnitPaddingF objOutPadding);

        // Notification operations
        int TxNotify(EN iNotify, IntPtr pv);

        // Double-click handling
        bool TxIsDoubleClickPending();

        // Window handle operations
        int TxGetWindow(out IntPtr pWnd);
        int TxSetForegroundWindow();

        // Palette operations
        IntPtr TxGetPalette();

        // Asian text operations
        int TxGetEastAsianFlags(out int pFlags);

        // Extended cursor operations
        IntPtr TxSetCursor2(IntPtr hcur, bool bText);

        // Service notifications
        void TxFreeTextServicesNotification();

        // Editor style operations
        int TxGetEditStyle(uint dwItem, out TXES pdwData);

        // Window styles operations
        int TxGetWindowStyles(out uint pdwStyle, out uint pdwExStyle);

        // Drop caret operations
        int TxShowDropCaret(bool fShow, IntPtr hdc, in NativeMethods.RECT prc);

        // Caret destruction
        int TxDestroyCaret();

        // Horizontal extent operations
        int TxGetHorzExtent(out int plHorzExtent);

        // Drag and drop operations
        void OnBeforeDragEnter(System.Windows.Forms.DragEventArgs e);
        void OnAfterDragLeave(EventArgs e);
        void OnAfterDragDrop(System.Windows.Forms.DragEventArgs e);

        // Properties
        bool IsRichText { get; set; }
        /// <summary>
        /// These flags match the TXTBIT property bits by name, and AllowDrag reads in the opposite
        /// sense to TXTBIT_DISABLEDRAG.
        /// </summary>
        bool ReadOnly { get; set; }
        bool Multiline { get; set; }
        bool WordWrap { get; set; }
        bool IsVertical { get; set; }
        bool AutoWordSelection { get; set; }
        bool AllowDrag { get; set; }
        bool ShowAccelerator { get; set; }
        bool AllowBeep { get; set; }
        bool HideSelection { get; set; }
        bool SaveSelection { get; set; }
        bool UseCurrentBackground { get; set; }
        int TxGetPasswordChar(out char pch);
        char PasswordChar { get; set; }
        bool IsPassword { get; set; }
        /// <summary>
        /// The width comes back in HIMETRIC, unlike the client rectangle, which is in pixels.
        /// </summary>
        int TxGetSelectionBarWidthInHimetric(out int lSelBarWidth);

        // Rich edit operations
        NativeMethods.IRichEditOleCallback CreateRichEditOleCallback();
    }
}
