using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    partial class RendazoPropertiesControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="bIsDisposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(Boolean bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }

                    this.ReleaseSelectedObject(true);

                    if (m_objSelectedObjectLoadManager != null)
                    {
                        m_objSelectedObjectLoadManager.Dispose();
                        m_objSelectedObjectLoadManager = null;
                    }
                    if (m_objLoadResults != null)
                    {
                        m_objLoadResults.Dispose();
                        m_objLoadResults = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// This method is required by the Microsoft Windows Forms Designer.
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RendazoPropertiesControl));
            SuspendLayout();
            // 
            // RendazoPropertiesControl
            // 
            Name = "RendazoPropertiesControl";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }
    }
}
