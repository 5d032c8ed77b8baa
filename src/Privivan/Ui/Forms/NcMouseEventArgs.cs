using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System;
using Privivan.Drawing;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// This class provides non client area paint notification.
    /// </summary>
    public class NcPaintEventArgs : EventArgs
    {
        /// <summary>
        /// Holds only values handed in by the caller; the Graphics is not disposed here, so its
        /// owner stays with the caller.
        /// </summary>
        private IntPtr m_hWnd = IntPtr.Zero;
        private Graphics m_objGraphics;
        private Size m_szWindow;
        private Rectangle m_rcClient;

        public NcPaintEventArgs(IntPtr hWnd, Graphics objGraphics, Size szWindow, Rectangle rcClient)
        {
            m_hWnd = hWnd;
            m_objGraphics = objGraphics;
            m_szWindow = szWindow;
            m_rcClient = rcClient;
        }

        [Browsable(false)]
        public IntPtr HWnd
        {
            get { return m_hWnd; }
        }

        public Graphics Graphics
        {
            get { return m_objGraphics; }
        }

        public Size WindowSize
        {
            get { return m_szWindow; }
        }

        public Rectangle ClientRectangle
        {
            get { return m_rcClient; }
        }
    }

    /// <summary>
    /// Provides the arguments for non-client area mouse events.
    /// </summary>
    public class NcMouseEventArgs : Privivan.DisposableObject
    {
        /// <summary>
        /// The window DC and the Graphics built on it are created lazily by the Graphics property
        /// and released together in Dispose.
        /// </summary>
        private IntPtr m_hWnd = IntPtr.Zero;
        private IntPtr m_hWindowDC = IntPtr.Zero;
        private Padding m_objNcBorders;
        private Graphics m_objGraphics;
        private int m_intHitTest;
        private Point m_pntScreenLocation;
        private Point m_pntNcLocation;
        private Size m_szWindow;
        private MouseButtons m_intButtons;

        /// <summary>
        /// Creates a new instance of NcMouseEventArgs.
        /// </summary>
        /// <param name="hWnd">
        /// The window handle, which causes this message.
        /// </param>
        /// <param name="objNcBorders">
        /// The borders for the window, which are not included in the NC paint area!
        /// </param>
        /// <param name="intHitTest">
        /// The non-client hit test.
        /// </param>
        /// <param name="pntScreenLocation">
        /// The screen coodinates of the window hit test.
        /// </param>
        /// <param name="pntNcLocation">
        /// The location of the mouse relative to the window's non-client area.
        /// </param>
        /// <param name="szWindow">
        /// The size of whole window.
        /// </param>
        /// <param name="intButtons">
        /// The buttons, which is pressed.
        /// </param>
        public NcMouseEventArgs(IntPtr hWnd, Padding objNcBorders, int intHitTest, Point pntScreenLocation, Point pntNcLocation, Size szWindow, MouseButtons intButtons)
        {
            m_hWnd = hWnd;
            m_objNcBorders = objNcBorders;
            m_intHitTest = intHitTest;
            m_pntScreenLocation = pntScreenLocation;
            m_pntNcLocation = pntNcLocation;
            m_szWindow = szWindow;
            m_intButtons = intButtons;
        }

        [Browsable(false)]
        public IntPtr HWnd
        {
            get { return m_hWnd; }
        }

        public int HitTest
        {
            get { return m_intHitTest; }
        }

        public Point ScreenLocation
        {
            get { return m_pntScreenLocation; }
        }

        public Point NcLocation
        {
            get { return m_pntNcLocation; }
        }

        public Size Size
        {
            get { return m_szWindow; }
        }

        public MouseButtons Buttons
        {
            get
            {
                return m_intButtons;
            }
        }

        /// <summary> 
        /// Retrieves a Graphics object for the window. If a border is set, it will be excluced from the draw
        /// area to prevent any drawing to occur. 
        /// </summary>
        public Graphics Graphics
        {
            get
            {
                // Created once and reused; each later call returns the same object with the same
                // clip.
                if (m_objGraphics == null)
                {
                    m_hWindowDC = NativeMethods.GetWindowDC(m_hWnd);
                    m_objGraphics = Graphics.FromHdc(m_hWindowDC);
                    NativeMethods.RECT objRect;
                    NativeMethods.GetWindowRect(m_hWnd, out objRect);
                    // For example a window at 100,50 sized 300 by 200 with borders of 4 on every
                    // side becomes 0,0,300,200 after the relative shift, and the excluded inner
                    // rectangle is 4,4,292,192.
                    Rectangle rc = Rectangle.FromLTRB(objRect.Left, objRect.Top, objRect.Right, objRect.Bottom);
                    // A minimized or empty window gives no usable rectangle, so the Graphics is
                    // returned without any excluded area.
                    if ((rc.Width > 0) && (rc.Height > 0))
                    {
                        RectangleUtility.RelativeRectangle(ref rc);
                        Rectangle rcNcBorders = new Rectangle(rc.X + m_objNcBorders.Left, rc.Y + m_objNcBorders.Top, rc.Width - m_objNcBorders.Horizontal, rc.Height - m_objNcBorders.Vertical);
                        // Borders as wide as the window leave nothing to exclude, so no clip is
                        // applied and the whole window stays drawable.
                        if ((rcNcBorders.Width > 0) && (rcNcBorders.Height > 0))
                        {
                            // Excluding the inner area limits drawing to the frame band given by
                            // the borders.
                            m_objGraphics.ExcludeClip(rcNcBorders);
                        }
                    }
                }
                return m_objGraphics;
            }
        }

        /// <summary>
        /// This method sends the specified command to the window.
        /// </summary>
        public void SendSysCommand(NativeMethods.ENcMouseSysCommand intCommand)
        {
            // The stored screen location goes with the command, so the move or size action starts
            // from where this event was raised.
            NativeMethods.SendNcMouseSysCommand(HWnd, intCommand, ScreenLocation);
        }

        /// <summary>
        /// This method sends a move mouse command to the window.
        /// </summary>
        public void Move()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.Move);
        }

        /// <summary>
        /// This method sends a size left mouse command to the window.
        /// </summary>
        public void SizeLeft()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.SizeLeft);
        }

        /// <summary>
        /// This method sends a size top mouse command to the window.
        /// </summary>
        public void SizeTop()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.SizeTop);
        }

        /// <summary>
        /// This method sends a size top left mouse command to the window.
        /// </summary>
        public void SizeTopLeft()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.SizeTopLeft);
        }

        /// <summary>
        /// This method sends a size right mouse command to the window.
        /// </summary>
        public void SizeRight()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.SizeRight);
        }

        /// <summary>
        /// This method sends a size top right mouse command to the window.
        /// </summary>
        public void SizeTopRight()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.SizeTopRight);
        }

        /// <summary>
        /// This method sends a size bottom mouse command to the window.
        /// </summary>
        public void SizeBottom()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.SizeBottom);
        }

        /// <summary>
        /// This method sends a size bottom left mouse command to the window.
        /// </summary>
        public void SizeBottomLeft()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.SizeBottomLeft);
        }

        /// <summary>
        /// This method sends a size bottom right mouse command to the window.
        /// </summary>
        public void SizeBottomRight()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.SizeBottomRight);
        }

        /// <summary>
        /// This method sends a minimize window command to the window.
        /// </summary>
        public void Minimize()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.Minimize);
        }

        /// <summary>
        /// This method sends a maximize / restore window command to the window.
        /// </summary>
        public void MaximizeRestore()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.MaximizeRestore);
        }

        /// <summary>
        /// This method sends a close window command to the window.
        /// </summary>
        public void Close()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.Close);
        }

        /// <summary>
        /// This method sends a display window menu command to the window.
        /// </summary>
        public void SysMenu()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.KeyMenu);
        }

        /// <summary>
        /// This method sends a display window menu command to the window.
        /// </summary>
        public void Menu()
        {
            SendSysCommand(NativeMethods.ENcMouseSysCommand.Menu);
        }

        /// <summary>
        /// Releases unmanaged resources and disposes all managed objects referenced by the instance of this type.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Dereference managed resource.
                    if (m_hWindowDC != IntPtr.Zero)
                    {
                        if (m_objGraphics != null)
                        {
                            m_objGraphics.Dispose();
                            m_objGraphics = null;
                        }
                        NativeMethods.ReleaseDC(m_hWnd, m_hWindowDC);
                        m_hWindowDC = IntPtr.Zero;
                    }
                    // Dereference unmanaged resource.
                    m_hWnd = IntPtr.Zero;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
} // Privivan.Ui.Forms
