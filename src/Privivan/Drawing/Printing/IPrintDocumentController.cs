using System.Drawing;


namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Represents a controller in the print document object model.
	/// </summary>
	public interface IPrintDocumentController : IDisposableObject
	{
		/// <summary>
		/// Occurs at print document printing start.
		/// </summary>
		event PrintDocumentControllerPrintEventHandler BeginDocument;

		/// <summary>
		/// Occurs when print document printing completes.
		/// </summary>
		event PrintDocumentControllerPrintEventHandler EndDocument;

		/// <summary>
		/// Occurs at individual document page printing start.
		/// </summary>
		/// <remarks>
		/// This event may occur multiple times.
		/// </remarks>
		event PrintDocumentControllerPagePrintEventHandler BeginPage;
		
		/// <summary>
		/// Occurs when individual document page printing completes
		/// </summary>
		/// <remarks>
		/// This event may occur multiple times.
		/// </remarks>
		event PrintDocumentControllerPagePrintEventHandler EndPage;

		/// <summary>
		/// A device context is used for real output, while an information context only queries
		/// metrics; both must be disposed.
		/// </summary>
		IPrinterDeviceContext CreatePrinterDeviceContext(IPrintDocument objDocument);
		IPrinterDeviceContext CreatePrinterInformationContext(IPrintDocument objDocument);
		Graphics CreatePageGraphics(PrintDocumentControllerPageSetupEventArgs e);

		/// <summary>
		/// Each of these methods is expected to raise its matching event.
		/// </summary>
		void OnBeginDocument(PrintDocumentControllerPrintEventArgs e);
		void OnEndDocument(PrintDocumentControllerPrintEventArgs e);

		/// <summary>
		/// Begin and end page events run in pairs, once for each page printed, inside the begin and
		/// end document events.
		/// </summary>
		void OnBeginPage(PrintDocumentControllerPagePrintEventArgs e);
		void OnEndPage(PrintDocumentControllerPagePrintEventArgs e);

		/// <summary>
		/// Runs the whole cycle: begin document, then for each page begin, print and end, then end
		/// document.
		/// </summary>
		void Print(IPrintDocument objDocument);
	}

	/// <summary>
	/// This handler type is not used by any event in this interface.
	/// </summary>
	public delegate void PrintDocumentControllerEventHandler(object sender, PrintDocumentControllerEventArgs e);
	public delegate void PrintDocumentControllerPrintEventHandler(object sender, PrintDocumentControllerPrintEventArgs e);
	public delegate void PrintDocumentControllerPagePrintEventHandler(object sender, PrintDocumentControllerPagePrintEventArgs e);
}
