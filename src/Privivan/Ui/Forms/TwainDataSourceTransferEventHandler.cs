namespace Privivan.Ui.Forms
{
    /// <summary>Handles the TransferReady event of a TWAIN data source.</summary>
    public delegate void TwainDataSourceTransferEventHandler(object sender, TwainDataSourceTransferEventArgs e);
}
