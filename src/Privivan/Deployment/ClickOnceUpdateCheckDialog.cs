/*
 * Update-check dialog that, on load, shrinks its window to the content panel, centers on its
 * parent and shows the application's title and version.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Deployment;

public partial class ClickOnceUpdateCheckDialog : Form
{
    public ClickOnceUpdateCheckDialog()
    {
        InitializeComponent();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        pnlContent.Location = new Point(0, 0);
        SetClientSizeCore(pnlContent.Width, pnlContent.Height);
        CenterToParent();
        lblApplicationName.Text = ApplicationUtility.Title;
        lblApplicationVersion.Text = ApplicationUtility.ProductVersion;
    }

    private void pnlContent_Layout(object sender, LayoutEventArgs e)
    {
        // Keeps the cancel button centered in the panel, e.g. (421 - 134) / 2 = 143 at the
        // designer sizes.
        cmdCancel.Left = (pnlContent.Width - cmdCancel.Width) / 2;
    }
}
