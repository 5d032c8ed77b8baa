using System;

namespace Privivan.Io
{
    /// <summary>
    /// Who owns the memory of a <see cref="MarshalStream"/>.
    /// </summary>
    [Flags]
    public enum EMarshalStreamOptions
    {
        /// <summary>The stream owns the memory (allocated with Marshal.AllocHGlobal) and frees it when disposed.</summary>
        None = 0,
        /// <summary>The memory stays the caller's; the stream only reads and writes it.</summary>
        ShareUnmanagedMemory = 1
    }
}
