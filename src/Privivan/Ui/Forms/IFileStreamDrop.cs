using System.IO;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A dropped file whose contents can be read: a file on disk or a virtual file of a data object.
    /// </summary>
    public interface IFileStreamDrop : IVirtualFileDrop
    {
        /// <summary>The contents of the file.</summary>
        Stream GetStream();
    }
}
