using System.Drawing;

namespace Privivan.Drawing
{
	public static class ArrangableItemUtility
	{
		/// <summary>
		/// The item's location and size as one rectangle.
		/// </summary>
		public static RectangleF GetBounds(this IArrangableItem objItem)
		{
			return new RectangleF(objItem.Location, objItem.Size);
		}

		/// <summary>
		/// The item's rectangle with a positive width and height, whichever way its size points.
		/// </summary>
		public static RectangleF GetNormalizedBounds(this IArrangableItem objItem)
		{
			return RectangleUtility.NormalizeRectangleF(objItem.GetBounds());
		}

		/// <summary>
		/// Places the item on the rectangle: its location and size.
		/// </summary>
		public static void SetBounds(this IArrangableItem objItem, ref RectangleF rcBounds)
		{
			objItem.Location = rcBounds.Location;
			objItem.Size = rcBounds.Size;
		}

		/// <summary>
		/// The item's rectangle in its own coordinates: its size at the origin.
		/// </summary>
		public static RectangleF GetRelativeBounds(this IArrangableItem objItem)
		{
			return new RectangleF(PointF.Empty, objItem.Size);
		}

		/// <summary>
		/// Moves the item by the offset.
		/// </summary>
		public static void OffsetLocation(this IArrangableItem objItem, in PointF pntOffset)
		{
			PointF pntLocation = objItem.Location;
			objItem.Location = new PointF(pntLocation.X + pntOffset.X, pntLocation.Y + pntOffset.Y);
		}
	}
}
