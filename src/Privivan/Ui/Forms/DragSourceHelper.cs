using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Runtime;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms;

/// <summary>
/// Provides helper methods for use when acting a drag source for Drag &amp; Drop operations.
/// </summary>
public static class DragSourceHelper
{
    public static readonly Color DefaultColorKey = Color.Magenta;
    /// <summary> Defines whether or not the Explorer drag image should display the drop description if
    /// the drop target supports it. </summary>
    public const bool DefaultAllowDropDescriptionText = true;
    /// <summary>
    /// Both the size and its width and height constants must stay equal, since the eager path sizes
    /// its bitmap by the constants while callbacks and CreateDragBitmap read the size.
    /// </summary>
    public static readonly Size DefaultBitmapSize = new(DefaultBitmapWidth, DefaultBitmapHeight);
    public const int DefaultBitmapWidth = 72;
    public const int DefaultBitmapHeight = 72;

    /// <summary>
    /// Maps each control with an OLE drag in progress to its data object, so the shared
    /// GiveFeedback handler can find the object to query and invalidate. Created lazily and always
    /// accessed under the lock below.
    /// </summary>
    static Dictionary<Control, ICustomDataObject> s_objDataObjectLookup = null;
    static readonly object s_objDataObjectLookupLock = new();

    /// <summary>
    /// A window event handler for handling SetupDragSource messages.
    /// </summary>
    sealed class DragSourceWindow : NativeWindow
    {
        readonly int m_intGetDragImageMessage;
        readonly DragSourceHelperBitmapCallback m_objGetDragBitmapCallback;
        readonly ICustomDataObject m_objDataObject;

        /// <summary>
        /// Subclasses the window so that the drag image request message is answered with a bitmap
        /// built on demand by the callback.
        /// </summary>
        public DragSourceWindow(IntPtr hWnd, int intGetDragImageMessage, DragSourceHelperBitmapCallback objGetDragBitmapCallback, ICustomDataObject objDataObject)
        {
            AssignHandle(hWnd);

            m_intGetDragImageMessage = intGetDragImageMessage;
            m_objGetDragBitmapCallback = objGetDragBitmapCallback;
            m_objDataObject = objDataObject;
        }

