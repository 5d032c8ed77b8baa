namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Raised for each page a render controller renders.
	/// </summary>
	public class RenderDocumentControllerPageEventArgs : RenderDocumentControllerEventArgs
	{
		public RenderDocumentControllerPageEventArgs(IRenderDocument objDocument, int intPageIndex, int intProgressValue)
			: base(objDocument)
		{
			PageIndex = intPageIndex;
			ProgressValue = intProgressValue;
		}

		/// <summary>
		/// The zero-based index of the page in the document.
		/// </summary>
		public int PageIndex { get; private set; }

		/// <summary>
		/// How many pages were rendered before this one, counted from 0.
		/// </summary>
		public int ProgressValue { get; private set; }
	}
}
