using System.Drawing;

namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Asks a render document to paint one page on the given graphics, laid out on the given
	/// paper.
	/// </summary>
	public class RenderDocumentPaintPageEventArgs : RenderDocumentControllerPageEventArgs
	{
		public RenderDocumentPaintPageEventArgs(IRenderDocument objDocument, Graphics objGraphics, int intPageIndex, int intProgressValue,
			PaperSizeF objPaperSize, EPaperOrientation intPaperOrientation, PaperMarginsF objPaperMargins, float fltCustomPageScale)
			: base(objDocument, intPageIndex, intProgressValue)
		{
			Graphics = objGraphics;
			PaperSize = objPaperSize;
			PaperOrientation = intPaperOrientation;
			PaperMargins = objPaperMargins;
			CustomPageScale = fltCustomPageScale;
		}

		public Graphics Graphics { get; private set; }

		public PaperSizeF PaperSize { get; private set; }

		public EPaperOrientation PaperOrientation { get; private set; }

		public PaperMarginsF PaperMargins { get; private set; }

		public float CustomPageScale { get; private set; }
	}
}
