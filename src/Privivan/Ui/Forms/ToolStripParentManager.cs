/*
 * Manages the tool strips of a host control and merges into them the strips of whichever child is
 * active. As strips are added, each is recorded in one slot: menu, status, or top, left, right or
 * bottom by docking. Changing ActiveChild first reverts the host collection's merge and takes the
 * old child's strips back out of the slots. It then raises Changing and Changed around the swap,
 * merges the new child's strips, updates strip visibility and merges the host collection again.
 * While a child is active, its strip collection can ask for merge, revert, suspend and resume
 * through events this class handles. For MDI containers, showing or hiding strips also shifts
 * normal MDI children so they follow the MDI client's move.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;

using Privivan.Drawing;
using Privivan.Resource;

namespace Privivan.Ui.Forms
{
    public class ToolStripParentManager : ToolStripChildManager
    {
        [field: NonSerialized] public event EventHandler ActiveChildChanging;
        [field: NonSerialized] public event EventHandler ActiveChildChanged;
        [field: NonSerialized] public event EventHandler ActiveChildTextChanged;

        /// <summary>
        /// The current provider; its listeners stay attached only while it is active.
        /// </summary>
        private IToolStripsProvider m_objActiveChild;



        #region ToolStrips

        /// <summary>
        /// One host strip per slot. These are filled by OnToolStripAdded, cleared by
        /// OnToolStripRemoved, and used as merge targets for the active child's strips.
        /// </summary>
        private ToolStrip m_tsTop;
        private ToolStrip m_tsBottom;
        private ToolStrip m_tsLeft;
        private ToolStrip m_tsRight;
        private ToolStrip m_tsStatus;
        private ToolStrip m_tsMenu;

        public ToolStripParentManager(Control objOwner) : this(objOwner, true)
        { }

        public ToolStripParentManager(Control objOwner, bool bEnabled) : base(objOwner, bEnabled)
        { }

        /// <summary>
        /// A strip inside a ToolStripPanel takes the panel's Dock; otherwise its own Dock is used.
        /// </summary>
        private static DockStyle GetToolStripDocking(ToolStrip objToolStrip)
        {
            DockStyle intDocking = DockStyle.None;



            ToolStripPanel objToolStripPanel = objToolStrip.Parent as ToolStripPanel;

            if (objToolStripPanel != null)
            {
                intDocking = objToolStripPanel.Dock;
            }
            else
            {
                intDocking = objToolStrip.Dock;
            }



            return intDocking;
        }

        protected override void OnToolStripAdded(ToolStripChildManagerToolStripEventArgs e)
        {
            base.OnToolStripAdded(e);



            // Strip type is checked before docking, so a MenuStrip or StatusStrip goes to its own
            // slot wherever it is docked. A second strip for a filled slot throws, so each slot
            // holds at most one strip.
            if (e.ToolStrip is MenuStrip) // Any menustrip
            {
                if (m_tsMenu != null)
                {
                    throw new ApplicationException(string.Format("The menustrip is already set!\n'{0}'", m_tsMenu.ToString()));
                }



                m_tsMenu = e.ToolStrip;
            }
            else if (e.ToolStrip is StatusStrip)
            {
                if (m_tsStatus != null)
                {
                    throw new ApplicationException("The status strip is already set!");
                }



                m_tsStatus = e.ToolStrip;
            }
            else
            {
                switch (GetToolStripDocking(e.ToolStrip))
                {
                    // No docking counts as the top slot, so an undocked strip outside a panel
                    // becomes the top strip.
                    case DockStyle.None:
                    case DockStyle.Top:
                        {
                            if (m_tsTop != null)
                            {
                                throw new ApplicationException("The top toolstrip is already set!");
                            }



                            m_tsTop = e.ToolStrip;
                        }
                        break;
                    case DockStyle.Left:
                        {
                            if (m_tsLeft != null)
                            {
                                throw new ApplicationException("The left toolstrip is already set!");
                            }



                            m_tsLeft = e.ToolStrip;
                        }
                        break;
                    case DockStyle.Right:
                        {
                            if (m_tsRight != null)
                            {
                                throw new ApplicationException("The right toolstrip is already set!");
                            }



                            m_tsRight = e.ToolStrip;
                        }
                        break;
                    case DockStyle.Bottom:
                        {
                            if (m_tsBottom != null)
                            {
                                throw new ApplicationException("The bottom toolstrip is already set!");
                            }



                            m_tsBottom = e.ToolStrip;
                        }
                        break;
                    default:
                        {
                            // Fill and any other docking value have no slot.
                            throw new ApplicationException("Unknown location!");
                        }
                }
            }



            // Every added strip, including the menu and status strips, gets its text direction and
            // button layout updated when its layout style changes.
            e.ToolStrip.LayoutStyleChanged += new EventHandler(ToolStrip_LayoutStyleChanged);
        }

        protected override void OnToolStripRemoved(ToolStripChildManagerToolStripEventArgs e)
        {
            base.OnToolStripRemoved(e);



            // Matched by reference; a strip held in no slot is only unhooked.
            if (e.ToolStrip == m_tsMenu) // Any menustrip
            {
                m_tsMenu = null;
            }
            else if (e.ToolStrip == m_tsStatus)
            {
                m_tsStatus = null;
            }
            else if (e.ToolStrip == m_tsTop)
            {
                m_tsTop = null;
            }
            else if (e.ToolStrip == m_tsLeft)
            {
                m_tsLeft = null;
            }
            else if (e.ToolStrip == m_tsRight)
            {
                m_tsRight = null;
            }
            else if (e.ToolStrip == m_tsBottom)
            {
                m_tsBottom = null;
            }



            e.ToolStrip.LayoutStyleChanged -= new EventHandler(ToolStrip_LayoutStyleChanged);
        }

        private void ToolStrip_LayoutStyleChanged(object sender, EventArgs e)
        {
            ToolStrip objToolStrip = sender as ToolStrip;

            if (objToolStrip != null)
            {
                // A vertical stack gets text rotated 90 degrees, with images placed above text.
                // Any other layout gets horizontal text, with images placed before text. Only
                // items that are ToolStripButtons, including subclasses, are changed.
                if (objToolStrip.LayoutStyle == ToolStripLayoutStyle.VerticalStackWithOverflow)
                {
                    objToolStrip.TextDirection = ToolStripTextDirection.Vertical90;



                    for (int i = 0; i < objToolStrip.Items.Count; i++)
                    {
                        ToolStripItem objItem = objToolStrip.Items[i];

                        if (objItem is ToolStripButton)
                        {
                            objItem.TextImageRelation = TextImageRelation.ImageAboveText;
                        }
                    }
                }
                else
                {
                    objToolStrip.TextDirection = ToolStripTextDirection.Horizontal;



                    for (int i = 0; i < objToolStrip.Items.Count; i++)
                    {
                        ToolStripItem objItem = objToolStrip.Items[i];

                        if (objItem is ToolStripButton)
                        {
                            objItem.TextImageRelation = TextImageRelation.ImageBeforeText;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imports user32's deferred window positioning, which ShowHideToolStrips uses to move MDI
        /// children in one batch.
        /// </summary>
        private static class NativeMethods
        {
            public const int SWP_NOSIZE = 0x0001;
            public const int SWP_NOMOVE = 0x0002;
            public const int SWP_NOZORDER = 0x0004;
            public const int SWP_NOREDRAW = 0x0008;
            public const int SWP_NOACTIVATE = 0x0010;
            public const int SWP_FRAMECHANGED = 0x0020;  // The frame changed: send WM_NCCALCSIZE
            public const int SWP_SHOWWINDOW = 0x0040;
            public const int SWP_HIDEWINDOW = 0x0080;
            public const int SWP_NOCOPYBITS = 0x0100;
            public const int SWP_NOOWNERZORDER = 0x0200;  // Don't do owner Z ordering
            public const int SWP_DRAWFRAME = SWP_FRAMECHANGED;
            public const int SWP_NOREPOSITION = SWP_NOOWNERZORDER;



            public const int HWND_TOP = 0;
            public const int HWND_BOTTOM = 1;
            public const int HWND_TOPMOST = -1;
            public const int HWND_NOTOPMOST = -2;

            [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "BeginDeferWindowPos")]
            public static extern int BeginDeferWindowPos(int nNumWindows);

            [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "EndDeferWindowPos")]
            public static extern int EndDeferWindowPos(int hWinPosInfo);

            [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "DeferWindowPos")]
            public static extern int DeferWindowPos(int hWinPosInfo, int hwnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
        }

        #endregion

        #region ActiveChild

        /// <summary>
        /// Write-only. It maps a control to its provider through MdiControl.GetToolStripProvider,
        /// and null clears the active child.
        /// </summary>
        public Control ActiveControl
        {
            set
            {
                ActiveChild = (value != null ? MdiControl.GetToolStripProvider(value) : null);
            }
        }

        public IToolStripsProvider ActiveChild
        {
            get
            {
                return m_objActiveChild;
            }
            set
            {
                // Compared by reference; assigning the current child again does nothing.
                if (value != ActiveChild)
                {
                    // The finally block resumes layout even if a merge step or an event handler
                    // throws.
                    ToolStrips.SuspendLayout();



                    try
                    {
                        // The old child is unmerged before ActiveChildChanging, so handlers of
                        // both events see the host strips without any child items.
                        ToolStrips.RevertMerge();
                        ActiveChildRevertMerge();



                        OnActiveChildChanging(EventArgs.Empty);
                        m_objActiveChild = value;
                        OnActiveChildChanged(EventArgs.Empty);



                        ActiveChildMerge();



                        // Visibility is decided from the merged items, before the host collection
                        // merges again.
                        ShowHideToolStrips();
                        ToolStrips.Merge();
                    }
                    finally
                    {
                        ToolStrips.ResumeLayout();
                    }
                }
            }
        }

        /// <summary>
        /// The merge is reverted only if the child is Enabled, but its listeners are removed either
        /// way.
        /// </summary>
        private void ActiveChildRevertMerge()
        {
            IToolStripsProvider objActiveChild = ActiveChild;

            if (objActiveChild != null)
            {
                SuspendLayout();



                try
                {
                    if (objActiveChild.Enabled)
                    {
                        for (int i = 0; i < objActiveChild.ToolStrips.Count; i++)
                        {
                            ToolStrip objToolStrip = objActiveChild.ToolStrips[i];



                            MergeOrRevertMergeToInternal(objToolStrip, false);
                        }
                    }



                    RemoveListeners(objActiveChild);
                }
                finally
                {
                    ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Listeners are attached even for a disabled child, so a later DoMerge from it can still
        /// merge.
        /// </summary>
        private void ActiveChildMerge()
        {
            IToolStripsProvider objActiveChild = ActiveChild;

            if (objActiveChild != null)
            {
                SuspendLayout();



                try
                {
                    AddListeners(objActiveChild);



                    if (objActiveChild.Enabled)
                    {
                        for (int i = 0; i < objActiveChild.ToolStrips.Count; i++)
                        {
                            ToolStrip objToolStrip = objActiveChild.ToolStrips[i];



                            MergeOrRevertMergeToInternal(objToolStrip, true);
                        }
                    }
                }
                finally
                {
                    ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Control and Form hooks are added only when the provider is one. RemoveListeners makes
        /// the same checks, so each hook has a matching unhook.
        /// </summary>
        private void AddListeners(IToolStripsProvider objActiveChild)
        {
            objActiveChild.ToolStrips.DoMerge += new EventHandler(ActiveChild_DoMerge);
            objActiveChild.ToolStrips.DoRevertMerge += new EventHandler(ActiveChild_DoRevertMerge);



            objActiveChild.ToolStrips.DoSuspendLayout += new EventHandler(ActiveChild_DoSuspendLayout);
            objActiveChild.ToolStrips.DoResumeLayout += new EventHandler(ActiveChild_DoResumeLayout);



            if (objActiveChild is Control)
            {
                Control objControl = (Control)objActiveChild;



                objControl.TextChanged += new EventHandler(ActiveChild_TextChanged);
                objControl.Disposed += new EventHandler(ActiveChild_Disposed);
            }



            // Closing the active form clears ActiveChild, which takes its strips out of the host
            // slots.
            if (objActiveChild is Form)
            {
                ((Form)objActiveChild).FormClosed += new FormClosedEventHandler(ActiveChild_FormClosed);
            }
        }

        private void RemoveListeners(IToolStripsProvider objActiveChild)
        {
            objActiveChild.ToolStrips.DoMerge -= new EventHandler(ActiveChild_DoMerge);
            objActiveChild.ToolStrips.DoRevertMerge -= new EventHandler(ActiveChild_DoRevertMerge);



            objActiveChild.ToolStrips.DoSuspendLayout -= new EventHandler(ActiveChild_DoSuspendLayout);
            objActiveChild.ToolStrips.DoResumeLayout -= new EventHandler(ActiveChild_DoResumeLayout);



            if (objActiveChild is Control)
            {
                Control objControl = (Control)objActiveChild;



                objControl.TextChanged -= new EventHandler(ActiveChild_TextChanged);
                objControl.Disposed -= new EventHandler(ActiveChild_Disposed);
            }



            if (objActiveChild is Form)
            {
                ((Form)objActiveChild).FormClosed -= new FormClosedEventHandler(ActiveChild_FormClosed);
            }
        }

        /// <summary>
        /// Forwards the active child's text changes as ActiveChildTextChanged.
        /// </summary>
        private void ActiveChild_TextChanged(object sender, EventArgs e)
        {
            OnActiveChildTextChanged(EventArgs.Empty);
        }

        private void ActiveChild_FormClosed(object sender, FormClosedEventArgs e)
        {
            ActiveChild = null;
        }

        private void ActiveChild_Disposed(object sender, EventArgs e)
        {
        }

        protected virtual void OnActiveChildChanging(EventArgs e)
        {
            if (ActiveChildChanging != null)
            {
                ActiveChildChanging(this, e);
            }
        }

        protected virtual void OnActiveChildChanged(EventArgs e)
        {
            if (ActiveChildChanged != null)
            {
                ActiveChildChanged(this, e);
            }
        }

        protected virtual void OnActiveChildTextChanged(EventArgs e)
        {
            if (ActiveChildTextChanged != null)
            {
                ActiveChildTextChanged(this, e);
            }
        }

        /// <summary>
        /// Acts only for a top-level host. In an MDI container, the MDI client's bounds are read
        /// before and after visibility changes. Each normal MDI child is then shifted by the
        /// difference: if the client's top moves from 50 to 25, intDy is 25 and a child at Top 10
        /// moves to 35.
        /// </summary>
        public void ShowHideToolStrips()
        {
            if (TopLevel)
            {
                if (IsMdiContainer)
                {
                    MdiClient objMdiClient = GetMdiClient();
                    Rectangle objOldBounds = objMdiClient.Bounds;

                    objMdiClient.SuspendLayout();



                    // The count is only an initial size for the batch; the positions queued below
                    // all take effect at EndDeferWindowPos.
                    int intDeferPos = NativeMethods.BeginDeferWindowPos(ToolStrips.Count + Form.MdiChildren.Length);



                    try
                    {
                        ShowHideToolStripsCore(ToolStrips);
                    }
                    finally
                    {
                        Rectangle objNewBounds = objMdiClient.Bounds;
                        int intDx = objOldBounds.Left - objNewBounds.Left;
                        int intDy = objOldBounds.Top - objNewBounds.Top;
                        foreach (Form frmMdiChild in Form.MdiChildren)
                        {
                            // Maximized and minimized children are left alone. The flags change
                            // position only, not size, Z-order or activation.
                            if (frmMdiChild.WindowState == FormWindowState.Normal)
                            {
                                NativeMethods.DeferWindowPos(intDeferPos, frmMdiChild.Handle.ToInt32(), 0, frmMdiChild.Left + intDx, frmMdiChild.Top + intDy, 0, 0,
                                                                NativeMethods.SWP_NOZORDER |
                                                                NativeMethods.SWP_NOSIZE |
                                                                NativeMethods.SWP_NOOWNERZORDER |
                                                                NativeMethods.SWP_NOACTIVATE);
                            }
                        }



                        NativeMethods.EndDeferWindowPos(intDeferPos);
                        // Resumes without forcing an immediate layout of the MDI client.
                        objMdiClient.ResumeLayout(false);
                    }
                }
                else
                {
                    ShowHideToolStripsCore(ToolStrips);
                }
            }
        }

        /// <summary>
        /// A strip is shown when at least one of its items is Available, and a StatusStrip of a
        /// top-level host is always shown. For example, a strip whose three items are all
        /// unavailable is hidden, while an empty StatusStrip stays visible.
        /// </summary>
        private void ShowHideToolStripsCore(ToolStripCollection objToolStrips)
        {
            bool bTopLevel = TopLevel;

            for (int i = 0; i < objToolStrips.Count; i++)
            {
                ToolStrip objToolStrip = objToolStrips[i];
                bool bIsStatusStrip = (bTopLevel && objToolStrip is StatusStrip);



                if ((objToolStrip.Items.Count > 0) | bIsStatusStrip)
                {
                    bool bShouldBeVisible = false;



                    for (int j = 0; j < objToolStrip.Items.Count; j++)
                    {
                        if (objToolStrip.Items[j].Available)
                        {
                            bShouldBeVisible = true;



                            break;
                        }
                    }



                    objToolStrip.Visible = (bShouldBeVisible | bIsStatusStrip);
                }
                else
                {
                    objToolStrip.Visible = false;
                }
            }
        }

        /// <summary>
        /// Picks the host strip that matches the strip's kind, then merges into it or reverts from
        /// it. Merge takes (source, target), while RevertMerge takes (target, source).
        /// </summary>
        private void MergeOrRevertMergeToInternal(ToolStrip objToolStrip, bool bShouldMerge)
        {
            ToolStrip objMergeToToolStrip = null;



            if (objToolStrip is StatusStrip)
            {
                objMergeToToolStrip = m_tsStatus;
            }
            else if (objToolStrip is MenuStrip)
            {
                objMergeToToolStrip = m_tsMenu;



                // On a form the target is Form.MainMenuStrip rather than the menu slot. When the
                // form has an MDI control strip, it is reverted and merged again after the child's
                // menu, so it stays merged last.
                if (IsForm)
                {
                    objMergeToToolStrip = Form.MainMenuStrip;



                    if (objMergeToToolStrip != null)
                    {
                        ToolStrip objMdiControlStrip = null;



                        try
                        {
                            // MdiControlStrip is a non-public Form property and is read through
                            // reflection; any failure here is reported as an ApplicationException.
                            objMdiControlStrip = typeof(Form).InvokeMember("MdiControlStrip", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, Form, null) as ToolStrip;
                        }
                        catch
                        {
                            throw new ApplicationException("Unable to get the property 'MdiControlStrip'!");
                        }



                        if (objMdiControlStrip != null)
                        {
                            if (bShouldMerge)
                            {
                                ToolStripMergeManager.RevertMerge(objMergeToToolStrip, objMdiControlStrip);



                                ToolStripMergeManager.Merge(objToolStrip, objMergeToToolStrip);
                                ToolStripMergeManager.Merge(objMdiControlStrip, objMergeToToolStrip);
                                return;
                            }
                            else
                            {
                                ToolStripMergeManager.RevertMerge(objMergeToToolStrip, objMdiControlStrip);
                                ToolStripMergeManager.RevertMerge(objMergeToToolStrip, objToolStrip);



                                ToolStripMergeManager.Merge(objMdiControlStrip, objMergeToToolStrip);
                                return;
                            }
                        }
                    }
                }



            }
            else
            {
                // Only the four edge dockings map to a slot; None, Fill or any other value throws
                // here.
                DockStyle intDockStyle = GetToolStripDocking(objToolStrip);

                switch (intDockStyle)
                {
                    case DockStyle.Top:
                        {
                            objMergeToToolStrip = m_tsTop;
                        }
                        break;
                    case DockStyle.Bottom:
                        {
                            objMergeToToolStrip = m_tsBottom;
                        }
                        break;
                    case DockStyle.Left:
                        {
                            objMergeToToolStrip = m_tsLeft;
                        }
                        break;
                    case DockStyle.Right:
                        {
                            objMergeToToolStrip = m_tsRight;
                        }
                        break;
                    default:
                        {
                            throw new ApplicationException("Invalid docking style!");
                        }
                }
            }



            // If the matching slot is empty, the child strip is left unmerged without an error.
            if (objMergeToToolStrip != null)
            {
                if (bShouldMerge)
                {
                    ToolStripMergeManager.Merge(objToolStrip, objMergeToToolStrip);
                }
                else
                {
                    ToolStripMergeManager.RevertMerge(objMergeToToolStrip, objToolStrip);
                }
            }
        }

        /// <summary>
        /// Resumes in the reverse order of SuspendLayout: panels, host strips, active child strips,
        /// then the collection. Calls should be paired with SuspendLayout.
        /// </summary>
        public void ResumeLayout()
        {
            for (int i = 0; i < Panels.Count; i++)
            {
                Panels[i].ResumeLayout();
            }



            for (int i = 0; i < ToolStrips.Count; i++)
            {
                ToolStrips[i].ResumeLayout();
            }



            if (ActiveChild != null)
            {
                for (int i = 0; i < ActiveChild.ToolStrips.Count; i++)
                {
                    ActiveChild.ToolStrips[i].ResumeLayout();
                }
            }



            ToolStrips.ResumeLayout();
        }

        /// <summary>
        /// A DoResumeLayout request from the active child's collection resumes the whole set,
        /// matching ActiveChild_DoSuspendLayout.
        /// </summary>
        private void ActiveChild_DoResumeLayout(object sender, EventArgs e)
        {
            ResumeLayout();
        }

        public void SuspendLayout()
        {
            ToolStrips.SuspendLayout();



            if (ActiveChild != null)
            {
                for (int i = 0; i < ActiveChild.ToolStrips.Count; i++)
                {
                    ActiveChild.ToolStrips[i].SuspendLayout();
                }
            }



            for (int i = 0; i < ToolStrips.Count; i++)
            {
                ToolStrips[i].SuspendLayout();
            }



            for (int i = 0; i < Panels.Count; i++)
            {
                Panels[i].SuspendLayout();
            }
        }

        private void ActiveChild_DoSuspendLayout(object sender, EventArgs e)
        {
            SuspendLayout();
        }

        /// <summary>
        /// Merges the active child's strips into the slots, then merges the host collection, then
        /// recomputes visibility. ActiveChild_DoRevertMerge undoes these steps in reverse order.
        /// </summary>
        private void ActiveChild_DoMerge(object sender, EventArgs e)
        {
            IToolStripsProvider objActiveChild = ActiveChild;

            if ((objActiveChild != null) && objActiveChild.Enabled)
            {
                for (int i = 0; i < objActiveChild.ToolStrips.Count; i++)
                {
                    ToolStrip objToolStrip = objActiveChild.ToolStrips[i];



                    MergeOrRevertMergeToInternal(objToolStrip, true);
                }
            }



            ToolStrips.Merge();
            ShowHideToolStrips();
        }

        private void ActiveChild_DoRevertMerge(object sender, EventArgs e)
        {
            // The host collection's merge is reverted before the child's strips are taken out, the
            // reverse of ActiveChild_DoMerge.
            ToolStrips.RevertMerge();



            IToolStripsProvider objActiveChild = ActiveChild;

            if ((objActiveChild != null) && objActiveChild.Enabled)
            {
                for (int i = 0; i < objActiveChild.ToolStrips.Count; i++)
                {
                    ToolStrip objToolStrip = objActiveChild.ToolStrips[i];



                    MergeOrRevertMergeToInternal(objToolStrip, false);
                }
            }
        }

        #endregion

        /// <summary>
        /// Cleanup runs once, guarded by IsDisposed. It detaches from the active child without
        /// reverting its merge, then drops the event handlers and slot references.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    #region ActiveChild

                    if (m_objActiveChild != null)
                    {
                        RemoveListeners(m_objActiveChild);
                        m_objActiveChild = null;
                    }



                    ActiveChildChanging = null;
                    ActiveChildChanged = null;
                    ActiveChildTextChanged = null;

                    #endregion



                    m_tsTop = null;
                    m_tsBottom = null;
                    m_tsLeft = null;
                    m_tsRight = null;
                    m_tsStatus = null;
                    m_tsMenu = null;
                }
            }



            base.Dispose(bIsDisposing);
        }
    }
}
