using System;
namespace Privivan.Globalization
{
	/// <summary>
	/// An enumeration of the means by which a list of <see cref="CurrencyInfo"/>
	/// items may be sorted.
	/// </summary>
	[Serializable()]
	public enum ECurrencyInfoConverterSortBy : byte
	{
		/// <summary>
		/// Sorts the currency information by the <see cref="CurrencyInfo.DisplayName"/>
		/// property in ascending order (A-Z).
		/// </summary>
		DisplayName								= 0,


		/// <summary>
		/// Sorts the currency information by the <see cref="CurrencyInfo.EnglishName"/>
		/// property in ascending order (A-Z).
		/// </summary>
		EnglishName								= 1,


		/// <summary>
		/// Sorts the currency information by the <see cref="CurrencyInfo.NativeName"/>
		/// property in ascending order (A-Z).
		/// </summary>
		NativeName								= 2,


		/// <summary>
		/// Sorts the currency information by the <see cref="CurrencyInfo.IsoCurrencySymbol"/>
		/// property in ascending order (A-Z).
		/// </summary>
		IsoCurrencySymbol						= 3,


		/// <summary>
		/// Sorts the currency information by the <see cref="CurrencyInfo.CurrencySymbol"/>
		/// property in ascending order (A-Z).
		/// </summary>
		CurrencySymbol							= 4
	}
}
