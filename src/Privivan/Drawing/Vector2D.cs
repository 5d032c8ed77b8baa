using System;
using System.Drawing;

namespace Privivan.Drawing
{
	/// <summary>
	/// A direction and length in the plane. Unlike a point it is not moved by the translation of a
	/// matrix.
	/// </summary>
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("X = {X}, Y = {Y}")]
	public struct Vector2D
	{
		#region Fields

		public float X;
		public float Y;

		#endregion

		#region Vector2D()

		public Vector2D(float fltX, float fltY)
		{
			X = fltX;
			Y = fltY;
		}

		/// <summary>
		/// The vector that leads from the first point to the second.
		/// </summary>
		public Vector2D(in PointF pntFrom, in PointF pntTo)
		{
			X = pntTo.X - pntFrom.X;
			Y = pntTo.Y - pntFrom.Y;
		}

		#endregion

		#region Properties

		public float LengthSquared
		{
			get { return X * X + Y * Y; }
		}

		public float Length
		{
			get { return (float)Math.Sqrt(LengthSquared); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The z part of the cross product: positive when the second vector turns to the left of the
		/// first (counter-clockwise with y up), negative to the right, zero when they are parallel.
		/// </summary>
		public static float CrossProduct(in Vector2D objVector1, in Vector2D objVector2)
		{
			return objVector1.X * objVector2.Y - objVector1.Y * objVector2.X;
		}

		/// <summary>
		/// The determinant of the 2x2 matrix whose rows are the two vectors.
		/// </summary>
		public static float Determinant(in Vector2D objVector1, in Vector2D objVector2)
		{
			return objVector1.X * objVector2.Y - objVector1.Y * objVector2.X;
		}

		public static float DotProduct(in Vector2D objVector1, in Vector2D objVector2)
		{
			return objVector1.X * objVector2.X + objVector1.Y * objVector2.Y;
		}

		/// <summary>
		/// The signed angle, in degrees from -180 to 180, by which the first vector turns onto the
		/// second.
		/// </summary>
		public static float AngleBetweenInDegrees(in Vector2D objVector1, in Vector2D objVector2)
		{
			double dblRadians = Math.Atan2(CrossProduct(objVector1, objVector2), DotProduct(objVector1, objVector2));
			return (float)MathUtility.ConvertRadiansToDegrees(dblRadians);
		}

		/// <summary>
		/// The vector from the second point to the first.
		/// </summary>
		public static Vector2D Subtract(in PointF pntValue1, in PointF pntValue2)
		{
			return new Vector2D(pntValue1.X - pntValue2.X, pntValue1.Y - pntValue2.Y);
		}

		/// <summary>
		/// The point reached by moving the point along the vector.
		/// </summary>
		public static PointF Add(in PointF pntValue, in Vector2D objVector)
		{
			return new PointF(pntValue.X + objVector.X, pntValue.Y + objVector.Y);
		}

		public static explicit operator PointF(Vector2D objVector)
		{
			return new PointF(objVector.X, objVector.Y);
		}

		public override string ToString()
		{
			return "{X=" + X.ToString() + ", Y=" + Y.ToString() + "}";
		}

		#endregion
	}
}
