/*
 * Extends UiService with a lazily created IEntityService: a subclass builds it in
 * CreateDataInstance from the shared AsyncService, and the override of OnRegisterServices adds it
 * to the UIManager's collection after the base services. The override of ApplyChanges forwards to
 * that entity service with the UI manager and its undo controller.
 */
using System;

namespace Privivan.Ui.EntityModel.Forms {
    public abstract class UiDataService : UiService {
        protected abstract IEntityService CreateDataInstance(IAsyncService objAsyncService);

        #region Fields

        private IEntityService m_objData;

        #endregion

        #region Public Methods

        public UiDataService() {
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void OnRegisterServices(UIServiceCollection objServices) {
            base.OnRegisterServices(objServices);
            // Registered as a delegate, so resolving IEntityService goes through Data and creates
            // the instance only when first requested.
            objServices.Add<IEntityService>(delegate() { return Data; });
        }

        /// <summary>
        /// The entity service is disposed only if it was ever created; HasData reports whether it
        /// exists without creating it.
        /// </summary>
        protected override void Dispose(bool bIsDisposing) {
            if (IsDisposed == false) {
                if (bIsDisposing) {
                    if (m_objData != null) {
                        m_objData.Dispose();
                        m_objData = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
        #endregion Protected Methods

        #region Properties

        public bool HasData {
            get { return m_objData != null; }
        }

        public IEntityService Data {
            get {
                if (m_objData == null) {
                    m_objData = CreateDataInstance(AsyncService);
                }
                return m_objData;
            }
        }
        #endregion
        
        #region IUISaveAll Members

        public override void ApplyChanges(object objState) {
            Data.ApplyChanges(UIManager, UIManager.UndoController, objState);
        }
        #endregion
    }
}
