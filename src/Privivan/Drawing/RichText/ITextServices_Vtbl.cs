/*
 * Declared as a sequential class so a native ITextServices function table can be marshaled into it
 * field by field, with each function pointer becoming a delegate of the declared type. Every
 * delegate uses StdCall, the calling convention of COM methods, and returns the HRESULT as an int.
 * RECT and SIZE arguments declared with in are passed to the native side as pointers to the
 * structure.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Win32 = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Drawing.RichText
{
    /// <summary>
    /// The function table of the windowless rich-edit control's ITextServices interface, in the order
    /// that textserv.h declares it. Each function takes the interface pointer first; the slots that are
    /// not called stay plain pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal sealed class ITextServices_Vtbl
    {
        #region Delegates
        /// <summary>
        /// The message's own result comes back through plresult; the return value only reports
        /// success or failure.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int TxSendMessageProc(IntPtr pThis, uint msg, IntPtr wparam, IntPtr lparam, out IntPtr plresult);
        /// <summary>
        /// ptd, lprcWBounds and the other pointer parameters are IntPtr, so IntPtr.Zero can be
        /// passed where the function accepts null.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int TxDrawProc(IntPtr pThis, DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcDraw, IntPtr hicTargetDev, in Win32.RECT lprcBounds, IntPtr lprcWBounds, in Win32.RECT lprcUpdate, IntPtr pfnContinue, uint dwContinue, TXTVIEW lViewId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int OnTxSetCursorProc(IntPtr pThis, DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcDraw, IntPtr hicTargetDev, in Win32.RECT lprcClient, int x, int y);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int TxQueryHitPointProc(IntPtr pThis, DVASPECT dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcDraw, IntPtr hicTargetDev, in Win32.RECT lprcClient, int x, int y, out TXTHITRESULT pHitResult);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int OnTxInPlaceActivateProc(IntPtr pThis, in Win32.RECT prcClient);
        /// <summary>
        /// Shared by the calls that take nothing but the interface pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int ThisOnlyProc(IntPtr pThis);
        /// <summary>
        /// For an out BStr, the marshaler copies the text into a string and frees the BSTR.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int TxGetTextProc(IntPtr pThis, [MarshalAs(UnmanagedType.BStr)] out string pbstrText);
        /// <summary>
        /// The string is passed as a null-terminated UTF-16 copy.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int TxSetTextProc(IntPtr pThis, [MarshalAs(UnmanagedType.LPWStr)] string pszText);
        /// <summary>
        /// pwidth and pheight carry the proposed size in and the natural size out.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int TxGetNaturalSizeProc(IntPtr pThis, DVASPECT dwAspect, IntPtr hdcDraw, IntPtr hicTargetDev, IntPtr ptd, TXTNATURALSIZE dwMode, in Win32.SIZE psizelExtent, ref int pwidth, ref int pheight);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int TxGetDropTargetProc(IntPtr pThis, out Win32.IOleDropTarget ppDropTarget);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int OnTxPropertyBitsChangeProc(IntPtr pThis, TXTBIT dwMask, TXTBIT dwBits);
        #endregion

        #region IUnknown
        /// <summary>
        /// The three IUnknown slots come first, as in every COM function table.
        /// </summary>
        public IntPtr QueryInterface;
        public IntPtr AddRef;
        public IntPtr Release;
        #endregion

        #region ITextServices
        /// <summary>
        /// Fields must stay in this order and count, because a moved or missing one shifts every
        /// later slot onto the wrong function.
        /// </summary>
        public TxSendMessageProc TxSendMessage;
        public TxDrawProc TxDraw;
        public IntPtr TxGetHScroll;
        public IntPtr TxGetVScroll;
        public OnTxSetCursorProc OnTxSetCursor;
        public TxQueryHitPointProc TxQueryHitPoint;
        public OnTxInPlaceActivateProc OnTxInPlaceActivate;
        public ThisOnlyProc OnTxInPlaceDeactivate;
        public ThisOnlyProc OnTxUIActivate;
        public ThisOnlyProc OnTxUIDeactivate;
        public TxGetTextProc TxGetText;
        public TxSetTextProc TxSetText;
        public IntPtr TxGetCurTargetX;
        public IntPtr TxGetBaseLinePos;
        public TxGetNaturalSizeProc TxGetNaturalSize;
        public TxGetDropTargetProc TxGetDropTarget;
        public OnTxPropertyBitsChangeProc OnTxPropertyBitsChange;
        public IntPtr TxGetCachedSize;
        #endregion
    }
}
