/*
 * Adds an icon, a localizable title and an item type name for the hosting dialog. Title refreshes
 * are requested through UpdateWindowTitleRequest. Add-new and remove-current requests from
 * RendazoDialog are routed through internal Fire methods to virtual hooks, whose defaults perform
 * the action.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.EntityModel;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Forms.Controls;
using Privivan.Text;

namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoPropertiesEditor : RendazoPropertiesControl
    {
        #region Vars

        private String m_strTitle;
        private String m_strItemTypeName;
        private Icon m_objIcon;

        #endregion Vars

        #region Events

        /// <summary>
        /// The event is marked NonSerialized so its subscribers are not serialized with the editor.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler UpdateWindowTitleRequest;

        #endregion

        #region Constructors

        public RendazoPropertiesEditor()
            : base()
        {
        }

        #endregion

        #region Properties

        public Icon Icon
        {
            get
            {
                return m_objIcon;
            }

            set
            {
                m_objIcon = value;
            }
        }

        [Localizable(true)]
        [DefaultValue(null)]
        public String Title
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
            }
        }

        [Localizable(true)]
        [DefaultValue(null)]
        public String ItemTypeName
        {
            get
            {
                return m_strItemTypeName;
            }
            set
            {
                m_strItemTypeName = value;
            }
        }

        #endregion

        /// <summary>
        /// By default returns Title for every edit state.
        /// </summary>
        public virtual String OnWindowTitleNeeded(UIObject.EBindingSourceEditState intEditState)
        {
            //Override on deriving class
            return Title;
        }

        protected virtual void OnUpdateWindowTitleRequest(EventArgs e)
        {
            // Raised only when at least one handler is attached.
            if (this.UpdateWindowTitleRequest != null)
            {
                this.UpdateWindowTitleRequest(this, e);
            }
        }

        protected void UpdateWindowTitle()
        {
            this.OnUpdateWindowTitleRequest(EventArgs.Empty);
        }

        public String GetItemTypeName()
        {
            // The name is trimmed with StringUtility.
            return StringUtility.Trim(this.ItemTypeName);
        }

        internal void FireOnAddNew(RendazoDialog.AddNewEventArgs e)
        {
            this.OnAddNew(e);
        }

        /// <summary>
        /// By default shows the dialog first and then adds the new item.
        /// </summary>
        protected virtual void OnAddNew(RendazoDialog.AddNewEventArgs e)
        {
            e.ShowDialog();
            e.AddNew();
        }

        internal void FireOnRemoveCurrent(RendazoDialog.RemoveCurrentEventArgs e)
        {
            this.OnRemoveCurrent(e);
        }

        /// <summary>
        /// By default removes the current item at once.
        /// </summary>
        protected virtual void OnRemoveCurrent(RendazoDialog.RemoveCurrentEventArgs e)
        {
            e.RemoveCurrent();
        }

        protected override void Dispose(Boolean bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_strTitle = null;
                    m_strItemTypeName = null;
                    m_objIcon = null;

                    // Subscribers are dropped so the editor keeps no reference to its listeners.
                    this.UpdateWindowTitleRequest = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
