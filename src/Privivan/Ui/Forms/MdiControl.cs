using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Provides a base implementation of <see cref="DisposableUserControl"/>
    /// that supports <see cref="IToolStripsProvider"/> interface implementation.
    /// </summary>
    public class MdiControl : DisposableUserControl, IToolStripsProvider
    {
        #region Fields

        private ToolStripParentManager m_objManager;
        /// <summary>
        /// Counts OnLoad calls so a second load is detected and rejected.
        /// </summary>
        private int m_intLoadCounter;

        #endregion

        #region PUBLIC

        #region Constructors

        /// <summary>
        /// Instatiate a new instance of <see cref="MdiControl"/> class.
        /// </summary>
        public MdiControl()
        {
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.StandardClick |
                ControlStyles.Selectable |
                ControlStyles.UserMouse |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.StandardDoubleClick |
                ControlStyles.AllPaintingInWmPaint | 
                ControlStyles.OptimizedDoubleBuffer, true);
        }

        #endregion

        #region IMDIFormProvider Members

        private void ToolStripParentManager_ToolStripAdded(object sender, ToolStripChildManagerToolStripEventArgs e)
        {
            // A tool strip added by a child takes the visibility the parent manager has recorded
            // for it.
            e.ToolStrip.Visible = ToolStripManager.IsToolStripVisible(e.ToolStrip);
        }
        
        #endregion

        #endregion

		#region INTERNAL

        #region ToolStripManager

		[Browsable(false)]
        protected ToolStripParentManager ToolStripManager
        {
            get
            {
                // The manager is created lazily through the virtual factory so subclasses can
                // supply their own manager type.
                if (m_objManager == null)
                {
                    m_objManager = CreateToolStripManagerInstance();
                }
                return m_objManager;
            }
        }

		/// <summary> 
        /// Virtual <see cref="ToolStripParentManager"/> inherited object instance creator 
        /// method is invoked the first time when <see cref="ToolStripManager"/> property is accessed.
		/// </summary> 
        protected virtual ToolStripParentManager CreateToolStripManagerInstance()
		{
            return new ToolStripParentManager(this);
		}

        #endregion

        #region LoadCounter

        [Browsable(false)]
        private int LoadCounter
        {
            get { return m_intLoadCounter; }
            set { m_intLoadCounter = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The counter guards the event subscription below; a second load would attach the
            // handler twice.
            LoadCounter++;

            if(LoadCounter > 1)
            {
                // Loading twice is treated as an error rather than silently subscribing again.
                throw new ApplicationException("Load done several times!");
            }

            ToolStripManager.ToolStripAdded += new ToolStripChildManagerToolStripEventHandler(ToolStripParentManager_ToolStripAdded);
        }

        #endregion

        protected override void WndProc(ref Message m)
        {
            try
            {
                // Exceptions from the base window procedure are rethrown unchanged, keeping the
                // original stack trace.
                base.WndProc(ref m);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Override OnResize with
        /// try catch for InvalidOperationException
        /// when calling base.
        /// </summary>
        /// <param name="e">
        /// <see cref="EventArgs"/> event argument for the resize event. 
        /// </param>
		protected override void OnResize(EventArgs e)
		{
			try
			{
				// InvalidOperationException from the base resize handler is swallowed so a resize
				// never crashes the control.
				base.OnResize(e);
			}
			catch(System.InvalidOperationException)
			{
                ; //Microsoft bug!
			}
		}

        #endregion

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
        /// <see cref="IToolStripsProvider"/> is enabled. 
        /// </summary>
        [Browsable(false)]
        bool IToolStripsProvider.Enabled
        {
            get
            {
                return ToolStripManager.Enabled;
            }
        }

        /// <summary>
        /// Tries to gets the <paramref name="objToolStrip"/>.Visible property.
        /// Returns false if the <paramref name="objToolStrip"/> was not provided 
        /// by this <see cref="IToolStripsProvider"/> instance.
        /// </summary>
        /// <param name="objToolStrip"><see cref="ToolStrip"/> that Visible
        /// property should be retured.</param>
        /// <param name="bIsVisible">Returned Visible property of <paramref name="objToolStrip"/>.</param>
        /// <returns>true if <paramref name="objToolStrip"/> is provided by 
        /// this <see cref="IToolStripsProvider"/> instance.</returns>
        bool IToolStripsProvider.TryGetToolStripVisible(ToolStrip objToolStrip, out bool bIsVisible)
        {
            // This control never claims ownership of any tool strip, so the answer is always
            // false.
            bIsVisible = false;
            return false;
        }


        #region CUSTOM

        public static IToolStripsProvider GetToolStripProvider(Control objControl)
        {
            // Checks the control itself first, then only its direct children; deeper descendants
            // are not searched and null is returned if none match.
            if (objControl is IToolStripsProvider)
            {
                return ((IToolStripsProvider)objControl);
            }

            for (int i = 0; i < objControl.Controls.Count; i++)
            {
                Control objChild;

                objChild = objControl.Controls[i];
                if (objChild is IToolStripsProvider)
                {
                    return ((IToolStripsProvider)objChild);
                }
            }

            return (null);
        }

        #endregion

        #endregion

        #region DISOSABLING

        #region Dispose

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="bIsDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objManager != null)
                    {
                        // Unsubscribes before disposing so the manager cannot call back into a
                        // disposed control.
                        m_objManager.ToolStripAdded -= new ToolStripChildManagerToolStripEventHandler(ToolStripParentManager_ToolStripAdded);
                        m_objManager.Dispose();
                        m_objManager = null;
                    }
                }
            }
            // Base disposal always runs, even when this instance was already disposed.
            base.Dispose(bIsDisposing);
        }

        #endregion

        #endregion
    }
}
