/*
 * Declares the delegate type used for render-document page paint events.
 */
using Privivan.Drawing.Printing;

namespace Privivan.Drawing.Printing
{
	public delegate void RenderDocumentPaintPageEventHandler(object sender, RenderDocumentPaintPageEventArgs e);
}
