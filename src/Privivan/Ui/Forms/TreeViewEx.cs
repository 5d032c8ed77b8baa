/*
 * TreeView that reduces flicker in two ways. When the OS major version is below 6, it turns on
 * WinForms user-paint double buffering and has the native control render into the buffered
 * Graphics through WM_PRINTCLIENT. For trees without check boxes, it also sets the native
 * double-buffer extended style once the handle exists. ArgumentException thrown while processing
 * window messages is swallowed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Privivan;
using Privivan.ComponentModel;

namespace Privivan.Ui.Forms
{
    public class TreeViewEx : TreeView
    {
        /// <summary>
        /// These values are offsets from the tree-view message base 0x1100.
        /// </summary>
        private const int TVM_SETEXTENDEDSTYLE = 0x1100 + 44;
        private const int TVM_GETEXTENDEDSTYLE = 0x1100 + 29;
        private const int TVS_EX_DOUBLEBUFFER = 0x0004;
        private const int WM_PRINTCLIENT = 0x0318;
        private const int PRF_CLIENT = 0x00000004;

        [DllImport("user32.dll", EntryPoint = "SendMessage",
            CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg,
            IntPtr wParam, IntPtr lParam);

        public TreeViewEx()
            : base()
        {
            if (this.UseDoubleBuffer)
            {
                // With UserPaint set, the native control no longer paints on its own, so OnPaint
                // must render its content.
                ControlStyles intStyles = ControlStyles.AllPaintingInWmPaint |
                    ControlStyles.OptimizedDoubleBuffer;
                intStyles |= ControlStyles.UserPaint;
                this.SetStyle(intStyles, true);
            }
        }

        private bool UseDoubleBuffer
        {
            get
            {
                // The result is true only when the reported OS major version is below 6.
                return Environment.OSVersion.Version.Major < 6;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The native style is applied only when CheckBoxes is false. In TVM_SETEXTENDEDSTYLE,
            // wParam is the mask of styles to change and lParam is their new value.
            if (!this.CheckBoxes)
            {
                IntPtr hWnd = this.GetSafeHandle();
                SendMessage(hWnd, TVM_SETEXTENDEDSTYLE,
                    (IntPtr)TVS_EX_DOUBLEBUFFER,
                    (IntPtr)TVS_EX_DOUBLEBUFFER);
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (this.UseDoubleBuffer)
            {
                // WM_PRINTCLIENT with PRF_CLIENT makes the default window procedure draw the
                // client area into the buffered device context.
                if (this.GetStyle(ControlStyles.UserPaint))
                {
                    var graph = e.Graphics;
                    var hDc = graph.GetHdc();
                    try
                    {
                        var msg = new Message
                        {
                            HWnd = this.GetSafeHandle(),
                            Msg = WM_PRINTCLIENT,
                            WParam = hDc,
                            LParam = (IntPtr)PRF_CLIENT
                        };
                        DefWndProc(ref msg);
                    }
                    finally
                    {
                        // The HDC must be released before base.OnPaint uses the same Graphics
                        // object, because the Graphics cannot be used while its HDC is held.
                        graph.ReleaseHdc(hDc);
                    }
                }
            }
            base.OnPaint(e);
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                // Only ArgumentException is suppressed. Any other exception still propagates.
                base.WndProc(ref m);
            }
            catch (ArgumentException)
            {
                // TreeView control threw an exception that LVIF_STATE
                // field must be zero when WM_NOTIFY + TVN_SETDISPINFO.
            }
        }
    }
}
