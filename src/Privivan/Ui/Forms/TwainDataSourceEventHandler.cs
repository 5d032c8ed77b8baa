namespace Privivan.Ui.Forms
{
    /// <summary>Handles the events of a TWAIN data source.</summary>
    public delegate void TwainDataSourceEventHandler(object sender, TwainDataSourceEventArgs e);
}
