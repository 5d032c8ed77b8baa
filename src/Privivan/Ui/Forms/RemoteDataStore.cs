/*
 * Data store backed by a COM IDataObject. Format lookup, presence tests and reads go to the COM
 * object through serializer helpers, and the Com* overrides forward raw calls to it. Change
 * notifications use a nested advise sink that registers through DAdvise for one format and raises
 * a change event. Asynchronous transfer goes through the optional async capability interface, with
 * start and end calls reference counted so only the outermost pair changes the COM object's
 * operation state. Disposal tears down sinks and releases the COM reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Runtime;
using Privivan.Windows.Win32;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace Privivan.Ui.Forms
{
	public class RemoteDataStore : DataStore
	{
		/// <summary>
		/// Watches one format by registering itself as an advise sink with ADVF_NODATA, so
		/// callbacks carry only the notification. Each data change raises a Changed event on the
		/// owning data object.
		/// </summary>
		private sealed class RemoteDataChangedListener : DataChangedListener, IAdviseSink
		{
			private RemoteDataStore m_objStore;
			private int m_intConnectionId;

			public RemoteDataChangedListener(CustomDataObject objDataObject, RemoteDataStore objStore, string strFormat) : base(objDataObject, strFormat)
			{
				m_objStore = objStore;

				IDataObject objComDataObject = m_objStore.m_objComDataObject;
				if (objComDataObject != null)
				{
					FORMATETC objFormatEtc = new FORMATETC
					{
						cfFormat = (short)DataFormats.GetFormat(strFormat).Id,
						dwAspect = DVASPECT.DVASPECT_CONTENT,
						lindex = 0,
						tymed = TYMED.TYMED_HGLOBAL,
					};
					// If the COM object refuses the advise, the connection id stays 0, and Dispose
					// treats 0 as nothing to unregister.
					try
					{
						objComDataObject.DAdvise(ref objFormatEtc, ADVF.ADVF_NODATA, this, out m_intConnectionId);
					}
					catch (COMException)
					{
						m_intConnectionId = 0;
					}
				}
			}

			/// <summary>
			/// Ignored once disposed, because Dispose clears the store reference.
			/// </summary>
			void IAdviseSink.OnDataChange(ref FORMATETC objInFormatEtc, ref STGMEDIUM objInStorageMedium)
			{
				if (m_objStore != null)
					Invoke(DataObject, ECustomDataObjectChangedType.Changed);
			}

			/// <summary>
			/// Only data changes matter here; view, rename, save and close notifications are
			/// ignored.
			/// </summary>
			void IAdviseSink.OnViewChange(int aspect, int index)
			{}

			void IAdviseSink.OnRename(IMoniker moniker)
			{}

			void IAdviseSink.OnSave()
			{}

			void IAdviseSink.OnClose()
			{}

			protected override void Dispose(bool bIsDisposing)
			{
				if (!IsDisposed)
				{
					if (bIsDisposing)
					{
						// Reads the store's COM object before m_objStore is cleared. A DUnadvise
						// failure is swallowed so disposal can continue.
						IDataObject objComDataObject = m_objStore.m_objComDataObject;
						if (objComDataObject != null && m_intConnectionId != 0)
						{
							try
							{
								objComDataObject.DUnadvise(m_intConnectionId);
							}
							catch (COMException)
							{
							}
							m_intConnectionId = 0;
						}
						m_objStore = null;
					}
				}
				base.Dispose(bIsDisposing: bIsDisposing);
			}
		}

		private IDataObject m_objComDataObject;
		private ListBase<RemoteDataChangedListener> m_objAdviseSinks;
		/// <summary>
		/// Nesting depth of Start/EndRemoteAsyncOperation; only the 0 to 1 and 1 to 0 transitions
		/// touch the COM object.
		/// </summary>
		private int m_intAsyncOperationRefCount;
		/// <summary>
		/// Async mode recorded on the outermost start so the matching end can restore it.
		/// </summary>
		private int m_intOldAsyncMode;

		public RemoteDataStore(IDataObject objComDataObject, ECustomDataObjectSource intSource) : base(intSource)
		{
			m_objComDataObject = objComDataObject;
		}

		protected IDataObject ComDataObject
		{
			get { return m_objComDataObject; }
		}

		protected override DataChangedListener CreateDataChangedListenerInstance(CustomDataObject objDataObject, string strFormat)
		{
			return new RemoteDataChangedListener(objDataObject, this, strFormat);
		}

		public override bool IsLocal
		{
			get { return false; }
		}

		/// <summary>
		/// Probes capability: returns true if async mode is already on. Otherwise it tries to turn
		/// async mode on, checks that it stuck, and switches it back off, so a successful probe
		/// leaves the mode as it found it. A throwing SetAsyncMode means unsupported.
		/// </summary>
		public override bool SupportsRemoteAsyncOperation
		{
			get
			{
				NativeMethods.IDataObjectAsyncCapability objDataObject = m_objComDataObject as NativeMethods.IDataObjectAsyncCapability;
				if (objDataObject != null)
				{
					int intAsyncMode;
					objDataObject.GetAsyncMode(out intAsyncMode);
					if (intAsyncMode != 0)
						return true;

					try
					{
						objDataObject.SetAsyncMode(-1);
					}
					catch(Exception)
					{
						return false;
					}

					objDataObject.GetAsyncMode(out intAsyncMode);
					if (intAsyncMode != 0)
					{
						objDataObject.SetAsyncMode(0);
						return true;
					}
				}
				return false;
			}
		}


		/// <summary>
		/// Reports the current mode only, without probing; false when the async interface is
		/// absent.
		/// </summary>
		public override bool IsAsyncEnabled
		{
			get
			{
				NativeMethods.IDataObjectAsyncCapability objDataObject = m_objComDataObject as NativeMethods.IDataObjectAsyncCapability;
				if (objDataObject != null)
				{
					int intAsyncMode;
					objDataObject.GetAsyncMode(out intAsyncMode);
					return intAsyncMode != 0;
				}
				return false;
			}
		}

		/// <summary>
		/// Example: the first call moves the count from 0 to 1, enables async mode if it was off,
		/// and starts the operation. A nested second call only returns 2.
		/// </summary>
		public override int StartRemoteAsyncOperation()
		{
			int intRefCount = SafeCounter.Increment(ref m_intAsyncOperationRefCount);
			if (intRefCount == 1)
			{
				NativeMethods.IDataObjectAsyncCapability objDataObject = m_objComDataObject as NativeMethods.IDataObjectAsyncCapability;
				if (objDataObject != null)
				{
					objDataObject.GetAsyncMode(out m_intOldAsyncMode);
					if (m_intOldAsyncMode == 0)
						objDataObject.SetAsyncMode(-1);
					objDataObject.StartOperation(null);
				}
			}
			return intRefCount;
		}

		/// <summary>
		/// Must pair with StartRemoteAsyncOperation. When the count returns to 0, the operation is
		/// ended with an S_OK result, and async mode is set back to 0 if it was 0 at start.
		/// </summary>
		public override int EndRemoteAsyncOperation()
		{
			int intRefCount = SafeCounter.Decrement(ref m_intAsyncOperationRefCount);
			if (intRefCount == 0)
			{
				NativeMethods.IDataObjectAsyncCapability objDataObject = m_objComDataObject as NativeMethods.IDataObjectAsyncCapability;
				if (objDataObject != null)
				{
					objDataObject.EndOperation(0, null, 1);
					if (m_intOldAsyncMode == 0)
						objDataObject.SetAsyncMode(m_intOldAsyncMode);
				}
			}
			return intRefCount;
		}

		/// <summary>
		/// Asks the COM object directly whether an async transfer is in progress, independent of
		/// the local reference count.
		/// </summary>
		public override bool IsInRemoteAsyncOperation
		{
			get
			{
				NativeMethods.IDataObjectAsyncCapability objDataObject = m_objComDataObject as NativeMethods.IDataObjectAsyncCapability;
				if (objDataObject != null)
				{
					int intInAsyncOperation;
					objDataObject.InOperation(out intInAsyncOperation);
					return intInAsyncOperation != 0;
				}
				return false;
			}
		}

		public override IList<FORMATETC> GetFormats(CustomDataObject objDataObject, ECustomDataObjectScope intAnyScope)
		{
			return DataObjectFormatSerializerUtility.GetRemoteFormats(m_objComDataObject);
		}

		/// <summary>
		/// Narrows the base result to the mediums the COM object also reports for the format. For
		/// example, base HGLOBAL|ISTREAM with remote HGLOBAL gives HGLOBAL. If the remote lookup
		/// fails, the result is TYMED_NULL even though the base allowed some mediums.
		/// </summary>
		public override TYMED GetSupportedMediumTypes(CustomDataObject objDataObject, string strFormat, int intIndex, DataObjectFormatSerializer objSerializer, EDataObjectFormatSerializerMode intMode)
		{
			TYMED intMediumTypes = base.GetSupportedMediumTypes(objDataObject, strFormat, intIndex, objSerializer, intMode);
			if (intMediumTypes != TYMED.TYMED_NULL)
			{
				TYMED intRemoteMediumTypes;
				if (DataObjectFormatSerializerUtility.TryGetRemoteSupportedMediumTypes(m_objComDataObject, strFormat, out intRemoteMediumTypes))
					return intMediumTypes & intRemoteMediumTypes;
				return TYMED.TYMED_NULL;
			}
			return intMediumTypes;
		}

		public override bool GetDataPresent(CustomDataObject objDataObject, string strFormat, int intIndex, ECustomDataObjectScope intAnyScope, TYMED intAnyMediumTypes)
		{
			return GetDataPresentInternal(strFormat, intAnyScope, intAnyMediumTypes, DVASPECT.DVASPECT_CONTENT, intIndex);
		}

		/// <summary>
		/// Presence means QueryGetData returned S_OK (0); any other HRESULT, including S_FALSE,
		/// counts as absent.
		/// </summary>
		private bool GetDataPresentInternal(string strFormat, ECustomDataObjectScope intAnyScope, TYMED intAnyMediumTypes, DVASPECT intAspect, int intIndex)
		{
			FORMATETC objInFormatEtc = new FORMATETC
			{
				cfFormat = (short)DataFormats.GetFormat(strFormat).Id,
				dwAspect = intAspect,
				lindex = intIndex,
				tymed = intAnyMediumTypes,
			};

			return m_objComDataObject.QueryGetData(ref objInFormatEtc) == 0;
		}

		/// <summary>
		/// Reading, including choice of medium and conversion, is delegated to the serializer
		/// utility with the content aspect.
		/// </summary>
		public override bool TryGetData(CustomDataObject objDataObject, string strFormat, int intIndex, DataObjectFormatSerializer objSerializer, ECustomDataObjectScope intAnyScope, out object objOutData)
		{
			return DataObjectFormatSerializerUtility.TryGetDataRemote(objDataObject, this, objSerializer, m_objComDataObject, strFormat, DVASPECT.DVASPECT_CONTENT, intIndex, out objOutData);
		}

		/// <summary>
		/// Serializes into a freshly allocated medium of the serializer's default type. It then
		/// hands the medium to the COM object with release set to true, so after a successful
		/// SetData the COM side owns the medium.
		/// </summary>
		public override bool SetData(CustomDataObject objDataObject, string strFormat, int intFormatId, object objData, DataObjectFormatSerializer objSerializer, bool bShouldDispose, ECustomDataObjectScope intScope)
		{
			TYMED intDefaultMediumType = objSerializer.GetDefaultMediumType(this, strFormat, 0, EDataObjectFormatSerializerMode.WriteComData);

			FORMATETC objFormatEtc = new FORMATETC
			{
				cfFormat = (short)DataFormats.GetFormat(strFormat).Id,
				dwAspect = DVASPECT.DVASPECT_CONTENT,
				lindex = 0,
				tymed = intDefaultMediumType,
				ptd = IntPtr.Zero,
			};

			STGMEDIUM objStorageMedium = new STGMEDIUM
			{
				tymed = objFormatEtc.tymed,
			};

			// Locking the data object keeps serialization and transfer for one object from
			// interleaving across threads.
			lock (objDataObject)
			{
				if (objSerializer.TryWriteDataToStorageMedium(objDataObject, this, in objFormatEtc, ref objStorageMedium, strFormat, objData, bAllocateNew: true))
				{
					try
					{
						m_objComDataObject.SetData(ref objFormatEtc, ref objStorageMedium, true);
					}
					catch (COMException ex)
					{
						// After a failed SetData the medium is still owned here, so it is released
						// before rethrowing to avoid leaking its handle.
						NativeMethods.ReleaseStgMedium(ref objStorageMedium);
						throw ExceptionUtility.PreserveStackTrace(ex);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Every Com* override forwards to the COM object and returns true. Calls whose interop
		/// signature yields an HRESULT pass it back through the out parameter, while the others
		/// surface failures as exceptions.
		/// </summary>
		public override bool ComGetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, out STGMEDIUM objOutMedium)
		{
			m_objComDataObject.GetData(ref objInFormatEtc, out objOutMedium);
			return true;
		}

		public override bool ComQueryGetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, out int intOutHResult)
		{
			intOutHResult = m_objComDataObject.QueryGetData(ref objInFormatEtc);
			return true;
		}

		public override bool ComSetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, ref STGMEDIUM objInStorageMedium, bool bRelease)
		{
			m_objComDataObject.SetData(ref objInFormatEtc, ref objInStorageMedium, bRelease);
			return true;
		}

		public override bool ComGetCanonicalFormatEtc(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, out FORMATETC objOutFormatEtc, out int intOutHResult)
		{
			intOutHResult = m_objComDataObject.GetCanonicalFormatEtc(ref objInFormatEtc, out objOutFormatEtc);
			return true;
		}

		public override bool ComEnumFormatEtc(CustomDataObject objDataObject, DATADIR dwDirection, out IEnumFORMATETC objOutEnumerator)
		{
			objOutEnumerator = m_objComDataObject.EnumFormatEtc(dwDirection);
			return true;
		}

		public override bool ComDAdvise(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, ADVF pAdvSink, IAdviseSink adviseSink, out int pdwOutConnection, out int intOutHResult)
		{
			intOutHResult = m_objComDataObject.DAdvise(ref objInFormatEtc, pAdvSink, adviseSink, out pdwOutConnection);
			return true;
		}

		public override bool ComDUnadvise(CustomDataObject objDataObject, int dwConnection)
		{
			m_objComDataObject.DUnadvise(dwConnection);
			return true;
		}

		public override bool ComEnumDAdvise(CustomDataObject objDataObject, out IEnumSTATDATA objOutEnumAdvise, out int intOutHResult)
		{
			intOutHResult = m_objComDataObject.EnumDAdvise(out objOutEnumAdvise);
			return true;
		}

		/// <summary>
		/// Advise sinks are disposed before the COM reference is cleared, because each sink's
		/// Dispose unadvises through m_objComDataObject. The COM reference is released only when it
		/// is a runtime callable wrapper.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objAdviseSinks != null)
					{
						m_objAdviseSinks.Dispose();
						m_objAdviseSinks = null;
					}
					if (m_objComDataObject != null && Marshal.IsComObject(m_objComDataObject))
					{
						Marshal.ReleaseComObject(m_objComDataObject);
						m_objComDataObject = null;
					}
				}
			}
			base.Dispose(bIsDisposing: bIsDisposing);
		}
	}
}
