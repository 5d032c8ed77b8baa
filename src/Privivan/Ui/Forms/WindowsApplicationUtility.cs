using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Privivan.Drawing;
using Privivan.Globalization;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Start and end of a Windows Forms program, its icon, error dialogs, and the per-user settings
	/// it keeps in the registry under Software\Company\Product.
	/// </summary>
	public static class WindowsApplicationUtility
	{
		#region Fields

		private static readonly object s_objLock = new object();
		private static bool s_bIsInitialized;
		private static Icon s_objApplicationIcon;

		#endregion

		#region Events

		/// <summary>
		/// Raised once by <see cref="Uninitialize"/>, when the program ends.
		/// </summary>
		public static event Action<EventArgs> Shutdown;

		#endregion

		#region Initialize / Uninitialize

		/// <summary>
		/// The UI culture the program's resources are loaded in: the user interface language of the
		/// operating system.
		/// </summary>
		public static CultureInfo DefaultUICulture
		{
			get { return CultureInfo.InstalledUICulture; }
		}

		/// <summary>
		/// Turns on visual styles and routes unhandled interface-thread exceptions to an error
		/// dialog. Must run before the first window is created: returns false, after showing why,
		/// when that is no longer possible. A second call does nothing and returns true.
		/// </summary>
		public static bool Initialize()
		{
			lock (s_objLock)
			{
				if (s_bIsInitialized)
				{
					return true;
				}
				try
				{
					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(false);
					Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				}
				catch (InvalidOperationException objException)
				{
					ShowExceptionDialog(null, objException);
					return false;
				}
				Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
				s_bIsInitialized = true;
				return true;
			}
		}

		/// <summary>
		/// Raises <see cref="Shutdown"/> once and drops its handlers; runs whether or not
		/// <see cref="Initialize"/> succeeded.
		/// </summary>
		public static void Uninitialize()
		{
			Action<EventArgs> objShutdown;
			lock (s_objLock)
			{
				if (s_bIsInitialized)
				{
					Application.ThreadException -= new ThreadExceptionEventHandler(Application_ThreadException);
					s_bIsInitialized = false;
				}
				objShutdown = Shutdown;
				Shutdown = null;
			}
			if (objShutdown != null)
			{
				objShutdown(EventArgs.Empty);
			}
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ShowExceptionDialog(Form.ActiveForm, e.Exception, "Unhandled Error - " + ApplicationUtility.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#endregion

		#region Icon

		/// <summary>
		/// Gives the form the icon of the program's executable, read once.
		/// </summary>
		public static void SetApplicationIcon(this Form objForm)
		{
			lock (s_objLock)
			{
				if (s_objApplicationIcon == null)
				{
					s_objApplicationIcon = ApplicationUtility.ApplicationIcon;
				}
			}
			objForm.Icon = s_objApplicationIcon;
		}

		#endregion

		#region Exception dialogs

		public static DialogResult ShowExceptionDialog(IWin32Window objOwner, Exception objException)
		{
			return ShowExceptionDialog(objOwner, objException, ApplicationUtility.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Shows the exception's message, and those of its inner exceptions, in a message box.
		/// </summary>
		public static DialogResult ShowExceptionDialog(IWin32Window objOwner, Exception objException, string strCaption, MessageBoxButtons intButtons, MessageBoxIcon intIcon)
		{
			string strText = objException.Message;
			for (Exception objInner = objException.InnerException; objInner != null; objInner = objInner.InnerException)
			{
				strText += Environment.NewLine + objInner.Message;
			}
			if (objOwner != null)
			{
				return MessageBox.Show(objOwner, strText, strCaption, intButtons, intIcon);
			}
			return MessageBox.Show(strText, strCaption, intButtons, intIcon);
		}

		#endregion

		#region Registry

		/// <summary>
		/// The program's key under the current user: Software\Company\Product.
		/// </summary>
		public static string UserRegistryKeyPath
		{
			get { return @"Software\" + ApplicationUtility.CompanyName + @"\" + ApplicationUtility.ProductName; }
		}

		/// <summary>
		/// Reads a value written by <see cref="SetUserRegistryValue{T}"/>; the default when it is
		/// missing or does not convert to T.
		/// </summary>
		public static T GetUserRegistryValue<T>(string strName, T objDefaultValue)
		{
			string strValue = GetUserRegistryString(strName);
			if (strValue != null)
			{
				TypeConverter objConverter = TypeDescriptor.GetConverter(typeof(T));
				try
				{
					return (T)objConverter.ConvertFromInvariantString(strValue);
				}
				catch (Exception objException) when (objException is FormatException || objException is NotSupportedException || objException is ArgumentException)
				{
					return objDefaultValue;
				}
			}
			return objDefaultValue;
		}

		/// <summary>
		/// Stores the value as its invariant string.
		/// </summary>
		public static void SetUserRegistryValue<T>(string strName, T objValue)
		{
			TypeConverter objConverter = TypeDescriptor.GetConverter(typeof(T));
			SetUserRegistryString(strName, objConverter.ConvertToInvariantString(objValue));
		}

		public static void SaveDisplayUnitToRegistry(IScaleUnitManager objScaleUnitManager, string strName)
		{
			SetUserRegistryString(strName, objScaleUnitManager.DisplayUnit.ToString());
		}

		/// <summary>
		/// Applies the stored unit only when it is one of the manager's supported units.
		/// </summary>
		public static void LoadDisplayUnitFromRegistry(IScaleUnitManager objScaleUnitManager, string strName)
		{
			string strValue = GetUserRegistryString(strName);
			EScaleUnit intUnit;
			if (strValue != null && Enum.TryParse(strValue, out intUnit) && objScaleUnitManager.SupportedUnits.Contains(intUnit))
			{
				objScaleUnitManager.DisplayUnit = intUnit;
			}
		}

		public static void SaveCurrentCultureToRegistry(ICultureManager objCultureManager, string strName)
		{
			SaveCultureToRegistry(objCultureManager.CurrentCulture, strName);
		}

		/// <summary>
		/// Applies the stored culture only when it is one of the manager's supported cultures.
		/// </summary>
		public static void LoadCurrentCultureFromRegistry(ICultureManager objCultureManager, string strName)
		{
			CultureInfo objCulture;
			if (TryLoadCultureFromRegistry(objCultureManager.SupportedCultures, strName, out objCulture))
			{
				objCultureManager.CurrentCulture = objCulture;
			}
		}

		public static void SaveCultureToRegistry(CultureInfo objCulture, string strName)
		{
			SetUserRegistryString(strName, objCulture.Name);
		}

		/// <summary>
		/// True when a culture name is stored and names one of the given cultures.
		/// </summary>
		public static bool TryLoadCultureFromRegistry(CultureInfoCollection colCultures, string strName, out CultureInfo objOutCulture)
		{
			string strValue = GetUserRegistryString(strName);
			if (strValue != null)
			{
				return colCultures.TryGetItem(strValue, ECultureInfoFindOptions.Name, out objOutCulture);
			}
			objOutCulture = null;
			return false;
		}

		private static string GetUserRegistryString(string strName)
		{
			using (RegistryKey objKey = Registry.CurrentUser.OpenSubKey(UserRegistryKeyPath, false))
			{
				if (objKey != null)
				{
					return objKey.GetValue(strName) as string;
				}
			}
			return null;
		}

		private static void SetUserRegistryString(string strName, string strValue)
		{
			using (RegistryKey objKey = Registry.CurrentUser.CreateSubKey(UserRegistryKeyPath))
			{
				objKey.SetValue(strName, strValue, RegistryValueKind.String);
			}
		}

		#endregion
	}
}
