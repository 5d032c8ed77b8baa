using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Deployment;

public partial class ClickOnceUpdateCheckDialog
{
    private IContainer components;

    private Panel pnlContent;

    private Button cmdCancel;

    private Label lblStatus;

    private ProgressBar pbProgress;

    private Label lblProgress;

    private Label lblApplicationVersion;

    private Label lblApplicationName;

    private PictureBox picIcon;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
        pnlContent = new Panel();
        cmdCancel = new Button();
        pbProgress = new ProgressBar();
        lblStatus = new Label();
        lblProgress = new Label();
        picIcon = new PictureBox();
        lblApplicationName = new Label();
        lblApplicationVersion = new Label();
        pnlContent.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)picIcon).BeginInit();
        SuspendLayout();
        pnlContent.Controls.Add(lblApplicationVersion);
        pnlContent.Controls.Add(lblApplicationName);
        pnlContent.Controls.Add(picIcon);
        pnlContent.Controls.Add(lblProgress);
        pnlContent.Controls.Add(lblStatus);
        pnlContent.Controls.Add(pbProgress);
        pnlContent.Controls.Add(cmdCancel);
        pnlContent.Location = new Point(48, 12);
        pnlContent.Name = "pnlContent";
        pnlContent.Size = new Size(421, 291);
        pnlContent.TabIndex = 0;
        pnlContent.Layout += new LayoutEventHandler(pnlContent_Layout);
        cmdCancel.Location = new Point(133, 220);
        cmdCancel.Name = "cmdCancel";
        cmdCancel.Size = new Size(134, 42);
        cmdCancel.TabIndex = 0;
        cmdCancel.Text = "&Cancel";
        cmdCancel.UseVisualStyleBackColor = true;
        pbProgress.Location = new Point(43, 129);
        pbProgress.Name = "pbProgress";
        pbProgress.Size = new Size(345, 23);
        pbProgress.TabIndex = 1;
        lblStatus.AutoSize = true;
        lblStatus.Location = new Point(40, 109);
        lblStatus.Name = "lblStatus";
        lblStatus.Size = new Size(78, 17);
        lblStatus.TabIndex = 2;
        lblStatus.Text = "##status##";
        lblProgress.AutoSize = true;
        lblProgress.Location = new Point(40, 155);
        lblProgress.Name = "lblProgress";
        lblProgress.Size = new Size(249, 17);
        lblProgress.TabIndex = 3;
        lblProgress.Text = "Downloading: {0:0.0} MB of {1:0.0} MB";
        picIcon.Location = new Point(43, 32);
        picIcon.Name = "picIcon";
        picIcon.Size = new Size(32, 32);
        picIcon.SizeMode = PictureBoxSizeMode.Zoom;
        picIcon.TabIndex = 4;
        picIcon.TabStop = false;
        lblApplicationName.AutoSize = true;
        lblApplicationName.Location = new Point(92, 30);
        lblApplicationName.Name = "lblApplicationName";
        lblApplicationName.Size = new Size(53, 17);
        lblApplicationName.TabIndex = 5;
        lblApplicationName.Text = "(name)";
        lblApplicationVersion.AutoSize = true;
        lblApplicationVersion.Location = new Point(92, 47);
        lblApplicationVersion.Name = "lblApplicationVersion";
        lblApplicationVersion.Size = new Size(64, 17);
        lblApplicationVersion.TabIndex = 6;
        lblApplicationVersion.Text = "(version)";
        base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(525, 333);
        base.Controls.Add(pnlContent);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "ClickOnceUpdateCheckDialog";
        base.ShowIcon = false;
        Text = "Check for Update";
        pnlContent.ResumeLayout(false);
        pnlContent.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)picIcon).EndInit();
        ResumeLayout(false);
    }
}
