namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Asks the document, before printing starts, for its settings; chiefly how many pages it has
	/// on the printer of the device context.
	/// </summary>
	public class PrintDocumentControllerQuerySettingsEventArgs : PrintDocumentControllerPrintEventArgs
	{
		public PrintDocumentControllerQuerySettingsEventArgs(IPrintDocument objDocument, IPrinterDeviceContext objPrinterDeviceContext)
			: base(objDocument, objPrinterDeviceContext)
		{
		}

		/// <summary>
		/// The number of pages of the whole document, set by the document.
		/// </summary>
		public int DocumentPageCount { get; set; }
	}
}
