/*
 * Argument objects that pass a COM storage or a .NET stream, along with the base read or write
 * arguments, to a data object format serializer working on an IStorage or IStream medium. The read
 * variants take the medium in their constructor and only expose it. The write variants can be
 * built without one and have it set later. In every class Dispose only drops the reference and
 * never closes or releases the storage or stream, so whoever supplied the medium stays responsible
 * for it.
 */
using System.IO;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    public sealed class DataObjectFormatSerializerStorageReadArgs : DataObjectFormatSerializerReadArgs
    {
        /// <summary>
        /// Set once by the constructor and cleared on dispose; the storage is never released here.
        /// </summary>
        private NativeMethods.IStorage m_objStorage;

        public DataObjectFormatSerializerStorageReadArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, NativeMethods.IStorage objStorage)
            : base(objDataObject, objStore, strFormat, intIndex)
        {
            this.m_objStorage = objStorage;
        }

        public NativeMethods.IStorage Storage
        {
            get { return m_objStorage; }
        }

        /// <summary>
        /// Nulls the field only on the first explicit dispose, then always defers to the base class
        /// so its own cleanup and the IsDisposed flag still run.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objStorage = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }

    public sealed class DataObjectFormatSerializerStorageWriteArgs : DataObjectFormatSerializerWriteArgs
    {
        private NativeMethods.IStorage m_objStorage;

        /// <summary>
        /// Chains to the storage-less constructor and then attaches the target storage.
        /// </summary>
        public DataObjectFormatSerializerStorageWriteArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, object objData, bool bAllocateNew, NativeMethods.IStorage objStorage)
            : this(objDataObject, objStore, strFormat, intIndex, objData, bAllocateNew)
        {
            this.m_objStorage = objStorage;
        }
        public DataObjectFormatSerializerStorageWriteArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, object objData, bool bAllocateNew)
            : base(objDataObject, objStore, strFormat, intIndex, objData, bAllocateNew)
        {
        }

        /// <summary>
        /// Unlike the read variant, reading this property without a storage throws
        /// NotSupportedException rather than returning null, so a serializer must have a storage
        /// supplied before it writes.
        /// </summary>
        public NativeMethods.IStorage Storage
        {
            get
            {
                if (this.m_objStorage == null)
                {
                    throw new System.NotSupportedException();
                }
                return m_objStorage;
            }
            set { m_objStorage = value; }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objStorage = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }

    public sealed class DataObjectFormatSerializerStreamReadArgs : DataObjectFormatSerializerReadArgs
    {
        private Stream m_objStream;

        public DataObjectFormatSerializerStreamReadArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, Stream objStream)
            : base(objDataObject, objStore, strFormat, intIndex)
        {
            this.m_objStream = objStream;
        }

        public Stream Stream
        {
            get { return m_objStream; }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objStream = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }

    public sealed class DataObjectFormatSerializerStreamWriteArgs : DataObjectFormatSerializerWriteArgs
    {
        /// <summary>
        /// Stays null until a caller assigns a stream or first reads Stream.
        /// </summary>
        private Stream m_objStream;
        public DataObjectFormatSerializerStreamWriteArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, object objData, bool bAllocateNew, Stream objStream)
            : this(objDataObject, objStore, strFormat, intIndex, objData, bAllocateNew)
        {
            this.m_objStream = objStream;
        }
        public DataObjectFormatSerializerStreamWriteArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, object objData, bool bAllocateNew)
            : base(objDataObject, objStore, strFormat, intIndex, objData, bAllocateNew)
        {
        }

        /// <summary>
        /// Checks for a stream without triggering the lazy MemoryStream creation in Stream.
        /// </summary>
        public bool HasStream
        {
            get { return m_objStream != null; }
        }

        /// <summary>
        /// On first read with nothing assigned, creates and keeps an empty MemoryStream, so the
        /// getter never returns null unless null is assigned afterwards.
        /// </summary>
        public Stream Stream
        {
            get { if (m_objStream == null) { m_objStream = new MemoryStream(); } return m_objStream; }
            set { m_objStream = value; }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objStream = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
