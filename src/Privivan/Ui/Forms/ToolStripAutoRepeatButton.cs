/*
 * A ToolStripButton that keeps firing while the left mouse button is held on it. A left press
 * raises RepeatClick with reason Begin and starts a KeyboardAutoRepeatTimer. Each tick is
 * marshaled to the owning ToolStrip's thread and raises RepeatClick with Scroll, then Click. Mouse
 * up, mouse leave, turning AutoRepeat off, or the pointer leaving the button's bounds stops the
 * timer and raises End. One state object passes from each RepeatClick call to the next through the
 * event args, so handlers can carry data across a single press. The inherited check and tooltip
 * members are hidden and throw when assigned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    [DefaultEvent("RepeatClick")]
    public class ToolStripAutoRepeatButton: ToolStripButton
    {
        public const bool DefaultAutoRepeat = true;



        public event ToolStripAutoRepeatButtonRepeatClickEventHandler RepeatClick;

        private bool m_bShouldAutoRepeat = DefaultAutoRepeat;
        /// <summary>
        /// Created on the first qualifying press and reused for later presses, so its Tick handler
        /// is hooked only once.
        /// </summary>
        private KeyboardAutoRepeatTimer m_objTimer;
        /// <summary>
        /// Holds the State a handler left in the last RepeatClick args, so the next Scroll or End
        /// call receives it.
        /// </summary>
        private object m_objCustomState;



        /// <summary>
        /// Sets the values through base because the hiding setters below throw
        /// NotSupportedException.
        /// </summary>
        public ToolStripAutoRepeatButton() : base()
        {
            base.CheckOnClick = false;
            base.AutoToolTip = false;
            base.ToolTipText = null;
        }

        #region Obsolete

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public new bool AutoToolTip
        {
            get
            {
                return base.AutoToolTip;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Sealed so that derived buttons cannot turn the default tooltip back on.
        /// </summary>
        protected sealed override bool DefaultAutoToolTip
        {
            get
            {
                return false;
            }
        }



        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public new string ToolTipText
        {
            get
            {
                return base.ToolTipText;
            }
            set
            {
                throw new NotSupportedException();
            }
        }



        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public new bool CheckOnClick
        {
            get
            {
                return base.CheckOnClick;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public new bool Checked
        {
            get
            {
                return base.Checked;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public new CheckState CheckState
        {
            get
            {
                return base.CheckState;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion



        [DefaultValue(DefaultAutoRepeat)]
        public bool AutoRepeat
        {
            get
            {
                return m_bShouldAutoRepeat;
            }
            set
            {
                // Turning the flag off during a press stops the timer and raises End at once.
                // Turning it on takes effect at the next mouse down.
                if (value != m_bShouldAutoRepeat)
                {
                    m_bShouldAutoRepeat = value;



                    if (!m_bShouldAutoRepeat)
                    {
                        StopAutoRepeatInternal();
                    }
                }
            }
        }



        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);



            if ((e.Button == MouseButtons.Left) && !CheckOnClick && AutoRepeat)
            {
                if (m_objTimer == null)
                {
                    m_objTimer = new KeyboardAutoRepeatTimer();
                    m_objTimer.Tick += new Privivan.SafeTimerTickEventHandler(Timer_Tick);
                }



                // Cleared first so that Begin never receives state left over from an earlier
                // press.
                m_objCustomState = null;



                ToolStripAutoRepeatButtonRepeatClickEventArgs objArgs = new ToolStripAutoRepeatButtonRepeatClickEventArgs(EScrollValueReason.Begin, null);
                OnRepeatClick(objArgs);
                // A Begin handler may replace State; the replacement is handed to the following
                // Scroll and End calls.
                m_objCustomState = objArgs.State;



                // Begin is raised before the timer starts, so the first Scroll can only come from
                // a later tick.
                m_objTimer.Start();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);



            StopAutoRepeatInternal();
        }

        private void StopAutoRepeatInternal()
        {
            if (m_objTimer != null)
            {
                // Read before Stop so that End is raised only for a repeat that was actually
                // running. A mouse up after a mouse leave therefore raises End just once.
                bool bIsRunning = m_objTimer.IsRunning;
                m_objTimer.Stop();



                if (bIsRunning)
                {
                    ToolStrip objToolStrip = Owner;

                    if (objToolStrip != null)
                    {
                        // End goes through InvokeIfRequired on the owner, so handlers run on the
                        // owner's thread; with no Owner, End is not raised.
                        ControlUtility.InvokeIfRequired(objToolStrip, new MethodInvoker(delegate
                        {
                            OnRepeatClick(new ToolStripAutoRepeatButtonRepeatClickEventArgs(EScrollValueReason.End, m_objCustomState));
                            // Reset after End so the next press starts with no state.
                            m_objCustomState = null;
                        }), EInvokeOptions.Default);
                    }
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);



            StopAutoRepeatInternal();
        }

        protected virtual void OnRepeatClick(ToolStripAutoRepeatButtonRepeatClickEventArgs e)
        {
            if (RepeatClick != null)
            {
                RepeatClick(this, e);
            }
        }

        private void Timer_Tick(object sender, SafeTimerTickEventArgs e)
        {
            KeyboardAutoRepeatTimer objSender = (KeyboardAutoRepeatTimer)sender;

            // These settings can change while the button is held, so each tick rechecks them and
            // ends the repeat if any no longer allows it.
            if (!AutoRepeat || CheckOnClick || !Enabled)
            {
                StopAutoRepeatInternal();
                return;
            }



            ToolStrip objToolStrip = Owner;

            // Nothing is invoked on an owner that is gone or being disposed.
            if ((objToolStrip != null) && !DisposeUtility.IsDisposingOrDisposed(objToolStrip))
            {
                ControlUtility.InvokeIfRequired(objToolStrip, new MethodInvoker(delegate
                {
                    Rectangle objBounds = Bounds;
                    Point objMousePosition = Control.MousePosition;
                    // Bounds is in the owner's client coordinates, so the screen mouse position is
                    // converted the same way. For example, a button at 10,0 sized 23 by 22
                    // contains client point 20,5 but not 40,5.
                    Point objLocation = objToolStrip.PointToClient(objMousePosition);



                    // Moving off the button ends the repeat, even if the mouse button is still
                    // down.
                    if (!objBounds.Contains(objLocation))
                    {
                        StopAutoRepeatInternal();
                        return;
                    }



                    ToolStripAutoRepeatButtonRepeatClickEventArgs objArgs = new ToolStripAutoRepeatButtonRepeatClickEventArgs(EScrollValueReason.Scroll, m_objCustomState);
                    OnRepeatClick(objArgs);
                    m_objCustomState = objArgs.State;



                    // After each Scroll the ordinary Click is raised too, so Click handlers also
                    // see every repeat.
                    OnClick(EventArgs.Empty);
                }), EInvokeOptions.Default);
            }
        }

        /// <summary>
        /// Runs its cleanup once, guarded by IsDisposed. It unhooks and disposes the timer, then
        /// drops the state and all RepeatClick handlers; no End is raised here.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objTimer != null)
                    {
                        m_objTimer.Tick -= new Privivan.SafeTimerTickEventHandler(Timer_Tick);
                        m_objTimer.Dispose();
                        m_objTimer = null;
                    }



                    m_objCustomState = null;
                    RepeatClick = null;
                }
            }



            base.Dispose(bIsDisposing);
        }
    }



    /// <summary>
    /// Carries the phase of a press (this button passes Begin, Scroll or End) and a State that
    /// handlers may replace. The button reads State back after each Begin and Scroll.
    /// </summary>
    public class ToolStripAutoRepeatButtonRepeatClickEventArgs: EventArgs, IScrollIncrementEventArgs
    {
        public ToolStripAutoRepeatButtonRepeatClickEventArgs(EScrollValueReason intReason, object objState)
        {
            Reason = intReason;
            State = objState;
        }



        #region IScrollIncrementEventArgs Members

        public EScrollValueReason Reason { get; private set; }
        public object State { get; set; }

        #endregion
    }
}
