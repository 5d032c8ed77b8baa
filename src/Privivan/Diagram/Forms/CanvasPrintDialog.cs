using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing.Printing;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Forms
{
	/// <summary>
	/// Shows the print preview of a canvas print document; Print sends it to the printer of the
	/// document's printer settings (chosen in the page setup), with a progress dialog.
	/// </summary>
	public class CanvasPrintDialog : Form
	{
		#region Designer Fields
		private ToolStrip tsTop;
		private ToolStripButton cmdPrint;
		private ToolStripButton cmdClose;
		private CanvasPrintPreviewControl objPreviewControl;
		#endregion

		public CanvasPrintDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.tsTop = new ToolStrip();
			this.cmdPrint = new ToolStripButton();
			this.cmdClose = new ToolStripButton();
			this.objPreviewControl = new CanvasPrintPreviewControl();
			this.tsTop.SuspendLayout();
			this.SuspendLayout();
			//
			// tsTop
			//
			this.tsTop.GripStyle = ToolStripGripStyle.Hidden;
			this.tsTop.Items.AddRange(new ToolStripItem[] { this.cmdPrint, this.cmdClose });
			this.tsTop.Name = "tsTop";
			//
			// cmdPrint
			//
			this.cmdPrint.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.cmdPrint.Name = "cmdPrint";
			this.cmdPrint.Text = "&Print";
			this.cmdPrint.Click += new EventHandler(this.cmdPrint_Click);
			//
			// cmdClose
			//
			this.cmdClose.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.Text = "&Close";
			this.cmdClose.Click += new EventHandler(this.cmdClose_Click);
			//
			// objPreviewControl
			//
			this.objPreviewControl.AutoZoomType = EAutoZoomType.Page;
			this.objPreviewControl.Dock = DockStyle.Fill;
			this.objPreviewControl.Name = "objPreviewControl";
			//
			// CanvasPrintDialog
			//
			this.ClientSize = new Size(800, 600);
			this.Controls.Add(this.objPreviewControl);
			this.Controls.Add(this.tsTop);
			this.MinimizeBox = false;
			this.Name = "CanvasPrintDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Print";
			this.tsTop.ResumeLayout(false);
			this.tsTop.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The document previewed and printed.
		/// </summary>
		public IPrintDocument PrintDocument
		{
			get { return objPreviewControl.PrintDocument; }
			set { objPreviewControl.PrintDocument = value; }
		}

		/// <summary>
		/// Shows the dialog for the document, with the tool strip drawn by the UI service's
		/// renderer and the preview on its UI manager. Returns OK when the document was printed.
		/// </summary>
		public static DialogResult Open(IWin32Window objOwner, UiService objUiService, IPrintDocument objDocument)
		{
			using (CanvasPrintDialog objDialog = new CanvasPrintDialog())
			{
				objDialog.tsTop.Renderer = objUiService.ToolStripTransparentRenderer;
				objDialog.objPreviewControl.UIManager = objUiService.UIManager;
				objDialog.PrintDocument = objDocument;

				return objDialog.ShowDialog(objOwner);
			}
		}

		/// <summary>
		/// Builds the preview of the document once the dialog is on the screen (its progress
		/// dialog needs an owner that is shown).
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			objPreviewControl.UpdatePreview();
		}

		private void cmdPrint_Click(object sender, EventArgs e)
		{
			cmdPrint.Enabled = false;

			try
			{
				using (StandardPrintDocumentController objController = new StandardPrintDocumentController())
				{
					using (PrintDocumentControllerProgressDialog objProgressDialog = new PrintDocumentControllerProgressDialog(objController, PrintDocument,
						"Printing page {page_index}\r\nof the document '{file_name}'..."))
					{
						// A cancelled or failed print keeps the dialog open.
						if (objProgressDialog.Print(this, EProgressDialogOptions.None))
						{
							DialogResult = DialogResult.OK;
						}
					}
				}
			}
			finally
			{
				cmdPrint.Enabled = true;
			}
		}

		private void cmdClose_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
	}
}
