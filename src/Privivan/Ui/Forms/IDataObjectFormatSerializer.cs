namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Reads and writes the data of data object formats; the data objects take it where a
    /// format's data goes in or comes out (see <see cref="DataObjectFormatSerializer"/>).
    /// </summary>
    public interface IDataObjectFormatSerializer
    {
    }
}
