using System.Globalization;
using Privivan.Ui;

namespace Privivan.Globalization
{
	/// <summary>
	/// Defines currency service-interface.
	/// </summary>
	public interface ICurrencyProvider : IUIService
	{
		/// <summary>
		/// Gets the native currency-symbol of a culture.
		/// </summary>
		/// <param name="objCulture">Culture to query.</param>
		/// <returns>The market native currency-symbol of the specified culture.</returns>
		string GetCurrencySymbol(CultureInfo objCulture);

		/// <summary>
		/// Gets the ISO currency-symbol of a culture.
		/// </summary>
		/// <param name="objCulture">Culture to query.</param>
		/// <returns>The ISO currency-symbol of the specified culture.</returns>
		string GetIsoCurrencySymbol(CultureInfo objCulture);
	}
}
