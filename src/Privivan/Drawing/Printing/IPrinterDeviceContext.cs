using System;
using System.Drawing;


namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Represents a connection to a specific printer device context.
	/// </summary>
	public interface IPrinterDeviceContext : IDisposable, IDpiProvider
	{
		/// <summary>
		/// Win32 device context handle.
		/// </summary>
		IntPtr Hdc
		{
			// Valid only until the context is disposed; do not keep the handle after that.
			get;
		}

		/// <summary>
		/// Starts a print device context.
		/// </summary>
		/// <param name="objDocument">The document to print.</param>
		/// <returns>A value greater than zero on success, and a value less than zero on failure.</returns>
		int StartDoc(IPrintDocument objDocument);

		/// <summary>
		/// Ends device context.
		/// </summary>
		void EndDoc();

		/// <summary>
		/// Aborts device context.
		/// </summary>
		void AbortDoc();

		/// <summary>
		/// Starts a printer page on a device context.
		/// </summary>
		void StartPage();

		/// <summary>
		/// Stops a printer page on a device context.
		/// </summary>
		void EndPage();

		/// <summary>
		/// Returns a <see cref="Graphics"/> instance for this device context handle.
		/// </summary>
		/// <returns><see cref="Graphics"/> instance.</returns>
		Graphics CreateGraphics();

		/// <summary>
		/// Applies page-level settings to the context; call it before StartPage so they affect that
		/// page.
		/// </summary>
		void Apply(DocumentPagePrinterSettings objPagePrinterSettings);

		/// <summary>
		/// Gets paper margins in scale units.
		/// </summary>
		/// <param name="intUnit">Scale unit to convert to.</param>
		PaperMarginsF GetHardPaperMargins(EScaleUnit intUnit);

		/// <summary>
		/// Gets printable area scale in scale units.
		/// </summary>
		/// <param name="intUnit">Scale unit to convert to.</param>
		ScaleUnitRectangleF GetPrintableArea(EScaleUnit intUnit);
	}
}
