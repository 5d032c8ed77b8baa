/*
 * Manages one session with the TWAIN data source manager. Every native call goes through Execute
 * with the application identity. A single state field moves from None to DSMOpened on Open, to
 * SourceOpen while a source is open, and back again. Open must come before enumeration, default
 * lookup and opening sources. Close first closes the active source, then the manager, then frees
 * the library. Failed calls query the status to get a condition code for the exception. Data
 * sources fire the four events through the internal Raise methods.
 */
using System;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Ui.Forms.Twain.Api;
using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Implements the manager behind our TWAIN data sources.
	/// </summary>
	public class TwainDataSourceManager: DisposableObject
	{
		#region Fields

		/// <summary>
		/// The application identity is passed as the first argument of every manager call; its Id
		/// starts as IntPtr.Zero.
		/// </summary>
		private TW_IDENTITY			m_objApplicationId;

		/// <summary>
		/// Open, Close and the source open/close methods check and advance this value; the transfer
		/// class checks it for TransferReady.
		/// </summary>
		private TW_State			m_intState;

		/// <summary>
		/// Its handle is sent with both OpenDSM and CloseDSM, so it must stay valid for the whole
		/// session.
		/// </summary>
		private IWin32Window		m_objParentWindow;
		
		/// <summary>
		/// Only one source is tracked at a time; opening another closes this one first.
		/// </summary>
		private TwainDataSource		m_objActiveDataSource;

		#endregion

		#region Events

		[field: NonSerialized]
		public event Privivan.Ui.Forms.TwainDataSourceEventHandler CloseRequest;

		[field: NonSerialized]
		public event Privivan.Ui.Forms.TwainDataSourceEventHandler CloseOk;

		[field: NonSerialized]
		public event Privivan.Ui.Forms.TwainDataSourceEventHandler DeviceEvent;

		[field: NonSerialized]
		public event Privivan.Ui.Forms.TwainDataSourceTransferEventHandler TransferReady;

		#endregion 

		#region Constructors

		/// <summary>
		/// Only builds the identity; nothing is loaded or opened until Open is called.
		/// </summary>
		public TwainDataSourceManager(IWin32Window objParentWindow, TwainType intTwainType)
		{
			if(objParentWindow == null)
			{
				throw new ArgumentNullException("objParentWindow");
			}

			// Get handle of parent window...
			m_objParentWindow	= objParentWindow;

			// Initialize the application identity
			InitializeApplicationId(intTwainType);
		}

		#endregion

		#region Initialization

		private void InitializeApplicationId(TwainType intTwainType)
		{
			m_objApplicationId			= new TW_IDENTITY();
			// Version must exist before MajorVersion and MinorVersion are assigned below, because
			// those setters write into it.
			m_objApplicationId.Version	= new TW_VERSION();

			// These go through the truncating setters: a 40-character company name is kept as its
			// first 34 characters, and null becomes empty.
			Manufacturer	= System.Windows.Forms.Application.CompanyName;
			ProductFamily	= "Assembly";
			ProductName		= System.Windows.Forms.Application.ProductName;
			MajorVersion	= 1;
			MinorVersion	= 0;

			m_objApplicationId.Id				= IntPtr.Zero;
			// The caller's TwainType is cast directly to a data group flag and combined with
			// Control, so the Control group is always advertised.
			m_objApplicationId.SupportedGroups	= (TW_DataGroup)intTwainType | TW_DataGroup.Control;

			m_objApplicationId.Version.Country	= TW_Country.USA;
			m_objApplicationId.Version.Language	= TW_Language.EnglishUS;
			m_objApplicationId.Version.Info		= "Any";

			m_objApplicationId.ProtocolMajor	= TWON_PROTOCOL.Major;
			m_objApplicationId.ProtocolMinor	= TWON_PROTOCOL.Minor;
		}

		/// <summary>
		/// Null becomes empty, and longer text is cut to intMaxLength characters; for example,
		/// ("Scanner", 3) gives "Sca".
		/// </summary>
		private static string GetString(string strSource, int intMaxLength)
		{
			string strResult	= strSource;

			if(strResult == null)
			{
				strResult	= string.Empty;
			}

			if(strResult.Length > intMaxLength)
			{
				strResult	= strResult.Substring(0, intMaxLength);
			}

			return strResult;
		}

		#endregion

		#region Properties

		public string Manufacturer
		{
			get { return m_objApplicationId.Manufacturer; }
			set { SetManufacturer(value); }
		}

		private void SetManufacturer(string value)
		{
			m_objApplicationId.Manufacturer	= GetString(value, 34);
		}

		public string ProductFamily
		{
			get { return m_objApplicationId.ProductFamily; }
			set	{ SetProductFamily(value); }
		}

		private void SetProductFamily(string value)
		{
			m_objApplicationId.ProductFamily	= GetString(value, 34);
		}

		public string ProductName
		{
			get { return m_objApplicationId.ProductName; }
			set	{ SetProductName(value); }
		}

		private void SetProductName(string value)
		{
			m_objApplicationId.ProductName	= GetString(value, 34);
		}

		public short MajorVersion
		{
			get { return m_objApplicationId.Version.MajorNumber; }
			set { m_objApplicationId.Version.MajorNumber = value; }
		}

		public short MinorVersion
		{
			get { return m_objApplicationId.Version.MinorNumber; }
			set { m_objApplicationId.Version.MinorNumber = value; }
		}

		public TwainDataSource ActiveDataSource
		{
			get { return m_objActiveDataSource; }
		}

		public IWin32Window ParentWindow
		{
			get { return m_objParentWindow; }
		}

		#endregion

		#region Internal properties

		internal TW_State State
		{
			get { return m_intState; }
			set { m_intState = value; }
		}

		internal TW_IDENTITY Identity
		{
			get { return m_objApplicationId; }
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Returns the raw return code without interpreting it; each caller decides which codes
		/// count as success.
		/// </summary>
		private TW_ReturnCode Execute<T>(TW_DataGroup intDataGroup, TW_DataArgumentType intArgumentType, TW_Message intMessage, T objData) 
			where T: TW_OBJECT, new()
		{
			return Twain32.DSM_Execute(
				m_objApplicationId, 
				intDataGroup, 
				intArgumentType, intMessage, 
				objData);
		}

		#endregion

		#region Public methods
	
		/// <summary>
		/// If a session is already in any state other than None, it is fully closed first, so
		/// calling Open twice restarts the session. The library is loaded before OpenDSM. On
		/// failure, the method throws and the state is left unchanged.
		/// </summary>
		public void Open()
		{
			if (m_intState != TW_State.None)
			{
				Close();
			}

			Twain32.LoadLibrary();

			// Request transition to the DsmOpen state...
			TW_ReturnCode intReturnCode	= Execute(
				TW_DataGroup.Control,
				TW_DataArgumentType.Parent, 
				TW_Message.OpenDSM, 
				new TW_PARENT(ControlUtility.GetSafeHandle(m_objParentWindow)));

			if(intReturnCode != TW_ReturnCode.Success)
			{
				TW_ConditionCode intConditionCode	= GetConditionCode();

				throw new TwainException(
					"Unable to open the TWAIN Datasource Manager!",
					intReturnCode, 
					intConditionCode);
			}

			m_intState	= TW_State.DSMOpened;
		}

		public void Close()
		{
			if (m_intState != TW_State.None)
			{
				// The state check below expects DSMOpened, so any open source has to be closed
				// first.
				if(m_objActiveDataSource != null)
				{
					m_objActiveDataSource.Close();
					m_objActiveDataSource	= null;
				}

				if (m_objParentWindow == null)
				{
					throw new ApplicationException("Window handle is null!");
				}

				// Sanity check
				if (m_intState != TW_State.DSMOpened) 
				{
					throw new TwainException(
						"Invalid state!\nExpected: '" + TW_State.DSMOpened.ToString() 
						+ "'\nActual: '" + m_intState.ToString() + "'!"
						);
				}

				TW_PARENT objParent	= new TW_PARENT(ControlUtility.GetSafeHandle(m_objParentWindow));

				// Close the datasource manager...
				TW_ReturnCode intCloseCode	= Execute(
					TW_DataGroup.Control,
					TW_DataArgumentType.Parent,
					TW_Message.CloseDSM, 
					objParent);

				// Only Failure is treated as an error here; any other return code continues with
				// the teardown.
				if(intCloseCode == TW_ReturnCode.Failure)
				{
					throw new TwainException("Failed to close the TWAIN ActiveDataSource Manager!");
				}

				// The state passes through LibraryLoaded while the library is freed, and ends at
				// None so that Open can start again.
				m_intState	= TW_State.LibraryLoaded;

				Twain32.FreeLibrary();

				m_intState	= TW_State.None;
			}
		}

		/// <summary>
		/// Requires an open manager and returns the identity that the manager fills in for its
		/// default source.
		/// </summary>
		internal TW_IDENTITY GetDefaultDataSourceId()
		{
			// Sanity check
			if (m_intState != TW_State.DSMOpened) 
			{
				throw new TwainException("Invalid state!\nExpected: '" + TW_State.DSMOpened.ToString() + "'\nActual: '" + m_intState.ToString() + "'!");
			}

			TW_IDENTITY objSourceId	= new TW_IDENTITY();
			objSourceId.Version		= new TW_VERSION();

			TW_ReturnCode intReturnCode	= Execute(
				TW_DataGroup.Control, 
				TW_DataArgumentType.Identity, 
				TW_Message.GetDefault, 
				objSourceId);

			// A LowMemory condition throws and NoDataSource returns null. Any other failure
			// condition throws with its codes, as the identity was not filled.
			if (intReturnCode == TW_ReturnCode.Failure) 
			{
				TW_ConditionCode intConditionCode	= GetConditionCode();

				switch(intConditionCode)
				{
					case TW_ConditionCode.LowMemory:
						throw new TwainLowMemoryException("Low Memory");
					case TW_ConditionCode.NoDataSource:
						return null;
				}

				throw new TwainException(
					"Unable to get the default data source!",
					intReturnCode,
					intConditionCode);
			}
			
			return objSourceId;
		}

		/// <summary>
		/// GetFirst restarts the manager's enumeration and GetNext continues it, so the two must be
		/// called in that order, as in GetDataSources.
		/// </summary>
		private TwainDataSource GetFirstDataSource()
		{
			TW_IDENTITY objSourceId	= new TW_IDENTITY();
			objSourceId.Version		= new TW_VERSION();

			TW_ReturnCode intReturnCode	= Execute(
				TW_DataGroup.Control, 
				TW_DataArgumentType.Identity, 
				TW_Message.GetFirst, 
				objSourceId);

			// EndOfList (no source installed) and NoDataSource end the enumeration with null,
			// LowMemory throws, and any other failure throws with its codes.
			if (intReturnCode == TW_ReturnCode.EndOfList)
			{
				return null;
			}

			if (intReturnCode != TW_ReturnCode.Success)
			{
				TW_ConditionCode intConditionCode	= GetConditionCode();

				switch(intConditionCode) 
				{
					case TW_ConditionCode.LowMemory:
						throw new TwainLowMemoryException("Low memory!");
					case TW_ConditionCode.NoDataSource:
						return null;
				}

				throw new TwainException(
					"Unable to get the first data source!",
					intReturnCode,
					intConditionCode);
			}

			return new TwainDataSource(this, objSourceId);
		}

		private TwainDataSource GetNextDataSource()
		{
			TW_IDENTITY objSourceId	= new TW_IDENTITY();
			objSourceId.Version		= new TW_VERSION();
			
			TW_ReturnCode intReturnCode	= Execute(
				TW_DataGroup.Control,
				TW_DataArgumentType.Identity, 
				TW_Message.GetNext, 
				objSourceId);

			// Failure throws without reading a condition code, EndOfList ends the enumeration, and
			// any other code wraps the identity that was filled in.
			switch(intReturnCode)
			{
				case TW_ReturnCode.Failure:
					throw new TwainLowMemoryException("Failed");
				case TW_ReturnCode.EndOfList:
					return null;
				default:
					return new TwainDataSource(this, objSourceId);
			}
		}

		/// <summary>
		/// A failed status query cannot report its own condition, so it throws with
		/// TW_ConditionCode.Failure.
		/// </summary>
		private TW_STATUS GetStatus()
		{
			TW_STATUS objStatus = new TW_STATUS();
			
			TW_ReturnCode intReturnCode	= Execute(
				TW_DataGroup.Control,
				TW_DataArgumentType.Status, 
				TW_Message.Get, 
				objStatus);

			if (intReturnCode != TW_ReturnCode.Success)
			{
				throw new TwainException("Failed to get the status!", intReturnCode, TW_ConditionCode.Failure);
			}

			return objStatus;
		}

		/// <summary>
		/// Reads the condition of the last manager operation; it is called right after a failed
		/// call.
		/// </summary>
		private TW_ConditionCode GetConditionCode()
		{
			return GetStatus().ConditionCode;
		}

		#region Data sources

		/// <summary>
		/// Every access enumerates the sources again and returns a new collection, which the caller
		/// must dispose.
		/// </summary>
		public TwainDataSourceCollection DataSources
		{
			get { return GetDataSources(); }
		}

		private TwainDataSourceCollection GetDataSources()
		{
			// The temporary list is disposed once its contents have been copied into the array
			// that the collection keeps.
			using(ListBase<TwainDataSource> items = new ListBase<TwainDataSource>())
			{
				for (TwainDataSource objDataSource = GetFirstDataSource();
					objDataSource != null;
					objDataSource = GetNextDataSource())
				{
					items.Add(objDataSource);
				}

				return new TwainDataSourceCollection(this, items.ToArray());
			}
		}

		/// <summary>
		/// The previous source is closed through its own Close. The new source is recorded only
		/// after OpenDS succeeds, so on failure no source is active.
		/// </summary>
		internal void OpenDataSource(TwainDataSource objDataSource)
		{
			if(objDataSource == null)
			{
				throw new ArgumentNullException("objDataSource");
			}

			if(m_objActiveDataSource != null)
			{
				m_objActiveDataSource.Close();
				m_objActiveDataSource	= null;
			}

			OpenDataSource(objDataSource.Identity);

			m_objActiveDataSource	= objDataSource;
		}

		private void OpenDataSource(TW_IDENTITY objSourceId)
		{
			if(objSourceId == null)
			{
				throw new ArgumentNullException("objSourceId");
			}

			// The identity is validated before the state is checked, so a bad identity fails
			// whatever the state is.
			objSourceId.Validate();
			
			if (m_intState != TW_State.DSMOpened)
			{
				throw new TwainException("Invalid state!\nExpected: '" + TW_State.DSMOpened.ToString() + "'\nActual: '" + m_intState.ToString() + "'!");
			}

			// Request transition to DsmSourceOpen...
			TW_ReturnCode intReturnCode	= Execute(
				TW_DataGroup.Control,
				TW_DataArgumentType.Identity,
				TW_Message.OpenDS, 
				objSourceId);

			if(intReturnCode != TW_ReturnCode.Success)
			{
				TW_ConditionCode intConditionCode	= GetConditionCode();

				throw new TwainException(
					"Unable to open the ActiveDataSource!",
					intReturnCode,
					intConditionCode);
			}

			m_intState	= TW_State.SourceOpen;
		}

		internal void CloseDataSource(TwainDataSource objDataSource)
		{
			if(objDataSource == null)
			{
				throw new ArgumentNullException("objDataSource");
			}

			// This compares references, so only the exact active object is accepted, unlike the Id
			// matching used in the collection.
			if(objDataSource != m_objActiveDataSource)
			{
				throw new ArgumentException("Unexpected datasource!");
			}

			CloseDataSource(objDataSource.Identity);

			// Cleared only after a successful close; if CloseDS fails, the source stays active.
			m_objActiveDataSource	= null;
		}

		private void CloseDataSource(TW_IDENTITY objSourceId)
		{
			if(objSourceId == null)
			{
				throw new ArgumentNullException("objSourceId");
			}

			objSourceId.Validate();

			if (m_intState != TW_State.SourceOpen)
			{
				throw new TwainException("Invalid state!\nExpected: '" + TW_State.SourceOpen.ToString() + "'\nActual: '" + m_intState.ToString() + "'!");
			}

			// Request transition back to DsmOpen...
			TW_ReturnCode intReturnCode	= Execute(
				TW_DataGroup.Control, 
				TW_DataArgumentType.Identity, 
				TW_Message.CloseDS, 
				objSourceId);

			if(intReturnCode != TW_ReturnCode.Success)
			{
				TW_ConditionCode intConditionCode	= GetConditionCode();

				throw new TwainException(
					"Unable to close the ActiveDataSource!",
					intReturnCode, 
					intConditionCode);
			}

			m_intState	= TW_State.DSMOpened;
		}

		/// <summary>
		/// Shows the manager's source selection dialog. Any non-Success return, for whatever
		/// reason, yields null; otherwise the chosen identity is wrapped.
		/// </summary>
		public TwainDataSource OpenSelectSourceDialog()
		{
			TW_IDENTITY objSourceId	= new TW_IDENTITY();
			objSourceId.Version		= new TW_VERSION();

			TW_ReturnCode intReturnCode = Execute(TW_DataGroup.Control, TW_DataArgumentType.Identity, TW_Message.UserSelect, objSourceId);
			if (intReturnCode != TW_ReturnCode.Success)
			{
				return null;
			}

			return new TwainDataSource(this, objSourceId);
		}
		#endregion

		#endregion
 
		#region Event Handlers

		/// <summary>
		/// These methods are internal so that data sources can fire manager-level events; the
		/// protected virtual On methods let subclasses intercept them.
		/// </summary>
		internal void RaiseOnTransferReady(TwainDataSourceTransferEventArgs e)
		{   
			OnTransferReady(e);
		}

		protected virtual void OnTransferReady(TwainDataSourceTransferEventArgs e)
		{   
			if(TransferReady != null) 
			{
				TransferReady(this, e);
			}
		}

		internal void RaiseOnCloseRequest(TwainDataSourceEventArgs e)
		{   
			OnCloseRequest(e);
		}

		protected virtual void OnCloseRequest(TwainDataSourceEventArgs e)
		{
			if (CloseRequest != null) 
			{
				CloseRequest(this, e);
			}
		}

		internal void RaiseOnCloseOk(TwainDataSourceEventArgs e)
		{
			OnCloseOk(e);
		}

		protected virtual void OnCloseOk(TwainDataSourceEventArgs e)
		{
			if (CloseOk != null) 
			{
				CloseOk(this, e);
			}
		}

		internal void RaiseOnDeviceEvent(TwainDataSourceEventArgs e)
		{   
			OnDeviceEvent(e);
		}

		protected virtual void OnDeviceEvent(TwainDataSourceEventArgs e)
		{   
			if (DeviceEvent != null) 
			{
				DeviceEvent(this, e);
			}
		}

		#endregion

		#region DisposableObject members

		/// <summary>
		/// Releases the underlying resources.
		/// </summary>
		/// <param name="bIsDisposing">Flags disposing state.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
				if(bIsDisposing)
				{
					// Close releases the source, the manager and the library before the identity
					// is disposed.
					Close();

					// The application identity is kept across Close, so that Open can start a
					// new session with it; only disposing the manager releases it.
					if(m_objApplicationId != null)
					{
						m_objApplicationId.Dispose();
						m_objApplicationId	= null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
    }
}