        protected override void WndProc(ref Message m)
        {
            // Intercept messages to return bitmaps
            if (m.Msg == m_intGetDragImageMessage && m_objGetDragBitmapCallback != null)
            {
                // A fresh args object per request, so changes a callback makes to the color key or
                // offset do not carry over to the next request.
                var objArgs = new DragSourceHelperGetDragBitmapArgs(m_objDataObject, DefaultBitmapSize);

                using (var objBitmap = m_objGetDragBitmapCallback(objArgs))
                {
                    // The GDI handle is handed to the shell through the structure and is not
                    // deleted here.
                    var hBitmap = objBitmap.GetHbitmap();
                    var sdi = new NativeMethods.SHDRAGIMAGE
                    {
                        hbmpDragImage = hBitmap,
                        sizeDragImage = new NativeMethods.SIZE(objBitmap.Size),
                        crColorKey = objArgs.ColorKey.ToRgb()
                    };
                    var objOffset = objArgs.CursorOffset;
                    sdi.ptOffset = new NativeMethods.POINT(ref objOffset);

                    // We need to not delete the hBitmap here if we've passed it to the SHDRAGIMAGE
                    // because it will be deleted for us after the drop is finished when the IDataObject is invalidated

                    Marshal.StructureToPtr(sdi, m.LParam, false);
                }
                // A nonzero result tells the sender that the structure at LParam has been filled
                // in.
                m.Result = new IntPtr(1);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }

    /// <summary>
    /// Does a drag/drop, but also uses the DragSourceHelper to setup a drag bitmap.
    /// </summary>
    /// <param name="objControl">The control from which to start the drag and drop operation.</param>
    /// <param name="objDataObject">Data from the drag operation.</param>
    /// <param name="intAllowedEffects">One of the <see cref="DragDropEffects"/> values that represents the
    /// allowed effects of the drag-and-drop operation.</param>
    /// <param name="objDragBitmap">The bitmap to use for the drag image (<see cref="Bitmap"/> or 32-bit PARGB).</param>
    /// <param name="pntCursorOffset">The offset of the drag image relative to the current cursor position.</param>
    /// <param name="bAllowDropDescriptionText">Whether or not drop description text is shown if the drop target supports it.</param>
    /// <returns>
    /// A value from the <see cref="DragDropEffects"/> enumeration that represents the final effect that
    /// was performed during the drag-and-drop operation.
    /// </returns>
    public static DragDropEffects DoDragDrop(this Control objControl, CustomDataObject objDataObject, DragDropEffects intAllowedEffects,
        Bitmap objDragBitmap, Point pntCursorOffset, bool bAllowDropDescriptionText = DefaultAllowDropDescriptionText)
    {
        // Uses magenta as the color key, matching what CreateDragBitmap writes into empty pixels.
        return DoDragDrop(objControl, objDataObject, intAllowedEffects, objDragBitmap, pntCursorOffset, bAllowDropDescriptionText, DefaultColorKey);
    }

    /// <summary>
    /// Does a drag/drop, but also uses the DragSourceHelper to setup a drag bitmap.
    /// </summary>
    /// <param name="objControl">The control from which to start the drag and drop operation.</param>
    /// <param name="objDataObject">Data from the drag operation.</param>
    /// <param name="intAllowedEffects">One of the <see cref="DragDropEffects"/> values that represents the
    /// allowed effects of the drag-and-drop operation.</param>
    /// <param name="objDragBitmap">The bitmap to use for the drag image (<see cref="Bitmap"/> or 32-bit PARGB).</param>
    /// <param name="pntCursorOffset">The offset of the drag image relative to the current cursor position.</param>
    /// <param name="bAllowDropDescriptionText">Whether or not drop description text is shown if the drop target supports it.</param>
    /// <param name="intColorKey">The color to turn into a transparent pixel (only used if bitmap is not 32-bit PARGB).</param>
    /// <returns>
    /// A value from the <see cref="DragDropEffects"/> enumeration that represents the final effect that
    /// was performed during the drag-and-drop operation.
    /// </returns>
    public static DragDropEffects DoDragDrop(this Control objControl, CustomDataObject objDataObject, DragDropEffects intAllowedEffects,
        Bitmap objDragBitmap, Point pntCursorOffset, bool bAllowDropDescriptionText, Color intColorKey)
    {
        // Without a drag source helper the drag still runs, just without a custom image.
        if (DragDropHelper.TryGetDragDropHelper(out object objComDragSourceHelper))
        {
            SetDragBitmapInternal(objComDragSourceHelper, objDataObject, objDragBitmap, pntCursorOffset,
                bAllowDropDescriptionText, intColorKey
            );
        }

        return DoDragDropInternal(objControl, objDataObject, intAllowedEffects);
    }

    /// <summary>
    /// Does a drag/drop, but also uses the DragSourceHelper to setup a drag bitmap.
    /// </summary>
    /// <remarks>
    /// This is a lazy evaluation version of DoDragDrop which means that the callback is only executed
    /// if necessary after the drag operation has begun.
    /// </remarks>
    /// <param name="objControl">The control from which to start the drag and drop operation.</param>
    /// <param name="objDataObject">Data from the drag operation.</param>
    /// <param name="intAllowedEffects">One of the <see cref="DragDropEffects"/> values that represents the
    /// allowed effects of the drag-and-drop operation.</param>
    /// <param name="objGetDragBitmapCallback">A callback function that returns a <see cref="Bitmap"/> or 32-bit PARGB image used to show as the drag image.</param>
    /// <param name="bAllowDropDescriptionText">Whether or not drop description text is shown if the drop target supports it.</param>
    /// <returns>
    /// A value from the <see cref="DragDropEffects"/> enumeration that represents the final effect that
    /// was performed during the drag-and-drop operation.
    /// </returns>
    public static DragDropEffects DoDragDrop(this Control objControl, CustomDataObject objDataObject, DragDropEffects intAllowedEffects,
        DragSourceHelperBitmapCallback objGetDragBitmapCallback, bool bAllowDropDescriptionText = DefaultAllowDropDescriptionText)
    {
        // Falls back to a plain drag with no image when the helper is unavailable, so the callback
        // is never run in that case.
        if (!DragDropHelper.SupportsDragDropHelper)
        {
            return objControl.DoDragDrop(objDataObject, intAllowedEffects);
        }

        // Set to 1 once the real image has been applied or the drag has ended; a later attempt to
        // set the image is then skipped.
        var intCompleted = 0;

        // Gives the drag an immediate placeholder image, a magenta 72x72 bitmap keyed to fully
        // transparent, so the drag can start before the callback finishes.
        void objInitializeDragImageAction()
        {
            using (var objBitmap = new Bitmap(DefaultBitmapWidth, DefaultBitmapHeight, PixelFormat.Format32bppPArgb))
            {
                using (var objGraphics = Graphics.FromImage(objBitmap))
                {
                    objGraphics.Clear(Color.Magenta);
                }

                if (!DragDropHelper.TryGetDragDropHelper(out Object objComDragSourceHelper))
                {
                    return;
                }

                lock (objDataObject)
                {
                    // Cannot turn off description text since our intermediate image isn't necessarily what we want to see
                    SetDragBitmapInternal(objComDragSourceHelper, objDataObject, objBitmap, Point.Empty, bAllowDropDescriptionText, Color.Magenta);
                }
            }
        }

        // The helper is initialized on the control's thread, before the drag loop starts blocking
        // that thread.
        ControlUtility.InvokeIfRequired(objControl, new MethodInvoker(objInitializeDragImageAction), EInvokeOptions.Default);

        // Runs in the background and may take a long time; it must re-check for abort both after
        // building the bitmap and again on the UI thread.
        void objSetDragImageAction()
        {
            var objContext = AsyncInvokeContext.Current;
            var objArgs = new DragSourceHelperGetDragBitmapArgs(objDataObject, DefaultBitmapSize);
            using var objBitmap = objGetDragBitmapCallback(objArgs);
            if (objContext.IsAborted)
            {
                return;
            }

            // Stimulate the window to redraw its drag image

            void objSetDragImageInternal()
            {
                if (objContext.IsAborted)
                {
                    return;
                }

                if (!DragDropHelper.TryGetDragDropHelper(out object objComDragSourceHelper))
                {
                    return;
                }

                lock (objDataObject)
                {
                    // Only the first caller to flip the flag may apply the image, so an image that
                    // arrives after the drag has ended is dropped.
                    if (SafeSignal.TrySet(ref intCompleted, true))
                    {
                        SetDragBitmapInternal(objComDragSourceHelper, objDataObject, objBitmap, objArgs.CursorOffset, bAllowDropDescriptionText, objArgs.ColorKey);
                        // The drag window does not repaint by itself after InitializeFromBitmap,
                        // so it has to be told to.
                        InvalidateDragImageInternal(objDataObject);
                    }
                }
            }

            // Inline lets the call run synchronously when already on the UI thread; otherwise it
            // is marshalled across, and objBitmap is disposed only after this returns.
            ControlUtility.Invoke(objControl, new MethodInvoker(objSetDragImageInternal), EInvokeOptions.Inline | EInvokeOptions.IfRequired);
        }

        AsyncInvoke objSetDragImageAsyncInvoke = AsyncInvokeFactory.Current.BeginInvoke(
            new AsyncInvokeVoid.InvokeVoidCallback(objSetDragImageAction),
            new AsyncInvoke.AsyncInvokeCallback(() => AsyncInvokeContext.Current.EndInvokeIgnoreAbort()));

        try
        {
            return DoDragDropInternal(objControl, objDataObject, intAllowedEffects);
        }
        finally
        {
            // The drag loop has returned, so any pending image work is aborted; setting the flag
            // afterwards also blocks a callback that has already passed its abort check.
            if (objSetDragImageAsyncInvoke != null && !objSetDragImageAsyncInvoke.IsCompleted && !objSetDragImageAsyncInvoke.IsAborted)
            {
                objSetDragImageAsyncInvoke.Abort();
            }
            SafeSignal.Set(ref intCompleted, true);
        }
    }

    /// <summary>
    /// Does a drag/drop, but utilizes the best available API.
    /// </summary>
    /// <param name="objControl">The control from which to start the drag and drop operation.</param>
    /// <param name="objDataObject">Data from the drag operation.</param>
    /// <param name="intAllowedEffects">One of the <see cref="DragDropEffects"/> values that represents the
    /// allowed effects of the drag-and-drop operation.</param>
    /// <returns>
    /// A value from the <see cref="DragDropEffects"/> enumeration that represents the final effect that
    /// was performed during the drag-and-drop operation.
    /// </returns>
    static DragDropEffects DoDragDropInternal(this Control objControl, CustomDataObject objDataObject, DragDropEffects intAllowedEffects)
    {
        if (!DragDropHelper.SupportsDragDropHelper)
        {
            return objControl.DoDragDrop(objDataObject, intAllowedEffects);
        }

        // A change to the drop description makes the drag window repaint so the new text appears.
        objDataObject.AddDataChangedListener("DropDescription", DataObject_DropDescriptionChanged);
        try
        {
            lock (s_objDataObjectLookupLock)
            {
                if (s_objDataObjectLookup == null)
                {
                    s_objDataObjectLookup = new Dictionary<Control, ICustomDataObject>();
                }
                // Add throws if the same control already has a drag in progress, and because that
                // happens before the handlers are attached, only the listener is undone.
                s_objDataObjectLookup.Add(objControl, objDataObject);
            }
            objControl.GiveFeedback += Control_GiveFeedback;
            objControl.QueryContinueDrag += Control_QueryContinueDrag;
            try
            {
                // DragDropControl hides the base DoDragDrop, so the call is routed to it
                // explicitly to keep its IsDragSource state tracking.
                if (objControl is DragDropControl objDragDropControl)
                {
                    return objDragDropControl.DoDragDrop(objDataObject, intAllowedEffects);
                }
                return objControl.DoDragDrop(objDataObject, intAllowedEffects);
            }
            finally
            {
                objControl.GiveFeedback -= Control_GiveFeedback;
                objControl.QueryContinueDrag -= Control_QueryContinueDrag;

                lock (s_objDataObjectLookupLock)
                {
                    // Must run on every exit; otherwise a later drag from the same control would
                    // fail on Add.
                    s_objDataObjectLookup?.Remove(objControl);
                }
            }
        }
        finally
        {
            objDataObject.RemoveDataChangedListener("DropDescription", DataObject_DropDescriptionChanged);
        }
    }

    /// <summary>
    /// While the shell draws a layered drag image, the default cursors are suppressed so they do
    /// not show on top of it.
    /// </summary>
    static void Control_GiveFeedback(Object sender, GiveFeedbackEventArgs e)
    {
        var objControl = (Control)sender;
        lock (s_objDataObjectLookupLock)
        {
            if (s_objDataObjectLookup != null && s_objDataObjectLookup.TryGetValue(objControl, out var objDataObject))
            {
                if (CustomDataObjectUtility.TryGetData(objDataObject, "IsShowingLayered", DragSourceHelperDataObjectFormatSerializer.Default, out bool bIsShowingLayered) && bIsShowingLayered)
                {
                    // Hide the regular cursor
                    e.UseDefaultCursors = false;
                    Cursor.Current = Cursors.Arrow;

                    // Stimulate the window to redraw its drag image
                    InvalidateDragImageInternal(objDataObject);
                }
                else
                {
                    // Show a regular cursor
                    e.UseDefaultCursors = true;
                }
            }
        }
    }

    static void Control_QueryContinueDrag(Object sender, QueryContinueDragEventArgs e)
    {
        var objControl = (Control)sender;
        // Cancels only on Escape; any other action value is left unchanged.
        if (e.EscapePressed)
        {
            e.Action = DragAction.Cancel;
        }
    }

    static void DataObject_DropDescriptionChanged(Object sender, CustomDataObjectDataChangedEventArgs e)
    {
        var objDataObject = (ICustomDataObject)sender;
        InvalidateDragImageInternal(objDataObject);
    }

    static void InvalidateDragImageInternal(ICustomDataObject objDataObject)
    {
        // Private message understood by the shell drag image window; it is posted rather than sent
        // so the drag loop is not blocked.
        const int WM_INVALIDATEDRAGIMAGE = 0x0403;

        // The window handle is stored by the shell in the data object; IsWindow guards against a
        // handle that has already been destroyed.
        if (CustomDataObjectUtility.TryGetData(objDataObject, "DragWindow", DragSourceHelperDataObjectFormatSerializer.Default,
            out IntPtr hDragImageWindow) && hDragImageWindow != IntPtr.Zero
            && NativeMethods.IsWindow(hDragImageWindow))
        {
            // Force the drag window to repaint itself since it doesn't repaint itself after we update its attributes
            NativeMethods.PostMessage(hDragImageWindow, WM_INVALIDATEDRAGIMAGE, IntPtr.Zero, IntPtr.Zero);
        }
    }

    /// <summary>
    /// Returns true only when a helper took ownership of the GDI bitmap. On every false path the
    /// handle is deleted here, so it does not leak.
    /// </summary>
    static bool SetDragBitmapInternal(Object objComDragSourceHelper, CustomDataObject objDataObject, Bitmap objBitmap,
        Point pntCursorOffset, bool bAllowDropDescriptionText, Color intColorKey)
    {
        // Create a native GDI handle for the bitmap before assigning it to our DragImage structure;
        // once the bitmap is assigned we must not delete (because the OLE object will invalidate the object for us)
        var hDragBitmap = objBitmap.GetHbitmap();
        var objDragImage = new NativeMethods.SHDRAGIMAGE
        {
            ptOffset = new NativeMethods.POINT(ref pntCursorOffset),
            sizeDragImage = new NativeMethods.SIZE(objBitmap.Size),
            crColorKey = intColorKey.ToRgb(),
            hbmpDragImage = hDragBitmap
        };
        try
        {
            switch (objComDragSourceHelper)
            {
                // IDragSourceHelper2 is tested first because it also matches as IDragSourceHelper,
                // and only the newer interface can enable drop description text.
                case NativeMethods.IDragSourceHelper2 objComDragSourceHelper2:
                    if (bAllowDropDescriptionText)
                    {
                        try
                        {
                            // If we care about the drag descriptions, set the flag on Vista, other platforms will fail
                            // on IDragSourceHelper2.SetFlags since it's not supported. Thus we attempt but failure is OK.
                            NativeMethods.ProcessHR(objComDragSourceHelper2.SetFlags(NativeMethods.DSH.ALLOWDROPDESCRIPTIONTEXT));
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                    NativeMethods.ProcessHR(objComDragSourceHelper2.InitializeFromBitmap(ref objDragImage, objDataObject));
                    return true;
                case NativeMethods.IDragSourceHelper objComDragSourceHelper1:
                    NativeMethods.ProcessHR(objComDragSourceHelper1.InitializeFromBitmap(ref objDragImage, objDataObject));
                    return true;
            }

            if (hDragBitmap != IntPtr.Zero)
            {
                NativeMethods.DeleteObject(hDragBitmap);
                hDragBitmap = IntPtr.Zero;
            }

            return false;
        }
        catch (Exception)
        {
            if (hDragBitmap != IntPtr.Zero)
            {
                NativeMethods.DeleteObject(hDragBitmap);
                hDragBitmap = IntPtr.Zero;
            }

            return false;
        }
    }

    /// <summary>
    /// This method converts drag image to a special drag image with magenta color key.
    /// </summary>
    /// <param name="objImage">Image must be no more than 72x72 to look good.</param>
    /// <returns>The drag bitmap</returns>
    public static Bitmap CreateDragBitmap(Image objImage)
    {
        return CreateDragBitmap(objImage, DefaultColorKey);
    }

    /// <summary>
    /// This method converts drag image to a special drag image with magenta color key.
    /// </summary>
    /// <param name="objImage">Image must be no more than 72x72 to look good.</param>
    /// <param name="intColorKey">Color key.</param>
    /// <returns>The drag bitmap</returns>
    public static unsafe Bitmap CreateDragBitmap(Image objImage, Color intColorKey)
    {
        Size szBitmap;
        // Image access is locked because the same Image may be drawn from another thread.
        lock (objImage)
        {
            szBitmap = objImage.Size;
        }
        var szMaximum = DefaultBitmapSize;
        // Keeps the image within 72x72 while preserving its aspect ratio; for example a 144x72
        // image becomes 72x36.
        ScaleUtility.ScaleToMaximum(ref szBitmap, ref szMaximum);
        var dstRect = new Rectangle(Point.Empty, szBitmap);

        var objBitmap = new Bitmap(dstRect.Width, dstRect.Height, PixelFormat.Format32bppPArgb);
        try
        {
            using (var objGraphics = Graphics.FromImage(objBitmap))
            {
                // Nearest-neighbour drawing with no smoothing avoids blended edge pixels, which
                // would carry partial alpha and so escape the color-key replacement.
                objGraphics.SmoothingMode = SmoothingMode.None;
                objGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                lock (objImage)
                {
                    objGraphics.DrawImage(objImage, dstRect);
                }
            }

            var intColorKeyArgb = intColorKey.ToArgb();

            var objBitmapData = objBitmap.LockBits(dstRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
            try
            {
                var pBits = (byte*)objBitmapData.Scan0.ToPointer();
                for (var cy = 0; cy < objBitmapData.Height; cy++)
                {
                    // Each row starts at Scan0 plus Stride, since Stride can be wider than Width
                    // times 4.
                    var pPixel = (int*)pBits;
                    for (var cx = 0; cx < objBitmapData.Width; cx++)
                    {
                        // Transparent pixels are always 0x00000000, but any pixels with alpha are
                        // assumed to be intentional.
                        if ((*pPixel & 0xFF000000) == 0)
                        {
                            *pPixel = intColorKeyArgb;
                        }
                        pPixel++;
                    }
                    pBits += objBitmapData.Stride;
                }
            }
            finally
            {
                objBitmap.UnlockBits(objBitmapData);
            }
        }
        catch (Exception e)
        {
            // The bitmap is disposed only on failure; on success ownership passes to the caller.
            objBitmap?.Dispose();

            throw ExceptionUtility.PreserveStackTrace(e);
        }

        return objBitmap;
    }
}
