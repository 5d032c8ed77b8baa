/*
 * Wraps a device setup class identified by a GUID and lazily asks SetupAPI for its name,
 * description and icon, caching each value on first access. The name and description use a
 * two-call pattern: a call with a zero-sized buffer reports the required size, then a second call
 * fills a buffer of that size. Device enumeration builds an information set of the devices present
 * in the class and releases it in a finally block whenever the handle is valid. Dispose releases
 * the cached icon and clears the cached strings, then defers to the base class.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Privivan.Windows.Win32;

namespace Privivan.Io
{
	/// <summary>
	/// Represents a device setup class on the local system.
	/// </summary>
	public class DeviceSetupClass : DeviceClass
	{
		#region Member Variables

		/// <summary>
		/// Null means the value has not been fetched yet; each getter fills its field on the first
		/// call and returns the cached value after that.
		/// </summary>
		private string	m_strName				= null;
		private string	m_strDescription		= null;
		private Icon	m_objClassIcon			= null;

		#endregion

		#region Constructors/Destructor

		public DeviceSetupClass(System.Guid guidClassGuid) : base(guidClassGuid)
		{
		}

		#endregion

		#region Properties

		public string Name {
			get {
				return GetDeviceClassName();
			}
		}

		private string GetDeviceClassName()
		{
			if(m_strName == null) {
				StringBuilder	objClassName	= new StringBuilder(string.Empty);
				uint			unRequiredSize	= 0;

				// With zero capacity, the first call only asks for the size;
				// ERROR_INSUFFICIENT_BUFFER is the expected failure, and any other error is
				// thrown.
				objClassName.Capacity = 0;

				// Copied into a local because the API takes the GUID by reference.
				System.Guid guid = ClassGuid;

				int nError;

				if(NativeMethods.SetupDiClassNameFromGuid(ref guid, objClassName, unRequiredSize, out unRequiredSize) == false) {
					nError = Marshal.GetLastWin32Error();
					
					if(nError != NativeMethods.ERROR_INSUFFICIENT_BUFFER)
						throw new Win32Exception(nError);
				}

				// Sizing the builder to the reported count lets the second call fill it; if that
				// call fails, the last Win32 error is thrown.
				objClassName.Capacity = (int)unRequiredSize;

				if(NativeMethods.SetupDiClassNameFromGuid(ref guid, objClassName, unRequiredSize, out unRequiredSize) == false)
					throw new Win32Exception(Marshal.GetLastWin32Error());

				m_strName = objClassName.ToString();
			}

			return m_strName;
		}

		public string Description {
			get {
				return GetDeviceClassDescription();
			}
		}

		private string GetDeviceClassDescription()
		{
			if(m_strDescription == null) {
				StringBuilder	objClassDescription	= new StringBuilder(string.Empty);
				uint			unRequiredSize		= 0;

				// Same size-then-fill sequence as the name lookup.
				objClassDescription.Capacity = 0;

				System.Guid guid = ClassGuid;

				int nError;

				if(NativeMethods.SetupDiGetClassDescription(ref guid, objClassDescription, unRequiredSize, out unRequiredSize) == false) {
					nError = Marshal.GetLastWin32Error();
					
					if(nError != NativeMethods.ERROR_INSUFFICIENT_BUFFER)
						throw new Win32Exception(nError);
				}

				objClassDescription.Capacity = (int)unRequiredSize;

				if(NativeMethods.SetupDiGetClassDescription(ref guid, objClassDescription, unRequiredSize, out unRequiredSize) == false)
					throw new Win32Exception(Marshal.GetLastWin32Error());

				m_strDescription = objClassDescription.ToString();
			}

			return m_strDescription;
		}

		public Icon Icon {
			get {
				return GetClassIcon();
			}
		}

		private Icon GetClassIcon()
		{
			if(m_objClassIcon == null) {
				System.IntPtr hIconHandle = System.IntPtr.Zero;
				int nIconIndex;

				System.Guid guid = ClassGuid;
			
				if(NativeMethods.SetupDiLoadClassIcon(ref guid, out hIconHandle, out nIconIndex) == false)
					throw new Win32Exception(Marshal.GetLastWin32Error());

				// The wrapped icon is cached here and disposed in Dispose.
				m_objClassIcon = Icon.FromHandle(hIconHandle);
			}

			return m_objClassIcon;
		}

		#endregion

		#region Methods

		public override DeviceCollection GetDevices()
		{
			DeviceCollection objDevices = new DeviceCollection();

			System.IntPtr hDeviceInfoSet = System.IntPtr.Zero;

            System.Guid guid = ClassGuid;

			try {
				// DIGCF_PRESENT limits the set to devices of this class that are currently
				// present.
				hDeviceInfoSet = NativeMethods.SetupDiGetClassDevs(ref guid, System.IntPtr.Zero, System.IntPtr.Zero, NativeMethods.ClassDevsFlags.DIGCF_PRESENT);
				
				if(hDeviceInfoSet == NativeMethods.INVALID_HANDLE_VALUE)
					throw new Win32Exception(Marshal.GetLastWin32Error());

				NativeMethods.SP_DEVINFO_DATA objDeviceInfoData = new NativeMethods.SP_DEVINFO_DATA();

				// SetupAPI requires cbSize to hold the structure's marshalled size before
				// enumeration.
				objDeviceInfoData.cbSize = Marshal.SizeOf(objDeviceInfoData);
				
				for(uint unDeviceIndex = 0 ; NativeMethods.SetupDiEnumDeviceInfo(hDeviceInfoSet, unDeviceIndex, objDeviceInfoData) ; unDeviceIndex++) {
				}
			}
			finally {
				// Zero means the set was never created, so a valid handle is destroyed even when
				// an exception is thrown after it was obtained.
				if(hDeviceInfoSet != System.IntPtr.Zero && hDeviceInfoSet != NativeMethods.INVALID_HANDLE_VALUE)
					NativeMethods.SetupDiDestroyDeviceInfoList(hDeviceInfoSet);
			}

			return objDevices;
		}

        #endregion

        #region IDisposable Interface

        protected override void Dispose(bool bIsDisposing)
		{
			// The IsDisposed check keeps a repeated Dispose from disposing the icon twice, while
			// base.Dispose is still called each time.
			if(IsDisposed == false) {
				if(bIsDisposing) {
					// Dispose all managed resources
					if(m_objClassIcon != null) {
						m_objClassIcon.Dispose();
						m_objClassIcon = null;
					}

					m_strName				= null;
					m_strDescription		= null;
				}
			}

			// Let the base class clean up its resources
			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
