/*
 * Extends the print event data with per-page setup details: the page index, that page's printer
 * settings and the paper margins. GetPrintableArea combines these so a handler does not have to
 * pass the margins again. The document and printer device context go to the base print event
 * arguments.
 */
namespace Privivan.Drawing.Printing
{
	public class PrintDocumentControllerPageSetupEventArgs : PrintDocumentControllerPrintEventArgs
	{
		#region PrintDocumentControllerPageSetupEventArgs()

		public PrintDocumentControllerPageSetupEventArgs
			(
			IPrintDocument objDocument,
			IPrinterDeviceContext objPrinterDeviceContext,
			int intPageIndex,
			PaperMarginsF objPaperMargins,
			DocumentPagePrinterSettings objPagePrinterSettings
			) : base(objDocument, objPrinterDeviceContext)
		{
			this.PageIndex = intPageIndex;
			this.PagePrinterSettings = objPagePrinterSettings;
			this.PaperMargins = objPaperMargins;
		}

		#endregion

		#region int PageIndex { get; }
		
		public int PageIndex { get; private set; }
		
		#endregion
		#region DocumentPagePrinterSettings PagePrinterSettings { get; }
		
		public DocumentPagePrinterSettings PagePrinterSettings { get; private set; }
		
		#endregion
		#region PaperMarginsF PaperMargins { get; }
		
		public PaperMarginsF PaperMargins { get; private set; }
		
		#endregion

		#region GetPrintableArea()
		
		/// <summary>
		/// Forwards to PagePrinterSettings with the stored PaperMargins. PagePrinterSettings is not
		/// null-checked, so a null value given to the constructor fails here.
		/// </summary>
		public ScaleUnitRectangleF GetPrintableArea(IDpiProvider objPrinterDpiProvider, EScaleUnit intUnit, EPaperOrientation intOrientation)
		{
			return this.PagePrinterSettings.GetPrintableArea(objPrinterDpiProvider, intUnit, this.PaperMargins, intOrientation);
		}

		#endregion
	}
}
