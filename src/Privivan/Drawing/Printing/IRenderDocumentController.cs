using System.Drawing;


namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Represents a controller in the RenderDocument object model.
	/// </summary>
	public interface IRenderDocumentController : IDisposableObject
	{
		/// <summary>
		/// Occurs at RenderDocument rendering start.
		/// </summary>
		event RenderDocumentControllerEventHandler BeginDocument;

		/// <summary>
		/// Occurs when RenderDocument rendering completes.
		/// </summary>
		event RenderDocumentControllerEventHandler EndDocument;

		/// <summary>
		/// Occurs at individual document page rendering start.
		/// </summary>
		/// <remarks>
		/// This event may occur multiple times.
		/// </remarks>
		event RenderDocumentControllerPageEventHandler BeginPage;
		
		/// <summary>
		/// Occurs when individual document page rendering completes
		/// </summary>
		/// <remarks>
		/// This event may occur multiple times.
		/// </remarks>
		event RenderDocumentControllerPageEventHandler EndPage;

		/// <summary>
		/// Raises BeginDocument, once per Render call.
		/// </summary>
		void OnBeginDocument(RenderDocumentControllerEventArgs e);
		void OnEndDocument(RenderDocumentControllerEventArgs e);

		/// <summary>
		/// Called once per page, between OnBeginPage and OnEndPage.
		/// </summary>
		Graphics CreatePageGraphics(RenderDocumentControllerPageEventArgs e);
		void OnBeginPage(RenderDocumentControllerPageEventArgs e);
		void OnEndPage(RenderDocumentControllerPageEventArgs e);

		/// <summary>
		/// Runs the whole sequence: begin document, then each page, then end document.
		/// </summary>
		void Render(IRenderDocument objDocument);
	}

	public delegate void RenderDocumentControllerEventHandler(object sender, RenderDocumentControllerEventArgs e);
	public delegate void RenderDocumentControllerPageEventHandler(object sender, RenderDocumentControllerPageEventArgs e);
}
