namespace Privivan.Ui.Forms
{
    /// <summary>Handles the ClipboardDataChanged event of a clipboard viewer.</summary>
    public delegate void ClipboardDataChangedEventHandler(object sender, ClipboardDataChangedEventArgs e);
}
