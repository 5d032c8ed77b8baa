using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Listens on the handle of a control for clipboard changes (a clipboard format listener,
    /// WM_CLIPBOARDUPDATE) and raises ClipboardDataChanged. One window is registered per handle.
    /// </summary>
    public sealed class ClipboardViewerWindow : NativeWindow
    {
        private static readonly Dictionary<IntPtr, ClipboardViewerWindow> s_objWindows = new Dictionary<IntPtr, ClipboardViewerWindow>();

        /// <summary>Raised when the clipboard contents changed.</summary>
        public event ClipboardDataChangedEventHandler ClipboardDataChanged;

        private ClipboardViewerWindow()
        {
        }

        /// <summary>
        /// Listens on the control's handle for clipboard changes; a control already registered
        /// gets its window back.
        /// </summary>
        public static ClipboardViewerWindow Register(Control objParent)
        {
            if (objParent == null) throw new ArgumentNullException(nameof(objParent));
            IntPtr hWnd = objParent.Handle;
            lock (s_objWindows)
            {
                if (!s_objWindows.TryGetValue(hWnd, out ClipboardViewerWindow objWindow))
                {
                    objWindow = new ClipboardViewerWindow();
                    objWindow.AssignHandle(hWnd);
                    if (!NativeMethods.AddClipboardFormatListener(hWnd))
                    {
                        objWindow.ReleaseHandle();
                        throw new System.ComponentModel.Win32Exception();
                    }
                    s_objWindows.Add(hWnd, objWindow);
                }
                return objWindow;
            }
        }

        /// <summary>Stops listening on the handle; a handle not registered is left alone.</summary>
        public static void Unregister(IntPtr hWnd)
        {
            lock (s_objWindows)
            {
                if (s_objWindows.TryGetValue(hWnd, out ClipboardViewerWindow objWindow))
                {
                    s_objWindows.Remove(hWnd);
                    NativeMethods.RemoveClipboardFormatListener(hWnd);
                    objWindow.ReleaseHandle();
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeMethods.WM_CLIPBOARDUPDATE)
            {
                ClipboardDataChanged?.Invoke(this, new ClipboardDataChangedEventArgs());
            }
            base.WndProc(ref m);
        }

        /// <summary>The window of a destroyed handle is dropped from the registry.</summary>
        protected override void OnHandleChange()
        {
            base.OnHandleChange();
            if (Handle == IntPtr.Zero)
            {
                lock (s_objWindows)
                {
                    IntPtr hStale = IntPtr.Zero;
                    foreach (KeyValuePair<IntPtr, ClipboardViewerWindow> objPair in s_objWindows)
                    {
                        if (objPair.Value == this)
                        {
                            hStale = objPair.Key;
                            break;
                        }
                    }
                    if (hStale != IntPtr.Zero)
                    {
                        s_objWindows.Remove(hStale);
                    }
                }
            }
        }
    }
}
