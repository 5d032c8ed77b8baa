/*
 * Builds a fixed-size dialog with four labels and an OK button, then fills the labels from
 * ApplicationUtility when the form loads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan;
using Privivan.Ui.EntityModel.Forms;

namespace Belribex.ImagePrint.Client.Application
{
	/// <summary>
	/// Shows the program's title, version, description, company and copyright, as the program's
	/// assembly states them.
	/// </summary>
	public class AboutDialog : RendazoForm
	{
		#region Designer Fields
		private Label lblTitle;
		private Label lblVersion;
		private Label lblDescription;
		private Label lblCopyright;
		private Button cmdOk;
		#endregion

		public AboutDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// cmdOk is both AcceptButton and CancelButton, so Enter and Esc each close the dialog with
		/// DialogResult.OK.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new Label();
			this.lblVersion = new Label();
			this.lblDescription = new Label();
			this.lblCopyright = new Label();
			this.cmdOk = new Button();
			this.SuspendLayout();
			//
			// lblTitle
			//
			this.lblTitle.Font = new Font(this.Font.FontFamily, 12f, FontStyle.Bold);
			this.lblTitle.Location = new Point(12, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(360, 24);
			//
			// lblVersion
			//
			this.lblVersion.Location = new Point(12, 40);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new Size(360, 18);
			//
			// lblDescription
			//
			this.lblDescription.Location = new Point(12, 62);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size(360, 36);
			//
			// lblCopyright
			//
			this.lblCopyright.Location = new Point(12, 102);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new Size(360, 18);
			//
			// cmdOk
			//
			this.cmdOk.DialogResult = DialogResult.OK;
			this.cmdOk.Location = new Point(297, 130);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new Size(75, 23);
			this.cmdOk.TabIndex = 0;
			this.cmdOk.Text = "OK";
			//
			// AboutDialog
			//
			this.AcceptButton = this.cmdOk;
			this.CancelButton = this.cmdOk;
			this.ClientSize = new Size(384, 165);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.cmdOk);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Runs after base.OnLoad, so Load event handlers still see empty labels.
			Text = "About " + ApplicationUtility.Title;
			lblTitle.Text = ApplicationUtility.ProductName;
			lblVersion.Text = "Version " + ApplicationUtility.ProductVersion;
			lblDescription.Text = ApplicationUtility.Description;
			lblCopyright.Text = ApplicationUtility.Copyright;
		}
	}
}
