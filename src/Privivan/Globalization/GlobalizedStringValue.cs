using System;

namespace Privivan.Globalization
{
	/// <summary>
	/// The text of a <see cref="GlobalizedString"/> in one language.
	/// </summary>
	[Serializable]
	public class GlobalizedStringValue : IGlobalizedStringValue
	{
		#region Construction

		/// <summary>
		/// Creates a value without locale and text.
		/// </summary>
		public GlobalizedStringValue()
		{
		}

		/// <summary>
		/// Creates a value for a locale whose text is still null.
		/// </summary>
		public GlobalizedStringValue(ELocale intLocale)
		{
			Locale = intLocale;
		}

		/// <summary>
		/// Creates a value for a locale with its text.
		/// </summary>
		public GlobalizedStringValue(ELocale intLocale, string strText)
		{
			Locale = intLocale;
			Text = strText;
		}
		#endregion

		#region Properties

		/// <summary>
		/// The language of the text.
		/// </summary>
		public ELocale Locale { get; set; }

		/// <summary>
		/// The text content; null while none is entered.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// The locale as its number (the LCID of the culture).
		/// </summary>
		int IGlobalizedStringValue.LocaleId
		{
			get { return (int)Locale; }
			set { Locale = (ELocale)value; }
		}
		#endregion

		#region General

		/// <summary>
		/// A copy with the same locale and text.
		/// </summary>
		public GlobalizedStringValue Clone()
		{
			return new GlobalizedStringValue(Locale, Text);
		}

		public override string ToString()
		{
			return Locale + ": " + Text;
		}
		#endregion
	}
}
