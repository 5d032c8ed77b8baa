/*
 * Culture manager that also answers service requests by forwarding them to the UIManager it was
 * built with.
 */
using Privivan.Globalization;
using System;
using System.Windows.Forms;

namespace Privivan.Ui
{
    public class UICultureManager : CultureManager, IUICultureManager, IDisposable
    {
        UIManager m_objUIManager;

        public UICultureManager(UIManager objUIManager)
        {
            m_objUIManager = objUIManager;
        }

        public virtual object GetService(Type objServiceType)
        {
            return m_objUIManager.GetService(objServiceType);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // After disposal the reference is gone, so GetService must not be called on a
                    // disposed manager.
                    m_objUIManager = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
