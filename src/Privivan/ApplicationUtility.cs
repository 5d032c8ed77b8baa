using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Privivan
{
	/// <summary>
	/// Static helpers that read metadata of the entry assembly; most members call
	/// Assembly.GetEntryAssembly(), so they need a managed entry assembly.
	/// </summary>
	public static class ApplicationUtility
	{
		public const EVersionStringOptions DefaultVersionStringOptions = EVersionStringOptions.Revision;

		/// <summary>
		/// The CommandLineToArgvW-function parses a Unicode command-line 
		/// string and returns an array of pointers to the command-line 
		/// arguments, along with a count of such arguments, in a way that is 
		/// similar to the standard C run-time argv and argc values.
		/// 
		/// If the function succeeds, the return value is an array of pointers 
		/// to the individual strings in the command line. The first member of 
		/// the array points to the name of the executable file, and 
		/// subsequent array members point to the command-line arguments. 
		/// Currently, the application must call the LocalFree function to 
		/// free the memorny after it is finished with the return value. 
		/// 
		/// If the function fails, the return value is NULL
		/// </summary>
		[DllImport("shell32.dll", SetLastError = true, EntryPoint = "CommandLineToArgvW")]
		static extern IntPtr _CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

		/// <summary>
		/// Parses the given command line and arranges it into command-line arguments 
		/// compatible with those parsed into an application's Main method.
		/// </summary>
		/// <remarks>
		/// If the file name of the profile contains a whitespace character, the array returned by this method
		/// will have just a single element which is the concatenation of all elements splitted by 
		/// 	<see cref="Environment.CommandLine">Environment.CommandLine</see>.
		/// Background: Applications built by using the Application Framework will be able to handle such situations.
		/// </remarks>
		/// <global-doc-group name="Main Group for parsing and interpreting command-line"/>
		public static string[] ParseCommandLine(string strCommandLine)
		{
			// Null, empty or all-whitespace input yields an empty array instead of calling into
			// shell32.
			if (String.IsNullOrWhiteSpace(strCommandLine))
			{
				return new string[0];
			}

			IntPtr ptrPntrToArgs = IntPtr.Zero;
			int intNrOfArgs = 0;
			string[] result = null;

			try
			{
				// The returned block holds intNrOfArgs pointers, each pointing to a
				// null-terminated UTF-16 string.
				ptrPntrToArgs = _CommandLineToArgvW(strCommandLine, out intNrOfArgs);

				if (ptrPntrToArgs == IntPtr.Zero)
				{
					// Win32Exception with no arguments picks up the last Win32 error, which
					// SetLastError = true on the import preserves.
					throw new Win32Exception();
				}

				result = new string[intNrOfArgs];

				for (int i = 0; i < result.Length; i++)
				{
					// Each pointer is IntPtr.Size wide, so the offset of entry i is i * 4 in a
					// 32-bit process and i * 8 in a 64-bit one.
					IntPtr ptrPntrToArg = Marshal.ReadIntPtr(ptrPntrToArgs, i * IntPtr.Size);
					result[i] = Marshal.PtrToStringUni(ptrPntrToArg);
				}

				// Leading tokens are joined with single spaces until the joined text names an
				// existing file, so an unquoted path that contains spaces becomes one element
				// again.
				if (result.Length > 0)
				{
					StringBuilder objSb = new StringBuilder();
					int intNextIndex = 0;

					for (; intNextIndex < result.Length; intNextIndex++)
					{
						if (objSb.Length > 0)
						{
							objSb.Append(" ");
						}
						objSb.Append(result[intNextIndex]);

						if (File.Exists(objSb.ToString()))
						{
							break;
						}
					}

					// If no prefix names an existing file, the split from CommandLineToArgvW is
					// returned unchanged.
					if (intNextIndex >= result.Length)
					{
						return result;
					}

					// Example: tokens {"C:\My", "App.exe", "/x"} where "C:\My App.exe" exists
					// stops at index 1, giving 3 - 1 = 2 elements, {"C:\My App.exe", "/x"}.
					string[] newResult = new string[result.Length - intNextIndex];
					newResult[0] = objSb.ToString();
					Array.Copy(result, intNextIndex + 1, newResult, 1, result.Length - intNextIndex - 1);
					return newResult;
				}
				return result;
			}
			finally
			{
				// This runs on every path, including the early returns and the exception, and it
				// also runs when the pointer is IntPtr.Zero.
				Marshal.FreeHGlobal(ptrPntrToArgs);
				ptrPntrToArgs = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Only the first matching attribute counts, even though AllowMultiple lets several be
		/// declared; returns null when there is none.
		/// </summary>
		public static string GetEmailAddressDisplayName<TEmailAddressUrlAttribute>(Assembly objAssembly)
			where TEmailAddressUrlAttribute : EmailAddressAttribute
		{
			// With inherit set to false, only attributes declared directly on the assembly are
			// returned.
			TEmailAddressUrlAttribute[] objAttributes = (TEmailAddressUrlAttribute[])objAssembly.GetCustomAttributes(typeof(TEmailAddressUrlAttribute), false);
			if (objAttributes != null && objAttributes.Length > 0)
			{
				return (objAttributes[0]).DisplayName;
			}
			return null;
		}

		public static string GetEmailAddress<TEmailAddressUrlAttribute>(Assembly objAssembly)
			where TEmailAddressUrlAttribute : EmailAddressAttribute
		{
			TEmailAddressUrlAttribute[] objAttributes = (TEmailAddressUrlAttribute[])objAssembly.GetCustomAttributes(typeof(TEmailAddressUrlAttribute), false);
			if (objAttributes != null && objAttributes.Length > 0)
			{
				return objAttributes[0].EmailAddress;
			}
			return null;
		}


		public static string SupportEmailAddressDisplayName
		{
			get
			{
				return GetEmailAddressDisplayName<SupportEmailAddressAttribute>(Assembly.GetEntryAssembly());
			}
		}

		public static string SupportEmailAddress
		{
			get
			{
				return GetEmailAddress<SupportEmailAddressAttribute>(Assembly.GetEntryAssembly());
			}
		}


		public static string GetWebsiteDisplayName<TWebsiteUrlAttribute>(Assembly objAssembly)
			where TWebsiteUrlAttribute : WebsiteUrlAttribute
		{
			TWebsiteUrlAttribute[] objAttributes = (TWebsiteUrlAttribute[])objAssembly.GetCustomAttributes(typeof(TWebsiteUrlAttribute), false);
			if (objAttributes != null && objAttributes.Length > 0)
			{
				return (objAttributes[0]).DisplayName;
			}
			return null;
		}

		public static string GetWebsiteUrl<TWebsiteUrlAttribute>(Assembly objAssembly)
			where TWebsiteUrlAttribute : WebsiteUrlAttribute
		{
			TWebsiteUrlAttribute[] objAttributes = (TWebsiteUrlAttribute[])objAssembly.GetCustomAttributes(typeof(TWebsiteUrlAttribute), false);
			if (objAttributes != null && objAttributes.Length > 0)
			{
				return objAttributes[0].Url;
			}
			return null;
		}


		public static string CompanyWebsiteDisplayName
		{
			get
			{
				return GetWebsiteDisplayName<CompanyWebsiteUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}

		public static string CompanyWebsiteUrl
		{
			get
			{
				return GetWebsiteUrl<CompanyWebsiteUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}


		public static string ProductWebsiteDisplayName
		{
			get
			{
				return GetWebsiteDisplayName<ProductWebsiteUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}

		public static string ProductWebsiteUrl
		{
			get
			{
				return GetWebsiteUrl<ProductWebsiteUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}


		public static string SupportWebsiteDisplayName
		{
			get
			{
				return GetWebsiteDisplayName<SupportWebsiteUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}

		public static string SupportWebsiteUrl
		{
			get
			{
				return GetWebsiteUrl<SupportWebsiteUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}


		public static string CompanyFacebookPageDisplayName
		{
			get
			{
				return GetWebsiteDisplayName<CompanyFacebookPageUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}

		public static string CompanyFacebookPageUrl
		{
			get
			{
				return GetWebsiteUrl<CompanyFacebookPageUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}


		public static string ProductFacebookPageDisplayName
		{
			get
			{
				return GetWebsiteDisplayName<ProductFacebookPageUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}

		public static string ProductFacebookPageUrl
		{
			get
			{
				return GetWebsiteUrl<ProductFacebookPageUrlAttribute>(Assembly.GetEntryAssembly());
			}
		}


		/// <summary>
		/// Registers a shutdown callback in case the application domain is being shut-down regularly.
		/// </summary>
		/// <remarks>
		/// Hint: wrap your anonymous method into a Control.Invoke-call in case your are not sure
		/// if this is going to be executed within the GUI-thread (or you are in a WinService).
		/// </remarks>
		public static void RegisterShutdown(MethodInvoker objCallback)
		{
			AppDomain objCurrent = AppDomain.CurrentDomain;

			EventHandler objHandler = null;
			// The handler is assigned after its declaration so the delegate can refer to itself
			// when unsubscribing.
			objHandler = delegate(object sender, EventArgs e)
			{
				// The handler detaches from both events first, so the callback runs at most once
				// even if ProcessExit and DomainUnload are both raised.
				objCurrent.ProcessExit -= objHandler;
				objCurrent.DomainUnload -= objHandler;

				if (objCallback != null)
				{
					objCallback();
				}
			};

			objCurrent.ProcessExit += objHandler;
			objCurrent.DomainUnload += objHandler;
		}


		private static Guid? s_guidApplicationId = null;

		/// <summary>
		/// Gets a GUID which identifies the current running application instance (process).
		/// </summary>
		public static Guid ApplicationId
		{
			get
			{
				// There is no lock, so two threads that read this at the same time can each create
				// and return a different GUID.
				if (s_guidApplicationId.HasValue == false)
				{
					s_guidApplicationId = Guid.NewGuid();
				}
				return s_guidApplicationId.Value;
			}
		}


		public static bool IsEntryAssembly
		{
			get
			{
				// GetCallingAssembly is only reliable when the getter is not inlined into its
				// caller.
				return Assembly.GetCallingAssembly() == Assembly.GetEntryAssembly();
			}
		}


		public static string Title
		{
			get
			{
				object[] objTitles = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if (objTitles.Length > 0)
				{
					AssemblyTitleAttribute objTitle = (AssemblyTitleAttribute)objTitles[0];
					if (!string.IsNullOrEmpty(objTitle.Title))
					{
						return objTitle.Title;
					}
				}

				// This falls back to the file name of the CodeBase URI without its extension.
				return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().CodeBase);
			}
		}


		public static string GetVersion(EVersionStringOptions intOptions)
		{
			return GetVersion(Assembly.GetEntryAssembly(), intOptions);
		}
		
		public static string GetVersion(Assembly objAssembly, EVersionStringOptions intOptions)
		{
			// The extension in VersionUtility formats the version. Version components that are not
			// set are -1 and are skipped.
			return objAssembly.GetName().Version.ToString(intOptions);
		}

		/// <summary>
		/// Gets the specified version string of the entry assembly.
		/// </summary>
		/// <seealso cref="DefaultVersionStringOptions"/>
		public static string Version
		{
			get
			{
				return GetVersion(Assembly.GetEntryAssembly(), DefaultVersionStringOptions);
			}
		}


		public static string FileVersion
		{
			get
			{
				object[] objVersions = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
				if (objVersions.Length == 0)
				{
					// An empty string is returned rather than null when the attribute is missing.
					return "";
				}
				else
				{
					return ((AssemblyFileVersionAttribute)objVersions[0]).Version.ToString();
				}
			}
		}


		public static string Build
		{
			get
			{
				return Assembly.GetEntryAssembly().GetName().Version.Build.ToString();
			}
		}


		public static string Description
		{
			get
			{
				object[] objDescriptions = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
				if (objDescriptions.Length == 0)
				{
					return "";
				}
				else
				{
					return ((AssemblyDescriptionAttribute)objDescriptions[0]).Description;
				}
			}
		}

		/// <summary>
		/// Serializes the lazy caches of ProductName, CompanyName and ProductVersion.
		/// </summary>
		private static readonly object s_objLock = new object();

		private static Type GetAppMainType(Assembly objAssembly)
		{
			// EntryPoint is null for a library assembly, in which case this line throws.
			return objAssembly.EntryPoint.ReflectedType;
		}

		private static FileVersionInfo GetFileInfo(Assembly objAssembly)
		{
			Type objMainType = GetAppMainType(objAssembly);
			if (objMainType != null)
			{
				return FileVersionInfo.GetVersionInfo(objMainType.Module.FullyQualifiedName);
			}
			// This line is reached only when the entry point has no reflected type.
			return FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
		}

		/// <summary>
		/// For entry assemblies this can be controlled via the <see cref="AssemblyProductAttribute"/> in the file "AssemblyInfo.cs".
		/// </summary>
		public static string GetProductName(Assembly objAssembly)
		{
			string strValue = null;
			AssemblyProductAttribute[] objProductAttributes = (AssemblyProductAttribute[])objAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			if (objProductAttributes != null && objProductAttributes.Length > 0)
			{
				strValue = objProductAttributes[0].Product;
			}

			// Fallback order: the product attribute, then the file version resource, then the last
			// namespace segment of the Main type (e.g. "A.B.Tool" gives "Tool"), then the type
			// name.
			if (string.IsNullOrWhiteSpace(strValue))
			{
				FileVersionInfo objFileVersionInfo = GetFileInfo(objAssembly);
				if (objFileVersionInfo != null)
				{
					strValue = objFileVersionInfo.ProductName;
					if (!string.IsNullOrWhiteSpace(strValue))
					{
						return strValue.Trim();
					}
				}

				Type objMainType = GetAppMainType(objAssembly);
				if (objMainType != null)
				{
					string strNamespace = objMainType.Namespace;
					if (!string.IsNullOrEmpty(strNamespace))
					{
						int intPos = strNamespace.LastIndexOf(".");
						// A trailing dot, as in "A.", fails this check and the whole namespace is
						// returned.
						if (intPos >= 0 && intPos < strNamespace.Length - 1)
						{
							return strNamespace.Substring(intPos + 1);
						}
						else
						{
							return strNamespace;
						}
					}
					else
					{
						return objMainType.Name;
					}
				}
			}

			return strValue;
		}

		public static string ProductName
		{
			get
			{
				lock (s_objLock)
				{
					// Empty results are not cached, so the lookup is repeated on every call until
					// it returns a non-empty value.
					if (String.IsNullOrEmpty(s_strProductName))
					{
						s_strProductName = ApplicationUtility.GetProductName(Assembly.GetEntryAssembly());
					}
					return s_strProductName;
				}
			}
		}
		private static string s_strProductName = null;

		public static string GetCompanyName(Assembly objAssembly)
		{
			string strValue = null;
			AssemblyCompanyAttribute[] objCompanyAttributes = (AssemblyCompanyAttribute[])objAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
			if (objCompanyAttributes != null && objCompanyAttributes.Length > 0)
			{
				strValue = objCompanyAttributes[0].Company;
			}
			if (String.IsNullOrWhiteSpace(strValue))
			{
				FileVersionInfo objFileVersionInfo = GetFileInfo(objAssembly);
				if (objFileVersionInfo != null)
				{
					strValue = objFileVersionInfo.CompanyName;
					if (!string.IsNullOrWhiteSpace(strValue))
					{
						return strValue.Trim();
					}
				}
				// With no company attribute or file company name, the product name is used
				// instead.
				return ApplicationUtility.GetProductName(objAssembly);
			}
			return strValue;
		}

		public static string CompanyName
		{
			get
			{
				lock (s_objLock)
				{
					if (String.IsNullOrEmpty(s_strCompanyName))
					{
						s_strCompanyName = ApplicationUtility.GetCompanyName(Assembly.GetEntryAssembly());
					}
					return s_strCompanyName;
				}
			}
		}
		private static string s_strCompanyName = null;

		public static string GetProductVersion(Assembly objAssembly)
		{
			string strValue = null;
			AssemblyVersionAttribute[] objVersionAttributes = (AssemblyVersionAttribute[])objAssembly.GetCustomAttributes(typeof(AssemblyVersionAttribute), false);
			if (objVersionAttributes != null && objVersionAttributes.Length > 0)
			{
				strValue = objVersionAttributes[0].Version;
			}
			if (String.IsNullOrWhiteSpace(strValue))
			{
				FileVersionInfo objFileVersionInfo = GetFileInfo(objAssembly);
				if (objFileVersionInfo != null)
				{
					strValue = objFileVersionInfo.ProductVersion;
					if (!string.IsNullOrWhiteSpace(strValue))
					{
						return strValue.Trim();
					}
				}

				return "1.0.0.0";
			}
			return strValue;
		}

		public static string ProductVersion
		{
			get
			{
				lock (s_objLock)
				{
					if (String.IsNullOrEmpty(s_strProductVersion))
					{
						s_strProductVersion = ApplicationUtility.GetProductVersion(Assembly.GetEntryAssembly());
					}
					return s_strProductVersion;
				}
			}
		}
		private static string s_strProductVersion = null;


		public static string Copyright
		{
			get
			{
				object[] objCopyrights = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				if (objCopyrights.Length == 0)
				{
					return "";
				}
				else
				{
					return ((AssemblyCopyrightAttribute)objCopyrights[0]).Copyright;
				}
			}
		}


		/// <summary>
		/// Extracts the default application icon.
		/// </summary>
		/// <includecode />
		public static Icon ApplicationIcon
		{
			get
			{
				// The icon is taken from the executable's file, not from the entry assembly.
				return Icon.ExtractAssociatedIcon(Application.ExecutablePath);
			}
		}
	}
}
