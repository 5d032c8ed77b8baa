/*
 * Checks the Matrix2D value type against expected points and against the GDI+ Matrix class. It
 * covers the default value, chained operations in both orders, inversion, flipping inside a box,
 * rectangle bounds and size transforms. Operations are called on local variables, which they
 * change in place. AssertNear compares points to three decimals, because rotations leave float
 * rounding.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Drawing;
using Xunit;

namespace ImagePrint.Tests
{
    public class MatrixTests
    {
        private static void AssertNear(PointF pntExpected, PointF pntActual)
        {
            Assert.Equal(pntExpected.X, pntActual.X, 3);
            Assert.Equal(pntExpected.Y, pntActual.Y, 3);
        }

        [Fact]
        public void DefaultMatrixIsIdentity()
        {
            // A zeroed default value already reads as identity, with M11 equal to 1, without any
            // constructor call.
            Matrix2D mxDefault = default;

            Assert.True(mxDefault.IsIdentity);
            Assert.Equal(1f, mxDefault.M11);
            Assert.Equal(new PointF(3, 4), mxDefault.TransformPointF(new PointF(3, 4)));
        }

        [Theory]
        [InlineData(MatrixOrder.Prepend)]
        [InlineData(MatrixOrder.Append)]
        public void OperationsMatchGdiPlusMatrix(MatrixOrder intOrder)
        {
            // The same four operations go to both matrices in the same order, so any difference in
            // composition order shows up in where (7, -2) lands.
            Matrix2D mxValue = default;
            mxValue.Translate(10, 20, intOrder);
            mxValue.Rotate(30, intOrder);
            mxValue.Scale(2, 3, intOrder);
            mxValue.RotateAt(45, new PointF(5, 6), intOrder);

            using (var objMatrix = new Matrix())
            {
                objMatrix.Translate(10, 20, intOrder);
                objMatrix.Rotate(30, intOrder);
                objMatrix.Scale(2, 3, intOrder);
                objMatrix.RotateAt(45, new PointF(5, 6), intOrder);

                var arrPoints = new[] { new PointF(7, -2) };
                objMatrix.TransformPoints(arrPoints);

                AssertNear(arrPoints[0], mxValue.TransformPointF(new PointF(7, -2)));
            }
        }

        [Fact]
        public void InverseUndoesTheTransform()
        {
            // The linear part 2, 1, -1, 3 has determinant 2·3 − 1·(−1) = 7, so an inverse exists.
            // The second matrix's part 0, 0, 0, 1 has determinant 0 and cannot be inverted.
            var mxValue = new Matrix2D(2, 1, -1, 3, 5, -7);
            PointF pntMoved = mxValue.TransformPointF(new PointF(4, 9));

            AssertNear(new PointF(4, 9), mxValue.GetInverse().TransformPointF(pntMoved));
            Assert.Throws<InvalidOperationException>(() => new Matrix2D(0, 0, 0, 1, 0, 0).Invert());
        }

        [Fact]
        public void FlipMirrorsNegativeSidesInsideTheBox()
        {
            Matrix2D mxFlip = default;

            // A positive size needs no mirroring, so Flip returns false and leaves the matrix as
            // it was.
            Assert.False(mxFlip.Flip(new SizeF(100, 50), MatrixOrder.Prepend));
            Assert.True(mxFlip.IsIdentity);

            Assert.True(mxFlip.Flip(new SizeF(-100, 50), MatrixOrder.Prepend));
            // A negative width mirrors x within the 100-wide box, so x = 10 becomes 100 − 10 = 90.
            // The positive height leaves y = 5 unchanged.
            AssertNear(new PointF(90, 5), mxFlip.TransformPointF(new PointF(10, 5)));
        }

        [Fact]
        public void RectangleBecomesBoundsOfItsTurnedCorners()
        {
            Matrix2D mxValue = default;
            mxValue.RotateAtAppend(90, new PointF(0, 0));

            // Turning by 90° sends the corners (0,0), (40,0), (0,10), (40,10) to (0,0), (0,40),
            // (-10,0), (-10,40). Their bounds run from −10 to 0 in x and from 0 to 40 in y.
            RectangleF rcResult = mxValue.TransformRectangleF(new RectangleF(0, 0, 40, 10));

            Assert.Equal(-10f, rcResult.X, 3);
            Assert.Equal(0f, rcResult.Y, 3);
            Assert.Equal(10f, rcResult.Width, 3);
            Assert.Equal(40f, rcResult.Height, 3);
            Assert.Equal(90f, mxValue.GetRotationAngleInDegrees(), 3);
        }

        [Fact]
        public void VectorsIgnoreTheOffset()
        {
            Matrix2D mxValue = default;
            mxValue.TranslateAppend(100, 100);
            mxValue.Scale(2, MatrixOrder.Append);

            // A size is a vector, so the translation by 100 is left out and only the scale
            // applies: 3 by 4 becomes 6 by 8.
            Assert.Equal(new SizeF(6, 8), mxValue.TransformSizeF(new SizeF(3, 4)));
            Assert.Equal(2f, mxValue.GetScaleX(), 3);
        }
    }
}
