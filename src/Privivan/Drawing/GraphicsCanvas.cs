using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Privivan.Windows.Win32;

namespace Privivan.Drawing
{
    /// <summary>
    /// An off-screen canvas: a 32 bit premultiplied ARGB bitmap with a Graphics to draw on,
    /// rendered onto a target in one piece afterwards (double buffering). The canvas is created
    /// and resized through <see cref="Reallocate(Control, ref GraphicsCanvas)"/> and its
    /// overloads, which return the drawing session; disposing the session flushes the drawing.
    /// </summary>
    public sealed class GraphicsCanvas : IDisposable
    {
        private Bitmap m_objBitmap;
        private Graphics m_objGraphics;
        private IntPtr m_hBitmapDC;
        private IntPtr m_hBitmap;
        private IntPtr m_hOldBitmap;

        /// <summary>Creates a canvas of the size with the resolution of the target graphics.</summary>
        public GraphicsCanvas(Graphics objTarget, Size szSize)
            : this(szSize, objTarget != null ? objTarget.DpiX : GraphicsExtension.DefaultDpi, objTarget != null ? objTarget.DpiY : GraphicsExtension.DefaultDpi)
        {
        }

        /// <summary>Creates a canvas of the size with the resolution of the target device context.</summary>
        public GraphicsCanvas(IntPtr hTargetDC, Size szSize)
            : this(szSize, hTargetDC != IntPtr.Zero ? NativeMethods.GetDpiX(hTargetDC) : GraphicsExtension.DefaultDpi, hTargetDC != IntPtr.Zero ? NativeMethods.GetDpiY(hTargetDC) : GraphicsExtension.DefaultDpi)
        {
        }

        private GraphicsCanvas(Size szSize, float fltDpiX, float fltDpiY)
        {
            if (szSize.Width <= 0 || szSize.Height <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(szSize), szSize, "A canvas needs a positive width and height.");
            }
            m_objBitmap = new Bitmap(szSize.Width, szSize.Height, PixelFormat.Format32bppPArgb);
            if (fltDpiX > 0f && fltDpiY > 0f)
            {
                m_objBitmap.SetResolution(fltDpiX, fltDpiY);
            }
            m_objGraphics = Graphics.FromImage(m_objBitmap);
        }

        /// <summary>The size of the canvas in pixels.</summary>
        public Size Size => m_objBitmap != null ? m_objBitmap.Size : Size.Empty;

        /// <summary>The graphics to draw on the canvas.</summary>
        public Graphics Graphics => m_objGraphics;

        /// <summary>
        /// A memory device context with a GDI copy of the canvas (alpha kept, as layered windows
        /// take it) selected; it follows the canvas content as of the last ended drawing session.
        /// </summary>
        public IntPtr BitmapDC
        {
            get
            {
                ValidateNotDisposed();
                if (m_hBitmapDC == IntPtr.Zero)
                {
                    m_objGraphics.Flush();
                    IntPtr hScreenDC = NativeMethods.GetDC(IntPtr.Zero);
                    try
                    {
                        m_hBitmapDC = CreateCompatibleDC(hScreenDC);
                    }
                    finally
                    {
                        NativeMethods.ReleaseDC(IntPtr.Zero, hScreenDC);
                    }
                    m_hBitmap = m_objBitmap.GetHbitmap(Color.FromArgb(0));
                    m_hOldBitmap = NativeMethods.SelectObject(m_hBitmapDC, m_hBitmap);
                }
                return m_hBitmapDC;
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        private void ReleaseBitmapDC()
        {
            if (m_hBitmapDC != IntPtr.Zero)
            {
                NativeMethods.SelectObject(m_hBitmapDC, m_hOldBitmap);
                NativeMethods.DeleteDC(m_hBitmapDC);
                NativeMethods.DeleteObject(m_hBitmap);
                m_hBitmapDC = IntPtr.Zero;
                m_hBitmap = IntPtr.Zero;
                m_hOldBitmap = IntPtr.Zero;
            }
        }

        private void ValidateNotDisposed()
        {
            if (m_objBitmap == null)
            {
                throw new ObjectDisposedException(nameof(GraphicsCanvas));
            }
        }

        /// <summary>Draws the part of the canvas that the paint event's clip covers at the same place of the event's graphics.</summary>
        public void Render(PaintEventArgs e)
        {
            Rectangle rcClip = Rectangle.Intersect(e.ClipRectangle, new Rectangle(Point.Empty, Size));
            if (rcClip.Width > 0 && rcClip.Height > 0)
            {
                Render(e.Graphics, rcClip.Location, rcClip);
            }
        }

        /// <summary>Draws the source rectangle of the canvas at the destination point of the graphics, unscaled.</summary>
        public void Render(Graphics objTarget, Point pntDestination, Rectangle rcSource)
        {
            ValidateNotDisposed();
            m_objGraphics.Flush();
            objTarget.DrawImage(m_objBitmap, new Rectangle(pntDestination, rcSource.Size), rcSource, GraphicsUnit.Pixel);
        }

        /// <summary>Makes the canvas fit the client area of the control; see <see cref="Reallocate(Graphics, ref GraphicsCanvas, Size)"/>.</summary>
        public static IDisposable Reallocate(Control objControl, ref GraphicsCanvas objCanvas)
        {
            using (Graphics objTarget = objControl.CreateGraphics())
            {
                return Reallocate(objTarget, ref objCanvas, objControl.ClientSize);
            }
        }

        /// <summary>
        /// Makes the canvas the size: a missing, disposed or differently sized canvas is replaced
        /// by a new one (the old one disposed), otherwise the canvas is kept with its content.
        /// Returns the drawing session: disposing it flushes the drawing, and the canvas field
        /// itself stays for later rendering.
        /// </summary>
        public static IDisposable Reallocate(Graphics objTarget, ref GraphicsCanvas objCanvas, Size szSize)
        {
            if (objCanvas == null || objCanvas.m_objBitmap == null || objCanvas.Size != szSize)
            {
                objCanvas?.Dispose();
                objCanvas = new GraphicsCanvas(objTarget, szSize);
            }
            return new DrawingSession(objCanvas);
        }

        /// <summary>As <see cref="Reallocate(Graphics, ref GraphicsCanvas, Size)"/>, with the resolution of the device context.</summary>
        public static IDisposable Reallocate(IntPtr hTargetDC, ref GraphicsCanvas objCanvas, Size szSize)
        {
            if (objCanvas == null || objCanvas.m_objBitmap == null || objCanvas.Size != szSize)
            {
                objCanvas?.Dispose();
                objCanvas = new GraphicsCanvas(hTargetDC, szSize);
            }
            return new DrawingSession(objCanvas);
        }

        public void Dispose()
        {
            ReleaseBitmapDC();
            if (m_objGraphics != null)
            {
                m_objGraphics.Dispose();
                m_objGraphics = null;
            }
            if (m_objBitmap != null)
            {
                m_objBitmap.Dispose();
                m_objBitmap = null;
            }
        }

        /// <summary>A drawing session: the GDI copy of the canvas is dropped when drawing starts and the drawing is flushed when it ends.</summary>
        private sealed class DrawingSession : IDisposable
        {
            private GraphicsCanvas m_objCanvas;

            public DrawingSession(GraphicsCanvas objCanvas)
            {
                m_objCanvas = objCanvas;
                m_objCanvas.ReleaseBitmapDC();
            }

            public void Dispose()
            {
                if (m_objCanvas != null)
                {
                    m_objCanvas.m_objGraphics?.Flush();
                    m_objCanvas = null;
                }
            }
        }
    }
}
