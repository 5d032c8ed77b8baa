using System.Globalization;

namespace Privivan.Diagram
{
	/// <summary>
	/// A page that supplies its own page number text (for instance a preview page that stands for a
	/// page of another document).
	/// </summary>
	public interface ICanvasPageWithPageNumber
	{
		/// <summary>
		/// Gets the page number text.
		/// </summary>
		/// <param name="objCulture">Culture to format the number in.</param>
		string GetPageNumber(CultureInfo objCulture);
	}
}
