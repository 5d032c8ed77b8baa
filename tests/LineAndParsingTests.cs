/*
 * Checks segment intersection and distance, dash pattern scaling, the expression reader, zoom
 * stepping and keyword string formatting, each with small fixed inputs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using Privivan.Drawing;
using Privivan.Text;
using Privivan.Text.Expression;
using Xunit;

namespace ImagePrint.Tests
{
    public class LineAndParsingTests
    {
        [Fact]
        public void SegmentsMeetOnlyWithinTheirEnds()
        {
            // The two diagonals of the square from (0,0) to (10,10) cross at its centre, (5,5).
            Assert.True(LineUtility.TryGetSegmentIntersectionF(new PointF(0, 0), new PointF(10, 10), new PointF(0, 10), new PointF(10, 0), false, out PointF pntCross));
            Assert.Equal(new PointF(5, 5), pntCross);

            // Touching at an end point counts only when end points are included.
            Assert.True(LineUtility.TryGetSegmentIntersectionF(new PointF(0, 0), new PointF(10, 0), new PointF(10, 0), new PointF(10, 5), true, out _));
            Assert.False(LineUtility.TryGetSegmentIntersectionF(new PointF(0, 0), new PointF(10, 0), new PointF(10, 0), new PointF(10, 5), false, out _));

            // Two parallel horizontal lines never meet.
            Assert.False(LineUtility.TryGetIntersectionF(new PointF(0, 0), new PointF(10, 0), new PointF(0, 1), new PointF(10, 1), out _));
            // A segment that passes right through the rectangle, from left of it to right of it,
            // counts as intersecting.
            Assert.True(LineUtility.SegmentIntersectsWithF(new PointF(-5, 5), new PointF(15, 5), new RectangleF(0, 0, 10, 10), true));
        }

        [Fact]
        public void DistanceIsToTheNearestPointOfTheSegment()
        {
            // The foot of the perpendicular from (4,3) lies on the segment, giving 3; (13,4) is
            // past the end, so the distance is to (10,0): the square root of 9 plus 16 is 5.
            Assert.Equal(3f, LineUtility.GetDistance(new PointF(0, 0), new PointF(10, 0), new PointF(4, 3)), 3);
            Assert.Equal(5f, LineUtility.GetDistance(new PointF(0, 0), new PointF(10, 0), new PointF(13, 4)), 3);
        }

        [Fact]
        public void DashesAreScaledToAbsoluteLength()
        {
            using (var objPen = new Pen(Color.Black, 2f))
            {
                PenUtility.SetPenDashStyle(objPen, DashStyle.Dash, 4f);

                // GDI+ dash lengths are multiples of the pen width, so 6 and 2 at width 2 make a
                // dash of 12 and a gap of 4.
                Assert.Equal(new[] { 6f, 2f }, objPen.DashPattern);
            }
        }

        [Fact]
        public void ReaderTakesNumberThenUnitName()
        {
            var objReader = new ExpressionReader(CultureInfo.InvariantCulture, " 12.5 cm² rest");

            objReader.SkipBlanks();
            Assert.True(objReader.TryParseNumber(NumberStyles.Float, out double dblValue));
            Assert.Equal(12.5, dblValue);
            objReader.SkipBlanks();
            Assert.True(objReader.TryParseAlphaNumericName(out string strName));
            Assert.Equal("cm", strName);
            // The superscript two is not taken into the name, so it is the current character, and
            // no integer can be read from it.
            Assert.Equal('²', objReader.Current);
            Assert.False(objReader.TryParseInt32(out _));
        }

        [Fact]
        public void ZoomStepsStayWithinLimits()
        {
            Assert.Equal(1.1f, ZoomUtility.ZoomIncrementF(1f, 0.1f, 0.01f, 10f), 4);
            // A step down from 0.05 by 0.1 would fall under the lower limit, so the result stays
            // at 0.01.
            Assert.Equal(0.01f, ZoomUtility.ZoomIncrementF(0.05f, -0.1f, 0.01f, 10f), 4);
        }

        [Fact]
        public void UnknownOrMissingKeywordShowsTheErrorFormattersText()
        {
            var objResolver = new FormatKeywordResolver();
            objResolver.Add("name", "Ann");

            // A known keyword is replaced by its value; an unknown one and an empty pair of braces
            // are each replaced by the error formatter's text.
            Assert.Equal("Ann #Error: age# #Error: Missing keyword#", "{name} {age} {}".FormatWith(objResolver, StringFormatterErrorFormatter.Default, false));
        }
    }
}
