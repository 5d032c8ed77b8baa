namespace Privivan.Drawing.Printing
{
	public static class RenderDocumentUtility
	{
		/// <summary>
		/// The pages to be rendered: the selected page ranges, or all pages of the document.
		/// </summary>
		public static PageRangeCollection GetPageRanges(this IRenderDocument objRenderDocument, int intDocumentTotalPages)
		{
			PageRangeCollection objPageRanges = objRenderDocument.HasPageRanges ? objRenderDocument.PageRanges : new PageRangeCollection();
			return objPageRanges.GetPageRanges(objRenderDocument.PrintRange, intDocumentTotalPages);
		}

		/// <summary>
		/// Counts only the pages selected for output, not the document's total; with all pages
		/// selected both are equal.
		/// </summary>
		public static int GetPageRangeCount(this IRenderDocument objRenderDocument, IDpiProvider objDpiProvider)
		{
			int intDocumentTotalPages = objRenderDocument.GetPageCount(objDpiProvider);
			return objRenderDocument.GetPageRanges(intDocumentTotalPages).GetTotalPagesToPrint();
		}
	}
}
