/*
 * Counts the pages a run will print: the document's total at the given DPI, narrowed by its output
 * settings' page ranges, then totalled by GetTotalPagesToPrint.
 */
using System.Diagnostics.CodeAnalysis;


namespace Privivan.Drawing.Printing
{
	public static class PrintDocumentUtility
	{
		public static int GetPageRangeCount(this IPrintDocument objPrintDocument, IDpiProvider objDpiProvider)
		{
			int intDocumentTotalPages = objPrintDocument.GetPageCount(objDpiProvider);
			PageRangeCollection objPageRanges = objPrintDocument.OutputSettings.GetPageRanges(intDocumentTotalPages);
			return objPageRanges.GetTotalPagesToPrint();
		}
	}
}
