/*
 * An MDI form that receives its UI service from outside through InitializeUiService rather than
 * creating one, and then adopts the service's color table. Until that call the UiService property
 * throws, so code that may run earlier should test HasUiService first. HasChanges reports false
 * instead of throwing when no service is set.
 */
using System;
using System.ComponentModel;

using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public class UiServiceMdiForm : MdiForm, IUiServiceConsumer, IUiServiceProvider
    {
        #region Fields

        private UiService             m_objUiService        = null;

        #endregion

        #region Init / Term

        public UiServiceMdiForm()
        {
        }

        #endregion

        #region Public Method

        public virtual void InitializeUiService(UiService objUiService)
        {
            m_objUiService = objUiService;
            // The hook runs after the field is set, so overrides can read UiService without it
            // throwing; an override that skips base loses the color table assignment.
            OnUiServiceInitialized(EventArgs.Empty);
        }

        #endregion

        #region Protected Methods

        protected virtual void OnUiServiceInitialized(EventArgs e)
        {
            ColorTable = UiService.ColorTable;
        }

        #endregion

        #region Misc

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool HasUiService
        {
            get
            {
                return m_objUiService != null;
            }
        }

        [Browsable( false )]
        [DesignerSerializationVisibility ( DesignerSerializationVisibility.Hidden )]
        public UiService UiService
        {
            get
            {
                if ( m_objUiService == null )
                {
                    throw new ApplicationException ( "The entity service has not been initialized!" );
                }

                return m_objUiService;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility ( DesignerSerializationVisibility.Hidden )]
        protected bool HasChanges
        {
            get
            {
                return m_objUiService != null ? m_objUiService.HasChanges : false;
            }
        }

        #endregion


        #region Form Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // The form only drops its reference and never disposes the service itself; the
            // IsDisposed check skips this step on a repeated Dispose.
            if ( !IsDisposed )
            {
                if ( bIsDisposing )
                {
                    m_objUiService = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
        #endregion
    }
}
