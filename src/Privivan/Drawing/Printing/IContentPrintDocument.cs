using System.Drawing.Printing;


namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Represents an object that has content to be rendered on output devices.
	/// </summary>
	public interface IContentPrintDocument : IPrintDocument, IDisposableObject
	{
		/// <summary>
		/// Content bounds carry their own unit, so convert them before comparing with other bounds.
		/// </summary>
		ScaleUnitRectangleF GetContentBoundsInScaleUnits();
		PaperSizeF GetContentPagePaperSize();
	}
}
