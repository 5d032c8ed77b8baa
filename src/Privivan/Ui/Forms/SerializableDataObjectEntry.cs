/*
 * Holds one format description and the storage medium captured for it. It answers whether a
 * requested FORMATETC matches and can write or read itself on a stream. Save writes cfFormat,
 * dwAspect, lindex and tymed as four Int32 values, then the medium through
 * NativeMethods.SaveStgMedium, and TryLoad reads them back in that order. Disposing releases the
 * held medium when it is valid.
 */
using System.Runtime.InteropServices.ComTypes;
using Privivan.Io;
using System.IO;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;

namespace Privivan.Ui.Forms
{
    public sealed class SerializableDataObjectEntry
        : DisposableObject
    {
        /// <summary>
        /// Save does not write ptd, so a loaded entry always has a zero target device.
        /// </summary>
        private FORMATETC m_objFormatEtc;
        private STGMEDIUM m_objStorageMedium;

        /// <summary>
        /// The entry keeps the medium from here on and releases it on dispose if it is valid.
        /// </summary>
        public SerializableDataObjectEntry(in FORMATETC objFormatEtc, in STGMEDIUM objStorageMedium)
        {
            this.m_objFormatEtc = objFormatEtc;
            this.m_objStorageMedium = objStorageMedium;
        }

        public FORMATETC Format
        {
            get
            {
                return m_objFormatEtc;
            }
        }

        /// <summary>
        /// Matches when cfFormat, tymed and dwAspect are equal and the request's lindex is either
        /// equal or -1. For a stored TYMED_HGLOBAL entry, a request for TYMED_HGLOBAL |
        /// TYMED_ISTREAM fails, because tymed must match exactly. The caller gets the result of
        /// CopyStgMedium, not the stored medium.
        /// </summary>
        public bool TryGetValue(in FORMATETC objFormatEtc, out STGMEDIUM objOutStorageMedium)
        {
            if (objFormatEtc.cfFormat == m_objFormatEtc.cfFormat)
            {
                if (objFormatEtc.lindex == m_objFormatEtc.lindex || objFormatEtc.lindex == -1)
                {
                    if (objFormatEtc.tymed == m_objFormatEtc.tymed
                        && objFormatEtc.dwAspect == m_objFormatEtc.dwAspect)
                    {
                        objOutStorageMedium = NativeMethods.CopyStgMedium(ref m_objStorageMedium);
                        return true;
                    }
                }
            }
            objOutStorageMedium = default(STGMEDIUM);
            return false;
        }

        public void Save(Stream objStream)
        {
            StreamUtility.Write(objStream, (int)(m_objFormatEtc.cfFormat));
            StreamUtility.Write(objStream, (int)(m_objFormatEtc.dwAspect));
            StreamUtility.Write(objStream, m_objFormatEtc.lindex);
            StreamUtility.Write(objStream, (int)(m_objFormatEtc.tymed));

            NativeMethods.SaveStgMedium(ref m_objStorageMedium, objStream);
        }

        public static bool TryLoad(Stream objStream, out SerializableDataObjectEntry objOutResult)
        {
            FORMATETC objFormatEtc = default(FORMATETC);
            // Save widened cfFormat to Int32, and it is narrowed back to short here.
            objFormatEtc.cfFormat = (short)StreamUtility.ReadInt32(objStream);
            objFormatEtc.dwAspect = (DVASPECT)StreamUtility.ReadInt32(objStream);
            objFormatEtc.lindex = StreamUtility.ReadInt32(objStream);
            objFormatEtc.tymed = (TYMED)StreamUtility.ReadInt32(objStream);

            STGMEDIUM objStorageMedium;
            // If the medium cannot be read, no entry is produced and the format fields just read
            // are discarded.
            if (NativeMethods.TryLoadStgMedium(objStream, out objStorageMedium))
            {
                objOutResult = new SerializableDataObjectEntry(objFormatEtc, objStorageMedium);
                return true;
            }
            else
            {
                objOutResult = null;
                return false;
            }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (!NativeMethods.IsValidFORMATETC(ref m_objFormatEtc) == true)
                {
                    NativeMethods.FreeFORMATETC(ref m_objFormatEtc);
                    m_objFormatEtc = default(FORMATETC);
                }
                if (NativeMethods.IsValidStgMedium(ref m_objStorageMedium) == true)
                {
                    NativeMethods.ReleaseStgMedium(ref m_objStorageMedium);
                    m_objStorageMedium = default(STGMEDIUM);
                }
            }
            base.Dispose(bIsDisposing);
        }

    }
}
