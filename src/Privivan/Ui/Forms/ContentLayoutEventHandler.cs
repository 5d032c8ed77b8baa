namespace Privivan.Ui.Forms
{
    /// <summary>Handles the ContentLayout event of a scroll view control.</summary>
    public delegate void ContentLayoutEventHandler(object sender, ContentLayoutEventArgs e);
}
