/*
 * A base form whose public Dispose and IDisposable.Dispose both go through DisposeCore, which
 * raises the Disposing event before Dispose(true) runs. The m_bIsDisposing flag, read through
 * IsDisposing, is set while DisposeCore or the finalizer's Dispose(false) runs and is cleared in a
 * finally block, so derived forms can skip work during teardown. Dispose(bool) drops the Disposing
 * subscribers unless ControlUtility reports a parent in design mode.
 */
using System;
using System.ComponentModel;
using Privivan.Runtime;
using Privivan.ComponentModel;

namespace Privivan.Ui.Forms
{
    public class DisposableForm : System.Windows.Forms.Form, IDisposableForm
    {
        [field: NonSerialized]
        public event EventHandler Disposing;
        
        [NonSerialized]
        private Int32 m_bIsDisposing;

        protected DisposableForm() : base()
        {
            SetScrollState(ScrollStateAutoScrolling, false);
            // Lets BackColor take colors that are not fully opaque.
            SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
        }

        [Browsable(false)]
        public Boolean IsDisposing
        {
            get { return (SafeSignal.Get(ref m_bIsDisposing)); }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Repaints so that any drawing that depends on Enabled is refreshed.
            Invalidate();
        }
        
        #region Dispose / OnDisposing / Finalize

        ~DisposableForm()
        {
            // Dispose(false) runs only when TrySet returns true, and the flag is cleared
            // afterwards even if Dispose throws.
            if (SafeSignal.TrySet(ref m_bIsDisposing, true))
            {
                try
                {
                    Dispose(false);
                }
                finally
                {
                    SafeSignal.Set(ref m_bIsDisposing, false);
                }
            }
        }

        protected override void Dispose(Boolean bIsDisposing)
        {
            if(!IsDisposed)
            {
                //Design Mode: Skip MS Form Designer Bugs
                if (!ControlUtility.IsParentDesignMode(this))
                {
                    if (bIsDisposing)
                    {
                        #region Release managed resources

                        // OnDisposing has already raised the event by now, so clearing it here
                        // releases the subscriber references the form holds.
                        Disposing = null;

                        #endregion
                    }
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion

        protected virtual void OnDisposing(EventArgs e)
        {
            if (Disposing != null)
            {
                Disposing(this, e);
            }
        }

        #region IDisposableForm Members

        /// <summary>
        /// Solves ambiquations between Form.Dispose and
        /// IDisposableForm.Dispose() interface.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Resolves to this class's public Dispose, so interface callers also reach DisposeCore
            // instead of Component.Dispose.
            Dispose();
        }
        public void Dispose()
        {
            DisposeCore();
        }
        
        #endregion
  
        #region DisposeCore

        /// <summary>
        /// Core method that should do all the disposing operations.
        /// <seealso cref="OnDisposing"/>.
        /// </summary>
        protected virtual void DisposeCore()
        {
            if (!IsDisposed
                && SafeSignal.TrySet(ref m_bIsDisposing, true))
                {
                    // Raised before Dispose(true), while the form still exists; Dispose(true) then
                    // clears these handlers.
                    OnDisposing(EventArgs.Empty);
                    try
                    {
                        Dispose(true);
                    }
                    finally
                    {
                        // Runs even if Dispose(true) throws, so the finalizer is suppressed after
                        // an explicit dispose attempt and IsDisposing goes back to false.
                        GC.SuppressFinalize(this);
                        SafeSignal.Set(ref m_bIsDisposing, false);
                    }
                }        
        }

        #endregion

        #region IDisposableObject Members

        Boolean IDisposableObject.IsDisposed
        {
            get { return (IsDisposed); }
        }

        #endregion
    }
}
