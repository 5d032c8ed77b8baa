/*
 * Passes every Stream call through to an inner stream while adding checks for debug builds.
 * Argument checks on Read and Write are compiled only into debug builds, and every access to the
 * inner stream goes through one property that asserts, then throws ObjectDisposedException in
 * every build, once the wrapper is disposed. Disposal either disposes the inner stream or only
 * flushes it, depending on ownership, and then drops the reference.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Privivan.Io
{
    /// <summary>
    /// A stream that passes everything to another stream and, in debug builds, checks each
    /// call's arguments and that the stream is not used after it was disposed.
    /// </summary>
    public class DebugStream : Stream
    {
        private Stream m_objStream;
        private readonly bool m_bOwnsStream;

        /// <param name="objStream">The stream passed to.</param>
        /// <param name="bOwnsStream">Whether disposing this stream disposes the inner one.</param>
        public DebugStream(Stream objStream, bool bOwnsStream)
        {
            m_objStream = objStream ?? throw new ArgumentNullException(nameof(objStream));
            m_bOwnsStream = bOwnsStream;
        }

        /// <summary>
        /// All members but the Can* properties and Dispose go through here, so any use after
        /// disposal fails the same way.
        /// </summary>
        private Stream Inner
        {
            get
            {
                Debug.Assert(m_objStream != null, "The debug stream is used after it was disposed.");
                return m_objStream ?? throw new ObjectDisposedException(nameof(DebugStream));
            }
        }

        /// <summary>
        /// The Conditional attribute removes calls to this method, including evaluation of their
        /// arguments, from builds without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckBuffer(byte[] arrBuffer, int intOffset, int intCount)
        {
            Debug.Assert(arrBuffer != null, "The buffer is null.");
            Debug.Assert(intOffset >= 0 && intCount >= 0 && intOffset + intCount <= arrBuffer.Length, "The range lies outside the buffer.");
        }

        /// <summary>
        /// These report false after disposal instead of throwing, as Stream callers expect of the
        /// Can* properties.
        /// </summary>
        public override bool CanRead => m_objStream != null && m_objStream.CanRead;
        public override bool CanSeek => m_objStream != null && m_objStream.CanSeek;
        public override bool CanWrite => m_objStream != null && m_objStream.CanWrite;
        public override long Length => Inner.Length;

        public override long Position
        {
            get => Inner.Position;
            set => Inner.Position = value;
        }

        public override int Read(byte[] arrBuffer, int intOffset, int intCount)
        {
            CheckBuffer(arrBuffer, intOffset, intCount);
            return Inner.Read(arrBuffer, intOffset, intCount);
        }

        public override void Write(byte[] arrBuffer, int intOffset, int intCount)
        {
            CheckBuffer(arrBuffer, intOffset, intCount);
            Inner.Write(arrBuffer, intOffset, intCount);
        }

        public override long Seek(long lngOffset, SeekOrigin intOrigin) => Inner.Seek(lngOffset, intOrigin);

        public override void SetLength(long lngValue) => Inner.SetLength(lngValue);

        public override void Flush() => Inner.Flush();

        protected override void Dispose(bool bDisposing)
        {
            if (m_objStream != null)
            {
                if (bDisposing)
                {
                    // An owned inner stream is disposed; one owned elsewhere is only flushed, so
                    // data written through the wrapper reaches it while it stays open.
                    if (m_bOwnsStream)
                    {
                        m_objStream.Dispose();
                    }
                    else
                    {
                        m_objStream.Flush();
                    }
                }
                m_objStream = null;
            }
            base.Dispose(bDisposing);
        }
    }
}
