using System;

namespace Privivan.Calendar
{
	/// <summary>
	/// An error that occurs when parsing a duration string.
	/// </summary>
	[Serializable]
	public enum EDurationParseError : ushort
	{
		/// <summary>
		/// No error.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// Duration string is in an invalid format.
		/// </summary>
		Format = 1,
		
		/// <summary>
		/// Duration value is too large.
		/// </summary>
		Overflow = 2,														
		
		/// <summary>
		/// Time unit is missing or invalid.
		/// </summary>
		TimeUnit = 3,														
		
		/// <summary>
		/// Duration value is missing or invalid.
		/// </summary>
		Value = 4,															

		/// <summary>
		/// Reports a null input. A serialized enum keeps its number, so existing values stay fixed
		/// and new codes go after 5.
		/// </summary>
		ArgumentNull = 5									
	}
}
