/*
 * Checks the render controller's page loop and several fill and path helpers. A document that
 * records each page index it is asked to paint is rendered through a controller that draws every
 * page onto a small bitmap, so page selection, progress values and cancellation can be seen
 * without a printer. The other tests check a solid fill's opacity and its lock, a texture fill's
 * clone, the gaps of a hatch fill, and the bounds of a speech balloon path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Xunit;

namespace ImagePrint.Tests
{
    public class RenderAndFillTests
    {
        /// <summary>
        /// Records the index of every page painted, in order, so a test can compare the pages the
        /// controller chose against the range it asked for.
        /// </summary>
        private sealed class PagesDocument : RenderDocument
        {
            public readonly List<int> Painted = new List<int>();
            /// <summary>
            /// A field so a test can change the count; with the default of 4 the valid page indexes
            /// are 0 to 3.
            /// </summary>
            public int PageCount = 4;
            public override EScaleUnit Unit => EScaleUnit.Millimeter;
            public override ScaleUnitRectangleF GetContentBoundsInScaleUnits() => new ScaleUnitRectangleF(0, 0, 10, 10, Unit);
            public override int GetPageCount(IDpiProvider objDpiProvider) => PageCount;
            public override void OnPaintPage(RenderDocumentPaintPageEventArgs e)
            {
                // A negative index would be a page before the first; throwing makes such a render
                // fail the test instead of being recorded.
                if (e.PageIndex < 0) throw new InvalidOperationException("bad page");
                Painted.Add(e.PageIndex);
                base.OnPaintPage(e);
            }
        }

        private sealed class BitmapController : RenderDocumentController
        {
            /// <summary>
            /// Each page gets graphics over a fresh 8 x 8 bitmap, so rendering goes to no device.
            /// </summary>
            protected override Graphics CreatePageGraphics(RenderDocumentControllerPageEventArgs e) => Graphics.FromImage(new Bitmap(8, 8));
        }

        [Fact]
        public void RendersTheSelectedPagesInOrder()
        {
            // With four pages, the ranges 1-2 and 7 are expected to paint only indexes 1 and 2, so
            // a range beyond the last page adds nothing.
            var objDocument = new PagesDocument { PrintRange = EPrintRange.SomePages };
            objDocument.PageRanges.Add(new PageRange(1, 2));
            objDocument.PageRanges.Add(new PageRange(7));
            var lstProgress = new List<int>();

            using (var objController = new BitmapController())
            {
                objController.EndPage += (s, e) => lstProgress.Add(e.ProgressValue);
                objController.Render(objDocument);
            }

            Assert.Equal(new[] { 1, 2 }, objDocument.Painted);
            // ProgressValue counts rendered pages, not page indexes: pages 1 and 2 report 0 and 1.
            Assert.Equal(new[] { 0, 1 }, lstProgress);
        }

        [Fact]
        public void ACancelStopsBeforeTheNextPageAndEndDocumentSeesIt()
        {
            var objDocument = new PagesDocument();
            bool bEndSawCancel = false;

            using (var objController = new BitmapController())
            {
                // Cancelling in BeginPage of page 1 leaves only page 0 painted, and the cancel
                // must still reach EndDocument's arguments.
                objController.BeginPage += (s, e) => e.Cancel = e.PageIndex == 1;
                objController.EndDocument += (s, e) => bEndSawCancel = e.Cancel;
                objController.Render(objDocument);
            }

            Assert.Equal(new[] { 0 }, objDocument.Painted);
            Assert.True(bEndSawCancel);
        }

        [Fact]
        public void SolidFillAppliesItsOpacityAndLocksWhileEntered()
        {
            var objBrush = new SolidBrush2D(Color.Red) { Opacity = 0.5f };

            using (var objBrushGdi = (SolidBrush)objBrush.GetBrush(null, new RectangleF(0, 0, 1, 1), 1f, out bool bDispose))
            {
                Assert.True(bDispose);
                // Half of an alpha of 255 is 127.5, so either rounding is accepted.
                Assert.InRange(objBrushGdi.Color.A, 127, 128);
            }

            Assert.True(objBrush.IsSemiTransparent);
            // Between Enter and Leave the brush is locked, so changing Opacity must throw.
            objBrush.Enter();
            Assert.Throws<InvalidOperationException>(() => objBrush.Opacity = 1f);
            objBrush.Leave();
        }

        [Fact]
        public void ATextureFillClonesToATextureFill()
        {
            using (var objBitmap = new Bitmap(2, 2))
            {
                Brush2D objClone = new TextureBrush2D(objBitmap, WrapMode.Tile).Clone();

                Assert.Equal(new Size(2, 2), Assert.IsType<TextureBrush2D>(objClone).Image.Size);
            }
        }

        [Fact]
        public void HatchGapsShowWhatLiesBelow()
        {
            using (var objBitmap = new Bitmap(16, 16))
            using (var objGraphics = Graphics.FromImage(objBitmap))
            {
                objGraphics.Clear(Color.Red);
                // The page is cleared to red first; no pixel may be black, so the gaps in the
                // cross hatch must keep the red beneath rather than being filled.
                new HatchBrush2D(HatchStyle.Cross, Color.Green).FillRectangle(objGraphics, new RectangleF(0, 0, 16, 16));

                for (int intX = 0; intX < 16; intX++)
                    for (int intY = 0; intY < 16; intY++)
                        Assert.NotEqual(Color.Black.ToArgb(), objBitmap.GetPixel(intX, intY).ToArgb());
            }
        }

        [Fact]
        public void SpeechBalloonTailReachesTheBounds()
        {
            using (GraphicsPath objPath = GraphicsPathFactory.CreateRoundedSpeechBalloon(new Rectangle(0, 0, 100, 60), 5f, ESpeechBalloonTailLocation.LeftCenter, new SizeF(18, 20), 0f, ESpeechBalloonShadow.None, 0))
            {
                RectangleF rcBounds = objPath.GetBounds();

                // The tail sits on the left edge, so the path's bounds still span the whole 100
                // pixel width: the tail's tip reaches x = 0.
                Assert.Equal(0f, rcBounds.Left, 3);
                Assert.Equal(100f, rcBounds.Right, 3);
            }

            RectangleF rcInner = GraphicsPathFactory.GetSpeechBalloonInnerBounds(new RectangleF(0, 0, 100, 60), ESpeechBalloonTailLocation.LeftCenter, new SizeF(18, 20));
            // The inner bounds give up the tail's 18 pixel width on the left: 0 + 18 = 18 and 100
            // - 18 = 82.
            Assert.Equal(new RectangleF(18, 0, 82, 60), rcInner);
        }
    }
}
