using System;
namespace Privivan.Diagram
{
	/// <summary>
	/// Options of creating a page's print document.
	/// </summary>
	[Flags]
	public enum ECanvasPrintDocumentOptions
	{
		None = 0,
		/// <summary>
		/// Starts from the default printer's settings.
		/// </summary>
		DefaultPrinterSettings = 1
	}
}
