namespace Privivan.Ui.Forms
{
    /// <summary>Handles the Selected event of an auto-complete menu.</summary>
    public delegate void AutoCompleteItemSelectedEventHandler(object sender, AutoCompleteItemSelectedEventArgs e);
}
