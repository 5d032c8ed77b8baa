using System.ComponentModel;

namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Raised when a render controller begins or ends a document. Setting Cancel stops the
	/// rendering; at the end, Cancel tells that the document was not rendered in full.
	/// </summary>
	public class RenderDocumentControllerEventArgs : CancelEventArgs
	{
		public RenderDocumentControllerEventArgs(IRenderDocument objDocument)
		{
			Document = objDocument;
		}

		public IRenderDocument Document { get; private set; }

		/// <summary>
		/// The exception that stopped the rendering, if one did.
		/// </summary>
		public System.Exception Exception { get; set; }
	}
}
