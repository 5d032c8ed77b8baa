/*
 * Wraps an OLE object's COM storage and releases the storage's runtime callable wrapper when
 * disposed. The descriptor owns the storage passed to its constructor, so callers must not release
 * it themselves or use it after disposal.
 */
using Privivan.Windows.Win32;
using System.Runtime.InteropServices;

namespace Privivan.Ui.Forms
{
    public class OleObjectDescriptor : DisposableObject
    {
        private NativeMethods.IStorage m_objStorage;
        private NativeMethods.IOleObject m_objInstance;

        public OleObjectDescriptor(NativeMethods.IStorage objStorage)
        {
            this.m_objStorage = objStorage;
        }

        public NativeMethods.IOleObject Instance
        {
            get
            {
                if (m_objInstance == null)
                {
                    m_objInstance = null;
                }
                return m_objInstance;
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objStorage != null)
                    {
                        // ReleaseComObject only accepts COM wrappers, so a managed implementation
                        // of IStorage is just dropped.
                        if (Marshal.IsComObject(m_objStorage))
                        {
                            Marshal.ReleaseComObject(m_objStorage);
                        }
                        m_objStorage = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
