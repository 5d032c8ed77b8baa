/*
 * A COM IDataObject that keeps its own snapshot of clipboard data and can be persisted through
 * IPersistStream. The CustomDataObject constructor copies each persistable format, as a single
 * storage medium, into an entries collection. The get, query and enumerate calls of IDataObject
 * then answer from those entries, while set and advise calls are refused. Save writes an entry
 * count followed by each entry, and Load reads the same layout back, either directly on a Stream
 * or through the IPersistStream wrappers. Access to the entries goes through one lock object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Privivan.Io;
using System.IO;
using Privivan.Collections;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Text;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;
using Privivan.Windows;
using System.Security.Permissions;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// GetClassID reports this GUID through GetType().GUID.
    /// </summary>
    [Guid("741CE445-DF9A-4BC5-870C-58196AC9C4C9")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class SerializableDataObject
        : DisposableObject, IDataObject, NativeMethods.IPersistStream
    {
        /// <summary>
        /// Created on first use through Entries. Read-only paths check for null instead of creating
        /// it.
        /// </summary>
        private SerializableDataObjectEntryCollection m_objEntries = null;
        private readonly object m_objLock = new object();

        public SerializableDataObject()
        {
        }

        public SerializableDataObject(CustomDataObject objCustomDataObject)
        {
            // Holding the source as the COM interface lets it be queried with FORMATETC requests,
            // the same way as a native data object.
            IDataObject objCustomDataObjectAsData = objCustomDataObject;
            System.Collections.Generic.IList<FORMATETC> arrRemoteFormats = DataObjectFormatSerializerUtility.GetRemoteFormats(objCustomDataObjectAsData);
            TYMED[] arrAllowedTypes = DataObjectFormatSerializerUtility.AllowedMediumTypes;

            if (arrAllowedTypes != null)
            {
                lock (m_objLock)
                {
                    for (int i = 0; i < arrRemoteFormats.Count; i++)
                    {
                        FORMATETC objOriginalFormatEtc = arrRemoteFormats[i];
                        string strFormat = DataFormats.GetFormat(objOriginalFormatEtc.cfFormat).Name;

                        // Skips formats that the source does not mark for persisting on a
                        // clipboard flush.
                        if (objCustomDataObject.ShouldPersistOnClipboardFlush(strFormat))
                        {
                            // Mediums are tried in the order of AllowedMediumTypes. The first one
                            // the format offers and GetData delivers becomes that format's only
                            // entry, because of the break below.
                            for (int tyIndex = 0; tyIndex < arrAllowedTypes.Length; tyIndex++)
                            {
                                TYMED tyMed = arrAllowedTypes[tyIndex];

                                // A bit test: an offered tymed of TYMED_HGLOBAL | TYMED_ISTREAM
                                // passes for both TYMED_HGLOBAL and TYMED_ISTREAM.
                                if ((objOriginalFormatEtc.tymed & tyMed) == tyMed)
                                {
                                    // A failing GetData throws, and the catch lets the loop move
                                    // on to the next medium for this format.
                                    try
                                    {
                                        FORMATETC objFormatEtc = objOriginalFormatEtc;
                                        objFormatEtc.tymed = tyMed;
                                        // The stored entry records lindex -1, which TryGetValue
                                        // matches against requests whose lindex is -1.
                                        objFormatEtc.lindex = -1;

                                        STGMEDIUM objMedium;
                                        // The request uses the source's own FORMATETC as it was
                                        // offered, narrowed to the single chosen medium type that
                                        // the stored entry records.
                                        FORMATETC objRequestEtc = objOriginalFormatEtc;
                                        objRequestEtc.tymed = tyMed;
                                        objCustomDataObjectAsData.GetData(ref objRequestEtc, out objMedium);

                                        SerializableDataObjectEntry objEntry = new SerializableDataObjectEntry(objFormatEtc, objMedium);
                                        Entries.Add(objEntry);
                                        break;
                                    }
                                    catch
                                    {
                                        // ignore format
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private SerializableDataObjectEntryCollection Entries
        {
            get
            {
                if (m_objEntries == null)
                {
                    m_objEntries = new SerializableDataObjectEntryCollection();
                }
                return m_objEntries;
            }
        }

        /// <summary>
        /// Writes an Int32 count, then each entry in order. With no collection it writes a count of
        /// 0, the same bytes an empty collection would produce.
        /// </summary>
        public void Save(Stream objStream)
        {
            lock (m_objLock)
            {
                if (m_objEntries != null)
                {
                    StreamUtility.Write(objStream, m_objEntries.Count);
                    for (int i = 0; i < m_objEntries.Count; i++)
                    {
                        m_objEntries[i].Save(objStream);
                    }
                }
                else
                {
                    StreamUtility.Write(objStream, 0);
                }
            }
        }

        /// <summary>
        /// The count is read outside the lock, and a count of zero or less adds nothing. Entries
        /// that TryLoad rejects are left out, so fewer entries than the count may be added. Loaded
        /// entries are appended after any that already exist.
        /// </summary>
        public void Load(Stream objStream)
        {
            int intCount = StreamUtility.ReadInt32(objStream);
            if (intCount > 0)
            {

                lock (m_objLock)
                {
                    for (int i = 0; i < intCount; i++)
                    {
                        SerializableDataObjectEntry objEntry;
                        if (SerializableDataObjectEntry.TryLoad(objStream, out objEntry))
                        {
                            Entries.Add(objEntry);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Disposes the collection under the lock, on both disposing and finalizer calls.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                lock (m_objLock)
                {
                    if (m_objEntries != null)
                    {
                        m_objEntries.Dispose();
                        m_objEntries = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }





        // IDataObject
        void IDataObject.GetData(ref FORMATETC objInFormatEtc, out STGMEDIUM objOutStorageMedium)
        {
            // The first entry that TryGetValue matches supplies the result. With no match, the
            // method throws an exception built from E_FAIL.
            lock (m_objLock)
            {
                STGMEDIUM objMedium;
                if (m_objEntries != null
                    && m_objEntries.TryGetValue(objInFormatEtc, out objMedium))
                {
                    objOutStorageMedium = objMedium;
                    return;
                }
            }
            throw Marshal.GetExceptionForHR(NativeMethods.E_FAIL);
        }

        void IDataObject.GetDataHere(ref FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium)
        {
            // Only IStorage or IStream mediums get past the tymed check, and those still end in
            // E_FAIL, so this call never fills a medium.
            if (!(objInOutStorageMedium.tymed == TYMED.TYMED_ISTORAGE || objInOutStorageMedium.tymed == TYMED.TYMED_ISTREAM))
            {
                throw Marshal.GetExceptionForHR(NativeMethods.DV_E_TYMED);
            }
            throw Marshal.GetExceptionForHR(NativeMethods.E_FAIL);
        }

        /// <summary>
        /// Returns S_OK on a match and S_FALSE otherwise, using the same matching as GetData.
        /// </summary>
        int IDataObject.QueryGetData(ref FORMATETC objInFormatEtc)
        {
            lock (m_objLock)
            {
                STGMEDIUM objOutStorageMedium;
                if (m_objEntries != null
                    && m_objEntries.TryGetValue(objInFormatEtc, out objOutStorageMedium))
                {
                    return NativeMethods.S_OK;
                }
            }
            return NativeMethods.S_FALSE;
        }

        /// <summary>
        /// Entries cannot be added through COM.
        /// </summary>
        void IDataObject.SetData(ref FORMATETC objInFormatEtc, ref STGMEDIUM objInStorageMedium,
            bool bRelease)
        {
            throw Marshal.GetExceptionForHR(NativeMethods.E_NOTIMPL);
        }

        int IDataObject.GetCanonicalFormatEtc(ref FORMATETC objInFormatEtc, out FORMATETC objOutFormatEtc)
        {
            // Returns the request with its target device cleared. Any lindex other than -1 gets
            // DV_E_LINDEX; otherwise the result is DATA_S_SAMEFORMATETC.
            objOutFormatEtc = objInFormatEtc;
            objOutFormatEtc.ptd = IntPtr.Zero;
            if (objInFormatEtc.lindex != -1)
            {
                return NativeMethods.DV_E_LINDEX;
            }
            return NativeMethods.DATA_S_SAMEFORMATETC;
        }

        IEnumFORMATETC IDataObject.EnumFormatEtc(DATADIR dwDirection)
        {
            IEnumFORMATETC objResult;
            if (dwDirection == DATADIR.DATADIR_GET)
            {
                lock (m_objLock)
                {
                    // The formats array is taken under the lock. With no entries, the enumerator
                    // yields nothing.
                    objResult = new CustomDataObjectFormatEtcEnumerator(m_objEntries != null ? m_objEntries.GetFormats() : new FORMATETC[0]);
                }
            }
            else
            {
                // Any direction other than DATADIR_GET throws E_NOTIMPL.
                throw Marshal.GetExceptionForHR(NativeMethods.E_NOTIMPL);
            }
            return objResult;
        }

        /// <summary>
        /// Change notifications are not offered: DAdvise returns E_NOTIMPL, DUnadvise throws it,
        /// and EnumDAdvise returns OLE_E_ADVISENOTSUPPORTED.
        /// </summary>
        int IDataObject.DAdvise(ref FORMATETC objInFormatEtc, ADVF intAdviseFlags,
            IAdviseSink objAdviseSink, out int intOutConnectionId)
        {
            intOutConnectionId = 0;
            return NativeMethods.E_NOTIMPL;
        }

        void IDataObject.DUnadvise(int intConnectionId)
        {
            throw Marshal.GetExceptionForHR(NativeMethods.E_NOTIMPL);
        }

        int IDataObject.EnumDAdvise(out IEnumSTATDATA objOutEnumAdvise)
        {
            objOutEnumAdvise = null;
            return NativeMethods.OLE_E_ADVISENOTSUPPORTED;
        }


        #region IPersistStream Members



        int NativeMethods.IPersistStream.GetClassID(out Guid pClassId)
        {
            pClassId = this.GetType().GUID;
            return NativeMethods.S_OK;
        }

        /// <summary>
        /// S_OK from IsDirty means the object has changes, so it always reports itself dirty.
        /// </summary>
        int NativeMethods.IPersistStream.IsDirty()
        {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IPersistStream.Load(NativeMethods.IStream objComStream)
        {
            // Wraps the COM stream for reading with current-position seeking only, then reads it
            // with the same layout as Load(Stream).
            using (ComToNativeStream objNativeStream = new ComToNativeStream(objComStream, EComStreamOptions.AllowRead | EComStreamOptions.SeekCurOnly))
            {
                Load(objNativeStream);
            }
            return NativeMethods.S_OK;
        }

        int NativeMethods.IPersistStream.Save(NativeMethods.IStream objComStream, bool fClearDirty)
        {
            // Wraps the stream for writing. fClearDirty is ignored.
            using (ComToNativeStream objNativeStream = new ComToNativeStream(objComStream, EComStreamOptions.SeekCurOnly | EComStreamOptions.AllowWrite))
            {
                Save(objNativeStream);
            }
            return NativeMethods.S_OK;
        }

        /// <summary>
        /// Reports a size of 0 instead of an upper bound.
        /// </summary>
        int NativeMethods.IPersistStream.GetSizeMax(out long pcbSize)
        {
            pcbSize = 0;
            return NativeMethods.S_OK;
        }

        #endregion
    }
}
