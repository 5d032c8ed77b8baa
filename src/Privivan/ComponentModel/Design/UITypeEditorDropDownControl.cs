/*
 * Base user control for drop-down editor UIs. It holds the editor service passed to Initialize and
 * closes the drop-down through that service, but skips the close while a parent is in design mode.
 * Initialize must run before CloseDropDown is called outside design mode.
 */
namespace Privivan.ComponentModel.Design {
    #region Using Directives

    using System.ComponentModel;
    using System.Windows.Forms.Design;

    using Ui.Forms;

    #endregion

    public class UITypeEditorDropDownControl : DisposableUserControl {
        #region Fields

        private IWindowsFormsEditorService m_objEditorService;

        #endregion

        protected void Initialize(IWindowsFormsEditorService objEditorService) {
            m_objEditorService = objEditorService;
        }

        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected IWindowsFormsEditorService EditorService => m_objEditorService;

        #endregion

        /// <summary>
        /// When ControlUtility reports a parent in design mode, the call is skipped and the stored
        /// service is not used.
        /// </summary>
        protected void CloseDropDown() {
            IWindowsFormsEditorService objEditorService = EditorService;
            if (ControlUtility.IsParentDesignMode(this) == false)
                objEditorService.CloseDropDown();
        }

        /// <summary>
        /// Drops the service reference when disposing, so EditorService returns null afterwards.
        /// </summary>
        protected override void Dispose(bool bIsDisposing) {
            if (IsDisposed == false) {
                if (bIsDisposing) {
                    m_objEditorService = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
