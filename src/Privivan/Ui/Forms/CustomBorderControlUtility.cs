using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Handles the non-client messages of controls that draw their own border: WM_NCCALCSIZE
    /// takes the border widths off the client area, WM_NCPAINT draws the border into the window
    /// device context.
    /// </summary>
    public static class CustomBorderControlUtility
    {
        /// <summary>Answers WM_NCCALCSIZE: the client rectangle is the window rectangle less the borders.</summary>
        public static void WmNcCalcSize(Padding objBorders, ref Message m)
        {
            if (m.WParam != IntPtr.Zero)
            {
                NativeMethods.NCCALCSIZE_PARAMS objParams = Marshal.PtrToStructure<NativeMethods.NCCALCSIZE_PARAMS>(m.LParam);
                objParams.rgrc0 = Deflate(objParams.rgrc0, objBorders);
                Marshal.StructureToPtr(objParams, m.LParam, false);
            }
            else
            {
                NativeMethods.RECT rcWindow = Marshal.PtrToStructure<NativeMethods.RECT>(m.LParam);
                Marshal.StructureToPtr(Deflate(rcWindow, objBorders), m.LParam, false);
            }
            m.Result = IntPtr.Zero;
        }

        /// <summary>Answers WM_NCCALCSIZE with the borders of the renderer.</summary>
        public static void WmNcCalcSize(BorderRenderer objRenderer, ref Message m)
        {
            WmNcCalcSize(objRenderer.Borders, ref m);
        }

        private static NativeMethods.RECT Deflate(NativeMethods.RECT rc, Padding objBorders)
        {
            NativeMethods.RECT rcResult = new NativeMethods.RECT(rc.Left + objBorders.Left, rc.Top + objBorders.Top, rc.Right - objBorders.Right, rc.Bottom - objBorders.Bottom);
            // A window smaller than its borders keeps an empty client area.
            if (rcResult.Right < rcResult.Left) rcResult.Right = rcResult.Left;
            if (rcResult.Bottom < rcResult.Top) rcResult.Bottom = rcResult.Top;
            return rcResult;
        }

        /// <summary>
        /// Answers WM_NCPAINT: the callback draws the border on a graphics of the whole window,
        /// with the client area (the window less the borders) clipped away.
        /// </summary>
        public static void WmNcPaint(Padding objBorders, Action<NcPaintEventArgs> objPaintCallback, ref Message m)
        {
            IntPtr hWnd = m.HWnd;
            if (NativeMethods.GetWindowRect(hWnd, out NativeMethods.RECT rcWindow))
            {
                Size szWindow = new Size(rcWindow.Width, rcWindow.Height);
                Rectangle rcClient = Rectangle.FromLTRB(objBorders.Left, objBorders.Top, Math.Max(objBorders.Left, szWindow.Width - objBorders.Right), Math.Max(objBorders.Top, szWindow.Height - objBorders.Bottom));
                IntPtr hDC = NativeMethods.GetWindowDC(hWnd);
                if (hDC != IntPtr.Zero)
                {
                    try
                    {
                        NativeMethods.ExcludeClipRect(hDC, rcClient.Left, rcClient.Top, rcClient.Right, rcClient.Bottom);
                        using (Graphics objGraphics = Graphics.FromHdc(hDC))
                        {
                            objPaintCallback(new NcPaintEventArgs(hWnd, objGraphics, szWindow, rcClient));
                        }
                    }
                    finally
                    {
                        NativeMethods.ReleaseDC(hWnd, hDC);
                    }
                }
            }
            m.Result = IntPtr.Zero;
        }

        /// <summary>Answers WM_NCPAINT with the renderer.</summary>
        public static void WmNcPaint(BorderRenderer objRenderer, ref Message m)
        {
            WmNcPaint(objRenderer.Borders, objRenderer.Render, ref m);
        }

        /// <summary>Repaints the non-client area of the control; with bUpdateNow before returning.</summary>
        public static void InvalidateNonClient(Control objControl, bool bUpdateNow)
        {
            if (objControl != null && objControl.IsHandleCreated)
            {
                NativeMethods.RDW intFlags = NativeMethods.RDW.FRAME | NativeMethods.RDW.INVALIDATE | NativeMethods.RDW.NOCHILDREN;
                if (bUpdateNow)
                {
                    intFlags |= NativeMethods.RDW.UPDATENOW;
                }
                NativeMethods.RedrawWindow(objControl.Handle, IntPtr.Zero, IntPtr.Zero, intFlags);
            }
        }
    }
}
