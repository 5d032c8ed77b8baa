using System;

namespace Privivan.Ui
{
    /// <summary>
    /// The site a <see cref="UIManager"/> gives each UI object it initializes: the object's way to
    /// the manager's services. Disposing the site cuts that way; the object is not disposed.
    /// </summary>
    public class UISite : DisposableObject, IUISite
    {
        #region Fields

        private UIManager m_objUIManager;
        private IUIObject m_objUIObject;

        #endregion Fields
        #region Constructor

        public UISite(UIManager objUIManager, IUIObject objUIObject)
        {
            m_objUIManager = objUIManager;
            m_objUIObject = objUIObject;
        }

        #endregion Constructor
        #region IUISite Members

        public IUIObject UIObject
        {
            get { return m_objUIObject; }
        }

        public UIManager UIManager
        {
            get { return m_objUIManager; }
        }

        /// <summary>
        /// Objects sited by a UI manager run in the program, never in a designer.
        /// </summary>
        public bool DesignMode
        {
            get { return false; }
        }

        /// <summary>
        /// Asks the manager; a disposed site has no services.
        /// </summary>
        public object GetService(Type objServiceType)
        {
            UIManager objUIManager = m_objUIManager;

            if (objUIManager != null)
                return objUIManager.GetService(objServiceType);

            return null;
        }

        #endregion IUISite Members
        #region Dispose

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objUIManager = null;
                    m_objUIObject = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion Dispose
    }
}
