using System.Drawing;
using System.Drawing.Printing;
using PdfSharp.Pdf;
using Privivan;
using Privivan.Drawing;
using Privivan.Drawing.Pdf;
using Privivan.Drawing.Printing;
using Xunit;

namespace ImagePrint.Tests
{
    public class Part009_PdfExportTests
    {
        private sealed class FilledPagesDocument : RenderDocument
        {
            public int PageCount = 2;
            public override EScaleUnit Unit => EScaleUnit.Millimeter;
            public override ScaleUnitRectangleF GetContentBoundsInScaleUnits() => new ScaleUnitRectangleF(0, 0, 100, 100, Unit);
            public override int GetPageCount(IDpiProvider objDpiProvider) => PageCount;
            public override void OnPaintPage(RenderDocumentPaintPageEventArgs e)
            {
                e.Graphics.FillRectangle(Brushes.Red, 10, 10, 50, 30);
                base.OnPaintPage(e);
            }
        }

        // The export itself replays EMF+ pages (Graphics.EnumerateMetafile), which Mono's GDI+ lacks;
        // the pages are recorded here as PNG previews, each with its paper.
        [Fact]
        public void EveryPageIsRecordedWithItsPaperForTheExport()
        {
            var objDocument = new FilledPagesDocument { PaperSize = PaperSizeF.A4, PaperOrientation = EPaperOrientation.Landscape };

            using (var objController = new PdfRenderDocumentController { ImageFormat = EImageFormat.Png })
            {
                objController.Render(objDocument);

                Assert.Equal(2, objController.Pages.Count);
                Assert.Equal(1, objController.Pages[1].DocumentPageIndex);
                Assert.Same(PaperSizeF.A4, objController.Pages[1].PaperSize);
                Assert.Equal(EPaperOrientation.Landscape, objController.Pages[1].PaperOrientation);
                // Previews are held to 400 pixels at most, the paper's shape kept.
                Assert.Equal(new Size(400, 283), objController.Pages[1].Image.Size);
            }
        }

        [Theory]
        [InlineData(EPaperOrientation.Portrait, 595, 842)]
        [InlineData(EPaperOrientation.Landscape, 842, 595)]
        public void AKnownPaperGivesThePdfSizeTurnedByTheOrientation(EPaperOrientation intOrientation, double dblWidth, double dblHeight)
        {
            PdfPage objPage = new PdfDocument().AddPage();

            objPage.SetPageSizeInPoints(PaperSizeF.A4, intOrientation);

            Assert.Equal(dblWidth, objPage.Width.Point, 0);
            Assert.Equal(dblHeight, objPage.Height.Point, 0);
        }

        [Fact]
        public void ACustomPaperInLandscapeSwapsWidthAndHeight()
        {
            PdfPage objPage = new PdfDocument().AddPage();

            objPage.SetPageSizeInPoints(new PaperSizeF(100f, 200f, EScaleUnit.Millimeter, PaperKind.Custom), EPaperOrientation.Landscape);

            Assert.Equal(566.9, objPage.Width.Point, 1);
            Assert.Equal(283.5, objPage.Height.Point, 1);
        }
    }
}
