/*
 * Tracks the mergeable ToolStrips a control hosts, either directly or inside ToolStripPanels, and
 * keeps that set current through the owner's and each panel's ControlAdded and ControlRemoved
 * events. The constructor subscribes first and then replays the existing children through the same
 * handlers, so startup and later changes share one path. Setting Enabled to a new value reverts
 * the merge of the tracked strips, stores the flag and merges again, all under a layout
 * suspension. Each tracked strip's visibility is worked out from whether the owner is top-level
 * or, failing that, by asking an IToolStripsProvider owner. Four events report strips and panels
 * as they come and go.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public abstract class ToolStripChildManager : DisposableObject
    {
        /// <summary>
        /// Created on first read of ToolStrips and disposed in Dispose.
        /// </summary>
        private ToolStripCollection m_objToolStrips;
        private Control m_objOwner;
        private ToolStripPanelCollection m_lstPanels;

        #region Events

        [field: NonSerialized]
        public event ToolStripChildManagerToolStripEventHandler ToolStripAdded;

        [field: NonSerialized]
        public event ToolStripChildManagerToolStripEventHandler ToolStripRemoved;

        [field: NonSerialized]
        public event ToolStripChildManagerToolStripPanelEventHandler ToolStripPanelAdded;

        [field: NonSerialized]
        public event ToolStripChildManagerToolStripPanelEventHandler ToolStripPanelRemoved;

        #endregion

        #region Ctor

        /// <summary>
        /// Starts as true, but the constructor always overwrites it with its argument.
        /// </summary>
        private bool m_bEnabled = true;

        /// <summary>
        /// objOwner must not be null, because its events are subscribed at once. AddControls runs
        /// inside this constructor, so subscribers attached afterwards do not hear about strips
        /// that already exist, while overrides of the On... methods do run, before any derived
        /// constructor body.
        /// </summary>
        public ToolStripChildManager(Control objOwner, bool bEnabled)
        {
            this.m_objOwner = objOwner;
            this.m_bEnabled = bEnabled;

            this.m_objOwner.ControlAdded += Owner_ControlAdded;
            this.m_objOwner.ControlRemoved += Owner_ControlRemoved;
            this.m_objOwner.ParentChanged += Owner_ParentChanged;

            AddControls();
        }

        #endregion

        #region Enabled

        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                // Assigning the current value does nothing, which avoids a needless revert and
                // merge cycle.
                if (Enabled != value)
                {
                    ToolStrips.SuspendLayout();
                    try
                    {
                        // The revert runs while the old flag is still stored and the merge runs
                        // after the new one is stored. The finally block resumes layout even if
                        // either step throws.
                        ToolStrips.RevertMerge();
                        m_bEnabled = value;
                        ToolStrips.Merge();
                    }
                    finally
                    {
                        ToolStrips.ResumeLayout();
                    }
                }
            }
        }

        #endregion

        #region Support methods
        /// <summary>
        /// Only strips with AllowMerge set are tracked. The add handler ignores the rest, and
        /// IsToolStripVisible leaves their own Visible value alone.
        /// </summary>
        private bool ShouldHandleToolStrip(ToolStrip objToolStrip)
        {
            if (!objToolStrip.AllowMerge)
                return false;

            return true;
        }

        /// <summary>
        /// Re-syncs tracking by sending every current child through the removal handler and then
        /// the add handler, so tracked items raise their Removed events and then their Added events
        /// again.
        /// </summary>
        public void Reload()
        {
            RemoveControls();
            AddControls();
        }

        private void AddControls()
        {
            // Treats each existing child as if it had just been added, so strips and panels that
            // were present before construction are picked up too.
            for (int i = 0; i < this.Owner.Controls.Count; i++)
            {
                Control ctrl = this.Owner.Controls[i];
                Owner_ControlAdded(this.Owner, new ControlEventArgs(ctrl));
            }
        }

        private void RemoveControls()
        {
            for (int i = 0; i < this.Owner.Controls.Count; i++)
            {
                Control ctrl = this.Owner.Controls[i];
                Owner_ControlRemoved(this.Owner, new ControlEventArgs(ctrl));
            }
        }

        public Control Owner
        {
            get
            {
                return m_objOwner;
            }
        }

        public bool IsForm
        {
            get
            {
                return (this.Owner is Form);
            }
        }

        /// <summary>
        /// Throws ApplicationException for a non-form owner, which is why the properties below
        /// check IsForm first.
        /// </summary>
        public Form Form
        {
            get
            {
                if (this.Owner is Form)
                    return (Form)this.Owner;
                else
                    throw new ApplicationException("Not a form!");
            }
        }

        /// <summary>
        /// True only when the owner is sited and its site reports design mode. An unsited owner
        /// counts as run time.
        /// </summary>
        protected bool DesignMode
        {
            get
            {
                if (this.Owner != null)
                {
                    ISite site = this.Owner.Site;
                    if (site != null)
                        return site.DesignMode;
                }
                return false;
            }
        }

        /// <summary>
        /// A form with no parent counts as top-level, a form hosted in another control takes
        /// Form.TopLevel, and a non-form owner is never top-level. For example, an MDI child form
        /// sits inside the MdiClient and has TopLevel false, so this returns false.
        /// </summary>
        public bool TopLevel
        {
            get
            {
                if (this.IsForm)
                {
                    Form frm = this.Form;
                    if (frm != null)
                    {
                        if (frm.Parent == null)
                            return true;

                        return frm.TopLevel;
                    }
                }
                return false;
            }
        }

        public bool IsMdiContainer
        {
            get
            {
                if (this.IsForm)
                {
                    Form frm = this.Form;
                    if (frm != null)
                    {
                        return frm.IsMdiContainer;
                    }
                }
                return false;
            }
        }

        public bool IsMdiChild
        {
            get
            {
                if (this.IsForm)
                {
                    Form frm = this.Form;
                    if (frm != null)
                    {
                        return frm.IsMdiChild;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the first MdiClient among the form's direct controls. It throws
        /// ApplicationException when the owner is not an MDI container and NotSupportedException
        /// when the form has no MdiClient child.
        /// </summary>
        protected MdiClient GetMdiClient()
        {
            if (!this.IsMdiContainer)
                throw new ApplicationException("Weird, the form is not a Mdi Container!");

            for (int i = 0; i < this.Form.Controls.Count; i++)
            {
                Control ctrl = this.Form.Controls[i];
                if (ctrl is MdiClient)
                    return (MdiClient)ctrl;
            }

            throw new NotSupportedException("MDI Client not found!");
        }

        #endregion

        /// <summary>
        /// Created on first access, so the Enabled setter and the handlers always get a collection;
        /// it is disposed and cleared in Dispose.
        /// </summary>
        [Browsable(false)]
        public ToolStripCollection ToolStrips
        {
            get
            {
                if (m_objToolStrips == null)
                {
                    m_objToolStrips = new ToolStripCollection();
                }
                return m_objToolStrips;
            }
        }

        public ToolStripPanelCollection Panels
        {
            get
            {
                if (m_lstPanels == null)
                {
                    m_lstPanels = new ToolStripPanelCollection();
                }
                return m_lstPanels;
            }
        }
        /// <summary>
        /// Runs only when the owner has just gained a parent, not when it lost one. It recomputes
        /// each tracked strip's Visible value because TopLevel and the provider's answer can change
        /// with the parent.
        /// </summary>
        private void Owner_ParentChanged(object sender, EventArgs e)
        {
            // The ToolStrip has to be visible to be recursivly merged,
            // so we need to set the Visible property
            if (((Control)sender).Parent != null)
            {
                for (int i = 0; i < ToolStrips.Count; i++)
                {
                    ToolStrip ts = ToolStrips[i];
                    ts.Visible = IsToolStripVisible(ts);
                }
            }
        }

        /// <summary>
        /// Serves both real ControlAdded events and synthetic calls. A strip is taken only when its
        /// parent is the owner or a ToolStripPanel and it allows merging; it is then added, has its
        /// visibility set and raises ToolStripAdded. Any other control that is not a panel is
        /// ignored.
        /// </summary>
        private void Owner_ControlAdded(object sender, ControlEventArgs e)
        {
            Control owner = (Control)sender;
            ToolStrip toolStrip = e.Control as ToolStrip;
            if (toolStrip != null)
            {
                // we want only ToolStrip that are children of the control or of a ToolStripPanel
                if ((toolStrip.Parent == owner ||
                    (toolStrip.Parent != null && toolStrip.Parent is ToolStripPanel)
                    ) && ShouldHandleToolStrip(toolStrip))
                {
                    ToolStrips.Add(toolStrip);
                    toolStrip.Visible = IsToolStripVisible(toolStrip);
                    OnToolStripAdded(new ToolStripChildManagerToolStripEventArgs(toolStrip));
                }
            }
            else
            {
                ToolStripPanel panel = e.Control as ToolStripPanel;
                if (panel != null)
                {
                    // The panel is subscribed with these same handlers so strips docked into it
                    // later are tracked as well, and its current children are replayed right away.
                    Panels.Add(panel);
                    panel.ControlAdded += Owner_ControlAdded;
                    panel.ControlRemoved += Owner_ControlRemoved;

                    for (int i = 0; i < panel.Controls.Count; i++)
                    {
                        Control ctrl = panel.Controls[i];
                        // The children's parent is the panel, so the ToolStripPanel branch of the
                        // parent check accepts them even though the owner is passed as sender.
                        Owner_ControlAdded(this.m_objOwner, new ControlEventArgs(ctrl));
                    }

                    OnToolStripPanelAdded(new ToolStripChildManagerToolStripPanelEventArgs(panel));
                }
            }
        }

        /// <summary>
        /// Reverses the add handler. ToolStripRemoved is raised before the strip leaves ToolStrips,
        /// so subscribers can still find it there. For a tracked panel, its children are removed
        /// recursively and its handlers detached. ToolStripPanelRemoved fires for any removed
        /// panel, tracked or not.
        /// </summary>
        private void Owner_ControlRemoved(object sender, ControlEventArgs e)
        {
            Control owner = (Control)sender;
            ToolStrip toolStrip = e.Control as ToolStrip;
            if (toolStrip != null)
            {
                if (ToolStrips.Contains(toolStrip))
                {
                    OnToolStripRemoved(new ToolStripChildManagerToolStripEventArgs(toolStrip));
                    ToolStrips.Remove(toolStrip);
                }
            }
            else
            {
                ToolStripPanel panel = e.Control as ToolStripPanel;
                if (panel != null)
                {
                    if (m_lstPanels.Contains(panel))
                    {
                        m_lstPanels.Remove(panel);
                        for (int i = 0; i < panel.Controls.Count; i++)
                        {
                            Control ctrl = panel.Controls[i];
                            Owner_ControlRemoved(this.m_objOwner, new ControlEventArgs(ctrl));
                        }

                        panel.ControlAdded -= Owner_ControlAdded;
                        panel.ControlRemoved -= Owner_ControlRemoved;
                    }
                    OnToolStripPanelRemoved(new ToolStripChildManagerToolStripPanelEventArgs(panel));
                }
            }
        }

        /// <summary>
        /// A strip that does not allow merging keeps its current visibility. A mergeable strip is
        /// visible when the owner is top-level. Otherwise it is visible only if the owner
        /// implements IToolStripsProvider and TryGetToolStripVisible succeeds with true, so an MDI
        /// child without the provider hides its mergeable strips.
        /// </summary>
        public bool IsToolStripVisible(ToolStrip objToolStrip)
        {
            if (!ShouldHandleToolStrip(objToolStrip))
            {
                return objToolStrip.Visible;
            }

            if (this.TopLevel)
            {
                return true;
            }
            else
            {
                if (this.Owner is IToolStripsProvider)
                {
                    bool visible = false;
                    if (((IToolStripsProvider)this.Owner).TryGetToolStripVisible(objToolStrip, out visible))
                        return visible;
                }
            }
            return false;
        }

        #region Raising Events

        /// <summary>
        /// Raises ToolStripAdded only when there are subscribers. Subclasses can override this to
        /// intercept the notification.
        /// </summary>
        protected virtual void OnToolStripAdded(ToolStripChildManagerToolStripEventArgs e)
        {
            if (ToolStripAdded != null)
                ToolStripAdded(this, e);
        }

        protected virtual void OnToolStripRemoved(ToolStripChildManagerToolStripEventArgs e)
        {
            if (ToolStripRemoved != null)
                ToolStripRemoved(this, e);
        }

        protected virtual void OnToolStripPanelAdded(ToolStripChildManagerToolStripPanelEventArgs e)
        {
            if (ToolStripPanelAdded != null)
                ToolStripPanelAdded(this, e);
        }

        protected virtual void OnToolStripPanelRemoved(ToolStripChildManagerToolStripPanelEventArgs e)
        {
            if (ToolStripPanelRemoved != null)
                ToolStripPanelRemoved(this, e);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Detaches from the owner before disposing the collections, so no owner event reaches them
        /// afterwards. Clearing the four events releases references to their subscribers.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (this.IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    if (m_objOwner != null)
                    {
                        m_objOwner.ControlAdded -= Owner_ControlAdded;
                        m_objOwner.ControlRemoved -= Owner_ControlRemoved;
                        m_objOwner.ParentChanged -= Owner_ParentChanged;
                        m_objOwner = null;
                    }

                    if (m_objToolStrips != null)
                    {
                        m_objToolStrips.Dispose();
                        m_objToolStrips = null;
                    }

                    if (m_lstPanels != null)
                    {
                        m_lstPanels.Dispose();
                        m_lstPanels = null;
                    }

                    ToolStripAdded = null;
                    ToolStripRemoved = null;
                    ToolStripPanelAdded = null;
                    ToolStripPanelRemoved = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

    }

    #region ToolStripManagerEventArgs

    /// <summary>
    /// Common base for the manager's event arguments; it carries no data itself.
    /// </summary>
    public abstract class ToolStripChildManagerEventArgs : EventArgs
    {
        public ToolStripChildManagerEventArgs()
        { }
    }

    public class ToolStripChildManagerToolStripEventArgs : ToolStripChildManagerEventArgs
    {
        private ToolStrip m_objToolStrip;

        /// <summary>
        /// Throws ArgumentNullException for a null strip; the manager always passes the strip it
        /// has just handled.
        /// </summary>
        public ToolStripChildManagerToolStripEventArgs(ToolStrip objToolStrip)
        {
            if (objToolStrip == null)
                throw new ArgumentNullException("objToolStrip");

            m_objToolStrip = objToolStrip;
        }

        public ToolStrip ToolStrip
        {
            get
            {
                return m_objToolStrip;
            }
        }
    }

    public class ToolStripChildManagerToolStripPanelEventArgs : ToolStripChildManagerEventArgs
    {
        private ToolStripPanel m_objPanel;

        /// <summary>
        /// Throws ArgumentNullException for a null panel, which keeps ToolStripPanel non-null for
        /// subscribers.
        /// </summary>
        public ToolStripChildManagerToolStripPanelEventArgs(ToolStripPanel objPanel)
        {
            if (objPanel == null)
                throw new ArgumentNullException("objPanel");

            m_objPanel = objPanel;
        }

        public ToolStripPanel ToolStripPanel
        {
            get
            {
                return m_objPanel;
            }
        }
    }

    #endregion
}
