using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Ui.Forms;

namespace Belribex.ImagePrint.Client.Application
{
	/// <summary>
	/// Asks the user to support the program by buying the author a coffee. The link opens the
	/// donation page in the browser; "Don't show this again" keeps the dialog hidden for this user
	/// (<see cref="BuyMeACoffeeUtility.ShouldShowDialog"/>). The date of each prompt is kept in the
	/// user's settings.
	/// </summary>
	public class BuyMeACoffeeDialog : Form
	{
		#region Designer Fields
		private PictureBox picCoffee;
		private Label lblMessage;
		private LinkLabel lnkBuyMeACoffee;
		private CheckBox chkDontShowAgain;
		private Button cmdClose;
		#endregion

		public BuyMeACoffeeDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.picCoffee = new PictureBox();
			this.lblMessage = new Label();
			this.lnkBuyMeACoffee = new LinkLabel();
			this.chkDontShowAgain = new CheckBox();
			this.cmdClose = new Button();
			((System.ComponentModel.ISupportInitialize)(this.picCoffee)).BeginInit();
			this.SuspendLayout();
			//
			// picCoffee
			//
			this.picCoffee.Image = global::Belribex.ImagePrint.Client.Application.Properties.Resources.Buy_me_a_coffee_16x16;
			this.picCoffee.Location = new Point(12, 12);
			this.picCoffee.Name = "picCoffee";
			this.picCoffee.Size = new Size(32, 32);
			this.picCoffee.SizeMode = PictureBoxSizeMode.CenterImage;
			this.picCoffee.TabStop = false;
			//
			// lblMessage
			//
			this.lblMessage.Location = new Point(56, 12);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new Size(316, 60);
			this.lblMessage.Text = "If you like this program, you can support its development by buying me a coffee. Thank you!";
			//
			// lnkBuyMeACoffee
			//
			this.lnkBuyMeACoffee.AutoSize = true;
			this.lnkBuyMeACoffee.Location = new Point(56, 78);
			this.lnkBuyMeACoffee.Name = "lnkBuyMeACoffee";
			this.lnkBuyMeACoffee.TabIndex = 0;
			this.lnkBuyMeACoffee.TabStop = true;
			this.lnkBuyMeACoffee.Text = "Buy me a coffee";
			this.lnkBuyMeACoffee.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkBuyMeACoffee_LinkClicked);
			//
			// chkDontShowAgain
			//
			this.chkDontShowAgain.AutoSize = true;
			this.chkDontShowAgain.Location = new Point(12, 116);
			this.chkDontShowAgain.Name = "chkDontShowAgain";
			this.chkDontShowAgain.TabIndex = 1;
			this.chkDontShowAgain.Text = "Don't show this again";
			//
			// cmdClose
			//
			this.cmdClose.DialogResult = DialogResult.Cancel;
			this.cmdClose.Location = new Point(297, 112);
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.Size = new Size(75, 23);
			this.cmdClose.TabIndex = 2;
			this.cmdClose.Text = "Close";
			//
			// BuyMeACoffeeDialog
			//
			this.AcceptButton = this.cmdClose;
			this.CancelButton = this.cmdClose;
			this.ClientSize = new Size(384, 147);
			this.Controls.Add(this.picCoffee);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lnkBuyMeACoffee);
			this.Controls.Add(this.chkDontShowAgain);
			this.Controls.Add(this.cmdClose);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BuyMeACoffeeDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Buy me a Coffee";
			((System.ComponentModel.ISupportInitialize)(this.picCoffee)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			// The date of this prompt, kept with the user's settings.
			WindowsApplicationUtility.SetUserRegistryValue<DateTime>(BuyMeACoffeeUtility.BuyMeACoffeeUserPromptDateFieldName, DateTime.Now);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Only a ticked box changes the setting; an unticked one leaves it as it was.
			if (chkDontShowAgain.Checked)
			{
				BuyMeACoffeeUtility.ShouldShowDialog = false;
			}

			base.OnFormClosed(e);
		}

		private void lnkBuyMeACoffee_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			lnkBuyMeACoffee.LinkVisited = true;

			// The page opens in the user's browser through the shell.
			Process.Start(new ProcessStartInfo(BuyMeACoffeeUtility.BuyMeACoffeeUrl) { UseShellExecute = true });
		}
	}
}
