using System;

namespace Privivan.Io
{
    /// <summary>
    /// How a <see cref="ComToNativeStream"/> uses its COM stream.
    /// </summary>
    [Flags]
    public enum EComStreamOptions
    {
        /// <summary>Read access, relative seeks allowed, changes committed on flush, the COM stream released on dispose.</summary>
        None = 0x00,
        /// <summary>The stream can be read. Without AllowRead and AllowWrite a stream is readable.</summary>
        AllowRead = 0x01,
        /// <summary>The stream can be written.</summary>
        AllowWrite = 0x02,
        /// <summary>The COM stream only takes seeks relative to its current position (STREAM_SEEK_CUR).</summary>
        SeekCurOnly = 0x04,
        /// <summary>The COM stream is not released when the stream is disposed.</summary>
        LeaveOpen = 0x08,
        /// <summary>The COM stream is in direct mode: writes need no commit on flush.</summary>
        Direct = 0x10,
        /// <summary>As AllowRead.</summary>
        Read = AllowRead,
        /// <summary>As AllowWrite.</summary>
        Write = AllowWrite,
        /// <summary>As AllowWrite.</summary>
        Writable = AllowWrite
    }
}
