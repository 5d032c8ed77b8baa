/*
 * A virtual file whose content is read on demand. GetStream asks the data store for FileContents
 * at this file's index, in remote scope, using the serializer that created it, and returns the
 * result as a stream.
 */
using System.IO;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A <see cref="IVirtualFileDropGet"/> implementation.
    /// </summary>
    public sealed class VirtualFileDropGet : VirtualFileDrop, IVirtualFileDropGet
    {
        private readonly CustomDataObject m_objDataObject;
        private readonly DataStore m_objDataStore;
        /// <summary>
        /// The -1 initializer is always replaced by the constructor's index.
        /// </summary>
        private readonly int m_intIndex = -1;
        private readonly VirtualFileDropDataObjectFormatSerializer m_objSerializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualFileDropGet"/> class.
        /// </summary>
        public VirtualFileDropGet(CustomDataObject objDataObject, DataStore objDataStore, VirtualFileDropDataObjectFormatSerializer objSerializer, string strFilename, int intIndex) : base(strFilename)
        {
            m_objDataObject = objDataObject;
            m_objDataStore = objDataStore;
            m_objSerializer = objSerializer;
            m_intIndex = intIndex;
        }

        public System.IO.Stream GetStream()
        {
            if (m_objDataStore != null)
            {
                // The result is cast straight to Stream, so data of another type throws
                // InvalidCastException. A null store or a failed lookup throws IOException.
                if (m_objDataStore.TryGetData(m_objDataObject, "FileContents", m_intIndex, m_objSerializer, ECustomDataObjectScope.Remote, out object objData))
                    return (Stream)objData;
            }

            throw new IOException($@"Unable to get the file contents of '{Filename}' with index {m_intIndex}!");
        }
    }
}
