namespace Privivan.Ui.EntityModel.Forms
{
	partial class RendazoMessageBoxDisplayControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblText;
		private Privivan.Ui.Forms.TransparentPanel pnlSeparator;
		private Privivan.Ui.Forms.TransparentPanel pnlButtons;
		private System.Windows.Forms.Button cmdOK;
		private Privivan.Ui.Forms.SystemIconControl picIcon;
		private Privivan.Ui.Forms.TransparentPanel transparentPanel1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblText = new System.Windows.Forms.Label();
			this.pnlSeparator = new Privivan.Ui.Forms.TransparentPanel();
			this.pnlButtons = new Privivan.Ui.Forms.TransparentPanel();
			this.cmdOK = new System.Windows.Forms.Button();
			this.picIcon = new Privivan.Ui.Forms.SystemIconControl();
			this.transparentPanel1 = new Privivan.Ui.Forms.TransparentPanel();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblText
			// 
			this.lblText.AutoEllipsis = true;
			this.lblText.AutoSize = true;
			this.lblText.BackColor = System.Drawing.Color.Transparent;
			this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblText.Location = new System.Drawing.Point(68, 20);
			this.lblText.MaximumSize = new System.Drawing.Size(400, 300);
			this.lblText.MinimumSize = new System.Drawing.Size(200, 60);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(200, 60);
			this.lblText.TabIndex = 8;
			this.lblText.Text = "##Text###";
			// 
			// pnlSeparator
			// 
			this.pnlSeparator.BackColor = System.Drawing.Color.Transparent;
			this.pnlSeparator.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlSeparator.Location = new System.Drawing.Point(53, 20);
			this.pnlSeparator.Name = "pnlSeparator";
			this.pnlSeparator.Size = new System.Drawing.Size(15, 60);
			this.pnlSeparator.TabIndex = 10;
			// 
			// pnlButtons
			// 
			this.pnlButtons.BackColor = System.Drawing.Color.Transparent;
			this.pnlButtons.Controls.Add(this.cmdOK);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(20, 90);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(248, 54);
			this.pnlButtons.TabIndex = 9;
			this.pnlButtons.Layout += new System.Windows.Forms.LayoutEventHandler(this.pnlButtons_Layout);
			// 
			// cmdOK
			// 
			this.cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.Location = new System.Drawing.Point(66, 6);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(113, 36);
			this.cmdOK.TabIndex = 1;
			this.cmdOK.Text = "&OK";
			this.cmdOK.UseVisualStyleBackColor = true;
			// 
			// picIcon
			// 
			this.picIcon.Dock = System.Windows.Forms.DockStyle.Left;
			this.picIcon.IconType = Privivan.Ui.Forms.ESystemIconType.Warning;
			this.picIcon.Location = new System.Drawing.Point(20, 20);
			this.picIcon.Name = "picIcon";
			this.picIcon.Size = new System.Drawing.Size(33, 33);
			this.picIcon.TabIndex = 7;
			// 
			// transparentPanel1
			// 
			this.transparentPanel1.BackColor = System.Drawing.Color.Transparent;
			this.transparentPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.transparentPanel1.Location = new System.Drawing.Point(20, 80);
			this.transparentPanel1.Name = "transparentPanel1";
			this.transparentPanel1.Size = new System.Drawing.Size(248, 10);
			this.transparentPanel1.TabIndex = 11;
			// 
			// RendazoMessageBoxDisplayControl
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.pnlSeparator);
			this.Controls.Add(this.picIcon);
			this.Controls.Add(this.transparentPanel1);
			this.Controls.Add(this.pnlButtons);
			this.Name = "RendazoMessageBoxDisplayControl";
			this.Padding = new System.Windows.Forms.Padding(20);
			this.Size = new System.Drawing.Size(288, 164);
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
