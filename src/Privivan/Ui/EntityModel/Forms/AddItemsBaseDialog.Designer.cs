namespace Privivan.Ui.EntityModel.Forms {
    partial class AddItemsBaseDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="bIsDisposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool bIsDisposing) {
            if (bIsDisposing) {
                if (components != null) {
                    components.Dispose();
                    components = null;
                }

                if (m_gridItems != null) {
                    m_gridItems.DataSource = null;
                    m_gridItems = null;
                }

                if (m_objDisplayItems != null) {
                    m_objDisplayItems.Dispose();
                    m_objDisplayItems = null;
                }

                if (m_objAllItems != null) {
                    m_objAllItems.Dispose();
                    m_objAllItems = null;
                }

                if (m_objExcludeItems != null) {
                    m_objExcludeItems.Dispose();
                    m_objExcludeItems = null;
                }

                m_objAllItemsCallback = null;
                m_objExcludeItemsCallback = null;

                if (m_objSelectedItems != null) {
                    m_objSelectedItems = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddItemsBaseDialog));
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tsStatus = new System.Windows.Forms.StatusStrip();
            this.panel3 = new System.Windows.Forms.Panel();
            this.m_gridItems = new Privivan.Ui.EntityModel.Forms.RendazoDataGridView();
            this.helpBox1 = new Privivan.Ui.Forms.HelpBox();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_gridItems)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.UseVisualStyleBackColor = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cmdOK);
            this.panel2.Controls.Add(this.cmdCancel);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // tsStatus
            // 
            resources.ApplyResources(this.tsStatus, "tsStatus");
            this.tsStatus.Name = "tsStatus";
            this.tsStatus.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.m_gridItems);
            this.panel3.Controls.Add(this.panel1);
            this.panel3.Controls.Add(this.helpBox1);
            this.panel3.Controls.Add(this.panel2);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // m_gridItems
            // 
            this.m_gridItems.AllowUserToAddRows = false;
            this.m_gridItems.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_gridItems, "m_gridItems");
            this.m_gridItems.Name = "m_gridItems";
            this.m_gridItems.ReadOnly = true;
            this.m_gridItems.RowHeadersVisible = false;
            this.m_gridItems.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_gridItems_MouseDoubleClick);
            // 
            // helpBox1
            // 
            resources.ApplyResources(this.helpBox1, "helpBox1");
            this.helpBox1.IconType = Privivan.Ui.Forms.ESystemIconType.Question;
            this.helpBox1.Name = "helpBox1";
            // 
            // AddItemsBaseDialog
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cmdCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.tsStatus);
            this.UseGradientBackground = false;
            this.MinimizeBox = false;
            this.Name = "AddItemsBaseDialog";
            this.ShowIcon = false;
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_gridItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        protected RendazoDataGridView m_gridItems;
        protected System.Windows.Forms.StatusStrip tsStatus;
        protected Privivan.Ui.Forms.HelpBox helpBox1;
    }
}
