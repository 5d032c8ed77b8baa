/*
 * Gives WinForms drop targets access to the shell's drop-target helper, a COM object that draws
 * drag images over a window. DragDropHelper creates one instance lazily, shares it across threads
 * behind a single lock and frees it on application shutdown or on Release. Each DropTargetHelper
 * method fetches that instance, casts it to NativeMethods.IDropTargetHelper, converts screen
 * coordinates to the control's client area and forwards the call. A method returns true only when
 * the call was made, and false when there is no helper, the cast fails or an exception is thrown.
 * Callers follow the IDropTargetHelper sequence: DragEnter, then DragOver as the pointer moves,
 * ending with DragDrop or DragLeave.
 */
namespace Privivan.Ui.Forms
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using Privivan.Windows.Win32;

    /// <summary>
    /// Owns the single shared helper instance; every static field below is read and written only
    /// under s_objDragDropHelperLock.
    /// </summary>
    internal static class DragDropHelper
    {
        /// <summary>
        /// COM class id passed to Type.GetTypeFromCLSID without throwing on failure.
        /// </summary>
        private static readonly Guid CLSID_DragDropHelper = new Guid("4657278A-411B-11d2-839A-00C04FD918D0");

        /// <summary>
        /// Set as soon as creation is attempted, whether or not it succeeds, so a failed attempt is
        /// not repeated until Release clears the flag.
        /// </summary>
        private static bool s_bIsDragDropHelperAllocated = false;

        private static object s_objDragDropHelper = null;

        private static readonly object s_objDragDropHelperLock = new object();

        /// <summary>
        /// Null until first queried; then caches whether a type was found for the class id.
        /// </summary>
        private static bool? s_bSupportsDragDropHelper = null;

        /// <summary>
        /// Only looks up the type and never creates an instance; later calls reuse the cached
        /// answer.
        /// </summary>
        public static bool SupportsDragDropHelper
        {
            get
            {
                lock (s_objDragDropHelperLock)
                {
                    if ((s_bSupportsDragDropHelper == null))
                    {
                        Type objType = Type.GetTypeFromCLSID(CLSID_DragDropHelper, false);
                        s_bSupportsDragDropHelper = (objType != null);
                    }
                    return s_bSupportsDragDropHelper.Value;
                }
            }
        }

        /// <summary>
        /// Creates a new, uncached instance on every call and takes no lock; TryGetDragDropHelper
        /// is the shared, cached path.
        /// </summary>
        public static bool TryCreateDragDropHelperInstance(out object objOutDragDropHelper)
        {
            Type objType = Type.GetTypeFromCLSID(CLSID_DragDropHelper, false);
            if ((objType != null))
            {
                objOutDragDropHelper = Activator.CreateInstance(objType);
                return true;
            }
            objOutDragDropHelper = null;
            return false;
        }

        public static bool TryGetDragDropHelper(out object objOutDragDropHelper)
        {
            lock (s_objDragDropHelperLock)
            {
                if (!s_bIsDragDropHelperAllocated)
                {
                    s_bIsDragDropHelperAllocated = true;
                    // Writes straight into the shared field. The shutdown hook is registered only
                    // when an instance was created, and again for each new instance created after
                    // a Release.
                    if (TryCreateDragDropHelperInstance(out s_objDragDropHelper))
                    {
                        Privivan.ApplicationUtility.RegisterShutdown(
                            delegate
                            {
                                // require lock to release the current helper instance (if any) first as it 
                                // could still be in use on another thread
                                lock (s_objDragDropHelperLock)
                                {
                                    // Release takes the same lock again, which the reentrant
                                    // Monitor lock allows.
                                    Release();
                                }
                            }
                        );
                    }
                }
                // Hands out the shared instance itself, which every other thread also uses;
                // returns false when no instance could be created.
                objOutDragDropHelper = s_objDragDropHelper;
                return (objOutDragDropHelper != null);
            }
        }

        /// <summary>
        /// Calls Marshal.ReleaseComObject only for a COM wrapper, then clears the flag so the next
        /// TryGetDragDropHelper creates a new instance.
        /// </summary>
        public static void Release()
        {
            lock (s_objDragDropHelperLock)
            {
                if ((s_objDragDropHelper != null))
                {
                    if (Marshal.IsComObject(s_objDragDropHelper))
                    {
                        Marshal.ReleaseComObject(s_objDragDropHelper);
                    }
                    s_objDragDropHelper = null;
                }
                s_bIsDragDropHelperAllocated = false;
            }
        }
    }

    public static class DropTargetHelper
    {
        /// <summary>
        /// Forwards bIsVisible to the helper's Show; returns true when that call and ProcessHR
        /// complete without an exception.
        /// </summary>
        public static bool Show(Control objControl, bool bIsVisible)
        {
            object objDragDropHelper;
            if (DragDropHelper.TryGetDragDropHelper(out objDragDropHelper))
            {
                try
                {
                    NativeMethods.IDropTargetHelper objDropTargetHelper = (objDragDropHelper as NativeMethods.IDropTargetHelper);
                    if ((objDropTargetHelper != null))
                    {
                        NativeMethods.ProcessHR(objDropTargetHelper.Show(bIsVisible));
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// DragEventArgs carries screen coordinates in X and Y; they are passed on unchanged and
        /// converted to client coordinates in the overload.
        /// </summary>
        public static bool DragEnter(Control objControl, DragEventArgs e)
        {
            return DragEnter(objControl, e.Data, new Point(e.X, e.Y), e.AllowedEffect);
        }

        /// <summary>
        /// The helper needs a COM IDataObject, so a data object that does not implement that
        /// interface returns false without contacting the helper.
        /// </summary>
        public static bool DragEnter(Control objControl, IDataObject objDataObject, Point pntScreen, DragDropEffects intAllowedEffects)
        {
            System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject = (objDataObject as System.Runtime.InteropServices.ComTypes.IDataObject);
            if ((objComDataObject != null))
            {
                object objDragDropHelper;
                if (DragDropHelper.TryGetDragDropHelper(out objDragDropHelper))
                {
                    try
                    {
                        NativeMethods.IDropTargetHelper objDropTargetHelper = (objDragDropHelper as NativeMethods.IDropTargetHelper);
                        if ((objDropTargetHelper != null))
                        {
                            // Converts to client coordinates: a screen point (500, 300) over a
                            // control whose client origin is at screen (400, 200) becomes (100,
                            // 100).
                            Point pntClient = objControl.PointToClient(pntScreen);
                            NativeMethods.POINT objPoint = new NativeMethods.POINT(ref pntClient);
                            objDropTargetHelper.DragEnter(ControlUtility.GetSafeHandle(objControl), objComDataObject, ref objPoint, intAllowedEffects);
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only position and allowed effects are forwarded; the helper already received the data
        /// object in DragEnter.
        /// </summary>
        public static bool DragOver(Control objControl, DragEventArgs e)
        {
            return DragOver(objControl, new Point(e.X, e.Y), e.AllowedEffect);
        }

        public static bool DragOver(Control objControl, Point pntScreen, DragDropEffects intAllowedEffects)
        {
            object objDragDropHelper;
            if (DragDropHelper.TryGetDragDropHelper(out objDragDropHelper))
            {
                try
                {
                    NativeMethods.IDropTargetHelper objDropTargetHelper = (objDragDropHelper as NativeMethods.IDropTargetHelper);
                    if ((objDropTargetHelper != null))
                    {
                        Point pntClient = objControl.PointToClient(pntScreen);
                        NativeMethods.POINT objPoint = new NativeMethods.POINT(ref pntClient);
                        NativeMethods.ProcessHR(objDropTargetHelper.DragOver(ref objPoint, intAllowedEffects));
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        public static bool DragDrop(Control objControl, DragEventArgs e)
        {
            return DragDrop(objControl, e.Data, new Point(e.X, e.Y), e.AllowedEffect);
        }

        /// <summary>
        /// Same checks and coordinate conversion as DragEnter, but ends the helper's drag session
        /// through Drop.
        /// </summary>
        public static bool DragDrop(Control objControl, IDataObject objDataObject, Point pntScreen, DragDropEffects intAllowedEffects)
        {
            System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject = (objDataObject as System.Runtime.InteropServices.ComTypes.IDataObject);
            if ((objComDataObject != null))
            {
                object objDragDropHelper;
                if (DragDropHelper.TryGetDragDropHelper(out objDragDropHelper))
                {
                    try
                    {
                        NativeMethods.IDropTargetHelper objDropTargetHelper = (objDragDropHelper as NativeMethods.IDropTargetHelper);
                        if ((objDropTargetHelper != null))
                        {
                            Point pntClient = objControl.PointToClient(pntScreen);
                            NativeMethods.POINT objPoint = new NativeMethods.POINT(ref pntClient);
                            NativeMethods.ProcessHR(objDropTargetHelper.Drop(objComDataObject, ref objPoint, intAllowedEffects));
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Needs neither a position nor data, only the shared helper, to end its drag session when
        /// the pointer leaves.
        /// </summary>
        public static bool DragLeave(Control objControl, EventArgs e)
        {
            object objDragDropHelper;
            if (DragDropHelper.TryGetDragDropHelper(out objDragDropHelper))
            {
                try
                {
                    NativeMethods.IDropTargetHelper objDropTargetHelper = (objDragDropHelper as NativeMethods.IDropTargetHelper);
                    if ((objDropTargetHelper != null))
                    {
                        NativeMethods.ProcessHR(objDropTargetHelper.DragLeave());
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
