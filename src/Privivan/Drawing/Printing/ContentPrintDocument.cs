/*
 * Abstract base for print documents that report their content bounds in scale units and the paper
 * size of their content page; Clone goes through CloneUtility and returns the copy typed as this
 * class.
 */
using System.Drawing.Printing;



namespace Privivan.Drawing.Printing
{
	public abstract class ContentPrintDocument : PrintDocument, IContentPrintDocument
	{
		public abstract ScaleUnitRectangleF GetContentBoundsInScaleUnits();
		public abstract PaperSizeF GetContentPagePaperSize();
		protected ContentPrintDocument()
		{
		}
		public new ContentPrintDocument Clone() => CloneUtility.Clone(this);
		protected override CloneableObject CloneCore() => (ContentPrintDocument)base.CloneCore();
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
			}
			base.Dispose(bIsDisposing);
		}
	}
}
