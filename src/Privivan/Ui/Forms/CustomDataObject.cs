namespace Privivan.Ui.Forms
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
    using Privivan;
    using Privivan.Drawing;
	using Privivan.Runtime;
	using Privivan.Text;
	using Privivan.Windows.Win32;
	using IDataObject = System.Windows.Forms.IDataObject;
	using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

    /// <summary>
    /// A custom data object that implements the framework's IDataObject, and can carry custom serialized objects.
    /// </summary>
	[Guid( "9518A945-D605-4F5F-B50F-067C98175157" )]
	[ClassInterface( ClassInterfaceType.None )]
	[ComDefaultInterface( typeof( ICustomDataObject ) )]
    public class CustomDataObject : PinneableObject, ICustomDataObject, IDataObject, IComDataObject, NativeMethods.IDataObjectAsyncCapability
	{
        /// <summary>
        /// The default scope to use in reading and writing data.
        /// </summary>
		public const ECustomDataObjectScope DefaultScope = ECustomDataObjectScope.All;

        /// <summary>
        /// The default should dispose value.
        /// </summary>
		public const bool DefaultShouldDispose = false;

        /// <summary>
        /// The default setdata index.
        /// </summary>
		public const int DefaultSetDataIndex = 0;

        /// <summary>
        /// The default getdata index.
        /// </summary>
		public const int DefaultGetDataIndex = -1;

        /// <summary>
        /// The default getdatapresent index.
        /// </summary>
		public const int DefaultGetDataPresentIndex = -1;
		
        /// <summary>
        /// The default async state.
        /// </summary>
        public const ECustomDataObjectAsyncState DefaultAsyncState = ECustomDataObjectAsyncState.SupportsAsync;

        /// <summary>
        /// A backing store.
        /// </summary>
        DataStore m_objStore;

        /// <summary>
        /// The current load state.
        /// </summary>
        ECustomDataObjectScope m_intLoadState;

        /// <summary>
        /// The start event.
        /// </summary>
        EventHandler m_objStartAsyncOperationEvent;

        /// <summary>
        /// The end event.
        /// </summary>
        EventHandler m_objEndAsyncOperationEvent;

        /// <summary>
        /// The local counter.
        /// </summary>
        int m_intInLocalAsyncOperationCounter;

        /// <summary>
        /// The custom states.
        /// </summary>
        Dictionary<string, object> m_objCustomStates;

        /// <summary>
        /// A lock.
        /// </summary>
        readonly object m_objLock = new object();

        /// <summary>
        /// Fired when loading.
        /// </summary>
        [field:NonSerialized]
		public event CustomDataObjectLoadEventHandler Load;

        /// <summary>
        /// Constructs the data object.
        /// </summary>
		public CustomDataObject()
		{
			m_objStore = new LocalDataStore( ECustomDataObjectSource.None );
		}

        /// <summary>
        /// Constructs the data object.
        /// </summary>
        public CustomDataObject( DataStore objDataStore )
		{
			m_objStore = objDataStore;
		}		

        /// <summary>
        /// Gets the source of the object.
        /// </summary>
		public ECustomDataObjectSource Source
        {
			get
            {
                lock ( m_objLock )
                {
                    if ( m_objStore != null )
                    {
                        return m_objStore.Source;
                    }
                }

                // After Dispose the store is null, so the object reports no source.
                return ECustomDataObjectSource.None;
            }
		}

        /// <summary>
        /// Adds a listener for the given format.
        /// </summary>
        public void AddDataChangedListener( string strFormat, CustomDataObjectDataChangedEventHandler objDelegate )
        {
            lock ( m_objLock )
            {
                if ( m_objStore != null )
                {
                    m_objStore.AddDataChangedListener( this, strFormat, objDelegate );
                }
            }
        }

        /// <summary>
        /// Removes a listener for the given format.
        /// </summary>
        public void RemoveDataChangedListener( string strFormat, CustomDataObjectDataChangedEventHandler objDelegate )
        {
            lock ( m_objLock )
            {
                if ( m_objStore != null )
                {
                    m_objStore.RemoveDataChangedListener( this, strFormat, objDelegate );
                }
            }
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.GetDataPresent(String,IDataObjectFormatSerializer,ECustomDataObjectScope)"/> for more information.
        /// </summary>
		bool ICustomDataObject.GetDataPresent( string strFormat, IDataObjectFormatSerializer objSerializer, ECustomDataObjectScope intScope )
		{
			return GetDataPresent( strFormat, (DataObjectFormatSerializer)objSerializer, intScope );
        }

        /// <summary>
		/// See <see cref="ICustomDataObject.GetDataPresent(String,IDataObjectFormatSerializer,ECustomDataObjectScope)"/> for more information.
		/// </summary>
		public bool GetDataPresent( string strFormat, DataObjectFormatSerializer objSerializer, ECustomDataObjectScope intScope = DefaultScope )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal( intScope );

                if ( m_objStore != null )
                {
                    // Data is reported present only if the serializer can read it through at least
                    // one medium type (TYMED). A result of 0 means no usable medium, so the method
                    // returns false without asking the store.
                    TYMED intSupportedTymeds = m_objStore.GetSupportedMediumTypes( this, strFormat, DefaultGetDataPresentIndex, objSerializer, EDataObjectFormatSerializerMode.ReadComData );
                    if ( intSupportedTymeds != 0 )
                    {
                        return m_objStore.GetDataPresent( this, strFormat, DefaultGetDataPresentIndex, intScope, intSupportedTymeds );
                    }
                }
            }

			return false;
		}

        /// <summary>
        /// Gets the formats.
        /// </summary>
		string[] IDataObject.GetFormats()
		{
			// The framework overload always uses the All scope.
			return GetFormats( ECustomDataObjectScope.All );
		}		

        /// <summary>
		/// See <see cref="ICustomDataObject.GetFormats(ECustomDataObjectScope)"/> for more information.
		/// </summary>
		public string[] GetFormats( ECustomDataObjectScope intScope = DefaultScope )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(intScope);

                if ( m_objStore != null )
                {
                    return m_objStore.GetFormatStrings( this, intScope ).ToArray();
                }
            }

			return StringUtility.EmptyArray;
		}

        /// <summary>
        /// Emits the onload event if the load has not yet been emitted for the given scope.
        /// </summary>
		void EnsureLoadedInternal( ECustomDataObjectScope intScope )
		{
			lock ( m_objLock )
			{
				// Only the bits of intScope not yet loaded raise Load; if every requested bit is
				// already set, nothing fires. Example: state Local, request All, so Load fires
				// once with only the bits of All that Local lacks.
				if ( ( m_intLoadState & intScope ) != intScope )
				{
					ECustomDataObjectScope intScopeToLoad = intScope & ~m_intLoadState;
                    // The bits are marked loaded before the handler runs, so a handler that reads
                    // or writes this object for the same scope does not raise Load again. A
                    // handler that throws still leaves those bits marked, so Load is not retried
                    // for them.
                    m_intLoadState |= intScopeToLoad;

					CustomDataObjectLoadEventArgs objE = new CustomDataObjectLoadEventArgs( intScopeToLoad );
					OnLoad( objE );

                    // A handler may widen objE.Scope to report that it loaded extra scopes. Those
                    // bits are merged in so later calls skip them.
                    m_intLoadState |= objE.Scope;
				}
			}
		}

        /// <summary>
        /// Emits the onload event.
        /// </summary>
		protected virtual void OnLoad( CustomDataObjectLoadEventArgs e )
		{
			// Load is raised while m_objLock is held, so handlers run under the lock and can call
			// back into this object on the same thread.
			if ( Load != null )
			{
				Load( this, e );
			}
		}

        /// <summary>
        /// See <see cref="ICustomDataObject.TryGetData(String,IDataObjectFormatSerializer,out Object)"/> for more information.
        /// </summary>
		bool ICustomDataObject.TryGetData( string strFormat, IDataObjectFormatSerializer objSerializer, out object objOutData )
		{
			return TryGetData( strFormat, (DataObjectFormatSerializer)objSerializer, out objOutData );
		}

        /// <summary>
        /// See <see cref="ICustomDataObject.TryGetData(String,IDataObjectFormatSerializer,out Object)"/> for more information.
        /// </summary>
		public bool TryGetData( string strFormat, DataObjectFormatSerializer objSerializer, out object objOutData )
		{
			lock ( m_objLock )
            {
                // TryGetData always reads the Local scope, whatever scope the data was written
                // with.
                EnsureLoadedInternal(ECustomDataObjectScope.Local);
				
                if ( m_objStore != null )
				{
					return m_objStore.TryGetData( this, strFormat, DefaultGetDataIndex, objSerializer, ECustomDataObjectScope.Local, out objOutData );
                }
            }

			objOutData = null;
			return false;
		}

        /// <summary>
        /// See <see cref="ICustomDataObject.SetData(string,object,IDataObjectFormatSerializer,bool,ECustomDataObjectScope)"/>
        /// for more information.
        /// </summary>
        void ICustomDataObject.SetData( string strFormat, object objData, IDataObjectFormatSerializer objSerializer, bool bShouldDispose, ECustomDataObjectScope intScope )
		{
			SetData( strFormat, objData, (DataObjectFormatSerializer)objSerializer, bShouldDispose, intScope );
		}

        /// <summary>
		/// See <see cref="ICustomDataObject.SetData(string,object,IDataObjectFormatSerializer,bool,ECustomDataObjectScope)"/> for more information.
		/// </summary>        
		public void SetData( string strFormat, object objData, DataObjectFormatSerializer objSerializer, bool bShouldDispose = DefaultShouldDispose, ECustomDataObjectScope intScope = DefaultScope )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(intScope);

                if (m_objStore != null)
                {
                    // DataFormats.GetFormat registers the name if it is new. This gives a stable
                    // clipboard format id for the store to use.
                    int intFormatId = DataFormats.GetFormat( strFormat ).Id;
                    // A store that refuses the format or the scope reports false here, which
                    // surfaces to callers as NotSupportedException.
                    if (!m_objStore.SetData(this, strFormat, intFormatId, objData, objSerializer, bShouldDispose, intScope))
                    {
                        throw new NotSupportedException();
                    }

                    return;
                }
            }

			throw new InvalidOperationException( "No store is available!" );
		}

        /// <summary>
		/// See <see cref="ICustomDataObject.IsLocal"/> for more information.
		/// </summary>
		public bool IsLocal
        {
			get
            {
                lock ( m_objLock )
                {
                    if ( m_objStore != null )
                    {
                        return m_objStore.IsLocal;
                    }
                }

                // With no store, the object is treated as local.
                return true;
            }
		}

        /// <summary>
		/// See <see cref="ICustomDataObject.GetIComDataObject"/> for more information.
		/// </summary>
		IComDataObject ICustomDataObject.GetIComDataObject()
		{
			return this;
		}

        /// <summary>
        /// See <see cref="ICustomDataObject.GetDataStore"/> for more information.
        /// </summary>
        IDataStore ICustomDataObject.GetDataStore()
        {
            lock ( m_objLock )
            {
                if ( m_objStore != null )
                {
                    return m_objStore;
                }
            }

            // This throws after Dispose, because the store has been released.
            throw new NotSupportedException(); 
        }
		
        /// <summary>
        /// Disposes the object.
        /// </summary>
        protected override void Dispose( bool bIsDisposing )
		{
			// The store is disposed and cleared under the lock. Every member checks for a null
			// store, so calls after Dispose fall back to defaults or throw
			// InvalidOperationException.
			if ( !IsDisposed )
            {
                if ( bIsDisposing )
                {
                    lock ( m_objLock )
                    {
                        if ( m_objStore != null )
                        {
                            m_objStore.Dispose();
                            m_objStore = null;
                        }

                        m_objCustomStates = null;
                        Load = null;
                        m_objStartAsyncOperationEvent = null;
                        m_objEndAsyncOperationEvent = null;
                    }
                }
            }

            // The base Dispose runs even when this object is already disposed, so the base class
            // must handle repeated calls.
            base.Dispose( bIsDisposing );
		}

        /// <summary>
        /// See <see cref="ICustomDataObject.EnableAsync"/> for more information.
        /// </summary>
		public IDisposable EnableAsync( ISynchronizeInvoke objSynchronizingObject )
		{
			lock ( m_objLock )
			{
				if ( m_objStore != null )
				{
					// The store keeps the refcount. Each EnableAsync handle must be disposed, or
					// ended through an async operation, to release its count once.
					int intRefCount = m_objStore.EnableAsync();
					return new AsyncEnabledState( this, objSynchronizingObject, intRefCount );
				}
			}

			throw new InvalidOperationException( "No store is available!" );
        }

        /// <summary>
        /// Disables the async state.
        /// </summary>
		int DisableAsyncInternal()
		{
			lock ( m_objLock )
			{
				if ( m_objStore != null )
				{
					int intRefCount = m_objStore.DisableAsync();
					if ( intRefCount == 0 )
					{
						// When the last async enable is released, all start and end subscribers
						// are dropped. This includes the per-state handlers that AsyncEnabledState
						// attached.
						m_objStartAsyncOperationEvent = null;
						m_objEndAsyncOperationEvent = null;
					}

					return intRefCount;
				}
			}

			throw new InvalidOperationException( "No store is available!" );
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.SupportsRemoteAsyncOperation"/> for more information.
        /// </summary>
        public bool SupportsRemoteAsyncOperation
        {
            get
            {
                lock ( m_objLock )
                {
                    if ( m_objStore != null )
                    {
                        return m_objStore.SupportsRemoteAsyncOperation;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.IsAsyncEnabled"/> for more information.
        /// </summary>
        public bool IsAsyncEnabled
        {
            get
            {
                lock ( m_objLock )
                {
                    if ( m_objStore != null )
                    {
                        return m_objStore.IsAsyncEnabled;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.StartAsyncOperation"/> for more information.
        /// </summary>
		public event EventHandler StartAsyncOperation
		{
			add
			{
				lock ( m_objLock )
				{
					m_objStartAsyncOperationEvent += value;
				}
			}

			remove
			{
				lock ( m_objLock )
				{
					m_objStartAsyncOperationEvent -= value;
				}
			}
		}

        /// <summary>
        /// See <see cref="ICustomDataObject.EndAsyncOperation"/> for more information.
        /// </summary>
		public event EventHandler EndAsyncOperation
		{
			add
			{
				lock ( m_objLock )
				{
					m_objEndAsyncOperationEvent += value;
				}
			}

			remove
			{
				lock ( m_objLock )
				{
					m_objEndAsyncOperationEvent -= value;
				}
			}
        }

        /// <summary>
        /// Emits the start async operation event.
        /// </summary>
		protected virtual void OnStartAsyncOperation( EventArgs e )
		{
			if ( m_objStartAsyncOperationEvent != null )
			{
				m_objStartAsyncOperationEvent( this, e );
			}
		}

        /// <summary>
        /// Emits the end async operation event.
        /// </summary>
		protected virtual void OnEndAsyncOperation( EventArgs e )
		{
			if ( m_objEndAsyncOperationEvent != null )
			{
				m_objEndAsyncOperationEvent( this, e );
			}
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.BeginRemoteAsyncOperation"/> for more information.
        /// </summary>
        public IDisposable BeginRemoteAsyncOperation()
        {
            lock ( m_objLock )
            {
                if ( m_objStore != null )
                {
                    m_objStore.StartRemoteAsyncOperation();
                    // The returned state pins this object until it is disposed. Disposing it calls
                    // EndRemoteAsyncOperationInternal.
                    return new RemoteAsyncOperationState( this );
                }
            }

            throw new InvalidOperationException( "No store is available!" );
        }

        /// <summary>
        /// Ends the remote async operation.
        /// </summary>
        internal int EndRemoteAsyncOperationInternal()
        {
            lock ( m_objLock )
            {
                if ( m_objStore != null )
                {
                    return m_objStore.EndRemoteAsyncOperation();
                }
            }

            throw new InvalidOperationException( "No store is available!" );
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.IsInRemoteAsyncOperation"/> for more information.
        /// </summary>
        public bool IsInRemoteAsyncOperation
        {
            get
            {
                lock ( m_objLock )
                {
                    if ( m_objStore != null )
                    {
                        return m_objStore.IsInRemoteAsyncOperation;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// See <see cref="NativeMethods.IDataObjectAsyncCapability.SetAsyncMode"/> for more information.
        /// </summary>
        void NativeMethods.IDataObjectAsyncCapability.SetAsyncMode( int fDoOpAsync )
        {
        }        

        /// <summary>
        /// See <see cref="NativeMethods.IDataObjectAsyncCapability.GetAsyncMode"/> for more information.
        /// </summary>
        void NativeMethods.IDataObjectAsyncCapability.GetAsyncMode( out int pfIsOpAsync )
        {
            // A true value is reported as -1, meaning all bits set, and false as 0. InOperation
            // uses the same encoding.
            pfIsOpAsync = IsAsyncEnabled ? -1 : 0;
        }

        /// <summary>
        /// See <see cref="NativeMethods.IDataObjectAsyncCapability.StartOperation"/> for more information.
        /// </summary>
        void NativeMethods.IDataObjectAsyncCapability.StartOperation( System.Runtime.InteropServices.ComTypes.IBindCtx pbcReserved )
        {
            // StartOperation and EndOperation are expected to come in pairs. The counter counts
            // nested local operations, and InOperation reports true while it is above zero.
            SafeCounter.Increment( ref m_intInLocalAsyncOperationCounter );
            OnStartAsyncOperation( EventArgs.Empty );
        }

        /// <summary>
        /// See <see cref="NativeMethods.IDataObjectAsyncCapability.InOperation"/> for more information.
        /// </summary>
        void NativeMethods.IDataObjectAsyncCapability.InOperation( out int pfInAsyncOp )
        {
            pfInAsyncOp = SafeCounter.Get( ref m_intInLocalAsyncOperationCounter ) > 0 ? -1 : 0;
        }

        /// <summary>
        /// See <see cref="NativeMethods.IDataObjectAsyncCapability.EndOperation"/> for more information.
        /// </summary>
        void NativeMethods.IDataObjectAsyncCapability.EndOperation( int hResult, System.Runtime.InteropServices.ComTypes.IBindCtx pbcReserved, uint dwEffects )
        {
            SafeCounter.Decrement( ref m_intInLocalAsyncOperationCounter );
            OnEndAsyncOperation( EventArgs.Empty );
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.TryGetCustomState"/> for more information.
        /// </summary>
        public bool TryGetCustomState( string strName, out object objOutState )
        {
            if ( m_objCustomStates != null )
            {
                return m_objCustomStates.TryGetValue( strName, out objOutState );
            }

            objOutState = null;
            return false;
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.SetCustomState"/> for more information.
        /// </summary>
        public void SetCustomState( string strName, object objState )
        {
            if ( m_objCustomStates == null )
            {
                m_objCustomStates = new Dictionary<string, object>();
            }

            // Dictionary.Add throws on a duplicate name, so each state name can be set only once
            // per object. Custom state is not guarded by m_objLock.
            m_objCustomStates.Add( strName, objState );
        }

        /// <summary>
        /// See <see cref="ICustomDataObject.ShouldPersistOnClipboardFlush"/> for more information.
        /// </summary>
        public bool ShouldPersistOnClipboardFlush( string strFormat )
        {
            // Only a LocalDataStore can answer this. The Remote-scope entry's serializer decides
            // whether the format survives a clipboard flush. Any other store type, or a missing
            // store after Dispose, gives false.
            LocalDataStore objLocalDataStore = m_objStore as LocalDataStore;
            if ( objLocalDataStore != null )
            {
                LocalDataStoreEntry objEntry;
                if ( objLocalDataStore.TryGetEntry( strFormat, ECustomDataObjectScope.Remote, DVASPECT.DVASPECT_CONTENT, DefaultGetDataPresentIndex, out objEntry ) )
                {
                    return objEntry.Serializer.ShouldPersistOnClipboardFlush;
                }
            }

            return false;
        }

        /// <summary>
        /// See <see cref="IComDataObject.GetData(ref FORMATETC,out STGMEDIUM)"/> for more information.
        /// </summary>
		void IComDataObject.GetData( ref FORMATETC objInFormatEtc, out STGMEDIUM objOutStorageMedium )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(ECustomDataObjectScope.Remote);

                int intScode;
                // The store is asked QueryGetData before GetData, and only S_OK counts as
                // available. Any other outcome, including a missing store after Dispose, becomes
                // E_FAIL.
                if (m_objStore != null && m_objStore.ComQueryGetData(this, ref objInFormatEtc, out intScode) && intScode == NativeMethods.S_OK 
                    && m_objStore.ComGetData(this, ref objInFormatEtc, out objOutStorageMedium))
                {
                    return;
                }
            }

			throw Marshal.GetExceptionForHR( NativeMethods.E_FAIL );
        }

        /// <summary>
        /// See <see cref="IComDataObject.GetDataHere(ref FORMATETC,ref STGMEDIUM)"/> for more information.
        /// </summary>
        void IComDataObject.GetDataHere( ref FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium )
		{
			// Only the IStorage and IStream mediums are accepted, because GetDataHere writes into
			// a medium the caller already allocated. Any other tymed is rejected before the store
			// is touched.
			if ( objInOutStorageMedium.tymed != TYMED.TYMED_ISTORAGE && objInOutStorageMedium.tymed != TYMED.TYMED_ISTREAM )
			{
				throw Marshal.GetExceptionForHR( NativeMethods.DV_E_TYMED );
			}

			lock ( m_objLock )
            {
                EnsureLoadedInternal(ECustomDataObjectScope.Remote);
				
                int intScode;
                if (m_objStore != null && m_objStore.ComQueryGetData(this, ref objInFormatEtc, out intScode) && intScode == NativeMethods.S_OK 
                    && m_objStore.ComGetDataHere( this, ref objInFormatEtc, ref objInOutStorageMedium ))
                {
                    return;
                }
            }
			
			throw Marshal.GetExceptionForHR( NativeMethods.E_FAIL );
        }

        /// <summary>
        /// See <see cref="IComDataObject.QueryGetData"/> for more information.
        /// </summary>
		int IComDataObject.QueryGetData( ref FORMATETC objInFormatEtc )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(ECustomDataObjectScope.Remote);

                int intScode;
                if (m_objStore != null && m_objStore.ComQueryGetData(this, ref objInFormatEtc, out intScode) && intScode == NativeMethods.S_OK)
                {
                    // This only returns when the result is S_OK. Every other outcome, including a
                    // store error code, is reported as S_FALSE.
                    return intScode;
                }
			}

			return NativeMethods.S_FALSE;
        }

        /// <summary>
        /// See <see cref="IComDataObject.SetData(ref FORMATETC,ref STGMEDIUM,bool)"/> for more information.
        /// </summary>
		void IComDataObject.SetData( ref FORMATETC objInFormatEtc, ref STGMEDIUM objInStorageMedium, bool bRelease )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(ECustomDataObjectScope.Remote);

                if (m_objStore != null && m_objStore.ComSetData(this, ref objInFormatEtc, ref objInStorageMedium, bRelease))
                {
                    return;
                }
            }

			throw Marshal.GetExceptionForHR( NativeMethods.E_NOTIMPL );
        }

        /// <summary>
        /// See <see cref="IComDataObject.GetCanonicalFormatEtc(ref FORMATETC,out FORMATETC)"/> for more information.
        /// </summary>
        int IComDataObject.GetCanonicalFormatEtc( ref FORMATETC objInFormatEtc, out FORMATETC objOutFormatEtc )
		{
			objOutFormatEtc = new FORMATETC();
			// The output starts as a copy of the input with ptd cleared. That copy is what is
			// returned when lindex is rejected or the store does not handle the request.
			objOutFormatEtc = objInFormatEtc;
			objOutFormatEtc.ptd = IntPtr.Zero;
			// Only lindex -1, meaning the whole content, is accepted. Any other index returns
			// DV_E_LINDEX without loading.
			if ( objInFormatEtc.lindex != DefaultGetDataIndex )
			{
				return NativeMethods.DV_E_LINDEX;
			}

			lock ( m_objLock )
            {
                EnsureLoadedInternal(ECustomDataObjectScope.Remote);
				
                int intScode;
                if (m_objStore != null && m_objStore.ComGetCanonicalFormatEtc(this, ref objInFormatEtc, out objOutFormatEtc, out intScode))
                { 
                    return intScode;
                }
            }

			// When the store gives no canonical form, the request is reported as already
			// canonical.
			return NativeMethods.DATA_S_SAMEFORMATETC;
        }

        /// <summary>
        /// See <see cref="IComDataObject.EnumFormatEtc"/> for more information.
        /// </summary>
        IEnumFORMATETC IComDataObject.EnumFormatEtc( DATADIR dwDirection )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(ECustomDataObjectScope.Remote);
				
                IEnumFORMATETC objEnumFormatETC;
                if (m_objStore != null && m_objStore.ComEnumFormatEtc(this, dwDirection, out objEnumFormatETC))
                {
                    return objEnumFormatETC;
                }
            }

			throw Marshal.GetExceptionForHR( NativeMethods.E_NOTIMPL );
        }

        /// <summary>
        /// See <see cref="IComDataObject.DAdvise"/> for more information.
        /// </summary>
		int IComDataObject.DAdvise( ref FORMATETC objInFormatEtc, ADVF intAdviseFlags, IAdviseSink objAdviseSink, out int intOutConnectionId )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(ECustomDataObjectScope.Remote);

                int intScode;
                if (m_objStore != null && m_objStore.ComDAdvise(this, ref objInFormatEtc, intAdviseFlags, objAdviseSink, out intOutConnectionId, out intScode))
                {
                    return intScode;
                }
            }

            intOutConnectionId = 0;
            return NativeMethods.E_NOTIMPL;
        }

        /// <summary>
        /// See <see cref="IComDataObject.DUnadvise"/> for more information.
        /// </summary>
		void IComDataObject.DUnadvise( int intConnectionId )
		{
			lock ( m_objLock )
            {
                // Unadvise does not raise Load, since it only removes a connection made by an
                // earlier DAdvise.
                if (m_objStore != null && m_objStore.ComDUnadvise(this, intConnectionId))
                { 
                    return;
                }
            }

			throw Marshal.GetExceptionForHR( NativeMethods.E_NOTIMPL );
        }

        /// <summary>
        /// See <see cref="IComDataObject.EnumDAdvise"/> for more information.
        /// </summary>
        int IComDataObject.EnumDAdvise( out IEnumSTATDATA objOutEnumAdvise )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(ECustomDataObjectScope.Remote);

                int intScode;
                if (m_objStore != null && m_objStore.ComEnumDAdvise(this, out objOutEnumAdvise, out intScode))
                {
                    return intScode;
                }
            }

            objOutEnumAdvise = null;
            return NativeMethods.OLE_E_ADVISENOTSUPPORTED;
        }

        /// <summary>
        /// See <see cref="IDataObject.GetData(String,bool)"/> for more information.
        /// </summary>
		object IDataObject.GetData( string strFormat, bool bAutoConvert )
		{
			// bAutoConvert is ignored; lookups always go through the standard serializer for the
			// format.
			return ((IDataObject)this).GetData( strFormat );
        }

        /// <summary>
        /// See <see cref="IDataObject.GetData(String)"/> for more information.
        /// </summary>
		object IDataObject.GetData( string strFormat )
		{
            DataObjectFormatSerializer objSerializer = DataObjectFormatSerializerUtility.GetStandardSerializer( strFormat );
            // The framework reads every format it lists and sees present (Local and Remote), so
            // the read covers both scopes, not only the Local one of TryGetData.
            lock ( m_objLock )
            {
                EnsureLoadedInternal( ECustomDataObjectScope.Local | ECustomDataObjectScope.Remote );

                if ( m_objStore != null && m_objStore.TryGetData( this, strFormat, DefaultGetDataIndex, objSerializer, ECustomDataObjectScope.Local | ECustomDataObjectScope.Remote, out object objData ) )
                {
                    return objData;
                }
            }

            throw new ArgumentOutOfRangeException( "strFormat" );
        }

        /// <summary>
        /// See <see cref="IDataObject.GetData(Type)"/> for more information.
        /// </summary>
		object IDataObject.GetData( Type objType )
		{
			// Type-based lookups use the type's full name as the format string. SetData(Type) and
			// GetDataPresent(Type) follow the same rule.
			return ((IDataObject)this).GetData( objType.FullName ); 
        }

        /// <summary>
        /// See <see cref="IDataObject.SetData(String,bool,object)"/> for more information.
        /// </summary>
		void IDataObject.SetData( string strFormat, bool bAutoConvert, object objData )
		{
			((IDataObject)this).SetData( strFormat, objData );
        }

        /// <summary>
        /// See <see cref="IDataObject.SetData(String,object)"/> for more information.
        /// </summary>
        void IDataObject.SetData( string strFormat, object objData )
		{
            DataObjectFormatSerializer objSerializer = DataObjectFormatSerializerUtility.GetStandardSerializer( strFormat );
			SetData( strFormat, objData, objSerializer );
        }

        /// <summary>
        /// See <see cref="IDataObject.SetData(Type,object)"/> for more information.
        /// </summary>
		void IDataObject.SetData( Type objType, object objData )
		{
			((IDataObject)this).SetData( objType.FullName, objData );
        }

        /// <summary>
        /// See <see cref="IDataObject.SetData(object)"/> for more information.
        /// </summary>
		void IDataObject.SetData( object objData )
		{
			// An ISerializable payload is also stored under the Serializable format for both
			// scopes, unless that format already exists. This way the first such object is not
			// overwritten. The payload is then stored under its type's full name as well.
			if ( objData is ISerializable && !CustomDataObjectUtility.GetDataPresent( this, DataObjectFormat.Serializable ) )
			{
				CustomDataObjectUtility.SetData( this, DataObjectFormat.Serializable, objData, false, ECustomDataObjectScope.Local | ECustomDataObjectScope.Remote );
			}

			((IDataObject)this).SetData( objData.GetType(), objData );
        }

        /// <summary>
        /// See <see cref="IDataObject.GetDataPresent(String,bool)"/> for more information.
        /// </summary>
		bool IDataObject.GetDataPresent( string strFormat, bool bAutoConvert )
		{
			// Framework presence checks cover Local and Remote together, with no serializer check.
			return GetDataPresent( strFormat, ECustomDataObjectScope.Local | ECustomDataObjectScope.Remote );
        }

        /// <summary>
        /// See <see cref="IDataObject.GetDataPresent(String)"/> for more information.
        /// </summary>
		bool IDataObject.GetDataPresent( string strFormat )
		{
			return GetDataPresent( strFormat, ECustomDataObjectScope.Local | ECustomDataObjectScope.Remote );
        }

        /// <summary>
        /// Gets whether data in the given format is present in the given scope.
        /// </summary>
        public bool GetDataPresent( string strFormat, ECustomDataObjectScope intScope = DefaultScope )
		{
			lock ( m_objLock )
            {
                EnsureLoadedInternal(intScope);
				
                if (m_objStore != null)
                {
                    return m_objStore.GetDataPresent(this, strFormat, intScope);
                }
            }

			return false;
        }

        /// <summary>
        /// See <see cref="IDataObject.GetDataPresent(Type)"/> for more information.
        /// </summary>
		bool IDataObject.GetDataPresent( Type objType )
        {
            return GetDataPresent( objType.FullName, ECustomDataObjectScope.Local | ECustomDataObjectScope.Remote );
        }

        /// <summary>
        /// See <see cref="IDataObject.GetFormats(bool)"/> for more information.
        /// </summary>
		string[] IDataObject.GetFormats( bool bAutoConvert )
		{
			return GetFormats( DefaultScope );
        }

        /// <summary>
        /// A base class for remote async state.
        /// </summary>
        public abstract class RemoteAsyncOperationStateBase : DisposableObject
        {
            ICustomDataObject m_objOwner;
            IDisposable m_objPin;

            /// <summary>
            /// Constructs the state.
            /// </summary>
            protected RemoteAsyncOperationStateBase( ICustomDataObject objOwner )
            {
                m_objOwner = objOwner;
                // The pin keeps the owner alive for the whole remote operation. It is released
                // only after the operation has ended in Dispose.
                m_objPin = objOwner.Pin();
            }

            /// <summary>
            /// Ends the remote async operation.
            /// </summary>
            protected abstract void EndRemoteAsyncOperation( ICustomDataObject objOwner );

            /// <summary>
            /// Called on dispose.
            /// </summary>
            protected sealed override void Dispose( bool bIsDisposing )
            {
                if ( !IsDisposed )
                {
                    if ( bIsDisposing )
                    {
                        if ( m_objOwner != null )
                        {
                            // The operation is ended before the pin is released, so the owner is
                            // still alive for the call. Clearing the owner afterwards stops a
                            // second Dispose from ending it twice.
                            EndRemoteAsyncOperation( m_objOwner );
                            m_objOwner = null;
                        }

                        if ( m_objPin != null )
                        {
                            m_objPin.Dispose();
                            m_objPin = null;
                        }
                    }
                }

                base.Dispose( bIsDisposing );
            }
        }

        /// <summary>
        /// Represent the state of a remote async operation.
        /// </summary>
        sealed class RemoteAsyncOperationState : RemoteAsyncOperationStateBase
        {
            /// <summary>
            /// Consturcts the state.
            /// </summary>
            public RemoteAsyncOperationState( CustomDataObject objOwner ) : base( objOwner )
            {
            }

            /// <summary>
            /// Ends the operation.
            /// </summary>
            protected override void EndRemoteAsyncOperation( ICustomDataObject objOwner )
            {
                CustomDataObject objCustomDataObject = objOwner as CustomDataObject;
                if ( objCustomDataObject != null )
                {
                    objCustomDataObject.EndRemoteAsyncOperationInternal();
                    return;
                }

                // This state ends operations only for a CustomDataObject owner. Any other
                // ICustomDataObject is rejected.
                throw new ArgumentOutOfRangeException( "objOwner" );
            }
        }

        /// <summary>
        /// Represents the enabled state of an async op state.
        /// </summary>
        sealed class AsyncEnabledState : DisposableObject
        {
            CustomDataObject m_objOwner;
            ISynchronizeInvoke m_objSynchronizingObject;
            readonly int m_intRefCount;
            bool m_bIsAsync;

            /// <summary>
            /// Constructs the object.
            /// </summary>
            public AsyncEnabledState( CustomDataObject objOwner, ISynchronizeInvoke objSynchronizingObject, int intRefCount )
            {
                m_objOwner = objOwner;
                m_objSynchronizingObject = objSynchronizingObject;
                m_intRefCount = intRefCount;

                m_objOwner.StartAsyncOperation += DataObject_AsyncStarting;
            }

            /// <summary>
            /// Fired when async starts.
            /// </summary>
            private void DataObject_AsyncStarting( object sender, EventArgs e )
            {
                CustomDataObject objOwner = m_objOwner;
                ISynchronizeInvoke objSynchronizingObject = m_objSynchronizingObject;
                // The handler unsubscribes itself first, so only the first StartAsyncOperation
                // after EnableAsync moves this state into async mode.
                objOwner.StartAsyncOperation -= DataObject_AsyncStarting;

                // Once this is set, Dispose no longer calls DisableAsyncInternal. That call is
                // left to the end-operation callback below, so the refcount from EnableAsync is
                // released exactly once.
                m_bIsAsync = true;
                // The pin keeps the owner alive until the async transfer ends, even if the caller
                // disposes the EnableAsync handle first. The callback below releases it.
                IDisposable objPin = objOwner.Pin();

                // The owner and the synchronizing object are copied into locals, so this callback
                // still works after Dispose clears the fields. EndOperation may arrive on another
                // thread, so DisableAsyncInternal and the pin release are marshalled to
                // objSynchronizingObject.
                EventHandler objEndHandler = null;
                objEndHandler = delegate ( object g, EventArgs i )
                {
                    if ( objOwner != null )
                    {
                        objOwner.EndAsyncOperation -= objEndHandler;
                        ControlUtility.InvokeIfRequired( objSynchronizingObject, new MethodInvoker( delegate
                        {
                            objOwner.DisableAsyncInternal();

                            if ( objPin != null )
                            {
                                objPin.Dispose();
                            }
                        } ), EInvokeOptions.Default );
                    }
                };
                objOwner.EndAsyncOperation += objEndHandler;
            }

            /// <summary>
            /// Disposes the object.
            /// </summary>
            protected override void Dispose( bool bIsDisposing )
            {
                if ( !IsDisposed )
                {
                    if ( bIsDisposing )
                    {
                        if ( m_objOwner != null )
                        {
                            // If no async operation has started, the refcount taken by EnableAsync
                            // is released here. Otherwise it is released when the end-operation
                            // callback runs.
                            if ( !m_bIsAsync )
                            {
                                m_objOwner.StartAsyncOperation -= DataObject_AsyncStarting;
                                m_objOwner.DisableAsyncInternal();
                            }

                            m_bIsAsync = false;
                            m_objOwner = null;
                        }

                        m_objSynchronizingObject = null;
                    }
                }

                base.Dispose( bIsDisposing );
            }
        }
    }
}
