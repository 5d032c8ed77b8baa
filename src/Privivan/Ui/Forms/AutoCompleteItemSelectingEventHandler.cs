namespace Privivan.Ui.Forms
{
    /// <summary>Handles the Selecting event of an auto-complete menu.</summary>
    public delegate void AutoCompleteItemSelectingEventHandler(object sender, AutoCompleteItemSelectingEventArgs e);
}
