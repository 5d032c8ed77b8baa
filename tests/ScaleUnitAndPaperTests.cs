/*
 * Checks the drawing library's units, paper sizes and page arithmetic against hand-worked numbers.
 * The tests cover unit and area conversion, reading numbers with a default unit, turning paper
 * between portrait and landscape, paper equality, hashing and lookup, the page count for tiled
 * content, and reading page ranges typed by a user.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Xunit;

namespace ImagePrint.Tests
{
    public class ScaleUnitAndPaperTests
    {
        [Fact]
        public void UnitsConvertThroughTheInch()
        {
            // Conversions go by way of the inch: 1 in = 25.4 mm, and 72 points make 1 in.
            Assert.Equal(25.4f, ScaleUnitUtility.Convert(1f, EScaleUnit.Inch, EScaleUnit.Millimeter), 3);
            Assert.Equal(1f, ScaleUnitUtility.Convert(72f, EScaleUnit.Point, EScaleUnit.Inch), 3);
            // Pixels need a DPI: 192 px at 96 dpi is 192 / 96 = 2 in.
            Assert.Equal(2f, ScaleUnitUtility.Convert(192f, EScaleUnit.Pixel, EScaleUnit.Inch, new ValueDpiProvider(96f, 96f)), 3);
        }

        [Fact]
        public void AreasConvertWithTheSquareOfTheRatio()
        {
            var objArea = new ScaleUnitValueF(1f, EScaleUnit.Inch, EMeasurementType.Area);

            // An area scales by the square of the linear ratio: 25.4 x 25.4 = 645.16 square
            // millimetres.
            Assert.Equal(645.16f, objArea.ConvertTo(EScaleUnit.Millimeter), 2);
        }

        [Fact]
        public void NumbersAreReadWithTheDefaultUnit()
        {
            // "12.5" names no unit, so it takes the default centimetre and the Normal measurement
            // type.
            Assert.True(ScaleUnitUtility.TryParse(CultureInfo.InvariantCulture, "12.5", EScaleUnit.Centimeter, out float fltValue, out EScaleUnit intUnit, out EMeasurementType intType));
            Assert.Equal(12.5f, fltValue);
            Assert.Equal(EScaleUnit.Centimeter, intUnit);
            Assert.Equal(EMeasurementType.Normal, intType);
            // A unit with no number cannot be read.
            Assert.False(ScaleUnitUtility.TryParse(CultureInfo.InvariantCulture, "cm", EScaleUnit.Centimeter, out _, out _, out _));
        }

        [Fact]
        public void LandscapeSwapsThePaper()
        {
            // A4 is 210 x 297 mm; landscape swaps the sides to 297 x 210.
            ScaleUnitSizeF objSize = PaperSizeF.A4.GetPaperSize(null, EScaleUnit.Millimeter, EPaperOrientation.Landscape);

            Assert.Equal(297f, objSize.Width, 3);
            Assert.Equal(210f, objSize.Height, 3);
        }

        [Fact]
        public void LandscapeOfAPaperTurnsItAndKeepsItsRawKind()
        {
            PaperSizeF objLandscape = PaperSizeF.A4.Landscape;

            Assert.Equal(297f, objLandscape.Width, 3);
            Assert.Equal(210f, objLandscape.Height, 3);
            // The raw kind must survive the turn for the base paper type and for both derived
            // types.
            Assert.Equal((PaperKind)256, new PaperSizeF(100f, 200f, EScaleUnit.Millimeter, (PaperKind)256).Landscape.RawKind);
            Assert.Equal((PaperKind)256, new PrinterPaperSizeF("Roll", 100f, 200f, EScaleUnit.Millimeter, (PaperKind)256).Landscape.RawKind);
            Assert.Equal((PaperKind)256, new StandardPaperSizeF("Roll", 100f, 200f, EScaleUnit.Millimeter, (PaperKind)256).Landscape.RawKind);
        }

        [Fact]
        public void PortraitOfAPaperStoredLandscapeIsUpright()
        {
            // Ledger is kept as 17 x 11 in; Portrait turns it upright to 11 x 17 and keeps its
            // kind.
            PaperSizeF objPortrait = PaperSizeF.Ledger.Portrait;

            Assert.Equal(11f, objPortrait.Width, 3);
            Assert.Equal(17f, objPortrait.Height, 3);
            Assert.Equal(PaperKind.Ledger, objPortrait.RawKind);
            // A4 is already upright, so Portrait hands back the same instance.
            Assert.Same(PaperSizeF.A4, PaperSizeF.A4.Portrait);
        }

        [Fact]
        public void MeasuredPaperItemHoldsBothStackedLines()
        {
            using (var objBitmap = new Bitmap(1, 1))
            using (Graphics objGraphics = Graphics.FromImage(objBitmap))
            using (var objFont = new Font(FontFamily.GenericSansSerif, 10f))
            using (var objFormat = new StringFormat(StringFormatFlags.NoWrap))
            {
                var rcItem = new RectangleF(0f, 0f, 400f, 60f);
                // The height of one line, measured with the same font and no-wrap format later
                // passed to Measure.
                float fltLine = objGraphics.MeasureString("A4", objFont, new SizeF(340f, 60f), objFormat).Height;

                RectangleF rcMeasured = PaperSizeF.A4.Measure(objGraphics, in rcItem, 0f, objFont, objFormat, EScaleUnit.Centimeter, CultureInfo.InvariantCulture);

                // The two lines are centred in the item: they end one line below its middle.
                Assert.Equal(30f + fltLine, rcMeasured.Height, 1);
            }
        }

        [Fact]
        public void EqualPapersInOtherUnitsHashAlike()
        {
            // Letter is held in inches and looked up in millimetres, so hashing and equality must
            // not depend on the unit.
            var hsPapers = new System.Collections.Generic.HashSet<PaperSizeF> { PaperSizeF.Letter };

            Assert.Contains(PaperSizeF.Letter.ChangeUnit(EScaleUnit.Millimeter), hsPapers);
        }

        [Fact]
        public void NamedPapersMatchByKindCustomOnesBySize()
        {
            // A named paper matches by kind, so 8.27 x 11.69 in equals A4 although the rounded
            // inches are not exactly 210 x 297 mm.
            Assert.Equal(PaperSizeF.A4, new PaperSizeF(8.27f, 11.69f, EScaleUnit.Inch, PaperKind.A4));
            // Custom papers match only by size, so 100 x 100 and 100 x 120 mm differ.
            Assert.NotEqual(new PaperSizeF(100f, 100f, EScaleUnit.Millimeter, PaperKind.Custom), new PaperSizeF(100f, 120f, EScaleUnit.Millimeter, PaperKind.Custom));

            var arrPapers = new[] { PaperSizeF.A4, PaperSizeF.Letter };
            // With both kinds Custom, 215.9 x 279.4 mm, which is 8.5 x 11 in, is found by size and
            // yields the Letter instance.
            Assert.True(PaperSizeF.TryGetPaperSize(arrPapers, PaperKind.Custom, PaperKind.Custom, null, new SizeF(215.9f, 279.4f), EScaleUnit.Millimeter, out PaperSizeF objFound));
            Assert.Same(PaperSizeF.Letter, objFound);
        }

        [Fact]
        public void EnvelopeSizesCarryTheirOwnKind()
        {
            // An envelope kind picks its own paper, here C4 out of C3, C4 and C5.
            Assert.True(PaperSizeF.TryGetPaperSize(new[] { PaperSizeF.C3, PaperSizeF.C4, PaperSizeF.C5 }, PaperKind.C4Envelope, PaperKind.C4Envelope, out PaperSizeF objFound));
            Assert.Same(PaperSizeF.C4, objFound);
        }

        [Fact]
        public void ContentFillingTheLastPageExactlyAddsNoPage()
        {
            var objMargins = new PaperMarginsF(10f, EScaleUnit.Millimeter);
            var objContent = new ScaleUnitRectangleF(0, 0, 410, 287, EScaleUnit.Millimeter);

            // Content of 410 x 287 mm on A4 portrait with 10 mm margins is expected to need three
            // columns in one row; content ending just where a page ends must not start another
            // page.
            int intPages = PageUtility.GetUsedPages(null, PaperSizeF.A4, EPaperOrientation.Portrait, objContent, objMargins, 1f, out int intRows, out int intColumns);

            Assert.Equal(3, intColumns);
            Assert.Equal(1, intRows);
            Assert.Equal(3, intPages);
        }

        [Fact]
        public void PageRangesAreReadOneBased()
        {
            // Ranges are typed one-based and kept zero-based: "1-3" becomes 0 to 2, "5" becomes 4,
            // and the reversed "9-7" becomes 6 to 8, giving 3 + 1 + 3 = 7 pages to print.
            PageRangeCollection objRanges = PageRangeUtility.Parse("1-3; 5; 9-7", 1, CultureInfo.InvariantCulture);

            Assert.Equal(3, objRanges.Count);
            Assert.Equal(0, objRanges[0].FromPage);
            Assert.Equal(2, objRanges[0].ToPage);
            Assert.Equal(4, objRanges[1].FromPage);
            Assert.Equal(6, objRanges[2].FromPage);
            Assert.Equal(8, objRanges[2].ToPage);
            Assert.Equal(7, objRanges.GetTotalPagesToPrint());
        }
    }
}
