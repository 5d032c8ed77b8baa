using System.Collections.Generic;

namespace Privivan.Drawing
{
	/// <summary>
	/// The point types of a path, one for each point, in the same order as the points.
	/// </summary>
	public class PathPointTypeCollection : List<EPathPointType>
	{
		public PathPointTypeCollection()
		{
		}

		public PathPointTypeCollection(int intCapacity)
			: base(intCapacity)
		{
		}

		/// <summary>
		/// Appends types given as GDI+ path point type bytes.
		/// </summary>
		public void AddRange(IEnumerable<byte> objTypes)
		{
			foreach (byte bytType in objTypes)
				Add((EPathPointType)bytType);
		}

		/// <summary>
		/// The types as GDI+ path point type bytes, as GraphicsPath and PathData take them.
		/// </summary>
		public byte[] ToByteArray()
		{
			byte[] arrTypes = new byte[Count];

			for (int intI = 0; intI < arrTypes.Length; intI++)
				arrTypes[intI] = (byte)this[intI];

			return arrTypes;
		}

		/// <summary>
		/// True when the point at the index carries the CloseSubpath flag, i.e. ends a closed
		/// figure.
		/// </summary>
		public bool IsClosedFigureAt(int intIndex)
		{
			return (this[intIndex] & EPathPointType.CloseSubpath) == EPathPointType.CloseSubpath;
		}
	}
}
