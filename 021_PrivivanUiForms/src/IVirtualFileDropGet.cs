using System.IO;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A virtual file dropped on the program, whose contents are read from the data object.
    /// </summary>
    public interface IVirtualFileDropGet : IVirtualFileDrop
    {
        /// <summary>The contents of the file (the FileContents format at the file's index).</summary>
        Stream GetStream();
    }
}
