/*
 * Shows an animated progress indicator by handing every appearance property and all painting to a
 * FireFoxProgressRenderer, invalidating the control whenever a setter changes a value. A caller
 * starts a tracked run with BeginProgress, which stores a nested progress-state object bound to
 * this control and starts the renderer. That object copies description updates into Text and calls
 * its inherited End when disposed. EndProgress stops the renderer and clears the stored state, so
 * only one run is tracked at a time. Disposing the control disposes any active state and then the
 * renderer.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class FireFoxProgressBar : DisposableUserControl, IProgressStateProvider
    {
        private FireFoxProgressRenderer m_objRenderer;

        private FireFoxProgressState m_objProgressState;


        public FireFoxProgressBar()
        {
            // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer make the control draw
            // everything itself into a buffer, ResizeRedraw repaints on every resize, and
            // SupportsTransparentBackColor allows the Transparent default that BackColor declares.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }


        [Localizable(true)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return Renderer.Text; }
            set
            {
                // Because the value is compared first, setting the same value causes no repaint.
                // Every property below follows this pattern, and the value lives only in the
                // renderer, not in the base control.
                if (Text != value)
                {
                    Renderer.Text = value;

                    Invalidate();
                }
            }
        }


        /// <summary>
        /// Built on first access, which may come from a property read rather than from painting.
        /// After Dispose sets the field to null, a later access would build a fresh renderer.
        /// </summary>
        private FireFoxProgressRenderer Renderer
        {
            get
            {
                if (m_objRenderer == null)
                {
                    m_objRenderer = new FireFoxProgressRenderer(this);
                }

                return m_objRenderer;
            }
        }

        [DefaultValue(FireFoxProgressBarStyle.Default)]
        public FireFoxProgressBarStyle Style
        {
            get { return Renderer.Style; }
            set
            {
                if (Style != value)
                {
                    Renderer.Style = value;

                    Invalidate();
                }
            }
        }

        [DefaultValue(8)]
        public int Maximum
        {
            get { return Renderer.Maximum; }
            set
            {
                if (Maximum != value)
                {
                    Renderer.Maximum = value;

                    Invalidate();
                }
            }
        }

        public void ApplyColorTable(IProgressColorTable objColorTable)
        {
            Renderer.ApplyColorTable(objColorTable);
        }

        [DefaultValue(typeof (Color), "Transparent")]
        public new Color BackColor
        {
            get { return Renderer.BackColor; }
            set
            {
                if (BackColor != value)
                {
                    Renderer.BackColor = value;

                    Invalidate();
                }
            }
        }

        [DefaultValue(50)]
        public int Radius
        {
            get { return Renderer.Radius; }
            set
            {
                if (Radius != value)
                {
                    Renderer.Radius = value;

                    Invalidate();
                }
            }
        }

        public Color CurrentCircleColor
        {
            get { return Renderer.CurrentCircleColor; }
            set
            {
                if (CurrentCircleColor != value)
                {
                    Renderer.CurrentCircleColor = value;

                    Invalidate();
                }
            }
        }

        public Color NormalCircleColor
        {
            get { return Renderer.NormalCircleColor; }
            set
            {
                if (NormalCircleColor != value)
                {
                    Renderer.NormalCircleColor = value;

                    Invalidate();
                }
            }
        }

        public Color CircleBorderColor
        {
            get { return Renderer.CircleBorderColor; }
            set
            {
                if (CircleBorderColor != value)
                {
                    Renderer.CircleBorderColor = value;

                    Invalidate();
                }
            }
        }

        [DefaultValue(14)]
        public int CircleSize
        {
            get { return Renderer.CircleSize; }
            set
            {
                if (CircleSize != value)
                {
                    Renderer.CircleSize = value;

                    Invalidate();
                }
            }
        }

        [DefaultValue(1)]
        public int CircleBorderWidth
        {
            get { return Renderer.CircleBorderWidth; }
            set
            {
                if (CircleBorderWidth != value)
                {
                    Renderer.CircleBorderWidth = value;

                    Invalidate();
                }
            }
        }

        public override Color ForeColor
        {
            get { return Renderer.ForeColor; }
            set
            {
                if (ForeColor != value)
                {
                    Renderer.ForeColor = value;

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Read-only here, because running state changes only through Start and Stop.
        /// </summary>
        public bool IsRunning
        {
            get { return Renderer.IsRunning; }
        }


        /// <summary>
        /// A second call before the first state is ended throws, so nested runs are refused. The
        /// state is stored before Start runs, which means the slot stays occupied even if Start
        /// throws.
        /// </summary>
        public IProgressState BeginProgress()
        {
            if (ProgressState != null)
            {
                throw new ApplicationException("Already in progress!");
            }

            ProgressState = new FireFoxProgressState(this);

            Start();

            return ProgressState;
        }


        private FireFoxProgressState ProgressState
        {
            get { return m_objProgressState; }
            set { m_objProgressState = value; }
        }

        /// <summary>
        /// Stop runs before the identity check, so passing a foreign state still halts the
        /// animation. The stored state is then left in place, and the next BeginProgress would
        /// still throw.
        /// </summary>
        void IProgressStateProvider.EndProgress(IProgressState objProgressState)
        {
            Stop();

            if (objProgressState != m_objProgressState)
            {
                throw new ApplicationException("Invalid progress object!");
            }

            m_objProgressState = null;
        }


        public void Start()
        {
            Renderer.Start();
        }

        public void Stop()
        {
            Renderer.Stop();
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // While the animation runs, the renderer draws through its hook on the Paint event,
            // which base.OnPaint raises, so it is not called here as well.
            if (!Renderer.IsRunning)
            {
                Renderer.OnPaint(e);
            }

            base.OnPaint(e);
        }


        /// <summary>
        /// The IsDisposed guard makes a repeat call skip the cleanup, while base.Dispose still runs
        /// each time. The state is released before the renderer, and both fields are nulled so that
        /// nothing keeps either object reachable.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objProgressState != null)
                    {
                        m_objProgressState.Dispose();
                        m_objProgressState = null;
                    }

                    if (m_objRenderer != null)
                    {
                        m_objRenderer.Dispose();
                        m_objRenderer = null;
                    }
                }
            }

            base.Dispose(bIsDisposing);
        }


        /// <summary>
        /// Links the generic progress-state base to this control, turning description changes into
        /// text shown by the renderer.
        /// </summary>
        private class FireFoxProgressState : ProgressState
        {
            public FireFoxProgressState(FireFoxProgressBar objOwner)
                : base(objOwner)
            {
            }

            public new FireFoxProgressBar Owner
            {
                // The cast cannot fail, because the only constructor accepts a FireFoxProgressBar
                // and passes it to the base as the owner.
                get { return (FireFoxProgressBar) base.Owner; }
            }

            protected override void OnUpdate(ProgressStateUpdateEventArgs e)
            {
                // Changed is tested as a bit flag, so an update that also reports other changes
                // still copies the description. An update without the Description bit leaves Text
                // untouched.
                if ((e.Changed & EProgressStateChangedOptions.Description) == EProgressStateChangedOptions.Description)
                {
                    Owner.Text = Description;
                }
            }

            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing)
                    {
                        // End is called only on explicit disposal, not on the finalizer path,
                        // where the owning control may already be gone.
                        End();
                    }
                }

                base.Dispose(bIsDisposing);
            }
        }
    }
}
