using System;
using System.Drawing.Printing;


namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Represents an object that has content to be printed.
	/// </summary>
	public interface IPrintDocument : IDisposableObject, ICloneable
	{
		/// <summary>
		/// Gets or sets the name given to documents created by printing.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Gets a scale unit associated with this printing document.
		/// </summary>
		EScaleUnit Unit { get; }

		/// <summary>
		/// Check HasPrinterSettings before reading PrinterSettings so that no settings object is
		/// created without need.
		/// </summary>
		bool HasPrinterSettings { get; }
		DocumentPrinterSettings PrinterSettings { get; set; }

		/// <summary>
		/// The same rule applies here: check HasOutputSettings first.
		/// </summary>
		bool HasOutputSettings { get; }
		DocumentOutputSettings OutputSettings { get; set; }

		/// <summary>
		/// Provides content printing document with opportunity to specify document-specific settings.
		/// </summary>
		void OnQueryDocumentSettings(PrintDocumentControllerQuerySettingsEventArgs e);

		/// <summary>
		/// Provides content printing document with opportunity to specify per-page settings.
		/// </summary>
		void OnQueryPageSettings(PrintDocumentControllerPageQuerySettingsEventArgs e);

		/// <summary>
		/// Tells content printing document to paint its content for the current page.
		/// </summary>
		void OnPrintPage(PrintDocumentControllerPagePrintEventArgs e);

		/// <summary>
		/// Computes total page count.
		/// </summary>
		int GetPageCount(IDpiProvider objDpiProvider);
	}
}
