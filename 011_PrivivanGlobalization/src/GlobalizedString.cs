using System.Collections.Generic;

namespace Privivan.Globalization
{
	/// <summary>
	/// General globalized string.
	/// </summary>
	public interface IGlobalizedString
	{
		/// <summary>
		/// A list of globalized text strings.
		/// </summary>
		IGlobalizedStringValueCollection Values { get; }
	}

	/// <summary>
	/// Globalized string value.
	/// </summary>
	public interface IGlobalizedStringValue
	{
		/// <summary>
		/// The text content.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Locale-ID number.
		/// </summary>
		int LocaleId { get; set; }
	}

	/// <summary>
	/// Collection of globalized string values.
	/// </summary>
	public interface IGlobalizedStringValueCollection : IEnumerable<IGlobalizedStringValue>
	{
		/// <summary>
		/// Adds a text for a locale.
		/// </summary>
		/// <param name="intLocaleId">Locale-ID number.</param>
		/// <param name="strText">The text content.</param>
		void Add(int intLocaleId, string strText);
	}
}
