using System;
using System.ComponentModel;
using System.Globalization;
using Privivan.Ui;

namespace Privivan.Globalization
{
	/// <summary>
	/// Defines application context.
	/// </summary>
	public interface ICultureManager : IUIService, IDisposable
	{
		/// <summary>
		/// Current UI culture used.
		/// </summary>
		/// <seealso cref="CultureManagerCultureInfoConverter"/>
		[TypeConverter(typeof (CultureManagerCultureInfoConverter))]
		CultureInfo CurrentCulture { get; set; }

		/// <summary>
		/// Neutral culture used (e.g. to log server-messages).
		/// </summary>
		/// <seealso cref="CultureManagerCultureInfoConverter"/>
		[TypeConverter(typeof(CultureManagerCultureInfoConverter))]
		CultureInfo NeutralCulture { get; set; }

		/// <summary>
		/// Raised when value of <see cref="CurrentCulture"/> has changes.
		/// </summary>
		event CultureChangedEventHandler CurrentCultureChanged;

		/// <summary>
		/// Raised when value of <see cref="NeutralCulture"/> has changes.
		/// </summary>
		event CultureChangedEventHandler NeutralCultureChanged;

		/// <summary>
		/// Raised when value of <see cref="SupportedCultures"/> has changed.
		/// </summary>
		event EventHandler SupportedCulturesChanged;

		/// <summary>
		/// Gets list of supported (i.e. drawable with this application) cultures.
		/// </summary>
		CultureInfoCollection SupportedCultures { get; }

		/// <summary>
		/// Makes list of available input languages.
		/// </summary>
		void InitializeInstalledInputLanguages();
	}
}
