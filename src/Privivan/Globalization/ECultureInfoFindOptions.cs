using System;
namespace Privivan.Globalization
{
	/// <summary>
	/// Flags representing the means by which a <see cref="CultureInfo"/>
	/// search my be performed by the <see cref="CultureInfoConverter"/>
	/// class.
	/// </summary>
	[Flags()]
	public enum ECultureInfoFindOptions : byte
	{
		/// <summary>Don't do anything if the item isn't found in the collection.</summary>
		None							= 0,


		/// <summary>Search in the <see cref="CultureInfo.Name"/> value of the items in the collection.</summary>
		Name							= 0x01,


		/// <summary>Search in the <see cref="CultureInfo.DisplayName"/> value of the items in the collection.</summary>
		DisplayName						= 0x02,


		/// <summary>Search in the <see cref="CultureInfo.EnglishName"/> value of the items in the collection.</summary>
		EnglishName						= 0x04,


		/// <summary>Search in the <see cref="CultureInfo.NativeName"/> value of the items in the collection.</summary>
		NativeName						= 0x08,


		/// <summary>Search in the <see cref="CultureInfo.TwoLetterISOLanguageName"/> value of the items in the collection.</summary>
		TwoLetterISOLanguageName		= 0x10,


		/// <summary>Search in the <see cref="CultureInfo.ThreeLetterISOLanguageName"/> value of the items in the collection.</summary>
		ThreeLetterISOLanguageName		= 0x20,


		/// <summary>Search in the <see cref="CultureInfo.ThreeLetterWindowsLanguageName"/> value of the items in the collection.</summary>
		ThreeLetterWindowsLanguageName	= 0x40,


		/// <summary>Search in the all of the items in the collection.</summary>
		All								= Name|DisplayName|EnglishName|NativeName|TwoLetterISOLanguageName|ThreeLetterISOLanguageName|ThreeLetterWindowsLanguageName
	}
}
