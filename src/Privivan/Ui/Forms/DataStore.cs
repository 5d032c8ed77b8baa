/*
 * Abstract base for stores that hold data for a CustomDataObject, with shared bookkeeping and
 * default behaviour. It keeps a lazily created table of change listeners keyed by format name,
 * where each listener bundles every delegate registered for that format. OnDataChanged looks up
 * the format and fires that bundle. Format queries are built on the abstract GetFormats, and the
 * native FORMATETC lists it returns are freed after use. The async members throw
 * NotSupportedException, and most COM-style hooks return false with default outputs unless a
 * subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Privivan.Collections;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Text;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    public abstract class DataStore
        : DisposableObject, IDataStore
    {
        /// <summary>
        /// A shared zero-length array for callers that need an empty format list.
        /// </summary>
        public static readonly FORMATETC[] EmptyFormatEtcArray = new FORMATETC[] { };

        /// <summary>
        /// Stays null until the first listener is registered. Keys compare with
        /// DataObjectFormatSerializer.DefaultFormatComparer.
        /// </summary>
        private Dictionary<string, DataChangedListener> m_objDataChangedListeners = null;

        private ECustomDataObjectSource m_intSource;

        protected DataStore(ECustomDataObjectSource intSource)
        {
            m_intSource = intSource;
        }

        public ECustomDataObjectSource Source
        {
            get
            {
                return m_intSource;
            }
        }

        public abstract bool IsLocal
        {
            get;
        }





        /// <summary>
        /// Holds one multicast delegate for one format, together with the data object given when
        /// the listener was created.
        /// </summary>
        protected class DataChangedListener
            : DisposableObject
        {
            public DataChangedListener(CustomDataObject objDataObject, string strFormat)
            {
                m_objDataObject = objDataObject;
                m_strFormat = strFormat;
            }

            private CustomDataObject m_objDataObject;
            public CustomDataObject DataObject
            {
                get
                {
                    return m_objDataObject;
                }
            }

            private string m_strFormat;
            public string Format
            {
                get
                {
                    return m_strFormat;
                }
            }

            private CustomDataObjectDataChangedEventHandler m_objDelegate;
            public void AddListener(CustomDataObjectDataChangedEventHandler objDelegate)
            {
                // Delegate.Combine accepts a null current value, so the first AddListener simply
                // stores objDelegate.
                m_objDelegate = Delegate.Combine(m_objDelegate, objDelegate) as CustomDataObjectDataChangedEventHandler;
            }

            public void RemoveListener(CustomDataObjectDataChangedEventHandler objDelegate)
            {
                // Delegate.Remove yields null once the last delegate is gone, which makes IsEmpty
                // true.
                m_objDelegate = Delegate.Remove(m_objDelegate, objDelegate) as CustomDataObjectDataChangedEventHandler;
            }

            public virtual bool IsEmpty
            {
                get
                {
                    return m_objDelegate == null;
                }
            }

            /// <summary>
            /// Raises the event with the data object stored at construction, not the objDataObject
            /// argument, and with this listener's format.
            /// </summary>
            public virtual void Invoke(CustomDataObject objDataObject, ECustomDataObjectChangedType intChangedType)
            {
                if (m_objDelegate != null)
                {
                    m_objDelegate(this.DataObject, new CustomDataObjectDataChangedEventArgs(intChangedType, this.Format));
                }
            }

            /// <summary>
            /// The references are dropped only on a disposing call; a finalizer call leaves them.
            /// </summary>
            protected override void Dispose(bool bIsDisposing)
            {
                if (!IsDisposed)
                {
                    if (bIsDisposing == true)
                    {
                        m_objDataObject = null;
                        m_strFormat = null;
                        m_objDelegate = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
        }

        /// <summary>
        /// Override point for subclasses that need their own listener type.
        /// GetCreateDataChangedListener calls it only when no listener exists yet for the format.
        /// </summary>
        protected virtual DataChangedListener CreateDataChangedListenerInstance(CustomDataObject objDataObject, string strFormat)
        {
            return new DataChangedListener(objDataObject, strFormat);
        }

        /// <summary>
        /// Reuses an existing listener for the format. Because of that, the data object passed on
        /// later calls for the same format is ignored.
        /// </summary>
        protected DataChangedListener GetCreateDataChangedListener(CustomDataObject objDataObject, string strFormat)
        {
            if (m_objDataChangedListeners == null)
            {
                m_objDataChangedListeners = new Dictionary<string, DataChangedListener>(DataObjectFormatSerializer.DefaultFormatComparer);
            }
            DataChangedListener objDataChangedListener;
            if (!m_objDataChangedListeners.TryGetValue(strFormat, out objDataChangedListener))
            {
                objDataChangedListener = CreateDataChangedListenerInstance(objDataObject, strFormat);
                m_objDataChangedListeners.Add(strFormat, objDataChangedListener);
            }
            return objDataChangedListener;
        }

        /// <summary>
        /// Adding the same delegate twice combines it twice, so it then runs twice per change.
        /// </summary>
        public void AddDataChangedListener(CustomDataObject objDataObject, string strFormat, CustomDataObjectDataChangedEventHandler objDelegate)
        {
            this.GetCreateDataChangedListener(objDataObject, strFormat).AddListener(objDelegate);
        }

        /// <summary>
        /// Removes one delegate. The listener leaves the table and is disposed only once its
        /// delegate list is empty. An unknown format is ignored.
        /// </summary>
        public void RemoveDataChangedListener(CustomDataObject objDataObject, string strFormat, CustomDataObjectDataChangedEventHandler objDelegate)
        {
            DataChangedListener objDataChangedListener;
            if (m_objDataChangedListeners != null
                && m_objDataChangedListeners.TryGetValue(strFormat, out objDataChangedListener))
            {
                objDataChangedListener.RemoveListener(objDelegate);
                if (objDataChangedListener.IsEmpty)
                {
                    m_objDataChangedListeners.Remove(strFormat);
                    objDataChangedListener.Dispose();
                }
            }
        }

        /// <summary>
        /// Drops every delegate for the format at once, however many were added.
        /// </summary>
        public void RemoveDataChangedListener(CustomDataObject objDataObject, string strFormat)
        {
            DataChangedListener objDataChangedListener;
            if (m_objDataChangedListeners != null
                && m_objDataChangedListeners.TryGetValue(strFormat, out objDataChangedListener))
            {
                m_objDataChangedListeners.Remove(strFormat);
                objDataChangedListener.Dispose();
            }
        }

        /// <summary>
        /// Yields the listeners lazily, and yields nothing when the table was never created. The
        /// dictionary must not change while a caller is iterating.
        /// </summary>
        protected IEnumerable<DataChangedListener> GetDataChangedListeners()
        {
            if (m_objDataChangedListeners != null && m_objDataChangedListeners.Count > 0)
            {
                foreach (var objListenerKeyValue in m_objDataChangedListeners)
                {
                    yield return objListenerKeyValue.Value;
                }
            }
        }




        #region IDataStore Members




        /// <summary>
        /// This and each async member below throws NotSupportedException; only an override makes
        /// them usable.
        /// </summary>
        public virtual int EnableAsync()
        {
            throw new NotSupportedException("Not possible to enable async mode!");
        }


        public virtual int DisableAsync()
        {
            throw new NotSupportedException();
        }

        public virtual bool SupportsRemoteAsyncOperation
        {
            get
            {
                throw new NotSupportedException("Async Operation not supported!");
            }
        }

        public virtual bool IsAsyncEnabled
        {
            get
            {
                throw new NotSupportedException("Async Operation not supported!");
            }
        }

        public virtual int StartRemoteAsyncOperation()
        {
            throw new NotSupportedException("Async Operation not supported!");
        }

        public virtual int EndRemoteAsyncOperation()
        {
            throw new NotSupportedException();
        }

        public virtual bool IsInRemoteAsyncOperation
        {
            get
            {
                throw new NotSupportedException("Async Operation not supported!");
            }
        }

        /// <summary>
        /// Turns the FORMATETC list into names and frees the list in the finally block, even if the
        /// conversion throws.
        /// </summary>
        public IList<string> GetFormatStrings(CustomDataObject objDataObject, ECustomDataObjectScope intAnyScope)
        {
            IList<FORMATETC> objFormats = GetFormats(objDataObject, intAnyScope);

            try
            {
                return DataObjectFormatSerializerUtility.GetRemoteFormatStrings(objFormats);
            }
            finally
            {
                if (objFormats != null)
                {
                    NativeMethods.FreeFORMATETC(objFormats);
                }
            }


        }

        /// <summary>
        /// Hands the whole decision to the serializer, passing this store.
        /// </summary>
        public virtual TYMED GetSupportedMediumTypes(CustomDataObject objDataObject, string strFormat, int intIndex, DataObjectFormatSerializer objSerializer, EDataObjectFormatSerializerMode intMode)
        {
            return objSerializer.GetSupportedMediumTypes(this, strFormat, intIndex, intMode);
        }

        public abstract IList<FORMATETC> GetFormats(CustomDataObject objDataObject, ECustomDataObjectScope intAnyScope);

        /// <summary>
        /// Compares the clipboard name of each cfFormat with strFormatName using OrdinalIgnoreCase,
        /// unlike the comparer of the listener table. Formats whose name resolves empty are
        /// skipped. The list is freed in finally, including on the early return of true.
        /// </summary>
        public bool GetDataPresent(CustomDataObject objDataObject, string strFormatName, ECustomDataObjectScope intAnyScope = ECustomDataObjectScope.All)
        {

            IList<FORMATETC> arrRemoteFormats = GetFormats(objDataObject, intAnyScope);
            try
            {
                for (int i = 0; i < arrRemoteFormats.Count; i++)
                {
                    string strFormat = DataFormats.GetFormat(arrRemoteFormats[i].cfFormat).Name;
                    if (!string.IsNullOrEmpty(strFormat)
                        && string.Equals(strFormatName, strFormat, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            finally
            {
                if (arrRemoteFormats != null)
                {
                    NativeMethods.FreeFORMATETC(arrRemoteFormats);
                }
            }
            return false;
        }


        public abstract bool GetDataPresent(CustomDataObject objDataObject, string strFormat, int intIndex, ECustomDataObjectScope intAnyScope, TYMED intAnyMediumTypes);

        public abstract bool TryGetData(CustomDataObject objDataObject, string strFormat, int intIndex,
            DataObjectFormatSerializer objSerializer, ECustomDataObjectScope intAnyScope, out object objOutData);


        /// <summary>
        /// This hook and the other Com hooks below, apart from ComEnumFormatEtc, return false and
        /// leave their outputs at default values; an override gives them behaviour.
        /// </summary>
        public virtual bool ComGetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, out STGMEDIUM objOutStorageMedium)
        {
            objOutStorageMedium = default(STGMEDIUM);
            return false;
        }

        public virtual bool ComGetDataHere(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium)
        {
            return false;
        }

        public virtual bool ComQueryGetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, out int intOutHResult)
        {
            intOutHResult = 0;
            return false;
        }

        public virtual bool ComSetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, ref STGMEDIUM objInStorageMedium, bool bRelease)
        {
            return false;
        }

        public virtual bool ComGetCanonicalFormatEtc(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, out FORMATETC objOutFormatEtc, out int intOutHResult)
        {
            objOutFormatEtc = default(FORMATETC);
            intOutHResult = 0;
            return false;
        }

        /// <summary>
        /// Serves only the get direction, built from the Remote-scope formats copied into an array
        /// for CustomDataObjectFormatEtcEnumerator. Any other direction returns false with a null
        /// enumerator.
        /// </summary>
        public virtual bool ComEnumFormatEtc(CustomDataObject objDataObject, DATADIR dwDirection, out IEnumFORMATETC objOutEnumerator)
        {
            if (dwDirection == DATADIR.DATADIR_GET)
            {
                FORMATETC[] arrRemoteFormatEtcs = CollectionUtility.ToArray(GetFormats(objDataObject, ECustomDataObjectScope.Remote));
                objOutEnumerator = new CustomDataObjectFormatEtcEnumerator(arrRemoteFormatEtcs);
                return true;
            }
            objOutEnumerator = null;
            return false;
        }

        public virtual bool ComDAdvise(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc,
            ADVF intAdviseFlags, IAdviseSink objAdviseSink, out int intOutConnectionId, out int intOutHResult)
        {
            intOutConnectionId = 0;
            intOutHResult = 0;
            return false;
        }

        public virtual bool ComDUnadvise(CustomDataObject objDataObject, int intConnectionId)
        {
            return false;
        }

        public virtual bool ComEnumDAdvise(CustomDataObject objDataObject, out IEnumSTATDATA objOutEnumAdvise, out int intOutHResult)
        {
            objOutEnumAdvise = null;
            intOutHResult = 0;
            return false;
        }

        #endregion

        /// <summary>
        /// The base store accepts no writes and returns false.
        /// </summary>
        public virtual bool SetData(CustomDataObject objDataObject, string strFormat, int intFormatId, object objData,
            DataObjectFormatSerializer objSerializer, bool bShouldDispose, ECustomDataObjectScope intScope)
        {
            return false;
        }

        

        /// <summary>
        /// Notifies only the delegates registered under strFormat, as matched by the table's
        /// comparer. With no table or no match, nothing happens.
        /// </summary>
        protected virtual void OnDataChanged(CustomDataObject objDataObject, ECustomDataObjectChangedType intChangedType, string strFormat)
        {
            if (m_objDataChangedListeners != null)
            {
                DataChangedListener objDataChangedListener;
                if (m_objDataChangedListeners.TryGetValue(strFormat, out objDataChangedListener))
                {
                    objDataChangedListener.Invoke(objDataObject, intChangedType);
                }
            }
        }

        /// <summary>
        /// On an explicit dispose, disposes every listener and drops the table.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing == true)
                {
                    if (m_objDataChangedListeners != null)
                    {
                        DictionaryUtility.ClearAndDisposeValues(m_objDataChangedListeners);
                        m_objDataChangedListeners = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
