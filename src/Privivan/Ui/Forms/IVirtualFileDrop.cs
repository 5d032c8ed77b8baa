using System;
using System.IO;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A file that a data object offers by its descriptor (FILEDESCRIPTOR) and contents rather
    /// than as a file on disk. The optional values are null where the descriptor leaves them out.
    /// </summary>
    public interface IVirtualFileDrop
    {
        /// <summary>The file name, relative to the drop location.</summary>
        string Filename { get; }

        long? Length { get; }

        FileAttributes? Attributes { get; }

        DateTime? Creation { get; }

        DateTime? LastAccess { get; }

        DateTime? LastWrite { get; }
    }
}
