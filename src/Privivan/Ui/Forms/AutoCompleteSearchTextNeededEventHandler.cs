namespace Privivan.Ui.Forms
{
    /// <summary>Handles the SearchTextNeeded event of an auto-complete menu.</summary>
    public delegate void AutoCompleteSearchTextNeededEventHandler(object sender, AutoCompleteSearchTextNeededEventArgs e);
}
