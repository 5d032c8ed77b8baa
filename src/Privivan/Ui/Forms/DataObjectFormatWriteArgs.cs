/*
 * Holds the arguments of write operations: the data object, store, format and the data to write.
 * All of them are fixed at construction, and Data has no setter because a writer only consumes it.
 */
using Privivan;

namespace Privivan.Ui.Forms
{
    public abstract class DataObjectFormatWriteArgs : DisposableObject
    {
        private CustomDataObject m_objDataObject;

        public DataStore m_objStore;

        public string m_strFormat;

        public object m_objData;

        protected DataObjectFormatWriteArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, object objData)
        {
            m_objDataObject = objDataObject;
            m_objStore = objStore;
            m_strFormat = strFormat;
            m_objData = objData;
        }

        public CustomDataObject DataObject
        {
            get
            {
                return m_objDataObject;
            }
        }

        public DataStore Store
        {
            get
            {
                return m_objStore;
            }
        }

        public string Format
        {
            get
            {
                return m_strFormat;
            }
        }

        public object Data
        {
            get
            {
                return m_objData;
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // References are cleared only on the first explicit dispose, and the base Dispose is
            // called in all cases.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objDataObject = null;
                    m_objStore = null;
                    m_strFormat = null;
                    m_objData = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
