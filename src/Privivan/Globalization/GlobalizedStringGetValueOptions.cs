using System;
namespace Privivan.Globalization
{
	/// <summary>
	/// Available options which can be used with some of the <c>GlobalizedString</c> methods.
	/// </summary>
	/// <example>
	/// Example1:
	/// GlobalizedString objString;
	/// objString.GetString("Test String",EGlobalizedStringGetValueOptions.None);
	/// Returns the requested string (the key) even if the string does not exist.
	/// 
	/// Example2:
	/// GlobalizedString objString;
	/// objString.GetString("Test String",EGlobalizedStringGetValueOptions.UseDefaultIfNotExists);
	/// Return the globalized string, but uses the default value if it doesn't exist in the
	/// globalized string table.
	/// 
	/// Example3:
	/// GlobalizedString objString;
	/// objString.GetString("Test String",EGlobalizedStringGetValueOptions.ReturnNullIfNotExists);
	/// Return the globalized string, but uses null if it doesn't exist in the globalized
	/// string table.
	/// </example>
	[Flags]
	[Serializable]
	public enum EGlobalizedStringGetValueOptions : byte
	{
		/// <summary>
		/// Zero means the key itself is returned when the string is missing.
		/// </summary>
		None								= 0,			// Don't do anything special.
		UseDefaultIfNotExists				= 0x01,			// If a default doesn't exist use the string as the default.
		/// <summary>
		/// Takes effect instead of returning the key when a string is missing; meant to be combined
		/// with the other flags.
		/// </summary>
		ReturnNullIfNotExists				= 0x02
	}


	/// <summary>
	/// Available options which can be used with some of the <c>GlobalizedString</c> methods.
	/// </summary>
	/// <example>
	/// GlobalizedString strString;
	/// strString.SetString("test","test",EGlobalizedStringSetValueOptions.CreateValueIfNotExists);
	/// Create a new value for the globalized string with the specified name and default value
	/// if it doesn't already exist.
	/// </example>
	[Flags]
	[Serializable]
	public enum EGlobalizedStringSetValueOptions : byte
	{
		None								= 0,			// Don't do anything special.
		/// <summary>
		/// Without this flag, setting a value that does not exist does not create it.
		/// </summary>
		CreateValueIfNotExists				= 0x01			// Create the value if it doesn't exist.
	}
}
