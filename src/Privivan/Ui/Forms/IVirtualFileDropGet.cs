namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A virtual file dropped on the program, whose contents (GetStream) are read from the data
    /// object's FileContents format at the file's index.
    /// </summary>
    public interface IVirtualFileDropGet : IFileStreamDrop
    {
    }
}
