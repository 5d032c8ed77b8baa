namespace Privivan.Ui.Forms
{
    /// <summary>Handles the ScrollBarStateChanged event of a scroll view control.</summary>
    public delegate void ScrollBarStateChangedEventHandler(object sender, ScrollBarStateChangedEventArgs e);
}
