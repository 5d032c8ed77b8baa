using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace Privivan.Drawing
{
	/// <summary>
	/// A 3x2 affine matrix held by value, laid out as GDI+ lays out <see cref="Matrix"/>: a point
	/// is a row vector, so x' = x * M11 + y * M21 + OffsetX and y' = x * M12 + y * M22 + OffsetY.
	/// Prepend applies the new operation before the existing ones, Append after them.
	/// <para>
	/// <c>default(Matrix2D)</c> and <c>new Matrix2D()</c> are the identity: until a value is set the
	/// matrix reads as identity, so it needs no GDI+ object and nothing to dispose.
	/// </para>
	/// </summary>
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("{ToString()}")]
	public struct Matrix2D : IEquatable<Matrix2D>
	{
		#region Fields

		private float m_fltM11;
		private float m_fltM12;
		private float m_fltM21;
		private float m_fltM22;
		private float m_fltOffsetX;
		private float m_fltOffsetY;
		/// <summary>
		/// False while the matrix is still the default one, which reads as identity.
		/// </summary>
		private bool m_bHasValue;

		#endregion

		#region Matrix2D()

		public Matrix2D(float fltM11, float fltM12, float fltM21, float fltM22, float fltOffsetX, float fltOffsetY)
		{
			m_fltM11 = fltM11;
			m_fltM12 = fltM12;
			m_fltM21 = fltM21;
			m_fltM22 = fltM22;
			m_fltOffsetX = fltOffsetX;
			m_fltOffsetY = fltOffsetY;
			m_bHasValue = true;
		}

		/// <summary>
		/// Takes the six elements in GDI+ order: M11, M12, M21, M22, OffsetX, OffsetY.
		/// </summary>
		public Matrix2D(float[] arrElements)
			: this(arrElements[0], arrElements[1], arrElements[2], arrElements[3], arrElements[4], arrElements[5])
		{
		}

		/// <summary>
		/// Copies the elements of a GDI+ matrix; the GDI+ matrix is not kept.
		/// </summary>
		public Matrix2D(Matrix objMatrix)
			: this(objMatrix.Elements)
		{
		}

		#endregion

		#region Properties

		public static Matrix2D Identity
		{
			get { return default(Matrix2D); }
		}

		public float M11 { get { return m_bHasValue ? m_fltM11 : 1F; } }
		public float M12 { get { return m_bHasValue ? m_fltM12 : 0F; } }
		public float M21 { get { return m_bHasValue ? m_fltM21 : 0F; } }
		public float M22 { get { return m_bHasValue ? m_fltM22 : 1F; } }
		public float OffsetX { get { return m_bHasValue ? m_fltOffsetX : 0F; } }
		public float OffsetY { get { return m_bHasValue ? m_fltOffsetY : 0F; } }

		public bool IsIdentity
		{
			get
			{
				return m_bHasValue == false ||
					(m_fltM11 == 1F && m_fltM12 == 0F && m_fltM21 == 0F && m_fltM22 == 1F && m_fltOffsetX == 0F && m_fltOffsetY == 0F);
			}
		}

		public float Determinant
		{
			get { return M11 * M22 - M12 * M21; }
		}

		public bool IsInvertible
		{
			get
			{
				float fltDeterminant = Determinant;
				return fltDeterminant != 0F && float.IsNaN(fltDeterminant) == false && float.IsInfinity(fltDeterminant) == false;
			}
		}

		#endregion

		#region Methods

		#region Reset()

		public void Reset()
		{
			this = default(Matrix2D);
		}

		#endregion

		#region CreateMatrix()

		/// <summary>
		/// A new GDI+ matrix with the same elements; the caller disposes it.
		/// </summary>
		public Matrix CreateMatrix()
		{
			return new Matrix(M11, M12, M21, M22, OffsetX, OffsetY);
		}

		#endregion

		#region Invert()

		/// <summary>
		/// Replaces the matrix by its inverse. A matrix that cannot be inverted (a zero scale, for
		/// instance) throws, as GDI+ does.
		/// </summary>
		public void Invert()
		{
			if (m_bHasValue == false)
				return;

			double dblDeterminant = (double)m_fltM11 * m_fltM22 - (double)m_fltM12 * m_fltM21;

			if (dblDeterminant == 0D || double.IsNaN(dblDeterminant) || double.IsInfinity(dblDeterminant))
				throw new InvalidOperationException("The matrix is not invertible.");

			double dblM11 = m_fltM22 / dblDeterminant;
			double dblM12 = -m_fltM12 / dblDeterminant;
			double dblM21 = -m_fltM21 / dblDeterminant;
			double dblM22 = m_fltM11 / dblDeterminant;
			double dblOffsetX = ((double)m_fltM21 * m_fltOffsetY - (double)m_fltM22 * m_fltOffsetX) / dblDeterminant;
			double dblOffsetY = ((double)m_fltM12 * m_fltOffsetX - (double)m_fltM11 * m_fltOffsetY) / dblDeterminant;

			this = new Matrix2D((float)dblM11, (float)dblM12, (float)dblM21, (float)dblM22, (float)dblOffsetX, (float)dblOffsetY);
		}

		/// <summary>
		/// The inverse as a copy; this matrix is left as it is.
		/// </summary>
		public Matrix2D GetInverse()
		{
			Matrix2D mxInverse = this;
			mxInverse.Invert();
			return mxInverse;
		}

		#endregion

		#region Multiply()

		/// <summary>
		/// The product of applying the first matrix and then the second.
		/// </summary>
		public static Matrix2D Multiply(in Matrix2D mxFirst, in Matrix2D mxSecond)
		{
			if (mxFirst.m_bHasValue == false)
				return mxSecond;
			if (mxSecond.m_bHasValue == false)
				return mxFirst;

			return new Matrix2D(
				mxFirst.m_fltM11 * mxSecond.m_fltM11 + mxFirst.m_fltM12 * mxSecond.m_fltM21,
				mxFirst.m_fltM11 * mxSecond.m_fltM12 + mxFirst.m_fltM12 * mxSecond.m_fltM22,
				mxFirst.m_fltM21 * mxSecond.m_fltM11 + mxFirst.m_fltM22 * mxSecond.m_fltM21,
				mxFirst.m_fltM21 * mxSecond.m_fltM12 + mxFirst.m_fltM22 * mxSecond.m_fltM22,
				mxFirst.m_fltOffsetX * mxSecond.m_fltM11 + mxFirst.m_fltOffsetY * mxSecond.m_fltM21 + mxSecond.m_fltOffsetX,
				mxFirst.m_fltOffsetX * mxSecond.m_fltM12 + mxFirst.m_fltOffsetY * mxSecond.m_fltM22 + mxSecond.m_fltOffsetY);
		}

		/// <summary>
		/// Prepend applies the other matrix before this one, Append after it, as
		/// <see cref="Matrix.Multiply(Matrix, MatrixOrder)"/> does.
		/// </summary>
		public void Multiply(in Matrix2D mxOther, MatrixOrder intOrder)
		{
			if (intOrder == MatrixOrder.Append)
				this = Multiply(this, mxOther);
			else
				this = Multiply(mxOther, this);
		}

		public void MultiplyAppend(in Matrix2D mxOther)
		{
			Multiply(mxOther, MatrixOrder.Append);
		}

		public void MultiplyPrepend(in Matrix2D mxOther)
		{
			Multiply(mxOther, MatrixOrder.Prepend);
		}

		#endregion

		#region Translate()

		public void Translate(float fltOffsetX, float fltOffsetY, MatrixOrder intOrder)
		{
			Multiply(new Matrix2D(1F, 0F, 0F, 1F, fltOffsetX, fltOffsetY), intOrder);
		}

		public void Translate(in PointF pntOffset, MatrixOrder intOrder)
		{
			Translate(pntOffset.X, pntOffset.Y, intOrder);
		}

		public void TranslateAppend(float fltOffsetX, float fltOffsetY)
		{
			Translate(fltOffsetX, fltOffsetY, MatrixOrder.Append);
		}

		public void TranslateAppend(in PointF pntOffset)
		{
			Translate(pntOffset.X, pntOffset.Y, MatrixOrder.Append);
		}

		public void TranslatePrepend(float fltOffsetX, float fltOffsetY)
		{
			Translate(fltOffsetX, fltOffsetY, MatrixOrder.Prepend);
		}

		#endregion

		#region Scale()

		public void Scale(float fltScaleX, float fltScaleY, MatrixOrder intOrder)
		{
			Multiply(new Matrix2D(fltScaleX, 0F, 0F, fltScaleY, 0F, 0F), intOrder);
		}

		public void Scale(in SizeF szScale, MatrixOrder intOrder)
		{
			Scale(szScale.Width, szScale.Height, intOrder);
		}

		/// <summary>
		/// Scales both axes by the same factor.
		/// </summary>
		public void Scale(float fltScale, MatrixOrder intOrder)
		{
			Scale(fltScale, fltScale, intOrder);
		}

		public void ScaleAppend(in SizeF szScale)
		{
			Scale(szScale.Width, szScale.Height, MatrixOrder.Append);
		}

		#endregion

		#region Rotate()

		/// <summary>
		/// Creates the matrix of a clockwise rotation (on a screen, where y grows downwards) about the
		/// given point.
		/// </summary>
		private static Matrix2D CreateRotation(float fltAngleInDegrees, float fltCenterX, float fltCenterY)
		{
			double dblRadians = MathUtility.ConvertDegreesToRadians(fltAngleInDegrees);
			float fltCos = (float)Math.Cos(dblRadians);
			float fltSin = (float)Math.Sin(dblRadians);

			// Whole quarter turns come out exact, so a rotation of 90 degrees keeps 0 terms as 0.
			if (Math.Abs(fltCos) < 1E-7F) fltCos = 0F;
			if (Math.Abs(fltSin) < 1E-7F) fltSin = 0F;

			// Moves the centre to the origin, rotates, and moves it back.
			return new Matrix2D(
				fltCos, fltSin,
				-fltSin, fltCos,
				fltCenterX - fltCenterX * fltCos + fltCenterY * fltSin,
				fltCenterY - fltCenterX * fltSin - fltCenterY * fltCos);
		}

		public void Rotate(float fltAngleInDegrees, MatrixOrder intOrder)
		{
			Multiply(CreateRotation(fltAngleInDegrees, 0F, 0F), intOrder);
		}

		public void RotateAt(float fltAngleInDegrees, in PointF pntCenter, MatrixOrder intOrder)
		{
			Multiply(CreateRotation(fltAngleInDegrees, pntCenter.X, pntCenter.Y), intOrder);
		}

		public void RotateAtAppend(float fltAngleInDegrees, in PointF pntCenter)
		{
			RotateAt(fltAngleInDegrees, pntCenter, MatrixOrder.Append);
		}

		public void RotateAtPrepend(float fltAngleInDegrees, float fltCenterX, float fltCenterY)
		{
			Multiply(CreateRotation(fltAngleInDegrees, fltCenterX, fltCenterY), MatrixOrder.Prepend);
		}

		#endregion

		#region Flip()

		/// <summary>
		/// Mirrors the box 0,0 .. |Width|,|Height| in place on each axis whose size is negative, so
		/// an element with a negative width or height is drawn mirrored inside its own bounds.
		/// Returns false, and leaves the matrix unchanged, when neither size is negative.
		/// </summary>
		public bool Flip(in SizeF szSize, MatrixOrder intOrder)
		{
			bool bFlipX = szSize.Width < 0;
			bool bFlipY = szSize.Height < 0;

			if (bFlipX == false && bFlipY == false)
				return false;

			Matrix2D mxFlip = new Matrix2D(
				bFlipX ? -1F : 1F, 0F,
				0F, bFlipY ? -1F : 1F,
				bFlipX ? -szSize.Width : 0F,
				bFlipY ? -szSize.Height : 0F);

			Multiply(mxFlip, intOrder);
			return true;
		}

		#endregion

		#region Scale factors

		/// <summary>
		/// The length a horizontal unit vector gets, e.g. 4 for a matrix that scales by 4.
		/// </summary>
		public float GetScaleX()
		{
			return (float)Math.Sqrt((double)M11 * M11 + (double)M12 * M12);
		}

		/// <summary>
		/// The angle, in degrees from -180 to 180, by which the matrix turns the x axis (clockwise
		/// on a screen).
		/// </summary>
		public float GetRotationAngleInDegrees()
		{
			return (float)MathUtility.ConvertRadiansToDegrees(Math.Atan2(M12, M11));
		}

		#endregion

		#region Transform points, vectors, sizes and rectangles

		public void TransformPointF(ref PointF pntInOutValue)
		{
			if (m_bHasValue)
			{
				float fltX = pntInOutValue.X;
				float fltY = pntInOutValue.Y;
				pntInOutValue.X = fltX * m_fltM11 + fltY * m_fltM21 + m_fltOffsetX;
				pntInOutValue.Y = fltX * m_fltM12 + fltY * m_fltM22 + m_fltOffsetY;
			}
		}

		public PointF TransformPointF(PointF pntValue)
		{
			TransformPointF(ref pntValue);
			return pntValue;
		}

		public void TransformPointsF(IList<PointF> objPoints)
		{
			if (m_bHasValue)
			{
				for (int intI = 0; intI < objPoints.Count; intI++)
				{
					PointF pntValue = objPoints[intI];
					TransformPointF(ref pntValue);
					objPoints[intI] = pntValue;
				}
			}
		}

		/// <summary>
		/// Vectors are scaled, rotated and sheared, but not moved by the offset.
		/// </summary>
		public void TransformVector(ref Vector2D objInOutVector)
		{
			if (m_bHasValue)
			{
				float fltX = objInOutVector.X;
				float fltY = objInOutVector.Y;
				objInOutVector.X = fltX * m_fltM11 + fltY * m_fltM21;
				objInOutVector.Y = fltX * m_fltM12 + fltY * m_fltM22;
			}
		}

		/// <summary>
		/// A size goes through as a vector, so the offset is ignored; a rotation or flip can give a
		/// negative width or height.
		/// </summary>
		public void TransformSizeF(ref SizeF szInOutValue)
		{
			Vector2D objVector = new Vector2D(szInOutValue.Width, szInOutValue.Height);
			TransformVector(ref objVector);
			szInOutValue = new SizeF(objVector.X, objVector.Y);
		}

		public SizeF TransformSizeF(SizeF szValue)
		{
			TransformSizeF(ref szValue);
			return szValue;
		}

		/// <summary>
		/// The rectangle becomes the bounds of its four transformed corners, so a rotated rectangle
		/// grows to hold the rotated one, and the result always has a positive size.
		/// </summary>
		public void TransformRectangleF(ref RectangleF rcInOutValue)
		{
			if (m_bHasValue == false)
				return;

			PointF pntTopLeft = TransformPointF(new PointF(rcInOutValue.Left, rcInOutValue.Top));
			PointF pntTopRight = TransformPointF(new PointF(rcInOutValue.Right, rcInOutValue.Top));
			PointF pntBottomLeft = TransformPointF(new PointF(rcInOutValue.Left, rcInOutValue.Bottom));
			PointF pntBottomRight = TransformPointF(new PointF(rcInOutValue.Right, rcInOutValue.Bottom));

			float fltLeft = Math.Min(Math.Min(pntTopLeft.X, pntTopRight.X), Math.Min(pntBottomLeft.X, pntBottomRight.X));
			float fltTop = Math.Min(Math.Min(pntTopLeft.Y, pntTopRight.Y), Math.Min(pntBottomLeft.Y, pntBottomRight.Y));
			float fltRight = Math.Max(Math.Max(pntTopLeft.X, pntTopRight.X), Math.Max(pntBottomLeft.X, pntBottomRight.X));
			float fltBottom = Math.Max(Math.Max(pntTopLeft.Y, pntTopRight.Y), Math.Max(pntBottomLeft.Y, pntBottomRight.Y));

			rcInOutValue = RectangleF.FromLTRB(fltLeft, fltTop, fltRight, fltBottom);
		}

		public RectangleF TransformRectangleF(RectangleF rcValue)
		{
			TransformRectangleF(ref rcValue);
			return rcValue;
		}

		#endregion

		#region Equality

		public bool Equals(Matrix2D mxOther)
		{
			return M11 == mxOther.M11 && M12 == mxOther.M12 && M21 == mxOther.M21 && M22 == mxOther.M22 &&
				OffsetX == mxOther.OffsetX && OffsetY == mxOther.OffsetY;
		}

		public override bool Equals(object objOther)
		{
			return objOther is Matrix2D mxOther && Equals(mxOther);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int intHash = M11.GetHashCode();
				intHash = intHash * 31 + M12.GetHashCode();
				intHash = intHash * 31 + M21.GetHashCode();
				intHash = intHash * 31 + M22.GetHashCode();
				intHash = intHash * 31 + OffsetX.GetHashCode();
				intHash = intHash * 31 + OffsetY.GetHashCode();
				return intHash;
			}
		}

		public static bool operator ==(Matrix2D mxValue1, Matrix2D mxValue2)
		{
			return mxValue1.Equals(mxValue2);
		}

		public static bool operator !=(Matrix2D mxValue1, Matrix2D mxValue2)
		{
			return mxValue1.Equals(mxValue2) == false;
		}

		#endregion

		#region ToString()

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{{M11={0}, M12={1}, M21={2}, M22={3}, OffsetX={4}, OffsetY={5}}}",
				M11, M12, M21, M22, OffsetX, OffsetY);
		}

		#endregion

		#endregion
	}
}
