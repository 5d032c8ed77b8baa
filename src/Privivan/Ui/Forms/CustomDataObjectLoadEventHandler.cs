namespace Privivan.Ui.Forms
{
    /// <summary>Handles the Load event of a custom data object.</summary>
    public delegate void CustomDataObjectLoadEventHandler(object sender, CustomDataObjectLoadEventArgs e);
}
