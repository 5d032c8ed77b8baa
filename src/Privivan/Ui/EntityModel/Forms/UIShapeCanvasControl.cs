/*
 * Extends a shape canvas with a "copy special" dialog and an injected UI service.
 * InitializeUiService must run first: the UiService getter throws until then, and CopySpecial
 * creates its dialog through that service. The dialog is offered only when the selected page's
 * items layer holds at least one shape.
 */
using Privivan.Diagram;
using Privivan.Ui;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public partial class UIShapeCanvasControl : ShapeCanvasControl, IUiServiceConsumer
    {
        private UiService m_objUiService;

        #region Overrides

        public override bool CanCopySpecial
        {
            get
            {
                if (IsUserInputEnabled && HasDocument)
                {
                    if (Document.HasPages && SelectedPage != null)
                    {
                        // An Items layer that is missing, of another type, or empty all yield
                        // false, so a page with zero shapes disables the command.
                        return SelectedPage.Layers.TryGetLayer<ShapePageLayer>(
                            ECanvasPageLayerType.Items,
                            out ShapePageLayer objSectorLayer) && objSectorLayer.Shapes.Count > 0;
                    }

                    return false;
                }

                return false;
            }
        }// CanCopySpecial()


        public override void CopySpecial()
        {
            if (CanCopySpecial)
            {
                // The using declaration disposes the dialog when the method returns, after the
                // modal ShowDialog has closed.
                using var objCopySpecialDialog = UiService.CreateInstance<CanvasCopySpecialDialog>();
                // Initialize runs before ShowDialog so the dialog already has this canvas when it
                // opens.
                objCopySpecialDialog.Initialize(this);
                objCopySpecialDialog.ShowDialog(this);
            }
        }

        #endregion Overrides

        #region Initialization / Disposal

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UIShapeCanvasControl()
        { }

        #endregion Initialization / Disposal

        #region UI Service

        public virtual void InitializeUiService(UiService objUiService)
        {
            m_objUiService = objUiService;
            // The hook is raised only after the field is set, so overrides can read UiService
            // without it throwing.
            OnUiServiceInitialized(EventArgs.Empty);
        }

        /// <summary>
        /// called after initialization.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnUiServiceInitialized(EventArgs e)
        {
        }

        [Browsable(false)]
        public UiService UiService
        {
            get
            {
                // Any access before InitializeUiService, or after disposal clears the field, ends
                // here with an exception.
                if (m_objUiService == null)
                    throw new ApplicationException("The entity service has not been initialized!");
                return m_objUiService;
            }
        }

        public virtual void AddPasteFormats()
        {
        }

        #endregion UI Service

        #region Initialization / Disposal

        /// <summary>
        /// Dispose resources.
        /// </summary>
        /// <param name="bIsDisposing"></param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                // The reference is cleared only on explicit disposal, before the base class
                // disposes the rest of the control.
                if (bIsDisposing)
                    m_objUiService = null;
            }// if (!IsDisposed)
            base.Dispose(bIsDisposing);
        }

        #endregion Initialization / Disposal

    }// UIShapeCanvasControl
}
