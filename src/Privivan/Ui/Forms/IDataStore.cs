namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The store that holds the data of a custom data object, locally or behind a COM data
    /// object (see <see cref="DataStore"/>).
    /// </summary>
    public interface IDataStore
    {
    }
}
