/*
 * Stores data for a custom data object inside the process and serves it to managed callers and to
 * COM IDataObject-style callers. Entries are kept per clipboard format name in arrays with the
 * newest entry first, and every lookup resolves through the same TryGetEntry rules. The COM
 * methods turn FORMATETC.cfFormat into a format name with DataFormats and search in Remote scope.
 * SetDataInternal adds entries under m_objDataLock and raises OnDataChanged. The per-format
 * LocalDataChangedListener objects, registered through ComDAdvise, push the current data to
 * IAdviseSink connections when they are invoked or primed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows.Forms;
using Privivan.Collections;
using DataFormats = System.Windows.Forms.DataFormats;
using Privivan.Runtime;
using Privivan.Windows.Win32;
using System.Security;
using System.Runtime.ExceptionServices;

namespace Privivan.Ui.Forms
{
	public sealed class LocalDataStore : DataStore
	{
		public LocalDataStore(ECustomDataObjectSource intSource) :
			base(intSource)
		{
		}

		/// <summary>
		/// ComDAdvise and ComDUnadvise cast listeners back to LocalDataChangedListener, so every
		/// listener this store creates must be of that type.
		/// </summary>
		protected override DataChangedListener CreateDataChangedListenerInstance(CustomDataObject objDataObject, string strFormat)
		{
			return new LocalDataChangedListener(objDataObject, this, strFormat);
		}

		public override bool IsLocal
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Async enabling is reference-counted, so each EnableAsync needs a matching DisableAsync.
		/// IsAsyncEnabled stays true while the counter is above zero. The return value is whatever
		/// SafeCounter reports.
		/// </summary>
		public override int EnableAsync()
		{
			return SafeCounter.Increment(ref m_intEnableAsyncRefCount);
		}

		public override int DisableAsync()
		{
			return SafeCounter.Decrement(ref m_intEnableAsyncRefCount);
		}

		/// <summary>
		/// The answer depends on the calling thread rather than the store: it is true only when the
		/// querying thread is in the MTA, so two threads can get different results.
		/// </summary>
		public override bool SupportsRemoteAsyncOperation
		{
			get
			{
				return Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA;
			}
		}

		public override bool IsAsyncEnabled
		{
			get
			{
				return SafeCounter.Get(ref m_intEnableAsyncRefCount) > 0;
			}
		}

		/// <summary>
		/// Calls can nest. IsInRemoteAsyncOperation stays true until every
		/// StartRemoteAsyncOperation has been matched by an EndRemoteAsyncOperation.
		/// </summary>
		public override int StartRemoteAsyncOperation()
		{
			return SafeCounter.Increment(ref m_intAsyncOperationRefCount);
		}

		public override int EndRemoteAsyncOperation()
		{
			return SafeCounter.Decrement(ref m_intAsyncOperationRefCount);
		}

		public override bool IsInRemoteAsyncOperation
		{
			get
			{
				return SafeCounter.Get(ref m_intAsyncOperationRefCount) > 0;
			}
		}

		/// <summary>
		/// Produces one FORMATETC for each entry whose scope overlaps intAnyScope, so a format with
		/// several entries (different aspects or indices, or repeated sets) appears more than once.
		/// The list is built under the lock and returned as a separate object. When nothing is
		/// stored, the result is empty rather than null.
		/// </summary>
		public override IList<FORMATETC> GetFormats(CustomDataObject objDataObject, ECustomDataObjectScope intAnyScope)
		{
			lock(m_objDataLock)
			{
				List<FORMATETC> olstFormats = new List<FORMATETC>();
				if(m_objData != null)
				{
					foreach(KeyValuePair<string, LocalDataStoreEntry[]> objKeyValuePair in m_objData)
					{
						LocalDataStoreEntry[] arrEntries = objKeyValuePair.Value;
						if(arrEntries != null)
						{
							for(int i = 0; i < arrEntries.Length; i++)
							{
								LocalDataStoreEntry objEntry = arrEntries[i];
								// Scopes are flags and any shared bit counts, so an entry stored
								// with All scope matches a request for Remote.
								if((objEntry.Scope & intAnyScope) != 0)
								{
									string strFormat = objKeyValuePair.Key;
									DataObjectFormatSerializer objSerializer = objEntry.Serializer;
									FORMATETC objFormat = new FORMATETC
									{
										cfFormat = (short)DataFormats.GetFormat(strFormat).Id,
										dwAspect = objEntry.Aspect,
										lindex = objEntry.Index,
										tymed = objEntry.SupportedMediumTypes,
										ptd = IntPtr.Zero
									};
									olstFormats.Add(objFormat);
								}
							}
						}
					}
				}
				return olstFormats;
			}
		}

		/// <summary>
		/// Returns the first entry yielded by GetEntries that was not stored through ComSetData,
		/// has a non-empty format and whose serializer is TSerializer or derives from it. Across
		/// formats, "first" follows the dictionary's enumeration order.
		/// </summary>
		public bool TryGetEntryBySerializer<TSerializer>(ECustomDataObjectScope intAnyScope,
			DVASPECT intAspect, int intIndex, out LocalDataStoreEntry objOutEntry) where TSerializer : DataObjectFormatSerializer
		{
			foreach(LocalDataStoreEntry objEntry in GetEntries(intAnyScope, intAspect, intIndex))
			{
				if(!objEntry.IsComSetData &&
					!String.IsNullOrEmpty(objEntry.Format) &&
					objEntry.Serializer is TSerializer)
				{
					objOutEntry = objEntry;
					return true;
				}
			}
			objOutEntry = null;
			return false;
		}

		/// <summary>
		/// This is an iterator, so the lock is taken on the first MoveNext and held while the
		/// caller works on each yielded entry, until enumeration ends or the enumerator is
		/// disposed. Other threads trying to read or set data block during that time. At most one
		/// entry is yielded per format.
		/// </summary>
		public IEnumerable<LocalDataStoreEntry> GetEntries(ECustomDataObjectScope intAnyScope, DVASPECT intAspect, int intIndex)
		{
			lock(m_objDataLock)
			{
				if(m_objData != null)
				{
					foreach(KeyValuePair<string, LocalDataStoreEntry[]> objKeyValuePair in m_objData)
					{
						LocalDataStoreEntry[] arrEntries = objKeyValuePair.Value;
						if(arrEntries != null)
						{
							LocalDataStoreEntry objDefaultEntry = null;
							bool bWasEntryFound = false;
							for(int i = 0; i < arrEntries.Length; i++)
							{
								LocalDataStoreEntry objEntry = arrEntries[i];
								if((objEntry.Scope & intAnyScope) != 0)
								{
									// An exact aspect match (and index match, or any index when
									// intIndex is -1) wins at once. Otherwise the first (newest)
									// content/index-0 entry in scope is remembered as a fallback.
									if(intAspect == objEntry.Aspect)
									{
										// An index of -1 acts as a wildcard and matches an entry
										// with any index.
										if(intIndex == -1 || intIndex == objEntry.Index)
										{
											bWasEntryFound = true;
											yield return objEntry;
											// After an exact match the rest of this format's array
											// is skipped, so older entries for the same format are
											// never yielded.
											break;
										}
									}
									if(objDefaultEntry == null && objEntry.Aspect == DVASPECT.DVASPECT_CONTENT && objEntry.Index == 0)
									{
										objDefaultEntry = objEntry;
									}
								}
							}
							// The fallback is used only when no exact match exists. For example, a
							// request for DVASPECT_THUMBNAIL against a format holding only a
							// content/index-0 entry yields that content entry.
							if(objDefaultEntry != null && !bWasEntryFound)
							{
								yield return objDefaultEntry;
							}
							objDefaultEntry = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Lets the listener, which knows only its format name, look up an entry by numeric id
		/// through the same name-based rules.
		/// </summary>
		private bool TryGetEntryInternal(int intFormatId, ECustomDataObjectScope intAnyScope, DVASPECT intAspect, int intIndex, out LocalDataStoreEntry objOutEntry)
		{
			string strFormat = DataFormats.GetFormat(intFormatId).Name;
			return TryGetEntry(strFormat, intAnyScope, intAspect, intIndex, out objOutEntry);
		}

		/// <summary>
		/// Because SetDataInternal prepends, the scan sees the newest entries first. For example,
		/// with entries [X: Local scope, content, index 0; Y: All scope, content, index 0] and a
		/// Remote request, X fails the scope test and Y is returned as the exact match.
		/// </summary>
		public bool TryGetEntry(string strFormat, ECustomDataObjectScope intAnyScope,
			DVASPECT intAspect, int intIndex, out LocalDataStoreEntry objOutEntry)
		{
			objOutEntry = null;
			lock(m_objDataLock)
			{
				if(m_objData != null && m_objData.TryGetValue(strFormat, out LocalDataStoreEntry[] arrEntries) && arrEntries != null)
				{
					LocalDataStoreEntry objDefaultEntry = null;
					for(int i = 0; i < arrEntries.Length; i++)
					{
						LocalDataStoreEntry objEntry = arrEntries[i];
						if((objEntry.Scope & intAnyScope) != 0)
						{
							if(intAspect == objEntry.Aspect)
							{
								if(intIndex == -1 || intIndex == objEntry.Index)
								{
									objOutEntry = objEntry;
									return true;
								}
							}
							if(objDefaultEntry == null && objEntry.Aspect == DVASPECT.DVASPECT_CONTENT && objEntry.Index == 0)
							{
								objDefaultEntry = objEntry;
							}
						}
					}
					// With no exact match, the first (newest) content/index-0 entry acts as the
					// default for any requested aspect and index.
					if(objDefaultEntry != null)
					{
						objOutEntry = objDefaultEntry;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Presence means TryGetEntry resolves an entry, so the content/index-0 fallback also
		/// answers for other indices. A request for index 3 when only index 0 is stored fails the
		/// exact match but returns true through the fallback.
		/// </summary>
		public override bool GetDataPresent(CustomDataObject objDataObject, string strFormat, int intIndex, 
			ECustomDataObjectScope intAnyScope, TYMED intAnyMediumTypes)
		{
			return GetDataPresentInternal(objDataObject, strFormat, intAnyScope, intAnyMediumTypes, DVASPECT.DVASPECT_CONTENT, intIndex);
		}

		private bool GetDataPresentInternal(CustomDataObject objDataObject, string strFormat, 
			ECustomDataObjectScope intAnyScope, TYMED intAnyMediumTypes, DVASPECT intAspect, int intIndex)
		{
			return TryGetEntry(strFormat, intAnyScope, intAspect, intIndex, out LocalDataStoreEntry objEntry);
		}

		public override bool TryGetData(CustomDataObject objDataObject, string strFormat, int intIndex, 
			DataObjectFormatSerializer objSerializer, ECustomDataObjectScope intAnyScope, out object objOutData)
		{
			return TryGetDataInternal(objDataObject, strFormat, objSerializer, intAnyScope, DVASPECT.DVASPECT_CONTENT, intIndex, out objOutData);
		}

		/// <summary>
		/// Data stored as an STGMEDIUM (from ComSetData) is decoded by the caller's serializer, and
		/// a failed decode returns false. Any other data is returned as stored. In both cases
		/// InitializeTryGetData may replace objOutData through its ref parameter.
		/// </summary>
		private bool TryGetDataInternal(CustomDataObject objDataObject, string strFormat, 
			DataObjectFormatSerializer objSerializer, ECustomDataObjectScope intAnyScope, DVASPECT intAspect, int intIndex, out object objOutData)
		{
			objOutData = null;
			if(TryGetEntry(strFormat, intAnyScope, intAspect, intIndex, out LocalDataStoreEntry objEntry))
			{
				object objData = objEntry.Data;
				if(objData is STGMEDIUM)
				{
					STGMEDIUM objStorageMedium = (STGMEDIUM)objData;
					if(objSerializer.TryReadDataFromStorageMedium(objDataObject, this, objStorageMedium, strFormat, intIndex, out objOutData))
					{
						objSerializer.InitializeTryGetData(objDataObject, this, strFormat, intIndex, ref objOutData);
						return true;
					}
				}
				else
				{
					objOutData = objEntry.Data;
					// The exact runtime types are compared, so a serializer derived from the
					// stored one still counts as different. The data is then initialized by the
					// serializer that stored it.
					if(objSerializer.GetType() != objEntry.Serializer.GetType())
					{
						objSerializer = objEntry.Serializer;
					}
					objSerializer.InitializeTryGetData(objDataObject, this, strFormat, intIndex, ref objOutData);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks every entry of the format, whatever its scope, aspect or index. It returns true
		/// as soon as any entry's serializer supports the medium type in the given mode, and false
		/// when the format is absent.
		/// </summary>
		private bool SupportsMediumTypeInternal(CustomDataObject objDataObject, string strFormat, int intIndex,
			TYMED intMediumType, EDataObjectFormatSerializerMode intMode)
		{
			lock(m_objDataLock)
			{
				if(m_objData != null && m_objData.TryGetValue(strFormat, out LocalDataStoreEntry[] arrEntries) && arrEntries != null)
				{
					for(int i = 0; i < arrEntries.Length; i++)
					{
						DataObjectFormatSerializer objSerializer = arrEntries[i].Serializer;
						if(objSerializer != null && 
							objSerializer.SupportsMediumType(this, strFormat, intIndex, intMediumType, intMode))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Holds one advise registration: the FORMATETC, flags and sink passed to ComDAdvise
		/// together with the connection id issued for them. None of these can change after
		/// construction.
		/// </summary>
		private sealed class AdviseEntry
		{
			public AdviseEntry(int intConnectionId, FORMATETC objFormatEtc, ADVF intAdviseFlags, IAdviseSink objSink)
			{
				FormatEtc = objFormatEtc;
				AdviseFlags = intAdviseFlags;
				Sink = objSink;
				ConnectionId = intConnectionId;
			}

			public FORMATETC FormatEtc
			{
				get;
				private set;
			}

			public ADVF AdviseFlags
			{
				get;
				private set;
			}

			public IAdviseSink Sink
			{
				get;
				private set;
			}

			public int ConnectionId
			{
				get;
				private set;
			}
		}

		/// <summary>
		/// The boolean result means the call was handled, and the COM outcome travels in
		/// intOutHResult. Flags other than NODATA, PRIMEFIRST and ONLYONCE are refused without
		/// creating a connection. Connection ids are pre-incremented, so the first one issued is 1.
		/// They are not recycled.
		/// </summary>
		public override bool ComDAdvise(CustomDataObject objDataObject, [In] ref FORMATETC objInFormatEtc, ADVF intAdviseFlags,
			IAdviseSink objAdviseSink, out int intOutConnectionId, out int intOutHResult)
		{
			if((intAdviseFlags & ~(ADVF.ADVF_NODATA | ADVF.ADVF_PRIMEFIRST | ADVF.ADVF_ONLYONCE)) != 0)
			{
				intOutConnectionId = 0;
				intOutHResult = NativeMethods.OLE_E_ADVISENOTSUPPORTED;
				return true;
			}
			string strFormat = DataFormats.GetFormat(objInFormatEtc.cfFormat).Name;
			LocalDataChangedListener objListener = (LocalDataChangedListener)GetCreateDataChangedListener(objDataObject, strFormat);
			intOutConnectionId = ++m_intComNextAdvisoryConnectionId;
			objListener.AddConnection(intOutConnectionId, objInFormatEtc, intAdviseFlags, objAdviseSink);
			// PRIMEFIRST sends the current data to this new connection only. If ONLYONCE is also
			// set, OnComDataChanged removes the connection after that send. When no matching entry
			// exists, nothing is sent and nothing is removed.
			if((intAdviseFlags & ADVF.ADVF_PRIMEFIRST) == ADVF.ADVF_PRIMEFIRST)
			{
				objListener.OnComDataChanged(objDataObject, new int[]
				{
					intOutConnectionId
				});
			}
			intOutHResult = NativeMethods.S_OK;
			return true;
		}

		/// <summary>
		/// Searches every listener for the id. A listener whose last connection is removed, and
		/// whose base also reports empty, is dropped for its format. Returns false when no listener
		/// holds the id.
		/// </summary>
		public override bool ComDUnadvise(CustomDataObject objDataObject, int intConnectionId)
		{
			foreach(LocalDataChangedListener objListener in GetDataChangedListeners())
			{
				if(objListener.ContainsConnection(intConnectionId))
				{
					objListener.RemoveConnection(intConnectionId);
					if(objListener.IsEmpty)
					{
						RemoveDataChangedListener(objDataObject, objListener.Format);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Passing true asks the serializer to allocate the medium itself. ComGetDataHere passes
		/// false so the serializer writes into the medium the caller supplied.
		/// </summary>
		public override bool ComGetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, out STGMEDIUM objOutStorageMedium)
		{
			objOutStorageMedium = new STGMEDIUM();
			return TryWriteDataToStorageMediumInternal(objDataObject, ref objInFormatEtc, ref objOutStorageMedium, true);
		}

		public override bool ComGetDataHere(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium)
		{
			return TryWriteDataToStorageMediumInternal(objDataObject, ref objInFormatEtc, ref objInOutStorageMedium, false);
		}

		/// <summary>
		/// The checks run in order: format 0, then presence in Remote scope, then the aspect, then
		/// medium support in WriteComData mode. Every outcome is reported through intOutHResult
		/// with a return value of true.
		/// </summary>
		public override bool ComQueryGetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, out int intOutHResult)
		{
			if(objInFormatEtc.cfFormat == (short)0)
			{
				intOutHResult = NativeMethods.S_FALSE;
				return true;
			}
			string strFormat = DataFormats.GetFormat(objInFormatEtc.cfFormat).Name;
			if(!GetDataPresent(objDataObject, strFormat, objInFormatEtc.lindex, ECustomDataObjectScope.Remote, objInFormatEtc.tymed))
			{
				intOutHResult = unchecked((int)0x80040064);
				return true;
			}
			// The presence check above always looked up the content aspect, so a non-content
			// request reaches this test even when an entry exists only for the content aspect.
			if(objInFormatEtc.dwAspect == DVASPECT.DVASPECT_CONTENT)
			{
				if(!SupportsMediumTypeInternal(objDataObject, strFormat, objInFormatEtc.lindex, objInFormatEtc.tymed,
					EDataObjectFormatSerializerMode.WriteComData))
				{
					intOutHResult = NativeMethods.DV_E_TYMED;
					return true;
				}
				intOutHResult = NativeMethods.S_OK;
				return true;
			}
			intOutHResult = unchecked((int)0x8004006B);
			return true;
		}

		/// <summary>
		/// When bRelease is false the caller keeps ownership of its medium, so a copy is stored;
		/// otherwise the caller's medium itself is taken. The entry uses the storage-medium
		/// serializer with All scope and the requested aspect and index, and it is marked as
		/// COM-set. If storing throws, the taken or copied medium is released before the exception
		/// is rethrown.
		/// </summary>
		public override bool ComSetData(CustomDataObject objDataObject, ref FORMATETC objInFormatEtc, ref STGMEDIUM objInStorageMedium, bool bRelease)
		{
			string strFormat = DataFormats.GetFormat(objInFormatEtc.cfFormat).Name;
			STGMEDIUM objStolenStorageMedium = objInStorageMedium;
			if(!bRelease)
			{
				objStolenStorageMedium = NativeMethods.CopyStgMedium(ref objInStorageMedium);
			}
			try
			{
				SetDataInternal(objDataObject, strFormat, objInFormatEtc.cfFormat, objStolenStorageMedium, StorageMediumDataObjectFormatSerializer.Default, true, 
					ECustomDataObjectScope.All, objInFormatEtc.dwAspect, objInFormatEtc.lindex, true);
			}
			catch(Exception e)
			{
				NativeMethods.ReleaseStgMedium(ref objStolenStorageMedium);
				throw ExceptionUtility.PreserveStackTrace(e);
			}
			return true;
		}

		/// <summary>
		/// Looks up a Remote-scope entry for the requested aspect and index, then intersects the
		/// requested tymed with the entry's supported types. For example, a request for
		/// HGLOBAL|ISTREAM against an entry supporting HGLOBAL narrows to HGLOBAL. The narrowed
		/// value is written back to both the FORMATETC and the medium before the serializer runs.
		/// With no overlap, the method returns false.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		internal bool TryWriteDataToStorageMediumInternal(CustomDataObject objDataObject, ref FORMATETC objInOutFormatEtc, ref STGMEDIUM objInOutStorageMedium, bool bAllocateNew)
		{
			string strFormat = DataFormats.GetFormat(objInOutFormatEtc.cfFormat).Name;
			if(TryGetEntry(strFormat, ECustomDataObjectScope.Remote, objInOutFormatEtc.dwAspect, objInOutFormatEtc.lindex, out LocalDataStoreEntry objEntry))
			{
				TYMED intMediumType = objInOutFormatEtc.tymed & objEntry.SupportedMediumTypes;
				if(intMediumType != 0)
				{
					objInOutFormatEtc.tymed = intMediumType;
					objInOutStorageMedium.tymed = intMediumType;
					object objData = objEntry.Data;
					DataObjectFormatSerializer objSerializer = objEntry.Serializer;
					// Writing happens under a lock on the data object. The advise path in
					// LocalDataChangedListener takes the same lock for its writes.
					lock(objDataObject)
					{
						return objSerializer.TryWriteDataToStorageMedium(objDataObject, this, objInOutFormatEtc, ref objInOutStorageMedium, strFormat, objData, bAllocateNew);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Managed sets always store the content aspect at index 0, so these entries also serve as
		/// the fallback for requests with other aspects or indices.
		/// </summary>
		public override bool SetData(CustomDataObject objDataObject, string strFormat, int intFormatId, object objData,
			DataObjectFormatSerializer objSerializer, bool bShouldDispose, ECustomDataObjectScope intScope)
		{
			return SetDataInternal(objDataObject, strFormat, intFormatId, objData, objSerializer, bShouldDispose, intScope, DVASPECT.DVASPECT_CONTENT, 0, false);
		}

		/// <summary>
		/// The dictionary is created on first use. For STGMEDIUM data, the supported medium types
		/// are that medium's own tymed; for other data they come from the serializer in
		/// WriteComData mode. Earlier entries are kept rather than disposed, so each set grows the
		/// format's array by one. OnDataChanged is raised while m_objDataLock is still held.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		private bool SetDataInternal(CustomDataObject objDataObject, string strFormat, int intFormatId, object objData,
			DataObjectFormatSerializer objSerializer, bool bShouldDispose, ECustomDataObjectScope intScope, DVASPECT intAspect, int intIndex, bool bIsComSetData)
		{
			lock(m_objDataLock)
			{
				if(m_objData == null)
				{
					m_objData = new Dictionary<string, LocalDataStoreEntry[]>();
				}
				TYMED intSupportedMediumTypes = TYMED.TYMED_NULL;
				if(objData is STGMEDIUM)
				{
					STGMEDIUM objStorageMedium = (STGMEDIUM)objData;
					intSupportedMediumTypes = objStorageMedium.tymed;
				}
				else
				{
					intSupportedMediumTypes = objSerializer.GetSupportedMediumTypes(this, strFormat, intIndex, EDataObjectFormatSerializerMode.WriteComData);
				}
				LocalDataStoreEntry objEntry = new LocalDataStoreEntry(strFormat, intFormatId, objData, objSerializer, intSupportedMediumTypes, bShouldDispose, intScope, 
					intAspect, intIndex, bIsComSetData);
				if(m_objData.TryGetValue(strFormat, out LocalDataStoreEntry[] arrEntries))
				{
					LocalDataStoreEntry[] arrNewEntries = new LocalDataStoreEntry[arrEntries.Length + 1];
					// Copying at offset 1 leaves slot 0 free for the new entry, so storing C over
					// [B, A] gives [C, B, A].
					arrEntries.CopyTo(arrNewEntries, 1);
					arrEntries = arrNewEntries;
					arrEntries[0] = objEntry;
					m_objData[strFormat] = arrEntries;
					OnDataChanged(objDataObject, ECustomDataObjectChangedType.Changed, strFormat);
				}
				else
				{
					arrEntries = new LocalDataStoreEntry[1];
					arrEntries[0] = objEntry;
					m_objData.Add(strFormat, arrEntries);
					OnDataChanged(objDataObject, ECustomDataObjectChangedType.Inserted, strFormat);
				}
			}
			return true;
		}

		/// <summary>
		/// Adds COM advise connections, keyed by connection id, to the base per-format listener. It
		/// holds its store so that it can fetch the current entry when notifying sinks.
		/// </summary>
		private sealed class LocalDataChangedListener : DataChangedListener
		{
			public LocalDataChangedListener(CustomDataObject objDataObject, LocalDataStore objStore, string strFormat) :
				base(objDataObject, strFormat)
			{
				m_objStore = objStore;
			}

			/// <summary>
			/// Dictionary.Add throws on a duplicate id. The ids issued by ComDAdvise increase on
			/// every call, so each one is new.
			/// </summary>
			public void AddConnection(int intConnectionId, FORMATETC objFormatEtc, ADVF intAdviseFlags, IAdviseSink objSink)
			{
				if(m_objConnections == null)
				{
					m_objConnections = new Dictionary<int, AdviseEntry>();
				}
				AdviseEntry objEntry = new AdviseEntry(intConnectionId, objFormatEtc, intAdviseFlags, objSink);
				m_objConnections.Add(intConnectionId, objEntry);
			}

			public bool ContainsConnection(int intConnectionId)
			{
				return m_objConnections != null && m_objConnections.ContainsKey(intConnectionId);
			}

			public bool RemoveConnection(int intConnectionId)
			{
				if(m_objConnections != null && m_objConnections.ContainsKey(intConnectionId))
				{
					m_objConnections.Remove(intConnectionId);
					return true;
				}
				return false;
			}

			/// <summary>
			/// A listener counts as empty only when the base listener is empty and no advise
			/// connections remain. ComDUnadvise relies on this to decide when to drop the listener.
			/// </summary>
			public override bool IsEmpty
			{
				get
				{
					if(!base.IsEmpty)
					{
						return false;
					}
					return m_objConnections == null || 
						!(m_objConnections.Count > 0);
				}
			}

			/// <summary>
			/// The keys are copied to an array first because OnComDataChanged may remove ONLYONCE
			/// connections from the dictionary while it walks the ids.
			/// </summary>
			public override void Invoke(CustomDataObject objDataObject, ECustomDataObjectChangedType intChangedType)
			{
				base.Invoke(objDataObject, intChangedType);				
				if(m_objConnections != null && m_objConnections.Count > 0)
				{
					int[] arrConnectionIds = DictionaryUtility.ToArray(m_objConnections.Keys);
					if(arrConnectionIds != null && arrConnectionIds.Length > 0)
					{
						OnComDataChanged(objDataObject, arrConnectionIds);
					}
				}
			}

			/// <summary>
			/// Looks up the format's Remote-scope content entry with a wildcard index. A connection
			/// is notified only when its advised format id and aspect match that entry. NODATA
			/// sinks get an empty medium, and stored STGMEDIUM data is passed as is while the entry
			/// keeps ownership. Any other data is written into a new medium that is released after
			/// the sink returns.
			/// </summary>
			public void OnComDataChanged(CustomDataObject objDataObject, IList<int> objConnectionIds)
			{
				if(m_objConnections != null && objConnectionIds.Count > 0 && m_objStore != null)
				{
					int intFormatId = DataFormats.GetFormat(Format).Id;
					if(m_objStore.TryGetEntryInternal(intFormatId, ECustomDataObjectScope.Remote, DVASPECT.DVASPECT_CONTENT, -1, out LocalDataStoreEntry objEntry))
					{
						for(int i = 0; i < objConnectionIds.Count; i++)
						{
							int intConnectionId = objConnectionIds[i];
							if(m_objConnections.TryGetValue(intConnectionId, out AdviseEntry objAdviseEntry))
							{
								FORMATETC objFormat = objAdviseEntry.FormatEtc;
								// FormatId is the id recorded when the entry was stored, which
								// SetData takes from its caller. An advised cfFormat that differs
								// from it is skipped.
								if(objFormat.cfFormat == (short)objEntry.FormatId && objFormat.dwAspect == objEntry.Aspect)
								{
									if((objAdviseEntry.AdviseFlags & ADVF.ADVF_NODATA) == ADVF.ADVF_NODATA)
									{
										STGMEDIUM objNoStorageMedium = new STGMEDIUM();
										objAdviseEntry.Sink.OnDataChange(ref objFormat, ref objNoStorageMedium);
									}
									else
									{
										object objData = objEntry.Data;
										if(objData is STGMEDIUM)
										{
											STGMEDIUM objStorageMedium = (STGMEDIUM)objData;
											objAdviseEntry.Sink.OnDataChange(ref objFormat, ref objStorageMedium);
										}
										else
										{
											STGMEDIUM objAdvisedStorageMedium = new STGMEDIUM();
											try
											{
												DataObjectFormatSerializer objSerializer = objEntry.Serializer;
												lock(objDataObject)
												{
													if(objSerializer.TryWriteDataToStorageMedium(objDataObject, m_objStore, objFormat, ref objAdvisedStorageMedium, objEntry.Format, objEntry.Data, true))
													{
														objAdviseEntry.Sink.OnDataChange(ref objFormat, ref objAdvisedStorageMedium);																																		
													}
												}
											}
											finally
											{
												NativeMethods.ReleaseStgMedium(ref objAdvisedStorageMedium);
											}
										}
									}
								}
								// ONLYONCE connections are removed after their turn even when the
								// format or aspect did not match and nothing was sent.
								if((objAdviseEntry.AdviseFlags & ADVF.ADVF_ONLYONCE) == ADVF.ADVF_ONLYONCE)
								{
									m_objConnections.Remove(intConnectionId);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Drops the store and connection references. The sinks themselves are not called or
			/// released here.
			/// </summary>
			protected override void Dispose(bool bIsDisposing)
			{
				if(!IsDisposed)
				{
					if(bIsDisposing)
					{
						m_objStore = null;
						m_objConnections = null;
					}
				}
				base.Dispose(bIsDisposing);
			}

			private LocalDataStore m_objStore;
			private Dictionary<int, AdviseEntry> m_objConnections;
		}

		/// <summary>
		/// Disposes every entry of every format, including older entries that newer ones have
		/// superseded, then discards the dictionary.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if(!IsDisposed)
			{
				if(bIsDisposing)
				{
					lock(m_objDataLock)
					{
						if(m_objData != null)
						{
							foreach(KeyValuePair<string, LocalDataStoreEntry[]> objKeyValuePair in m_objData)
							{
								LocalDataStoreEntry[] arrEntries = objKeyValuePair.Value;
								if(arrEntries != null)
								{
									for(int i = 0; i < arrEntries.Length; i++)
									{
										arrEntries[i].Dispose();
									}
								}
							}
							m_objData.Clear();
							m_objData = null;
						}
					}
				}
			}
			base.Dispose(bIsDisposing);
		}

		/// <summary>
		/// Maps each format name to its entries, newest first. It is null until the first set and
		/// again after disposal.
		/// </summary>
		private Dictionary<string, LocalDataStoreEntry[]> m_objData;
		private readonly object m_objDataLock = new object();
		/// <summary>
		/// Holds the last connection id issued; it is 0 before any advise.
		/// </summary>
		private int m_intComNextAdvisoryConnectionId;
		private int m_intEnableAsyncRefCount;
		private int m_intAsyncOperationRefCount;
	}

	/// <summary>
	/// Holds one stored value with its serializer and the scope, aspect, index and medium types
	/// used to match requests. Its fields are set once in the constructor and cleared only on
	/// disposal.
	/// </summary>
	[DebuggerDisplay("{GetType().Name}, Format = {Format}, Scope = {Scope}, Serializer = {Serializer.GetType().Name}, SupportedMediumTypes = {SupportedMediumTypes}, Aspect = {Aspect}, Index = {Index}")]
    public sealed class LocalDataStoreEntry : Privivan.DisposableObject
	{
		public LocalDataStoreEntry(string strFormat, int intFormatId, object objData, DataObjectFormatSerializer objSerializer,
			TYMED intSupportedMediumTypes, bool bShouldDispose, ECustomDataObjectScope intScope, DVASPECT intAspect, int intIndex, bool bIsComSetData)
		{
			m_strFormat = strFormat;
			m_intFormatId = intFormatId;
			m_objData = objData;
			m_objSerializer = objSerializer;
			m_bShouldDispose = bShouldDispose;
			m_intSupportedMediumTypes = intSupportedMediumTypes;
			m_intScope = intScope;
			m_intAspect = intAspect;
			m_intIndex = intIndex;
			m_bIsComSetData = bIsComSetData;
		}

		public string Format
		{
			get
			{
				return m_strFormat;
			}
		}

		public int FormatId
		{
			get
			{
				return m_intFormatId;
			}
		}

		public object Data
		{
			get
			{
				return m_objData;
			}
		}

		public bool ShouldDispose
		{
			get
			{
				return m_bShouldDispose;
			}
		}

		public ECustomDataObjectScope Scope
		{
			get
			{
				return m_intScope;
			}
		}

		public DataObjectFormatSerializer Serializer
		{
			get
			{
				return m_objSerializer;
			}
		}

		public TYMED SupportedMediumTypes
		{
			get
			{
				return m_intSupportedMediumTypes;
			}
		}

		public DVASPECT Aspect
		{
			get
			{
				return m_intAspect;
			}
		}

		public int Index
		{
			get
			{
				return m_intIndex;
			}
		}

		public bool IsComSetData
		{
			get
			{
				return m_bIsComSetData;
			}
		}

		/// <summary>
		/// IDisposable data is disposed only when ShouldDispose is set. STGMEDIUM data, which is a
		/// struct and not IDisposable, is always released whatever that flag says. The references
		/// are then dropped.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if(!IsDisposed)
			{
				if(bIsDisposing)
				{
					object objData = m_objData;
					if(objData != null)
					{
						IDisposable objDisposable = objData as IDisposable;
						if(objDisposable != null)
						{
							if(m_bShouldDispose)
							{
								objDisposable.Dispose();
							}
						}
						else if(objData is STGMEDIUM)
						{
							STGMEDIUM objStorageMedium = (STGMEDIUM)objData;
							NativeMethods.ReleaseStgMedium(ref objStorageMedium);
						}
						m_objData = null;
					}
					m_strFormat = null;
					m_objSerializer = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		private string m_strFormat;
		private int m_intFormatId;
		private object m_objData;
		private DataObjectFormatSerializer m_objSerializer;
		private bool m_bShouldDispose;
		private ECustomDataObjectScope m_intScope;
		private TYMED m_intSupportedMediumTypes;
		private DVASPECT m_intAspect = DVASPECT.DVASPECT_CONTENT;
		private int m_intIndex = -1;
		private bool m_bIsComSetData;		
	}
}
