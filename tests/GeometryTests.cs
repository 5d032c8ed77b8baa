/*
 * Checks vector arithmetic, angle normalising, the rounding helpers, appending to a polyline, the
 * transform of an arc segment and point ordering. Each test feeds small known values and asserts
 * the exact or near result.
 */
using System.Drawing;
using Privivan;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Xunit;

namespace ImagePrint.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void MirroredNeighbourContinuesTheLine()
        {
            // An open figure's virtual previous point: current (0,0) and next (2,0) give (-2,0).
            var pntCurrent = new PointF(0, 0);
            // Subtracting the next point from the current one gives the step back, (-2,0) here;
            // added to the current point, it mirrors the next point through it.
            Vector2D objDirection = Vector2D.Subtract(pntCurrent, new PointF(2, 0));

            Assert.Equal(new PointF(-2, 0), Vector2D.Add(pntCurrent, objDirection));
        }

        [Fact]
        public void CrossProductTellsTheSide()
        {
            var objLine = new Vector2D(new PointF(0, 0), new PointF(10, 0));

            // Against the line along the x axis, (0,5) gives a positive cross product, (0,-5) a
            // negative one, and a vector along the line zero.
            Assert.True(Vector2D.CrossProduct(objLine, new Vector2D(0, 5)) > 0);
            Assert.True(Vector2D.CrossProduct(objLine, new Vector2D(0, -5)) < 0);
            Assert.Equal(0f, Vector2D.CrossProduct(objLine, new Vector2D(20, 0)));
            Assert.Equal(90f, Vector2D.AngleBetweenInDegrees(objLine, new Vector2D(0, 5)), 3);
        }

        /// <summary>
        /// Angles come out from 0 up to but not including 360: -90 plus 360 is 270, 725 less 720 is
        /// 5, and 360 itself becomes 0.
        /// </summary>
        [Theory]
        [InlineData(-90f, 270f)]
        [InlineData(725f, 5f)]
        [InlineData(360f, 0f)]
        public void AnglesAreBroughtIntoOneTurn(float fltAngle, float fltExpected)
        {
            Assert.Equal(fltExpected, MathUtility.GetPositiveAngleInDegrees(fltAngle), 3);
        }

        [Fact]
        public void RoundingAndRanks()
        {
            // Ceiling rounds up at the given number of decimals, so 1.23 stays and 1.231 rises to
            // 1.24; Log2 of 1000 gives its whole part, 9, and of 1024 exactly 10.
            Assert.Equal(1.23f, MathUtility.Ceiling(1.23f, 2));
            Assert.Equal(1.24f, MathUtility.Ceiling(1.231f, 2));
            Assert.Equal(9, MathUtility.Log2(1000));
            Assert.Equal(10, MathUtility.Log2(1024));
            // The float comparison tolerates the rounding error of 0.1 + 0.2, but 0.01 is not
            // taken as zero.
            Assert.True(FloatUtility.Equals(0.1f + 0.2f, 0.3f));
            Assert.False(FloatUtility.IsZero(0.01f));
        }

        [Fact]
        public void AnAppendedVertexStaysWhereItWasGivenAndTheOthersDoNotMove()
        {
            var objLine = new PolyLineGeometry2D(null, new ElementTransform2D());
            objLine.Vertices = new PointFCollection { new PointF(10, 10), new PointF(15, 15) };

            objLine.AppendVertex(new PointF(8, 12));

            Assert.Equal(new[] { new PointF(10, 10), new PointF(15, 15), new PointF(8, 12) }, objLine.Vertices);
            // The bounds take in the new point: x runs from 8 to 15 and y from 10 to 15, giving 8,
            // 10, 7 wide, 5 high.
            Assert.Equal(new RectangleF(8, 10, 7, 5), objLine.Bounds);
        }

        [Fact]
        public void AnArcGoesThroughTheFiguresTransform()
        {
            // An open figure from the origin with one clockwise arc to (10,0), radii 10 and 5, and
            // no rotation.
            var objFigure = new PathFigure2D(PointF.Empty, new PathSegment2D[] { new Privivan.Drawing.Geometry.ArcSegment2D(new PointF(10, 0), new SizeF(10, 5), 0f, false, ESweepDirection.Clockwise, true) }, false);

            // The matrix turns (10,0) into (0,10), a quarter turn; the radii stay and the turn
            // shows as a rotation angle of 90.
            var objTurned = Assert.IsType<Privivan.Drawing.Geometry.ArcSegment2D>(Assert.Single(objFigure.GetTransformedCopy(new Matrix2D(0, 1, -1, 0, 0, 0)).Segments));
            Assert.Equal(new PointF(0, 10), objTurned.EndPoint);
            Assert.Equal(10f, objTurned.Size.Width, 3);
            Assert.Equal(5f, objTurned.Size.Height, 3);
            Assert.Equal(90f, objTurned.RotationAngle, 3);

            // Doubling x doubles the first radius to 20, and flipping y mirrors the arc, so its
            // sweep becomes counterclockwise.
            var objMirrored = Assert.IsType<Privivan.Drawing.Geometry.ArcSegment2D>(Assert.Single(objFigure.GetTransformedCopy(new Matrix2D(2, 0, 0, -1, 0, 0)).Segments));
            Assert.Equal(new SizeF(20, 5), objMirrored.Size);
            Assert.Equal(ESweepDirection.Counterclockwise, objMirrored.SweepDirection);
        }

        [Fact]
        public void PointsWithEqualXAreOrderedByY()
        {
            // Points with the same x are ordered by y, the smaller y first.
            Assert.True(PointFComparer.DefaultAscending.Compare(new PointF(1, 1), new PointF(1, 2)) < 0);
            Assert.True(PointFComparer.DefaultAscending.Compare(new PointF(1, 2), new PointF(1, 1)) > 0);
        }
    }
}
