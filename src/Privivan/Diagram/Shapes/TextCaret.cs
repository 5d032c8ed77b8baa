/*
 * A blinking text caret drawn inside an owning shape. Create sets its size from the current
 * Graphics transform. The Visible setter keeps a nesting count and starts or stops a timer, and
 * each timer tick flips an on/off flag. Every change invalidates Bounds on the owner, and OnPaint
 * fills a black rectangle while the flag is on. A single lock guards the flag, the counters and
 * the location. Timer ticks are marshalled through the synchronization object, and the repaint
 * after a tick runs outside the lock.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Runtime;
using Privivan.Windows.Win32;

namespace Privivan.Diagram.Shapes
{
    public class TextCaret : DisposableObject
    {
        private readonly object m_objLock = new object();
        private IShape m_objOwner;

        private PointF m_pntLocation = PointF.Empty;
        private SizeF m_szSize = SizeF.Empty;
        private int m_intSuspendUpdateCounter;
        private int m_intVisibleCounter;
        private bool m_bIsToggleOn;
        private SafeTimer m_objTimer;
        private ISynchronizeInvoke m_objSynchronizationObject;

        public TextCaret(IShape objOwner, ISynchronizeInvoke objSynchronizationObject)
        {
            m_objOwner = objOwner;
            this.m_objSynchronizationObject = objSynchronizationObject;
        }

        public ISynchronizeInvoke SynchronizationObject
        {
            get { return this.m_objSynchronizationObject; }
        }
        /// <summary>
        /// The caret is destroyed first, so a new Create always restarts hidden, with no timer
        /// running and a visible count of zero.
        /// </summary>
        public void Create(Graphics objGraphics, float fltHeightInScaleUnits)
        {
            lock (m_objLock)
            {
                Destroy();
                using (var matrix = objGraphics.Transform)
                {
                    Matrix2D mx = new Matrix2D(matrix);
                    float fltResolutionX = mx.GetScaleX();
                    // The width is two device pixels expressed in scale units: with an X scale of
                    // 4, the width is 0.5. The height is used as given.
                    m_szSize = new SizeF(2 / fltResolutionX, fltHeightInScaleUnits);
                }
            }
        }
        public void Destroy()
        {
            lock (m_objLock)
            {
                StopBlinkingInternal();
                ToggleOffInternal();
                SafeCounter.Set(ref m_intVisibleCounter, 0);
            }
        }

        private void ToggleOffInternal()
        {
            if (m_bIsToggleOn)
            {
                m_bIsToggleOn = false;
                if (Visible)
                {
                    Invalidate();
                }
            }
        }
        private void ToggleOnInternal()
        {
            if (!m_bIsToggleOn)
            {
                m_bIsToggleOn = true;
                if (Visible)
                {
                    Invalidate();
                }
            }
        }

        public IShape Owner
        {
            get { return m_objOwner; }
        }
        public PointF Location
        {
            get
            {
                return m_pntLocation;
            }
            set
            {
                lock (m_objLock)
                {
                    // Suspending turns the caret off while it moves. Invalidating before and after
                    // the assignment repaints both the old and the new area.
                    SuspendUpdate();
                    Invalidate();//Erase old position

                    m_pntLocation = value;//Set new location.

                    Invalidate();//new position
                    // Resuming does not turn the caret back on; the next timer tick does that.
                    ResumeUpdate();
                }
            }
        }
        public SizeF Size
        {
            get
            {
                return m_szSize;
            }
        }
        public RectangleF Bounds
        {
            get
            {
                return new RectangleF(Location, Size);
            }
        }
        public void SuspendUpdate()
        {
            lock (m_objLock)
            {
                ToggleOffInternal();
                SafeCounter.Increment(ref m_intSuspendUpdateCounter);
            }
        }
        /// <summary>
        /// Unlike SuspendUpdate, this does not take the lock.
        /// </summary>
        public void ResumeUpdate()
        {
            SafeCounter.Decrement(ref m_intSuspendUpdateCounter);
        }
        public bool IsUpdateSuspended
        {
            get
            {
                return SafeCounter.Get(ref m_intSuspendUpdateCounter) > 0;
            }
        }
        private void StartBlinkingInternal()
        {
            if (m_objTimer == null)
            {
                // The timer is created once and reused. Its interval comes from the system caret
                // blink time, and it reports ticks through the synchronization object.
                m_objTimer = new SafeTimer
                {
                    AutoReset = true,
                    IntervalInMilliseconds = NativeMethods.GetCaretBlinkTimeInMilliseconds(true),
                    SynchronizingObject = SynchronizationObject,
                };
                m_objTimer.Tick += Timer_Tick;
            }
            m_objTimer.Start();
        }
        private void StopBlinkingInternal()
        {
            if (m_objTimer != null)
            {
                m_objTimer.Stop();
            }
        }
        private bool IsBlinkningInternal
        {
            get
            {
                return m_objTimer != null && m_objTimer.IsRunning;
            }
        }
        private void Timer_Tick(object sender, SafeTimerTickEventArgs e)
        {
            bool blnToggleChanged = false;
            lock (m_objLock)
            {
                // The flag only flips while updates are not suspended and the caret is shown with
                // a running timer.
                if (!IsUpdateSuspended && Visible && IsBlinkningInternal)
                {
                    m_bIsToggleOn = !m_bIsToggleOn;
                    blnToggleChanged = true;
                }
            }
            if (blnToggleChanged)
            {
                Invalidate();
            }
        }
        public bool Visible
        {
            get
            {
                lock (m_objLock)
                {
                    // True only while the count is not negative and the timer is running, so a
                    // caret that was never shown reports false.
                    return SafeCounter.Get(ref m_intVisibleCounter) >= 0 && IsBlinkningInternal;
                }
            }
            set
            {
                lock (m_objLock)
                {
                    if (value)
                    {
                        // Calls nest: setting true, true, then false leaves the count at 1 and the
                        // caret shown. Only the false that brings the count back to 0 hides it.
                        if (SafeCounter.Increment(ref m_intVisibleCounter) == 1)
                        {
                            ShowInternal();
                        }
                    }
                    else
                    {
                        if (SafeCounter.Decrement(ref m_intVisibleCounter) == 0)
                        {
                            HideInternal();
                        }
                    }
                }
            }
        }
        private void ShowInternal()
        {
            // Turning off and then on starts each showing in the on phase of the blink cycle.
            ToggleOffInternal();
            ToggleOnInternal();
            StartBlinkingInternal();
        }
        private void HideInternal()
        {
            ToggleOffInternal();
            StopBlinkingInternal();
        }
        public void Invalidate()
        {
            // Bounds is read without the lock.
            RectangleF rect = Bounds;
            CanvasElementUtility.Invalidate(Owner, rect);
        }

        public virtual void OnPaint(Graphics objGraphics)
        {
            bool blnIsToggleOn = false;
            lock (m_objLock)
            {
                // The flag is copied under the lock, and drawing happens outside it.
                blnIsToggleOn = m_bIsToggleOn;
            }
            if (blnIsToggleOn)
            {
                var rect = Bounds;
                // Before Create the size is empty, so nothing is drawn.
                if (rect.Width > 0 && rect.Height > 0)
                {
                    SmoothingMode enumOldSmoothingMode = objGraphics.SmoothingMode;

                    // Smoothing is turned off so the thin bar keeps hard pixel edges. The caller's
                    // mode is restored afterwards.
                    objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    objGraphics.FillRectangle(Brushes.Black, rect);
                    objGraphics.SmoothingMode = enumOldSmoothingMode;
                }

            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // Cleanup runs only on the first dispose. The timer handler is detached before the
            // timer is disposed, and the owner and synchronization object are released.
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    Destroy();
                    SafeCounter.Set(ref m_intVisibleCounter, 0);

                    if (m_objTimer != null)
                    {
                        m_objTimer.Stop();
                        m_objTimer.Tick -= Timer_Tick;
                        m_objTimer.Dispose();
                        m_objTimer = null;
                    }

                    this.m_objOwner = null;
                    this.m_objSynchronizationObject = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
