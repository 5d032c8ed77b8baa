namespace Privivan.Ui.Forms
{
    /// <summary>Handles a change of the data of a format of a custom data object.</summary>
    public delegate void CustomDataObjectDataChangedEventHandler(object sender, CustomDataObjectDataChangedEventArgs e);
}
