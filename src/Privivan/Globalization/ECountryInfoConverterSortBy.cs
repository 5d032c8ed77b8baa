using System;
namespace Privivan.Globalization
{
	/// <summary>
	/// An enumeration of the means by which a list of <see cref="CountryInfo"/>
	/// items may be sorted.
	/// </summary>
	[Serializable()]
	public enum ECountryInfoConverterSortBy : byte
	{
		/// <summary>
		/// Sorts the country information by <see cref="CountryInfo.DisplayName"/>
		/// value in ascending order (A-Z).
		/// </summary>
		DisplayName					= 0,


		/// <summary>
		/// Sorts the country information by <see cref="CountryInfo.EnglishName"/>
		/// value in ascending order (A-Z).
		/// </summary>
		EnglishName					= 1,


		/// <summary>
		/// Sorts the country information by <see cref="CountryInfo.NativeName"/>
		/// value in ascending order (A-Z).
		/// </summary>
		NativeName					= 2,


		/// <summary>
		/// Sorts the country information by <see cref="CountryInfo.GeoId"/>
		/// value in ascending order (A-Z).
		/// </summary>
		GeoId						= 3,


		/// <summary>
		/// Sorts the country information by <see cref="CountryInfo.Iso3Code"/>
		/// value in ascending order (A-Z).
		/// </summary>
		Iso3Code					= 4,


		/// <summary>
		/// Sorts the country information by <see cref="CountryInfo.Iso2Code"/>
		/// value in ascending order (A-Z).
		/// </summary>
		Iso2Code					= 5
	}
}
