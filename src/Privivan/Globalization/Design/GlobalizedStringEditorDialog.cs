/*
 * A modal form for editing one GlobalizedString through a GlobalizedStringEditorControl. It builds
 * a private UIManager whose culture manager mirrors the supported, neutral and current cultures of
 * the caller's culture manager, and whose undo controller drives the enabled state and captions of
 * Save, Undo and Redo. DialogResult starts as Cancel and only Save sets it to OK. Closing without
 * OK while the undo controller reports changes asks the user for confirmation, and answering No
 * keeps the form open. Dispose unsubscribes from the undo controller before disposing the
 * UIManager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Undo;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Globalization.Design
{
    public class GlobalizedStringEditorDialog : Form
    {
        /// <summary>
        /// Owned by this form and disposed with it; the editor control works against this manager,
        /// not the caller's.
        /// </summary>
        UIManager m_objUIManager;

        #region component stuff

        private IContainer components = null;
        private StatusStrip statusStrip1;
        private MenuStrip menuStrip1;
        private ToolStrip toolStrip1;
        private ToolStripMenuItem mnuMain_File;
        private ToolStripMenuItem mnuMain_File_Save;
        private ToolStripMenuItem mnuMain_File_Close;
        private ToolStripMenuItem mnuMain_Edit;
        private ToolStripMenuItem mnuMain_Edit_Undo;
        private ToolStripMenuItem mnuMain_Edit_Redo;
        private ToolStripButton cmdSave;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton cmdUndo;
        private ToolStripButton cmdRedo;
        private GlobalizedStringEditorControl m_objStringEditorControl;
        private Panel panel1;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalizedStringEditorDialog));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuMain_File = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain_File_Save = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain_File_Close = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain_Edit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain_Edit_Undo = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain_Edit_Redo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.cmdSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmdUndo = new System.Windows.Forms.ToolStripButton();
            this.cmdRedo = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.helpBox1 = new Privivan.Ui.Forms.HelpBox();
            this.m_objStringEditorControl = new GlobalizedStringEditorControl();
            this.resFormClose = new Privivan.Ui.Forms.ResourceString();
            this.resFormCloseCaption = new Privivan.Ui.Forms.ResourceString();
            this.resourceStrings = new Privivan.Ui.Forms.ResourceStringContainer(this.components);
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_File,
            this.mnuMain_Edit});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // mnuMain_File
            // 
            this.mnuMain_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_File_Save,
            this.mnuMain_File_Close});
            this.mnuMain_File.Name = "mnuMain_File";
            resources.ApplyResources(this.mnuMain_File, "mnuMain_File");
            // 
            // mnuMain_File_Save
            // 
            this.mnuMain_File_Save.Image = ToolbarImages.saveHS;
            this.mnuMain_File_Save.Name = "mnuMain_File_Save";
            resources.ApplyResources(this.mnuMain_File_Save, "mnuMain_File_Save");
            this.mnuMain_File_Save.Click += new System.EventHandler(this.mnuMain_File_Save_Click);
            // 
            // mnuMain_File_Close
            // 
            this.mnuMain_File_Close.Name = "mnuMain_File_Close";
            resources.ApplyResources(this.mnuMain_File_Close, "mnuMain_File_Close");
            this.mnuMain_File_Close.Click += new System.EventHandler(this.mnuMain_File_Close_Click);
            // 
            // mnuMain_Edit
            // 
            this.mnuMain_Edit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMain_Edit_Undo,
            this.mnuMain_Edit_Redo});
            this.mnuMain_Edit.Name = "mnuMain_Edit";
            resources.ApplyResources(this.mnuMain_Edit, "mnuMain_Edit");
            // 
            // mnuMain_Edit_Undo
            // 
            this.mnuMain_Edit_Undo.Image = ToolbarImages.Edit_UndoHS;
            this.mnuMain_Edit_Undo.Name = "mnuMain_Edit_Undo";
            resources.ApplyResources(this.mnuMain_Edit_Undo, "mnuMain_Edit_Undo");
            this.mnuMain_Edit_Undo.Click += new System.EventHandler(this.mnuMain_Edit_Undo_Click);
            // 
            // mnuMain_Edit_Redo
            // 
            this.mnuMain_Edit_Redo.Image = ToolbarImages.Edit_RedoHS;
            this.mnuMain_Edit_Redo.Name = "mnuMain_Edit_Redo";
            resources.ApplyResources(this.mnuMain_Edit_Redo, "mnuMain_Edit_Redo");
            this.mnuMain_Edit_Redo.Click += new System.EventHandler(this.mnuMain_Edit_Redo_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdSave,
            this.toolStripSeparator1,
            this.cmdUndo,
            this.cmdRedo});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // cmdSave
            // 
            this.cmdSave.Image = ToolbarImages.saveHS;
            resources.ApplyResources(this.cmdSave, "cmdSave");
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Click += new System.EventHandler(this.mnuMain_File_Save_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // cmdUndo
            // 
            this.cmdUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cmdUndo.Image = ToolbarImages.Edit_UndoHS;
            resources.ApplyResources(this.cmdUndo, "cmdUndo");
            this.cmdUndo.Name = "cmdUndo";
            this.cmdUndo.Click += new System.EventHandler(this.mnuMain_Edit_Undo_Click);
            // 
            // cmdRedo
            // 
            this.cmdRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.cmdRedo.Image = ToolbarImages.Edit_RedoHS;
            resources.ApplyResources(this.cmdRedo, "cmdRedo");
            this.cmdRedo.Name = "cmdRedo";
            this.cmdRedo.Click += new System.EventHandler(this.mnuMain_Edit_Redo_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.helpBox1);
            this.panel1.Name = "panel1";
            // 
            // helpBox1
            // 
            resources.ApplyResources(this.helpBox1, "helpBox1");
            this.helpBox1.IconSize = Privivan.Ui.Forms.EHelpBoxIconSize.Small;
            this.helpBox1.IconType = Privivan.Ui.Forms.ESystemIconType.Information;
            this.helpBox1.Name = "helpBox1";
            // 
            // m_objStringEditorControl
            // 
            resources.ApplyResources(this.m_objStringEditorControl, "m_objStringEditorControl");
            this.m_objStringEditorControl.Name = "m_objStringEditorControl";
            // 
            // resFormClose
            // 
            this.resourceStrings.Items.Add(this.resFormClose);
            resources.ApplyResources(this.resFormClose, "resFormClose");
            // 
            // resFormCloseCaption
            // 
            this.resourceStrings.Items.Add(this.resFormCloseCaption);
            resources.ApplyResources(this.resFormCloseCaption, "resFormCloseCaption");
            // 
            // GlobalizedStringEditorDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_objStringEditorControl);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.MinimizeBox = false;
            this.Name = "GlobalizedStringEditorDialog";
            this.ShowInTaskbar = false;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion

        /// <summary>
        /// The steps run in order: the cultures are copied and the undo controller is enabled
        /// before the editor control is initialized, so the control starts with the full culture
        /// set.
        /// </summary>
        public GlobalizedStringEditorDialog(GlobalizedString objString, ICultureManager objCultureManager)
        {
            InitializeComponent();

            m_objUIManager = new UIManager();
            foreach (System.Globalization.CultureInfo ci in objCultureManager.SupportedCultures)
                UIManager.CultureManager.SupportedCultures.Add(ci);
            UIManager.CultureManager.NeutralCulture = objCultureManager.NeutralCulture;
            UIManager.CultureManager.CurrentCulture = objCultureManager.CurrentCulture;

            // Subscribed before enabling the controller, so any StateChanged raised from then on
            // updates the menus and buttons.
            UIManager.UndoController.StateChanged += new System.EventHandler(UndoController_StateChanged);
            UIManager.UndoController.Enabled = true;

            m_objStringEditorControl.Initialize(objString, UIManager);

            // Cancel is the default, so closing through the title bar or Close menu counts as not
            // saved.
            DialogResult = DialogResult.Cancel;
        }

        private UIManager UIManager
        {
            get
            {
                return m_objUIManager;
            }
        }

        /// <summary>
        /// Each toolbar button copies the enabled state of its menu item. If the undo description
        /// is "Undo Edit", the Undo tooltip becomes "Undo Edit (Ctrl+Z)".
        /// </summary>
        void UndoController_StateChanged(object sender, System.EventArgs e)
        {
            UndoController objController = (UndoController)sender;

            mnuMain_Edit_Undo.Enabled = objController.CanUndo;
            mnuMain_Edit_Undo.Text = objController.FullUndoDescription;
            cmdUndo.Enabled = mnuMain_Edit_Undo.Enabled;
            cmdUndo.ToolTipText = string.Format("{0} (Ctrl+Z)", mnuMain_Edit_Undo.Text);

            mnuMain_Edit_Redo.Enabled = objController.CanRedo;
            mnuMain_Edit_Redo.Text = objController.FullRedoDescription;
            cmdRedo.Enabled = mnuMain_Edit_Redo.Enabled;
            cmdRedo.ToolTipText = string.Format("{0} (Ctrl+Y)", mnuMain_Edit_Redo.Text);

            // Save is available only while the controller reports unsaved changes.
            mnuMain_File_Save.Enabled = objController.HasChanges;
            cmdSave.Enabled = mnuMain_File_Save.Enabled;
        }

        /// <summary>
        /// Raises the FormClosing event.
        /// </summary>
        /// <param name="e">A FormClosingEventArgs that contains the event data.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // validieren und dann ggf. speichern...
            ContainerControlUtility.PerformValidation(this);

            // wenn nicht gespeichert wurde, dann den Anwender fragen ob er wirklich will
            if (DialogResult != DialogResult.OK && UIManager.UndoController.HasChanges &&
                DialogResult.Yes != MessageBox.Show(this, resFormClose, resFormCloseCaption,
                                                     MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                e.Cancel = true;// Schliessen verhindern

            // e.Cancel is set before the base call, so FormClosing subscribers see the decision.
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="bIsDisposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources (when called from the finalizer).</param>
        protected override void Dispose(bool bIsDisposing)
        {
            // Guards against running the cleanup twice.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }

                    if (m_objStringEditorControl != null)
                    {
                        m_objStringEditorControl.Dispose();
                        m_objStringEditorControl = null;
                    }

                    if (m_objUIManager != null)
                    {
                        // The handler is removed before the manager is disposed, so no late
                        // StateChanged reaches this form.
                        m_objUIManager.UndoController.StateChanged -= new System.EventHandler(UndoController_StateChanged);
                        m_objUIManager.Dispose();
                        m_objUIManager = null;
                    }
                }
            }

            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// Commands are disabled first so they cannot be triggered again while validation runs.
        /// </summary>
        private void mnuMain_File_Save_Click(object sender, System.EventArgs e)
        {
            DisableUndoAndSaveMenus();

            // validieren und dann ggf. speichern...
            ContainerControlUtility.PerformValidation(this);

            // OK lets OnFormClosing close without asking, even with pending changes.
            DialogResult = DialogResult.OK;

            Close();
        }

        private void mnuMain_File_Close_Click(object sender, System.EventArgs e)
        {
            // validieren und dann ggf. speichern...
            ContainerControlUtility.PerformValidation(this);

            // With pending changes, OnFormClosing will still ask before closing.
            DialogResult = DialogResult.Cancel;

            Close();
        }

        /// <summary>
        /// Sets the same six items that UndoController_StateChanged sets; they are turned back on
        /// only when that handler runs again.
        /// </summary>
        private void DisableUndoAndSaveMenus()
        {
            mnuMain_Edit_Undo.Enabled = false;
            cmdUndo.Enabled = false;
            mnuMain_Edit_Redo.Enabled = false;
            cmdRedo.Enabled = false;
            mnuMain_File_Save.Enabled = false;
            cmdSave.Enabled = false;
        }

        /// <summary>
        /// Validation first commits any pending edit in the editor, so the undo acts on an
        /// up-to-date history.
        /// </summary>
        private void mnuMain_Edit_Undo_Click(object sender, System.EventArgs e)
        {
            DisableUndoAndSaveMenus();

            // validieren und dann ggf. speichern...
            ContainerControlUtility.PerformValidation(this);

            // The wait cursor is shown only for the duration of the using block.
            using (WaitCursor.Show(this))
            {
                UIManager.UndoController.Undo(null);
            }
        }

        private void mnuMain_Edit_Redo_Click(object sender, System.EventArgs e)
        {
            DisableUndoAndSaveMenus();

            // validieren und dann ggf. speichern...
            ContainerControlUtility.PerformValidation(this);

            using (WaitCursor.Show(this))
            {
                UIManager.UndoController.Redo(null);
            }
        }

        #region private Component stuffs
        private Privivan.Ui.Forms.HelpBox helpBox1;
        protected Privivan.Ui.Forms.ResourceStringContainer resourceStrings;
        /// <summary>
        /// Message and caption of the confirmation shown when closing with unsaved changes.
        /// </summary>
        private Privivan.Ui.Forms.ResourceString resFormClose;
        private Privivan.Ui.Forms.ResourceString resFormCloseCaption;
        #endregion
    }
}
