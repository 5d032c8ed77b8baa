/*
 * A DisposableForm that coordinates tool strips between an MDI container and its children through
 * a ToolStripParentManager created on first access. OnLoad subscribes to the manager's events.
 * Each MDI child activation hands the active child to the manager as ActiveChild when that child
 * implements IToolStripsProvider. Activating the container calls OnMdiApplicationActivate on
 * itself and on each MdiForm child. The form can also paint a gradient background from ColorTable.
 * Dispose(true) unsubscribes from the manager and disposes it; any later read of ToolStripManager
 * creates a new manager.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    public class MdiForm : DisposableForm, IToolStripsProvider
    {
        /// <summary>
        /// Used only as the DefaultValue of UseGradientBackground. It matches the field's initial
        /// false, so the designer does not serialize the default.
        /// </summary>
        private const bool GradientBackgroundDefault = false;

        private bool m_bUseGradientBackground;
        private ToolStripParentManager m_objManager;
        private UiProfessionalColorTable m_objColorTable;

        public MdiForm()
        {
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.UserMouse |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer, true);
        }

        #region ColorTable
                
        /// <summary>
        /// Gets or sets <see cref="UiProfessionalColorTable"/> that is used to Paint
        /// MdiForm related controls such as <see cref="MdiForm"/> background, etc.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UiProfessionalColorTable ColorTable
        {
            get
            {
                // Falls back to a BlueLunaProfessionalColorTable on read, so ColorTable never
                // returns null, even after it has been set to null.
                if(m_objColorTable == null)
                {
                    m_objColorTable = new BlueLunaProfessionalColorTable();
                }

                return m_objColorTable;
            }
            set
            {
                // Compares references, so assigning the same table again skips the repaint.
                if(m_objColorTable != value)
                {
                    m_objColorTable = value;
                    Invalidate();
                }
            }
        }

        #endregion

        #region IMDIFormProvider Members

        private void ToolStripParentManager_ToolStripAdded(object sender, ToolStripChildManagerToolStripEventArgs e)
        {
            // Only a form that is not top level, such as an MDI child, hides the strips the
            // manager reports as not visible. A visible strip is left as it is and is not forced
            // on.
            if (!TopLevel)
            {
                if (!ToolStripManager.IsToolStripVisible(e.ToolStrip))
                {
                    e.ToolStrip.Visible = false;
                }
            }
        }                                

        #endregion

        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
            }
            catch(Exception ex)
            {
                // Each exception from message processing is rethrown as an ApplicationException
                // that carries the original message and keeps the original as InnerException.
                throw new ApplicationException(ex.Message.ToString(), ex);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
            }
            catch (InvalidOperationException)
            {
                // Only InvalidOperationException from the base resize is swallowed; other
                // exceptions still propagate.
                ; //Microsoft bug!
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            // Reading ToolStripManager here creates the manager if it does not exist yet, so both
            // subscriptions attach to the instance that Dispose later detaches from.
            ToolStripManager.ToolStripAdded += new ToolStripChildManagerToolStripEventHandler(ToolStripParentManager_ToolStripAdded);
            ToolStripManager.ActiveChildTextChanged += new EventHandler(ToolStripManager_ActiveChildTextChanged);
            // A top-level form shows or hides its strips at load; forms that are not top level
            // rely on the ToolStripAdded handler instead.
            if(TopLevel)
            {
                ToolStripManager.ShowHideToolStrips();
            }
        }

        private void ToolStripManager_ActiveChildTextChanged(object sender, EventArgs e)
        {
            OnActiveChildTextChanged(EventArgs.Empty);
        }
        
        /// <summary>
        /// A hook for subclasses, reached when the manager raises ActiveChildTextChanged. The base
        /// does nothing.
        /// </summary>
        protected virtual void OnActiveChildTextChanged(EventArgs e)
        {
            ;
        }

        [Browsable(false)]
        protected ToolStripParentManager ToolStripManager
        {
            get
            {
                if (m_objManager == null)
                {
                    m_objManager = CreateToolStripManagerInstance();
                }
                return m_objManager;
            }
        }

        /// <summary>
        /// Virtual <see cref="ToolStripParentManager"/> inherited object instance creator method
        /// is invoked first time when <see cref="ToolStripManager"/> property is accessed.
        /// </summary>
        /// <returns></returns>
        protected virtual ToolStripParentManager CreateToolStripManagerInstance()
        {
            return (new ToolStripParentManager(this));
        }

        protected override void OnMdiChildActivate(EventArgs e)
        {
            // Skipped while DisposeCore or the finalizer is running, so tearing down the container
            // does not pass children to the manager.
            if (!IsDisposing)
            {
                // HACK
                // NOTE: 661564: If we don't do this then MDI 3rd party windows gets messed up 
                //       by Windows framewark after active MDI child is removed from the MDI Window.
                MenuStrip objOldMainMenuStrip = this.MainMenuStrip;
                try
                {
                    // MainMenuStrip is cleared only around the base call and restored in finally,
                    // so an exception in the base still leaves the original menu in place.
                    this.MainMenuStrip = null;
                    base.OnMdiChildActivate(e);
                }
                finally
                {
                    this.MainMenuStrip = objOldMainMenuStrip;
                }

                LoadActiveMdiChildToolSstrips();
            }
        }

        protected void LoadActiveMdiChildToolSstrips()
        {
            if (!IsDisposing)
            {
                if (IsMdiContainer)
                {
                    IToolStripsProvider objActiveChild;

                    // With no active child, or an active child that does not implement
                    // IToolStripsProvider, ActiveChild is set to null.
                    objActiveChild = ActiveMdiChild as IToolStripsProvider;
                    ToolStripManager.ActiveChild = objActiveChild;
                }
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Only an MDI container broadcasts. It calls OnMdiApplicationActivate on itself, then
            // on each child that is an MdiForm, and skips other child forms.
            if (IsMdiContainer)
            {
                FireMdiApplicationActivate(EventArgs.Empty);

                foreach(Form objChild in MdiChildren)
                {
                    MdiForm objMdiFormChild;

                    objMdiFormChild = (objChild as MdiForm);
                    if (objMdiFormChild != null)
                    {
                        objMdiFormChild.FireMdiApplicationActivate(EventArgs.Empty);
                    }
                }
            }
        }

        #region UseGradientBackground

        [DefaultValue(GradientBackgroundDefault)]
        public bool UseGradientBackground
        {
            get { return m_bUseGradientBackground; }
            set
            {
                if (value != m_bUseGradientBackground)
                {
                    m_bUseGradientBackground = value;
                    Invalidate();
                }
            }
        }

        #endregion

        protected override void Dispose(bool bIsDisposing)
        {
            if(!IsDisposed)
            {
                if(bIsDisposing)
                {
                    #region Release managed resources

                    // The manager exists only if ToolStripManager was read. The same handlers
                    // attached in OnLoad are removed before disposal, so the manager's events no
                    // longer reach this form.
                    if(m_objManager != null)
                    {
                        m_objManager.ToolStripAdded -= new ToolStripChildManagerToolStripEventHandler(ToolStripParentManager_ToolStripAdded);
                        m_objManager.ActiveChildTextChanged -= new EventHandler(ToolStripManager_ActiveChildTextChanged);
                        m_objManager.Dispose();
                        m_objManager = null;
                    }

                    #endregion

                    #region Release unmanaged resources. Set large fields to null

                    // A later read of ColorTable recreates the default table.
                    m_objColorTable = null;

                    #endregion
                }
            }
            base.Dispose (bIsDisposing);
        }
        
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Gradient painting needs UseGradientBackground on and a form that is not an MDI
            // container and is either top level or an MDI child. For example, an MDI container
            // with the flag on still gets the base background.
            if (UseGradientBackground && !IsMdiContainer)
            {
                if (TopLevel || IsMdiChild)
                {
                    GraphicsFactory.PaintGradientBackground(e.Graphics, ClientRectangle, ColorTable);
                    // Returning here skips base.OnPaintBackground, so the gradient is the whole
                    // background.
                    return;
                }
            }
            base.OnPaintBackground(e);
        }

        private void FireMdiApplicationActivate(EventArgs e)
        {
            OnMdiApplicationActivate(e);
        }
        
        protected virtual void OnMdiApplicationActivate(EventArgs e)
        {
            ;
        }

        #region IToolStripsProvider

        /// <summary>
        /// Gets the tool strips.
        /// </summary>
        [Browsable(false)]
        ToolStripCollection IToolStripsProvider.ToolStrips
        {
            get
            {
                return ToolStripManager.ToolStrips;
            }
        }

        /// <summary>
        /// Gets a value indicating whether 
        /// <see cref="ToolStripManager"/> is enabled. 
        /// </summary>
        [Browsable(false)]
        bool IToolStripsProvider.Enabled
        {
            get
            {
                return ToolStripManager.Enabled;
            }
        }

        bool IToolStripsProvider.TryGetToolStripVisible(ToolStrip objToolStrip, out bool bOutIsVisible)
        {
            // Forwards to the protected virtual method so that subclasses can answer for the
            // strips they provide.
            return (TryGetToolStripVisible(objToolStrip, out bOutIsVisible));
        }

        /// <summary>
        /// Tries to get the <paramref name="objToolStrip"/>.Visible property.
        /// Returns false if the <paramref name="objToolStrip"/> was not provided 
        /// by this <see cref="IToolStripsProvider"/> instance.
        /// </summary>
        /// <param name="objToolStrip"><see cref="ToolStrip"/> that Visible
        /// property should be retured.</param>
        /// <param name="bOutIsVisible">Returned Visible property of <paramref name="objToolStrip"/>.</param>
        /// <returns>true if <paramref name="objToolStrip"/> is provided by 
        /// this <see cref="IToolStripsProvider"/> instance.</returns>
        protected virtual bool TryGetToolStripVisible(ToolStrip objToolStrip, out bool bOutIsVisible)
        {
            // The base claims no strip: it returns false and reports the strip as not visible.
            bOutIsVisible = false;
            return (false);
        }

        #endregion
    }
}
