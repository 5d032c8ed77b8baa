/*
 * Extension methods on BinaryReader that decode the little-endian EMF+ payload fields
 * MetafileEnumerator reads: rectangles, float runs, point lists in three encodings, and the length
 * or the rest of a payload.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Privivan.Drawing.Pdf
{
	public static class MetafileEnumeratorUtility
	{
		/// <summary>
		/// Four floats, 16 bytes, in the order x, y, width, height.
		/// </summary>
		public static RectangleF ReadRectangleF(this BinaryReader objReader)
		{
			var x = objReader.ReadSingle();
			var y = objReader.ReadSingle();
			var cx = objReader.ReadSingle();
			var cy = objReader.ReadSingle();

			return new RectangleF(x, y, cx, cy);
		}

		/// ------------------------------------------------------------------------------------
		public static Rectangle ReadRectangle(this BinaryReader objReader)
		{
			// The Int32 form of ReadRectangleF, also 16 bytes.
			var x = objReader.ReadInt32();
			var y = objReader.ReadInt32();
			var cx = objReader.ReadInt32();
			var cy = objReader.ReadInt32();

			return new Rectangle(x, y, cx, cy);
		}

		/// ------------------------------------------------------------------------------------
		private static int ReadInteger7Or15(BinaryReader objReader)
		{
			// With the high bit clear the value is one byte holding a 7-bit signed number, bit 6
			// being the sign: 0x05 gives 5 and 0x7F gives 127 - 128 = -1.
			int intValue = objReader.ReadByte();
			if ((intValue & 0x80) != 0)
			{
				// With the high bit set, the low 7 bits and the next byte form a 15-bit signed
				// number, bit 14 being the sign: 0x80 0x90 give 144, and 0xFF 0xFF give 0x7FFF -
				// 0x8000 = -1.
				intValue = ((intValue & 0x7F) << 8) | objReader.ReadByte();
				if ((intValue & 0x4000) != 0)
					intValue -= 0x8000;
			}
			else if ((intValue & 0x40) != 0)
				intValue -= 0x80;

			return intValue;
		}

		/// ------------------------------------------------------------------------------------
		public static EMetafilePointType GetPointType(bool bIsRelative, bool bIsCompressed)
		{
			// Relative takes precedence, so the compressed bit is ignored when both are set.
			if (bIsRelative)
				return EMetafilePointType.PointR7;

			return bIsCompressed ? EMetafilePointType.Point : EMetafilePointType.PointF;
		}

		/// ------------------------------------------------------------------------------------
		public static PointF[] ReadPoints(this BinaryReader objReader, uint intCount, EMetafilePointType intPointType)
		{
			if (objReader.BaseStream.CanSeek)
			{
				// The check uses the smallest size per point, so relative points, which may take
				// up to 4 bytes, can still run past the end and throw from BinaryReader instead.
				long lngRemaining = objReader.BaseStream.Length - objReader.BaseStream.Position;
				// Bytes per point are 8 for floats, 4 for Int16 pairs and at least 2 for relative points.
				long lngPointSize = (intPointType == EMetafilePointType.PointF) ? 8 : (intPointType == EMetafilePointType.Point) ? 4 : 2;
				// For example 3 float points need 24 bytes; with 20 remaining this throws before
				// any point is read.
				if ((long)intCount * lngPointSize > lngRemaining)
					throw new EndOfStreamException();
			}

			// A count of zero gives an empty array and reads nothing.
			var arrPoints = new PointF[intCount];

			switch (intPointType)
			{
				case EMetafilePointType.PointR7:
					for (uint i = 0; i < intCount; i++)
					{
						var chX = ReadInteger7Or15(objReader);
						var chY = ReadInteger7Or15(objReader);
						var pntPoint = new PointF(chX, chY);
						// The first point is taken from the origin and each later one is added to
						// its predecessor: deltas (10,20) then (-1,5) give (10,20) and (9,25).
						if (i > 0)
						{
							pntPoint.X += arrPoints[i - 1].X;
							pntPoint.Y += arrPoints[i - 1].Y;
						}

						arrPoints[i] = pntPoint;
					}
					break;
				case EMetafilePointType.Point:
					for (uint i = 0; i < intCount; i++)
					{
						// Int16 pairs, 4 bytes per point, widened to float.
						var nX = objReader.ReadInt16();
						var nY = objReader.ReadInt16();
						arrPoints[i] = new PointF(nX, nY);
					}
					break;
				case EMetafilePointType.PointF:
					for (uint i = 0; i < intCount; i++)
					{
						var fX = objReader.ReadSingle();
						var fY = objReader.ReadSingle();
						arrPoints[i] = new PointF(fX, fY);
					}
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(intPointType));
			}

			return arrPoints;
		}

		/// ------------------------------------------------------------------------------------
		public static float[] ReadSingles(this BinaryReader objReader, int intCount)
		{
			// Reads intCount floats in sequence, 4 bytes each.
			var arrValues = new float[intCount];

			for (int i = 0; i < intCount; i++)
				arrValues[i] = objReader.ReadSingle();

			return arrValues;
		}

		/// ------------------------------------------------------------------------------------
		/// <summary>
		/// The length of the payload the reader reads (its whole stream).
		/// </summary>
		public static long GetLength(this BinaryReader objReader)
		{
			return objReader.BaseStream.Length;
		}

		/// ------------------------------------------------------------------------------------
		/// <summary>
		/// The bytes left between the reader's position and the end of the payload.
		/// </summary>
		public static long GetRemainingLength(this BinaryReader objReader)
		{
			return objReader.BaseStream.Length - objReader.BaseStream.Position;
		}

		/// ------------------------------------------------------------------------------------
		/// <summary>
		/// Reads the rest of the payload, from the reader's position to its end.
		/// </summary>
		public static byte[] ReadToEnd(this BinaryReader objReader)
		{
			// The remaining length is cast to int, as ReadBytes takes an int count.
			return objReader.ReadBytes((int)objReader.GetRemainingLength());
		}
	}
}
