/*
 * An MDI control that receives a UiService once through the consumer interface, stores it, and
 * exposes it to subclasses and to provider callers. Subclasses react by overriding the initialized
 * hook, and the reference is dropped on disposal.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Deployment;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public class UiServiceControl
        : MdiControl, IUiServiceConsumer, IUiServiceProvider
    {
        private UiService m_objUiService;
        public UiServiceControl()
        {
        }
        void IUiServiceConsumer.InitializeUiService(UiService objUiService)
        {
            m_objUiService = objUiService;
            // Raised after storing, so overrides already see UiService set.
            OnUiServiceInitialized(EventArgs.Empty);
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected UiService UiService { get { return m_objUiService; } }
        UiService IUiServiceProvider.UiService { get { return UiService; } }
        protected override ToolStripParentManager CreateToolStripManagerInstance()
        {
            return new ToolStripParentManager(this, false);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so the tool strip manager is left disabled once the control
            // has loaded.
            base.ToolStripManager.Enabled = false;
        }
        protected override void Dispose(bool bIsDisposing)
        {
            // Clears the reference only on the first explicit dispose; finalizer calls leave it.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objUiService = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
        protected virtual void OnUiServiceInitialized(EventArgs e)
        {
        }
    }
}
