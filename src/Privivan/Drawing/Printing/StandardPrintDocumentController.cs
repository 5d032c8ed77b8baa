/*
 * Sends pages to a real printer through the device context. A document is opened in
 * OnBeginDocument and ended or aborted in OnEndDocument, and each page is wrapped in StartPage and
 * EndPage. CreatePageGraphics applies the page settings, then returns a Graphics that uses the
 * document's unit, with its origin moved to the paper's edge.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;


namespace Privivan.Drawing.Printing
{
	public sealed class StandardPrintDocumentController : PrintDocumentController
	{
		public StandardPrintDocumentController()
		{ }
		protected override Graphics CreatePageGraphics(PrintDocumentControllerPageSetupEventArgs e)
		{
			IPrintDocument objDocument = e.Document;
			DocumentPagePrinterSettings objDocumentPagePrinterSettings = e.PagePrinterSettings;
			IPrinterDeviceContext objPrinterDeviceContext = e.PrinterDeviceContext;
			objPrinterDeviceContext.Apply(objDocumentPagePrinterSettings);

			Graphics objGraphics = objPrinterDeviceContext.CreateGraphics();
			try
			{
				// The page is started in OnBeginPage, paired with EndPage in OnEndPage.
				objGraphics.PageUnit = GraphicsUnit.Pixel;
				// The device works in pixels, and the document's unit is mapped onto that.
				EScaleUnit intScaleUnit = objDocument.Unit;
				objGraphics.ApplyPageUnit(intScaleUnit, EScaleUnit.Pixel);
				ScaleUnitPaddingF objHardPaperMargin = objPrinterDeviceContext.GetHardPaperMargins(intScaleUnit);
				// Moving back by the hard margins lets document coordinates count from the
				// physical paper edge rather than from the printable area's corner.
				objGraphics.TranslateTransform(-(objHardPaperMargin.Left), -(objHardPaperMargin.Top));
				return objGraphics;
			}
			catch (Exception objException)
			{
				if (objGraphics != null)
				{
					objGraphics.Dispose();
					objGraphics = null;
				}
				throw objException.PreserveStackTrace();
			}
		}
		/// <summary>
		/// If StartDoc fails, the run is marked cancelled. Plain cancellation records no exception,
		/// while any other failure is stored on the event args for the caller.
		/// </summary>
		protected override void OnBeginDocument(PrintDocumentControllerPrintEventArgs e)
		{
			base.OnBeginDocument(e);
			IPrintDocument objDocument = e.Document;
			IPrinterDeviceContext objPrinterDeviceContext = e.PrinterDeviceContext;
			try
			{
				objPrinterDeviceContext.StartDoc(objDocument);
			}
			catch (OperationCanceledException)
			{
				e.Cancel = true;
			}
			catch (Exception objException)
			{
				e.Cancel = true;
				e.Exception = objException;
			}
		}
		/// <summary>
		/// A cancelled run, including one whose StartDoc failed, is aborted instead of ended, so no
		/// partial job is completed.
		/// </summary>
		protected override void OnEndDocument(PrintDocumentControllerPrintEventArgs e)
		{
			IPrinterDeviceContext objPrinterDeviceContext = e.PrinterDeviceContext;
			if (e.Cancel)
			{
				objPrinterDeviceContext.AbortDoc();
			}
			else
			{
				objPrinterDeviceContext.EndDoc();
			}
			base.OnEndDocument(e);
		}
		/// <summary>
		/// The base handler runs first, and the device page is opened only after it.
		/// </summary>
		protected override void OnBeginPage(PrintDocumentControllerPagePrintEventArgs e)
		{
			base.OnBeginPage(e);
			e.PrinterDeviceContext.StartPage();
		}
		/// <summary>
		/// The device page is closed before the base handler runs, which mirrors the order in
		/// OnBeginPage.
		/// </summary>
		protected override void OnEndPage(PrintDocumentControllerPagePrintEventArgs e)
		{
			e.PrinterDeviceContext.EndPage();
			base.OnEndPage(e);
		}
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
			}
			base.Dispose(bIsDisposing);
		}
	}
}
