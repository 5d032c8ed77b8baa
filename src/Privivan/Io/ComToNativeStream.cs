/*
 * Adapts a COM IStream to the .NET Stream API, so managed code can read, write and seek data held
 * by a native stream. Every call goes straight to the COM stream held in one field: there is no
 * buffering, so position and size always come from the COM side. The option flags passed to the
 * constructor decide what the wrapper allows: reading, writing, seeking only relative to the
 * current position, committing on flush, and whether disposal releases the COM object. Disposal
 * flushes when called from Dispose, releases the COM object, then clears the field, after which
 * the Can* properties report false and every other member throws ObjectDisposedException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Win32 = Privivan.Windows.Win32.NativeMethods;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Privivan.Io
{
    /// <summary>
    /// A System.IO.Stream over a COM stream (IStream), reading and writing straight through to it.
    /// </summary>
    public class ComToNativeStream : Stream
    {
        /// <summary>
        /// Cleared by Dispose, so null here is the marker for a disposed stream.
        /// </summary>
        private Win32.IStream m_objComStream;
        private readonly EComStreamOptions m_intOptions;

        public ComToNativeStream(Win32.IStream objComStream, EComStreamOptions intOptions)
        {
            m_objComStream = objComStream ?? throw new ArgumentNullException(nameof(objComStream));
            m_intOptions = intOptions;
        }

        /// <summary>The COM stream.</summary>
        public Win32.IStream ComStream => m_objComStream ?? throw new ObjectDisposedException(GetType().Name);

        /// <summary>
        /// True only when every bit of the given flag is set in the options.
        /// </summary>
        private bool HasOption(EComStreamOptions intOption) => (m_intOptions & intOption) == intOption;

        /// <summary>
        /// Reading is allowed when AllowRead is set, or when AllowWrite is not set, so a stream
        /// opened with neither flag is read-only.
        /// </summary>
        public override bool CanRead => m_objComStream != null && (HasOption(EComStreamOptions.AllowRead) || !HasOption(EComStreamOptions.AllowWrite));

        public override bool CanWrite => m_objComStream != null && HasOption(EComStreamOptions.AllowWrite);

        public override bool CanSeek => m_objComStream != null;

        public override long Length
        {
            get
            {
                // Each call asks the COM stream for its size afresh, so growth from writes or
                // SetSize shows at once.
                ComStream.Stat(out STATSTG objStat, 1 /* STATFLAG_NONAME */);
                return objStat.cbSize;
            }
        }

        public override long Position
        {
            // A zero move relative to the current position returns the position without changing
            // it.
            get => ComStream.Seek(0, (int)SeekOrigin.Current);
            set => Seek(value, SeekOrigin.Begin);
        }

        /// <summary>Seeks; with SeekCurOnly every seek is made relative to the current position.</summary>
        public override long Seek(long lngOffset, SeekOrigin intOrigin)
        {
            // With SeekCurOnly an absolute target is turned into a move from the current position;
            // for example, Begin with offset 100 while at 40 becomes a move of +60, and End with
            // offset -10 on a 200-byte stream targets 190.
            if (HasOption(EComStreamOptions.SeekCurOnly) && intOrigin != SeekOrigin.Current)
            {
                long lngTarget = intOrigin == SeekOrigin.Begin ? lngOffset : Length + lngOffset;
                return ComStream.Seek(lngTarget - Position, (int)SeekOrigin.Current);
            }
            return ComStream.Seek(lngOffset, (int)intOrigin);
        }

        public override void SetLength(long lngValue)
        {
            if (!CanWrite) throw new NotSupportedException("The stream cannot be written.");
            ComStream.SetSize(lngValue);
        }

        public override int Read(byte[] arrBuffer, int intOffset, int intCount)
        {
            if (!CanRead) throw new NotSupportedException("The stream cannot be read.");
            // Returning before pinning means a zero count never touches the buffer or the COM
            // stream.
            if (intCount == 0) return 0;
            // The array is pinned so the collector cannot move it while native code writes into it
            // through the raw address.
            GCHandle hPinned = GCHandle.Alloc(arrBuffer, GCHandleType.Pinned);
            try
            {
                // The offset is added to the pinned base address, so the COM stream sees only the
                // requested slice of the array.
                return ComStream.Read(IntPtr.Add(hPinned.AddrOfPinnedObject(), intOffset), intCount);
            }
            finally
            {
                hPinned.Free();
            }
        }

        public override void Write(byte[] arrBuffer, int intOffset, int intCount)
        {
            if (!CanWrite) throw new NotSupportedException("The stream cannot be written.");
            if (intCount == 0) return;
            GCHandle hPinned = GCHandle.Alloc(arrBuffer, GCHandleType.Pinned);
            try
            {
                int intWritten = ComStream.Write(IntPtr.Add(hPinned.AddrOfPinnedObject(), intOffset), intCount);
                // A write that stores fewer bytes than asked raises an error instead of returning,
                // because Stream.Write has no way to report a partial write.
                if (intWritten != intCount)
                {
                    throw new IOException("The COM stream took " + intWritten + " of " + intCount + " bytes.");
                }
            }
            finally
            {
                hPinned.Free();
            }
        }

        /// <summary>Commits the written data, unless the COM stream is in direct mode.</summary>
        public override void Flush()
        {
            // A stream in direct mode has nothing pending to commit, and a read-only stream has
            // nothing written, so Commit is called only for writable transacted streams.
            if (CanWrite && !HasOption(EComStreamOptions.Direct))
            {
                ComStream.Commit(Win32.STGC.DEFAULT);
            }
        }

        protected override void Dispose(bool bDisposing)
        {
            if (m_objComStream != null)
            {
                try
                {
                    // Flush is only called from Dispose, not during finalization.
                    if (bDisposing)
                    {
                        Flush();
                    }
                }
                finally
                {
                    // The finally block releases the COM object even when Flush throws.
                    // IsComObject guards ReleaseComObject, which accepts only runtime-callable
                    // wrappers, and LeaveOpen leaves the object to its caller.
                    if (!HasOption(EComStreamOptions.LeaveOpen) && Marshal.IsComObject(m_objComStream))
                    {
                        Marshal.ReleaseComObject(m_objComStream);
                    }
                    // Clearing the field makes a second Dispose a no-op.
                    m_objComStream = null;
                }
            }
            base.Dispose(bDisposing);
        }
    }
}
