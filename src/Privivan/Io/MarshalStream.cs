/*
 * Exposes a fixed-length block of unmanaged memory as a read-write stream. Length and capacity are
 * both the given length, so the stream cannot grow past the block. Unless ShareUnmanagedMemory is
 * set, disposal frees the block with FreeHGlobal, so it must then come from AllocHGlobal.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Privivan.Io
{
    /// <summary>
    /// A stream over a block of unmanaged memory of a fixed length.
    /// </summary>
    public unsafe class MarshalStream : UnmanagedMemoryStream
    {
        private IntPtr m_pData;
        private readonly EMarshalStreamOptions m_intOptions;

        public MarshalStream(IntPtr pData, long lngLength, EMarshalStreamOptions intOptions)
            : base((byte*)pData.ToPointer(), lngLength, lngLength, FileAccess.ReadWrite)
        {
            m_pData = pData;
            m_intOptions = intOptions;
        }

        protected override void Dispose(bool bDisposing)
        {
            base.Dispose(bDisposing);
            if (m_pData != IntPtr.Zero)
            {
                if ((m_intOptions & EMarshalStreamOptions.ShareUnmanagedMemory) != EMarshalStreamOptions.ShareUnmanagedMemory)
                {
                    Marshal.FreeHGlobal(m_pData);
                }
                // Zeroing the pointer makes a second Dispose skip the free.
                m_pData = IntPtr.Zero;
            }
        }
    }
}
