using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing
{
	/// <summary>
	/// A class encapsulating extension methods for matrix.
	/// </summary>
	public static class MatrixExtension
	{
		/// <summary>
		/// Transform rectangle.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="rcValue">The rectangle</param>
		public static void TransformRectangleF(this Matrix objMatrix, ref RectangleF rcValue)
		{
			// Rectangle transformation is delegated to Matrix2D. The caller's rectangle is
			// overwritten with the result.
			Matrix2D objMatrix2D = new Matrix2D(objMatrix);
			objMatrix2D.TransformRectangleF(ref rcValue);
		}

		/// <summary>
		/// Transform a rectangle.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="rcValue">The rectangle as value.</param>
		/// <returns>The transformed rectangle.</returns>
		public static RectangleF TransformRectangleF(this Matrix objMatrix, RectangleF rcValue)
		{
			// The argument is passed by value, so it acts as a working copy and the caller's
			// rectangle is left untouched.
			objMatrix.TransformRectangleF(ref rcValue);
			return rcValue;
		}

		/// <summary>
		/// Transform relative rectangle.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="rcValue">The rectangle.</param>
		public static void TransformRelativeRectangleF(this Matrix objMatrix, ref RectangleF rcValue)
		{
			// The location is stored first because the next step moves the rectangle to the
			// origin, so the matrix acts as if the rectangle's top-left were 0,0.
			PointF pntLocation = rcValue.Location;
			rcValue.Offset(-pntLocation.X, -pntLocation.Y);
			objMatrix.TransformRectangleF(ref rcValue);
			// The stored location is added back, so the result stays anchored to the rectangle's
			// original position, plus any shift the matrix itself produces.
			rcValue.Offset(pntLocation.X, pntLocation.Y);
		}

		/// <summary>
		/// Transform a relative rectangle.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="rcValue">The rectangle as value.</param>
		/// <returns>The transformed rectangle.</returns>
		public static RectangleF TransformRelativeRectangleF(this Matrix objMatrix, RectangleF rcValue)
		{
			objMatrix.TransformRelativeRectangleF(ref rcValue);
			return rcValue;
		}

		/// <summary>
		/// Transforms a point.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="pntValue">The point.</param>
		/// <returns>The transformed point.</returns>
		public static PointF TransformPointF(this Matrix objMatrix, PointF pntValue)
		{
			objMatrix.TransformPointF(ref pntValue);
			return pntValue;
		}

		/// <summary>
		/// Transforms a point.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="pntInOutValue">The point.</param>
		public static void TransformPointF(this Matrix objMatrix, ref PointF pntInOutValue)
		{
			// Matrix.TransformPoints works only on arrays, so a one-element array carries the
			// single point in and out.
			PointF[] arrPoints = { pntInOutValue };
			objMatrix.TransformPoints(arrPoints);
			pntInOutValue = arrPoints[0];
		}

		/// <summary>
		/// Transform size.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="szValue">The size.</param>
		public static void TransformSizeF(this Matrix objMatrix, ref SizeF szValue)
		{
			// Sizes go through the vector transform, so the matrix translation is ignored and only
			// scale, rotation and shear apply. A rotation or flip can yield negative width or
			// height.
			Vector2D objValue = new Vector2D(szValue.Width, szValue.Height);
			objMatrix.TransformVector(ref objValue);
			szValue = new SizeF(objValue.X, objValue.Y);
		}

		/// <summary>
		/// Transform a size.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="szValue">The size.</param>
		/// <returns>The transformed size.</returns>
		public static SizeF TransformSizeF(this Matrix objMatrix, SizeF szValue)
		{
			objMatrix.TransformSizeF(ref szValue);
			return szValue;
		}

		/// <summary>
		/// Transforms a vector.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="objVector">The vector.</param>
		/// <returns>The transformed vector.</returns>
		public static Vector2D TransformVector(this Matrix objMatrix, Vector2D objVector)
		{
			objMatrix.TransformVector(ref objVector);
			return objVector;
		}

		/// <summary>
		/// Transform a vector.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="objVector">The vector.</param>
		public static void TransformVector(this Matrix objMatrix, ref Vector2D objVector)
		{
			// Matrix.TransformVectors ignores the translation part of the matrix, unlike
			// TransformPoints, so vectors are only scaled, rotated or sheared.
			PointF[] arrPoints = {(PointF)objVector};
			objMatrix.TransformVectors(arrPoints);
			objVector.X = arrPoints[0].X;
			objVector.Y = arrPoints[0].Y;
		}

		/// <summary>
		/// Translates a matrix.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="pntOffset">The translation offset.</param>
		public static void Translate(this Matrix objMatrix, in PointF pntOffset)
		{
			// Uses the default GDI+ matrix order, which is Prepend.
			objMatrix.Translate(pntOffset.X, pntOffset.Y);
		}

		/// <summary>
		/// Translates a matrix with the specified matrix order.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="pntOffset">The translation offset.</param>
		/// <param name="intOrder">The order in wich the translation takes place.</param>
		public static void Translate(this Matrix objMatrix, in PointF pntOffset, MatrixOrder intOrder)
		{
			objMatrix.Translate(pntOffset.X, pntOffset.Y, intOrder);
		}

		/// <summary>
		/// Scales a matrix.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="fltScale">The scale coefficients</param>
		public static void Scale(this Matrix objMatrix, Single fltScale)
		{
			// Applies the same factor on both axes. Zero scale makes the matrix non-invertible.
			objMatrix.Scale(fltScale, fltScale);
		}

		/// <summary>
		/// Scales a matrix with the specified matrix order.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="fltScale">The scale coefficients.</param>
		/// <param name="intOrder">The order in wich the scaling takes place.</param>
		public static void Scale(this Matrix objMatrix, Single fltScale, MatrixOrder intOrder)
		{
			objMatrix.Scale(fltScale, fltScale, intOrder);
		}

		/// <summary>
		/// Rotates a matrix at the specified origin.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="rcNormalizedBounds">The normalized bounds.</param>
		/// <param name="intOrigin">The rotation origin.</param>
		/// <param name="fltAngle">The angle.</param>
		public static void RotateAt(this Matrix objMatrix, in RectangleF rcNormalizedBounds, EMatrixRotateOrigin intOrigin, Single fltAngle)
		{
			// A zero angle returns early and leaves the matrix untouched.
			if (fltAngle == 0)
				return;

			// The rotation pivot starts at the top-left corner of the bounds, and the two switches
			// below add half or all of the width and height.
			Single fltX = rcNormalizedBounds.Left;
			Single fltY = rcNormalizedBounds.Top;

			if (intOrigin != EMatrixRotateOrigin.TopLeft)
			{
				// Origins that are not listed here, including the left-hand ones, keep X at the
				// left edge.
				switch (intOrigin)
				{
					case EMatrixRotateOrigin.TopCenter:
					case EMatrixRotateOrigin.MiddleCenter:
					case EMatrixRotateOrigin.BottomCenter:
						fltX += rcNormalizedBounds.Width / 2;
						break;
					case EMatrixRotateOrigin.TopRight:
					case EMatrixRotateOrigin.MiddleRight:
					case EMatrixRotateOrigin.BottomRight:
						fltX += rcNormalizedBounds.Width;
						break;
				}

				// The top origins are not listed, so Y stays at the top edge for them.
				switch (intOrigin)
				{
					case EMatrixRotateOrigin.MiddleLeft:
					case EMatrixRotateOrigin.MiddleCenter:
					case EMatrixRotateOrigin.MiddleRight:
						fltY += rcNormalizedBounds.Height / 2;
						break;
					case EMatrixRotateOrigin.BottomLeft:
					case EMatrixRotateOrigin.BottomCenter:
					case EMatrixRotateOrigin.BottomRight:
						fltY += rcNormalizedBounds.Height;
						break;
				}
			}

			// Apply rotation
			objMatrix.RotateAt(fltAngle, new PointF(fltX, fltY));
		}

		/// <summary>
		/// Rotates a matrix on the center of the normalized bounds and with the specified matrix order.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <param name="rcNormalizedBounds">The normalized bounds.</param>
		/// <param name="fltAngle">The angle.</param>
		/// <param name="intOrder">The matrix order.</param>
		public static void RotateCenter(this Matrix objMatrix, in RectangleF rcNormalizedBounds, Single fltAngle, MatrixOrder intOrder)
		{
			// A zero angle leaves the matrix untouched, as in RotateAt.
			if (fltAngle == 0)
				return;

			// Example: bounds 10,20,100,50 pivot at 60,45.
			Single fltX = rcNormalizedBounds.Left + (rcNormalizedBounds.Width / 2);
			Single fltY = rcNormalizedBounds.Top + (rcNormalizedBounds.Height / 2);
			objMatrix.RotateAt(fltAngle, new PointF(fltX, fltY), intOrder);
		}

		/// <summary>
		/// The angle, in degrees from -180 to 180, by which the matrix turns the x axis.
		/// </summary>
		public static float GetRotationAngle(this Matrix objMatrix)
		{
			float[] arrElements = objMatrix.Elements;
			return (float)MathUtility.ConvertRadiansToDegrees(Math.Atan2(arrElements[1], arrElements[0]));
		}

		/// <summary>
		/// Gets the invert of the matrix.
		/// </summary>
		/// <param name="objMatrix">The matrix.</param>
		/// <returns>A new, inverted matrix.</returns>
		public static Matrix GetInverted(this Matrix objMatrix)
		{
			// The clone keeps the caller's matrix unchanged. The returned Matrix is a new GDI+
			// object that the caller must dispose.
			Matrix objClone = objMatrix.Clone();
			// Matrix.Invert throws when the matrix is not invertible, for example after a zero
			// scale.
			objClone.Invert();
			return objClone;
		}
	}
}
