/*
 * Shows a progress indicator and starts an async load when the form loads, then stops the
 * indicator once data is bound.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoLoadableDialog2 : RendazoForm
    {
        private System.ComponentModel.IContainer components;
        public RendazoLoadableDialog2()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Progress is started before the load so that the indicator is visible for the whole
            // load.
            StartProgress();
            LoadDataAsync();
        }

        protected override void OnLoadData(Privivan.Ui.Forms.AsyncLoadContextEventArgs e)
        {
            base.OnLoadData(e);
        }

        protected override void OnBindData(EventArgs e)
        {
            base.OnBindData(e);
            // Stopped after binding, so a subclass's binding work runs while the indicator is
            // still visible.
            StopProgress();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "RendazoLoadableDialog";
        }
    }
}
