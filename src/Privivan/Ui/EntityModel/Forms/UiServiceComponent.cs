/*
 * Base for components that keep the UiService handed to them through the explicit
 * IUiServiceConsumer method, then call OnUiServiceInitialized so subclasses can react once the
 * service is available.
 */
using System.ComponentModel;

using Privivan.ComponentModel;

namespace Privivan.Ui.EntityModel.Forms {
    public class UiServiceComponent<TParent> : ChildComponent<TParent>, IUiServiceConsumer where TParent : System.ComponentModel.Component {

        private UiService m_objUiService;

        protected UiServiceComponent(IContainer objContainer)
            : base(objContainer) {
        }

        #region IUiServiceConsumer Members

        /// <summary>
        /// Explicit implementation, so the service is set only through the interface, as
        /// UiService.Initialize does; a second call replaces the reference and runs the hook again.
        /// </summary>
        void IUiServiceConsumer.InitializeUiService(UiService objUiService) {
            m_objUiService = objUiService;
            OnUiServiceInitialized(System.EventArgs.Empty);
        }

        protected virtual void OnUiServiceInitialized(System.EventArgs e) { 
        }

        [Browsable(false)]
        public UiService UiService {
            get { return m_objUiService; }
        }
        #endregion

        /// <summary>
        /// Only clears the reference; the component never disposes the UiService it was given.
        /// </summary>
        protected override void Dispose(bool bIsDisposing) {
            if (IsDisposed == false) {
                if (bIsDisposing) {
                    m_objUiService = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
