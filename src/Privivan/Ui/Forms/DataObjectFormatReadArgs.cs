/*
 * Base for the arguments of read operations. It carries the data object, store and format a call
 * works on, plus a replaceable Data value, so a reader hands back what it decoded through the same
 * object it received.
 */
using Privivan;

namespace Privivan.Ui.Forms
{
    public abstract class DataObjectFormatReadArgs : DisposableObject
    {
        private CustomDataObject m_objDataObject;

        public DataStore m_objStore;

        public string m_strFormat;

        public object m_objData;

        protected DataObjectFormatReadArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat)
        {
            m_objDataObject = objDataObject;
            m_objStore = objStore;
            m_strFormat = strFormat;
        }

        /// <summary>
        /// This overload also seeds Data with an input value; the three-argument one leaves Data
        /// null for a reader to fill.
        /// </summary>
        protected DataObjectFormatReadArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, object objData) : this(objDataObject, objStore, strFormat)
        {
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
            set
            {
                m_objData = value;
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // References are dropped only on the first explicit dispose, and the base Dispose
            // still runs on every call.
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
