/*
 * Event data carrying one Bitmap frame, which must not be null. Disposing the args disposes that
 * bitmap.
 */
using System;
using System.Drawing;

namespace Privivan.Ui.Forms
{
    public class WebCameraFrameChangedEventArgs : EventArgs, IDisposable
    {
        private Bitmap m_objFrame;
        public WebCameraFrameChangedEventArgs(Bitmap objFrame)
        {
            if (objFrame == null)
            {
                throw new ArgumentNullException("objFrame");
            }
            this.m_objFrame = objFrame;
        }
        public Bitmap Frame
        {
            get
            {
                return this.m_objFrame;
            }
        }
        /// <summary>
        /// Disposes the frame and clears the field, so Frame returns null afterwards and a second
        /// Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.m_objFrame != null)
            {
                m_objFrame.Dispose();
                m_objFrame = null;
            }
        }
    }
}
