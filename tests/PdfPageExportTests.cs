/*
 * Tests the PDF export path. A RenderDocument is rendered by PdfRenderDocumentController into
 * per-page previews. EMF+ records are built by hand and fed, through the non-public
 * ProcessRecordInternal called by reflection, to MetafileEnumerator subclasses: a recorder of
 * DrawImage and the PdfMetafileWriter. The resulting PDF bytes are then searched as ASCII for the
 * image width or the clip path. Last, PdfPage.SetPageSizeInPoints is checked for known and custom
 * paper in both orientations.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using PdfSharp.Pdf;
using Privivan;
using Privivan.Drawing;
using Privivan.Drawing.Pdf;
using Privivan.Drawing.Printing;
using Xunit;

namespace ImagePrint.Tests
{
    public class PdfPageExportTests
    {
        /// <summary>
        /// Content bounds form a 100 mm square with PageCount pages (two unless changed), each
        /// painted with the same red rectangle before the base painting.
        /// </summary>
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

        /// <summary>
        /// Keeps only the last DrawImage it sees, its destination rectangle and decoded image;
        /// every other record goes through the base enumerator.
        /// </summary>
        private sealed class DrawImageRecorder : MetafileEnumerator
        {
            public RectangleF DestRect;
            public Image Image;
            public DrawImageRecorder() : base(null) { }
            protected override void OnDrawImage(EmfPlusImage objImage, in RectangleF rcDestRect, in RectangleF rcSrcRect, EmfPlusImageAttributes objImageAttributes)
            {
                DestRect = rcDestRect;
                Image = objImage.Image;
            }
            // Mono's GDI+ has no EnumerateMetafile, so the records are handed in as its callback would.
            public void Play(EmfPlusRecordType intType, int intFlags, byte[] arrData)
            {
                // The record has to be read completely within the call, because the reader and its
                // stream are disposed right after it.
                using (var objReader = new BinaryReader(new MemoryStream(arrData)))
                    typeof(MetafileEnumerator).GetMethod("ProcessRecordInternal", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, new object[] { intType, intFlags, objReader });
            }
        }

        private static byte[] Bytes(System.Action<BinaryWriter> objWrite)
        {
            var objStream = new MemoryStream();
            objWrite(new BinaryWriter(objStream));
            return objStream.ToArray();
        }

        // GDI+ splits a large image over several Object records (bit 15 set, each starting with the
        // object's total size) and draws it at a whole-number rectangle as four Int16 values.
        [Fact]
        public void AnImageSplitOverObjectRecordsIsDrawnAtItsCompressedRectangle()
        {
            var objPng = new MemoryStream();
            using (var objBitmap = new Bitmap(3, 2))
                objBitmap.Save(objPng, ImageFormat.Png);
            // An image object: Int32 header values, among them the width 3 and height 2 and the
            // pixel format, followed by the PNG bytes.
            byte[] arrImage = Bytes(w => { w.Write(0xDBC01002); w.Write(1); w.Write(3); w.Write(2); w.Write(0); w.Write((int)PixelFormat.Format32bppArgb); w.Write(1); w.Write(objPng.ToArray()); });
            // The object is cut into two halves so that it has to be put together from two Object
            // records.
            int intHalf = arrImage.Length / 2;

            using (var objRecorder = new DrawImageRecorder())
            {
                // The first chunk has bit 15 set and starts with the total size. The same id 2
                // sits in the low bits of all three records' flags, which ties the draw to this
                // object.
                objRecorder.Play(EmfPlusRecordType.Object, 0x8000 | 0x0500 | 2, Bytes(w => { w.Write(arrImage.Length); w.Write(arrImage, 0, intHalf); }));
                // The continuation chunk has no bit 15 and no size prefix, only the rest of the
                // bytes.
                objRecorder.Play(EmfPlusRecordType.Object, 0x0500 | 2, Bytes(w => w.Write(arrImage, intHalf, arrImage.Length - intHalf)));
                // Data: -1, object id 2, the float source rectangle 0,0,3,2, then the destination
                // as four shorts 5, 6, 70, 80.
                objRecorder.Play(EmfPlusRecordType.DrawImage, 0x4000 | 2, Bytes(w => { w.Write(-1); w.Write(2); w.Write(0f); w.Write(0f); w.Write(3f); w.Write(2f); w.Write((short)5); w.Write((short)6); w.Write((short)70); w.Write((short)80); }));

                // Both values can come only from the shorts and from the rejoined PNG, so both
                // halves must have been joined.
                Assert.Equal(new RectangleF(5, 6, 70, 80), objRecorder.DestRect);
                Assert.Equal(new Size(3, 2), objRecorder.Image.Size);
            }
        }

        // The export itself replays EMF+ pages (Graphics.EnumerateMetafile), which Mono's GDI+ lacks;
        // the pages are recorded here as PNG previews, each with its paper.
        [Fact]
        public void EveryPageIsRecordedWithItsPaperForTheExport()
        {
            // Two landscape A4 pages are rendered.
            var objDocument = new FilledPagesDocument { PaperSize = PaperSizeF.A4, PaperOrientation = EPaperOrientation.Landscape };

            using (var objController = new PdfRenderDocumentController { ImageFormat = EImageFormat.Png })
            {
                objController.Render(objDocument);

                Assert.Equal(2, objController.Pages.Count);
                // The second page keeps its document page index 1 and the document's own PaperSize
                // instance.
                Assert.Equal(1, objController.Pages[1].DocumentPageIndex);
                Assert.Same(PaperSizeF.A4, objController.Pages[1].PaperSize);
                Assert.Equal(EPaperOrientation.Landscape, objController.Pages[1].PaperOrientation);
                // Previews are held to 400 pixels at most, the paper's shape kept.
                Assert.Equal(new Size(400, 283), objController.Pages[1].Image.Size);
            }
        }

        // A clipped image goes into the PDF cropped to the clip, the crop counted from the image's
        // own corner: a 10 x 10 image drawn at (4,0) under a clip from x 4 to 12 keeps 8 columns.
        [Fact]
        public void AClippedImageIsCroppedFromTheImagesOwnCorner()
        {
            var objPng = new MemoryStream();
            using (var objBitmap = new Bitmap(10, 10))
                objBitmap.Save(objPng, ImageFormat.Png);
            // A single 10 x 10 image object in one Object record, without bit 15.
            byte[] arrImage = Bytes(w => { w.Write(0xDBC01002); w.Write(1); w.Write(10); w.Write(10); w.Write(0); w.Write((int)PixelFormat.Format32bppArgb); w.Write(1); w.Write(objPng.ToArray()); });
            var objDocument = new PdfDocument();

            using (var objXGraphics = PdfSharp.Drawing.XGraphics.FromPdfPage(objDocument.AddPage()))
            using (var objWriter = new PdfMetafileWriter(null, objXGraphics))
            {
                // The writer's non-public m_objXGraphicsState is set to a saved XGraphics state
                // before any record is played.
                typeof(PdfMetafileWriter).GetField("m_objXGraphicsState", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(objWriter, objXGraphics.Save());
                System.Action<EmfPlusRecordType, int, byte[]> Play = (intType, intFlags, arrData) =>
                    typeof(MetafileEnumerator).GetMethod("ProcessRecordInternal", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objWriter, new object[] { intType, intFlags, new BinaryReader(new MemoryStream(arrData)) });
                Play(EmfPlusRecordType.Object, 0x0500 | 2, arrImage);
                // The clip rectangle is x 4, y 0, width 8, height 10, so it runs from x 4 to 12.
                Play(EmfPlusRecordType.SetClipRect, 0, Bytes(w => { w.Write(4f); w.Write(0f); w.Write(8f); w.Write(10f); }));
                // Source 0,0,10,10 is drawn at float destination 4,0,10,10, which covers x 4 to
                // 14. The clip keeps x 4 to 12, which is image columns 0 to 7, eight columns.
                Play(EmfPlusRecordType.DrawImage, 2, Bytes(w => { w.Write(-1); w.Write(2); w.Write(0f); w.Write(0f); w.Write(10f); w.Write(10f); w.Write(4f); w.Write(0f); w.Write(10f); w.Write(10f); }));
            }
            var objPdf = new MemoryStream();
            objDocument.Save(objPdf, false);

            // The cropped image is embedded with a width entry of 8.
            Assert.Contains("/Width 8", System.Text.Encoding.ASCII.GetString(objPdf.ToArray()));
        }

        // A union clip keeps both of its areas: one clip path holds the two rectangles, where
        // intersecting them one after the other left nothing.
        [Fact]
        public void AUnionClipKeepsBothAreas()
        {
            var objDocument = new PdfDocument();
            // Content streams are left uncompressed so that the path operators can be found as
            // plain text.
            objDocument.Options.CompressContentStreams = false;
            // Two 10-unit squares at x 0 and x 20 that do not overlap; intersecting them would
            // leave an empty clip.
            var objUnion = new EmfPlusCombineRegionNode(System.Drawing.Drawing2D.CombineMode.Union, new EmfPlusRectRegionNode(new RectangleF(0, 0, 10, 10)), new EmfPlusRectRegionNode(new RectangleF(20, 0, 10, 10)));

            using (var objXGraphics = PdfSharp.Drawing.XGraphics.FromPdfPage(objDocument.AddPage()))
                typeof(PdfMetafileWriter).GetMethod("ApplyClipInternal", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { objXGraphics, objUnion, System.Drawing.Drawing2D.CombineMode.Intersect });
            var objPdf = new MemoryStream();
            objDocument.Save(objPdf, false);

            // The second rectangle (page y turned upwards) follows the first in the same clip path.
            Assert.Contains("0 832 l\nh\n20 842 m", System.Text.Encoding.ASCII.GetString(objPdf.ToArray()));
        }

        /// <summary>
        /// A4 is 595 x 842 points upright and swapped in landscape; the size is compared to zero
        /// decimal places.
        /// </summary>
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

            // 200 mm is 200 / 25.4 × 72 = 566.9 points and 100 mm is 283.5 points. Landscape puts
            // the longer side first, which is checked to one decimal place.
            objPage.SetPageSizeInPoints(new PaperSizeF(100f, 200f, EScaleUnit.Millimeter, PaperKind.Custom), EPaperOrientation.Landscape);

            Assert.Equal(566.9, objPage.Width.Point, 1);
            Assert.Equal(283.5, objPage.Height.Point, 1);
        }
    }
}
