using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Drawing
{
	/// <summary>
	/// A utility to calculate alignment positions.
	/// </summary>
	public static class LayoutUtility
	{
		/// <summary>
		/// Gets the offset to align a first item into a second one.
		/// </summary>
		/// <param name="szItemSize"> The item size.</param>
		/// <param name="szCanvasSize"> The containing canvas size.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft"> If the canvas is right to left.</param>
		/// <returns>The offset to add to the item location to have the item aligned inside the canvas.</returns>
		public static PointF GetAlignmentOffset(in SizeF szItemSize, in SizeF szCanvasSize, DataGridViewContentAlignment intAlignment, Boolean bIsRightToLeft = false)
		{
			// Right-to-left is folded into the EItemAlignment flags here, so every overload below
			// sees it only through the RightToLeft bit.
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			// The size-only overload treats the canvas as starting at 0,0, so the result is
			// relative to the canvas origin and not to any item location.
			return LayoutUtility.GetAlignmentOffset(szItemSize, szCanvasSize, objAlignment);
		}

		/// <summary>
		/// Gets the aligned location of an item size into a canvas.
		/// </summary>
		/// <param name="szItemSize">The item size.</param>
		/// <param name="rcBounds">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The aligned location.</returns>
		public static PointF GetAlignmentLocation(in SizeF szItemSize, in RectangleF rcBounds, DataGridViewContentAlignment intAlignment, Boolean bIsRightToLeft = false)
		{
			// With bIsRightToLeft set, the converted value is never plain TopLeft, so the location
			// is always computed through the offset path.
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.GetAlignmentLocation(szItemSize, rcBounds, objAlignment);
		}

		/// <summary>
		/// Gets the aligned bounds of an item size into a canvas.
		/// </summary>
		/// <param name="szItemSize">The item size.</param>
		/// <param name="rcBounds">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The aligned location.</returns>
		public static RectangleF GetAlignmentRectangle(in SizeF szItemSize, in RectangleF rcBounds, DataGridViewContentAlignment intAlignment, Boolean bIsRightToLeft = false)
		{
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			// The rectangle keeps the item size unchanged; only its location is aligned, so an
			// item larger than the bounds overflows them.
			return new RectangleF(LayoutUtility.GetAlignmentLocation(szItemSize, rcBounds, objAlignment), szItemSize);
		}

		/// <summary>
		/// Gets the offset to align a first item into a second one.
		/// </summary>
		/// <param name="rcItemBounds">The item bounds.</param>
		/// <param name="rcCanvasBounds">The containing canvas bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft"> If the canvas is right to left.</param>
		/// <returns>The offset to add to the item location to have the item aligned inside the canvas.</returns>
		public static PointF GetAlignmentOffset(in RectangleF rcItemBounds, in RectangleF rcCanvasBounds, DataGridViewContentAlignment intAlignment, Boolean bIsRightToLeft = false)
		{
			// Unlike the size overload, the rectangle overload accounts for both locations, so the
			// offset moves the item from where it is now.
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.GetAlignmentOffset(rcItemBounds, rcCanvasBounds, objAlignment);
		}

		/// <summary>
		/// Gets the aligned location of an item bounds into a canvas bounds.
		/// </summary>
		/// <param name="rcItemBounds">The item bounds.</param>
		/// <param name="rcCanvasBounds">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The aligned location of the item.</returns>
		public static PointF GetAlignmentLocation(in RectangleF rcItemBounds, in RectangleF rcCanvasBounds, DataGridViewContentAlignment intAlignment, bool bIsRightToLeft = false)
		{
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.GetAlignmentLocation(rcItemBounds, rcCanvasBounds, objAlignment);
		}

		/// <summary>
		/// Aligns items on the canvas.
		/// </summary>
		/// <typeparam name="T">The type of items to align.</typeparam>
		/// <param name="objItems">The items.</param>
		/// <param name="rcItemBounds">Source items bounds.</param>
		/// <param name="rcCanvasRectangle">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The items bounding rectangle.</returns>
		public static RectangleF Align<T>(IList<T> objItems, in RectangleF rcItemBounds, in RectangleF rcCanvasRectangle, DataGridViewContentAlignment intAlignment, Boolean bIsRightToLeft = false) where T : IArrangableItem
		{
			// Forwards to the EItemAlignment overload, which moves every item in the list by the
			// same offset.
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.Align(objItems, rcItemBounds, rcCanvasRectangle, objAlignment);
		}

		/// <summary>
		/// Converts an horizontal alignment and a right to left boolean to an item alignment.
		/// </summary>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The an EItemAlignment.</returns>
		public static EItemAlignment ToItemAlignment(DataGridViewContentAlignment intAlignment, Boolean bIsRightToLeft)
		{
			// Starts from None so the result holds only the RightToLeft bit and one position flag
			// set below.
			EItemAlignment intFeedback = EItemAlignment.None;

			if (bIsRightToLeft)
				intFeedback |= EItemAlignment.RightToLeft;

			switch (intAlignment)
			{
				// NotSet is treated as TopLeft rather than rejected, so unset grid cell styles
				// still align predictably.
				case DataGridViewContentAlignment.NotSet:
				case DataGridViewContentAlignment.TopLeft:
					intFeedback |= EItemAlignment.TopLeft;
					break;
				case DataGridViewContentAlignment.TopCenter:
					intFeedback |= EItemAlignment.TopCenter;
					break;
				case DataGridViewContentAlignment.TopRight:
					intFeedback |= EItemAlignment.TopRight;
					break;
				case DataGridViewContentAlignment.MiddleLeft:
					intFeedback |= EItemAlignment.MiddleLeft;
					break;
				case DataGridViewContentAlignment.MiddleCenter:
					intFeedback |= EItemAlignment.MiddleCenter;
					break;
				case DataGridViewContentAlignment.MiddleRight:
					intFeedback |= EItemAlignment.MiddleRight;
					break;
				case DataGridViewContentAlignment.BottomLeft:
					intFeedback |= EItemAlignment.BottomLeft;
					break;
				case DataGridViewContentAlignment.BottomCenter:
					intFeedback |= EItemAlignment.BottomCenter;
					break;
				case DataGridViewContentAlignment.BottomRight:
					intFeedback |= EItemAlignment.BottomRight;
					break;
				// Any value outside the nine named alignments, including combined bit values, is
				// rejected here rather than mapped.
				default:
					throw new ArgumentOutOfRangeException(nameof(intAlignment));
			}

			return intFeedback;

		}

		/// <summary>
		/// Gets the offset to align a first item into a second one.
		/// </summary>
		/// <param name="szItemSize">The item size.</param>
		/// <param name="szCanvasSize">The containing canvas size.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <returns>The offset to add to the item location to have the item aligned inside the canvas.</returns>
		public static PointF GetAlignmentOffset(in SizeF szItemSize, in SizeF szCanvasSize, EItemAlignment intAlignment)
		{
			// Both axes default to 0, which leaves the item at the canvas top-left when no
			// matching flag is set.
			Single fltX = 0, fltY = 0;

			// Horizontal
			if ((intAlignment & EItemAlignment.CenterHorizontally) == EItemAlignment.CenterHorizontally)
			{
				// Center is checked before Right, so it wins when both bits are present. Example:
				// canvas width 100, item width 40 gives 30. A wider item gives a negative offset.
				fltX = (szCanvasSize.Width - szItemSize.Width) / 2;
			}
			else if (((intAlignment & EItemAlignment.Right) == EItemAlignment.Right) != ((intAlignment & EItemAlignment.RightToLeft) == EItemAlignment.RightToLeft))
			{
				// With RightToLeft set, Right is mirrored to the left edge and any other
				// non-centered horizontal alignment lands on the right edge here. Example:
				// canvas 100, item 40 gives 60.
				fltX = szCanvasSize.Width - szItemSize.Width;
			}

			// Vertical
			if ((intAlignment & EItemAlignment.CenterVertically) == EItemAlignment.CenterVertically)
			{
				fltY = (szCanvasSize.Height - szItemSize.Height) / 2;
			}
			else if ((intAlignment & EItemAlignment.Bottom) == EItemAlignment.Bottom)
			{
				// Top needs no branch because the default offset of 0 already puts the item at the
				// top edge.
				fltY = szCanvasSize.Height - szItemSize.Height;
			}

			return new PointF(fltX, fltY);
		}

		/// <summary>
		/// Gets the offset to align a first item into a second one.
		/// </summary>
		/// <param name="rcItemBounds">The item bounds.</param>
		/// <param name="rcCanvasBounds">The containing canvas bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <returns>The offset to add to the item location to have the item aligned inside the canvas.</returns>
		public static PointF GetAlignmentOffset(in RectangleF rcItemBounds, in RectangleF rcCanvasBounds, EItemAlignment intAlignment)
		{
			// Offsets here are differences between the two rectangles' edges, so applying the
			// result to the item location moves it into place from wherever it currently sits.
			Single fltX = 0, fltY = 0;

			// Horizontal
			if ((intAlignment & EItemAlignment.CenterHorizontally) == EItemAlignment.CenterHorizontally)
				fltX = (rcCanvasBounds.X - rcItemBounds.X) + ((rcCanvasBounds.Width - rcItemBounds.Width) / 2);
			else if ((intAlignment & EItemAlignment.Left) == EItemAlignment.Left)
			{
				// Right-to-left mirrors Left to the canvas right edge. With the same example, Left
				// gives 10 - 50 = -40, and the mirrored form gives 110 - 70 = 40.
				if ((intAlignment & EItemAlignment.RightToLeft) == EItemAlignment.RightToLeft)
					fltX = rcCanvasBounds.Right - rcItemBounds.Right;
				else
					fltX = rcCanvasBounds.Left - rcItemBounds.Left;
			}
			else if ((intAlignment & EItemAlignment.Right) == EItemAlignment.Right)
			{
				// Right-to-left mirrors Right to the canvas left edge, the counterpart of the Left
				// branch above.
				if ((intAlignment & EItemAlignment.RightToLeft) == EItemAlignment.RightToLeft)
					fltX = rcCanvasBounds.Left - rcItemBounds.Left;
				else
					fltX = rcCanvasBounds.Right - rcItemBounds.Right;
			}

			// Vertical
			if ((intAlignment & EItemAlignment.CenterVertically) == EItemAlignment.CenterVertically)
				fltY = (rcCanvasBounds.Top - rcItemBounds.Top) + ((rcCanvasBounds.Height - rcItemBounds.Height) / 2);
			else if ((intAlignment & EItemAlignment.Top) == EItemAlignment.Top)
				fltY = rcCanvasBounds.Top - rcItemBounds.Top;
			else if ((intAlignment & EItemAlignment.Bottom) == EItemAlignment.Bottom)
				fltY = rcCanvasBounds.Bottom - rcItemBounds.Bottom;

			// If neither a horizontal nor a vertical flag matched, that component stays 0 and the
			// item does not move on that axis.
			return new PointF(fltX, fltY);
		}

		/// <summary>
		/// Gets the aligned location of an item size into a canvas.
		/// </summary>
		/// <param name="szItemSize">The item size.</param>
		/// <param name="rcCanvasBounds">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <returns>The aligned location.</returns>
		public static PointF GetAlignmentLocation(in SizeF szItemSize, in RectangleF rcCanvasBounds, EItemAlignment intAlignment)
		{
			// TopLeft is taken as a shortcut that returns the canvas location directly. Any other
			// value, including TopLeft with RightToLeft, goes through the offset.
			if (intAlignment != EItemAlignment.TopLeft)
			{
				PointF pntOffset = LayoutUtility.GetAlignmentOffset(szItemSize, rcCanvasBounds.Size, intAlignment);
				// The size offset is relative to the canvas origin, so the canvas location is
				// added to turn it into an absolute point.
				return new PointF(rcCanvasBounds.X + pntOffset.X, rcCanvasBounds.Y + pntOffset.Y);
			}

			// For TopLeft, the item sits exactly at the canvas location whatever its size.
			return rcCanvasBounds.Location;
		}

		/// <summary>
		/// Gets the aligned location of an item bounds into a canvas bounds.
		/// </summary>
		/// <param name="rcItemBounds">The item bounds.</param>
		/// <param name="rcCanvasBounds">The containing bounds.</param>
		/// <param name="intAlignment"> The item to canvas alignment.</param>
		/// <returns>The aligned location of the item.</returns>
		public static PointF GetAlignmentLocation(in RectangleF rcItemBounds, in RectangleF rcCanvasBounds, EItemAlignment intAlignment)
		{
			// The offset is relative to the item's current location, so it is added to the item's
			// own X and Y, not to the canvas.
			PointF pntOffset = LayoutUtility.GetAlignmentOffset(rcItemBounds, rcCanvasBounds, intAlignment);
			// The result is the item's new location, not the offset.
			return new PointF(rcItemBounds.X + pntOffset.X, rcItemBounds.Y + pntOffset.Y);
		}

		/// <summary>
		/// Gets the aligned bounds of an item size into a canvas.
		/// </summary>
		/// <param name="szItemSize">The item size.</param>
		/// <param name="rcBounds">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <returns>The aligned location.</returns>
		public static RectangleF GetAlignmentRectangle(in SizeF szItemSize, in RectangleF rcBounds, EItemAlignment intAlignment)
		{
			// As in the other rectangle helpers, only the location is aligned and the size is kept
			// as given.
			return new RectangleF(LayoutUtility.GetAlignmentLocation(szItemSize, rcBounds, intAlignment), szItemSize);
		}

		/// <summary>
		/// Aligns items on the canvas.
		/// </summary>
		/// <typeparam name="T">The type of items to align.</typeparam>
		/// <param name="objItems">The items.</param>
		/// <param name="rcItemBounds">Source items bounds.</param>
		/// <param name="rcCanvasRectangle">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <returns>The items bounding rectangle.</returns>
		public static RectangleF Align<T>(IList<T> objItems, in RectangleF rcItemBounds, in RectangleF rcCanvasRectangle, EItemAlignment intAlignment) where T : IArrangableItem
		{
			// One offset is computed from the group's bounds, so items keep their relative
			// positions. rcItemBounds must describe the items as they are now, or they all move by
			// the wrong amount.
			PointF pntOffset = LayoutUtility.GetAlignmentOffset(rcItemBounds, rcCanvasRectangle, intAlignment);

			// Align elements
			for (Int32 intI = 0; intI < objItems.Count; intI++)
				ArrangableItemUtility.OffsetLocation(objItems[intI], pntOffset);

			// Apply offset
			RectangleF rcResult = rcItemBounds;
			// The returned rectangle is the supplied group bounds moved by the same offset. It is
			// not recomputed from the items.
			rcResult.Offset(pntOffset);
			return rcResult;
		}

		#region Conversion

		/// <summary>
		/// Gets the offset to align a first item into a second one.
		/// </summary>
		/// <param name="szItemSize">The item size.</param>
		/// <param name="szCanvasSize">The containing canvas size.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The offset to add to the item location to have the item aligned inside the canvas.</returns>
		public static PointF GetAlignmentOffset(in SizeF szItemSize, in SizeF szCanvasSize, ContentAlignment intAlignment, Boolean bIsRightToLeft = false)
		{
			// These ContentAlignment overloads mirror the DataGridViewContentAlignment ones above,
			// differing only in the conversion step.
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.GetAlignmentOffset(szItemSize, szCanvasSize, objAlignment);
		}

		/// <summary>
		/// Gets the aligned location of an item size into a canvas.
		/// </summary>
		/// <param name="szItemSize">The item size.</param>
		/// <param name="rcBounds">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The aligned location.</returns>
		public static PointF GetAlignmentLocation(in SizeF szItemSize, in RectangleF rcBounds, ContentAlignment intAlignment, Boolean bIsRightToLeft = false)
		{
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.GetAlignmentLocation(szItemSize, rcBounds, objAlignment);
		}

		/// <summary>
		/// Gets the aligned bounds of an item size into a canvas.
		/// </summary>
		/// <param name="szItemSize">The item size.</param>
		/// <param name="rcBounds">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The aligned location.</returns>
		public static RectangleF GetAlignmentRectangle(in SizeF szItemSize, in RectangleF rcBounds, ContentAlignment intAlignment, Boolean bIsRightToLeft = false)
		{
			// Only the location is aligned; the item size is passed through unchanged.
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return new RectangleF(LayoutUtility.GetAlignmentLocation(szItemSize, rcBounds, objAlignment), szItemSize);
		}

		/// <summary>
		/// Gets the offset to align a first item into a second one.
		/// </summary>
		/// <param name="rcItemBounds">The item bounds.</param>
		/// <param name="rcCanvasBounds">The containing canvas bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft"> If the canvas is right to left.</param>
		/// <returns>The offset to add to the item location to have the item aligned inside the canvas.</returns>
		public static PointF GetAlignmentOffset(in RectangleF rcItemBounds, in RectangleF rcCanvasBounds, ContentAlignment intAlignment, Boolean bIsRightToLeft = false)
		{
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.GetAlignmentOffset(rcItemBounds, rcCanvasBounds, objAlignment);
		}

		/// <summary>
		/// Gets the aligned location of an item bounds into a canvas bounds.
		/// </summary>
		/// <param name="rcItemBounds">The item bounds.</param>
		/// <param name="rcCanvasBounds">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The aligned location of the item.</returns>
		public static PointF GetAlignmentLocation(in RectangleF rcItemBounds, in RectangleF rcCanvasBounds, ContentAlignment intAlignment, bool bIsRightToLeft = false)
		{
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.GetAlignmentLocation(rcItemBounds, rcCanvasBounds, objAlignment);
		}

		/// <summary>
		/// Aligns items on the canvas.
		/// </summary>
		/// <typeparam name="T">The type of items to align.</typeparam>
		/// <param name="objItems">The items.</param>
		/// <param name="rcItemBounds">Source items bounds.</param>
		/// <param name="rcCanvasRectangle">The containing bounds.</param>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The items bounding rectangle.</returns>
		public static RectangleF Align<T>(IList<T> objItems, in RectangleF rcItemBounds, in RectangleF rcCanvasRectangle, ContentAlignment intAlignment, Boolean bIsRightToLeft = false) where T : IArrangableItem
		{
			EItemAlignment objAlignment = ToItemAlignment(intAlignment, bIsRightToLeft);
			return LayoutUtility.Align(objItems, rcItemBounds, rcCanvasRectangle, objAlignment);
		}

		/// <summary>
		/// Converts an horizontal alignment and a right to left boolean to an item alignment.
		/// </summary>
		/// <param name="intAlignment">The item to canvas alignment.</param>
		/// <param name="bIsRightToLeft">If the canvas is right to left.</param>
		/// <returns>The an EItemAlignment.</returns>
		public static EItemAlignment ToItemAlignment(ContentAlignment intAlignment, Boolean bIsRightToLeft)
		{
			// Built the same way as the DataGridViewContentAlignment overload, but
			// ContentAlignment has no NotSet value to fall back on.
			EItemAlignment intFeedback = EItemAlignment.None;

			if (bIsRightToLeft)
				intFeedback |= EItemAlignment.RightToLeft;

			switch (intAlignment)
			{
				case ContentAlignment.TopLeft:
					intFeedback |= EItemAlignment.TopLeft;
					break;
				case ContentAlignment.TopCenter:
					intFeedback |= EItemAlignment.TopCenter;
					break;
				case ContentAlignment.TopRight:
					intFeedback |= EItemAlignment.TopRight;
					break;
				case ContentAlignment.MiddleLeft:
					intFeedback |= EItemAlignment.MiddleLeft;
					break;
				case ContentAlignment.MiddleCenter:
					intFeedback |= EItemAlignment.MiddleCenter;
					break;
				case ContentAlignment.MiddleRight:
					intFeedback |= EItemAlignment.MiddleRight;
					break;
				case ContentAlignment.BottomLeft:
					intFeedback |= EItemAlignment.BottomLeft;
					break;
				case ContentAlignment.BottomCenter:
					intFeedback |= EItemAlignment.BottomCenter;
					break;
				case ContentAlignment.BottomRight:
					intFeedback |= EItemAlignment.BottomRight;
					break;
				// Combined or undefined ContentAlignment values are rejected instead of being
				// guessed.
				default:
					throw new ArgumentOutOfRangeException(nameof(intAlignment));
			}

			return intFeedback;

		}

		/// <summary>
		/// Converts horizontal string alignment to horizontal alignment.
		/// </summary>
		/// <param name="intAlignment">The horizontal string alignment.</param>
		/// <returns>The horizontal alignment.</returns>
		public static HorizontalAlignment ToHorizontalAlignment(this StringAlignment intAlignment)
		{
			// Near and Far are mapped to Left and Right in the same order whatever the reading
			// direction, so right-to-left must be handled by the caller.
			switch (intAlignment)
			{
				case StringAlignment.Near:
					return HorizontalAlignment.Left;
				case StringAlignment.Center:
					return HorizontalAlignment.Center;
				case StringAlignment.Far:
					return HorizontalAlignment.Right;
				default:
					throw new ArgumentOutOfRangeException("intAlignment");
			}
		}

		/// <summary>
		/// Converts a horizontal alignment to horizontal string alignment.
		/// </summary>
		/// <param name="intAlignment">The horizontal alignment.</param>
		/// <returns>The horizontal string alignment.</returns>
		public static StringAlignment ToStringAlignment(this HorizontalAlignment intAlignment)
		{
			// This is the inverse of ToHorizontalAlignment, so a round trip returns the same
			// value.
			switch (intAlignment)
			{
				case HorizontalAlignment.Left:
					return StringAlignment.Near;
				case HorizontalAlignment.Center:
					return StringAlignment.Center;
				case HorizontalAlignment.Right:
					return StringAlignment.Far;
				default:
					throw new ArgumentOutOfRangeException(nameof(intAlignment));
			}
		}

		/// <summary>
		/// Converts vertical string alignment to vertical alignment.
		/// </summary>
		/// <param name="intAlignment">The vertical string alignment.</param>
		/// <returns>The vertical alignment.</returns>
		public static EVerticalAlignment ToVerticalAlignment(this StringAlignment intAlignment)
		{
			// Near maps to Top and Far maps to Bottom, matching the vertical sense of
			// StringAlignment.
			switch (intAlignment)
			{
				case StringAlignment.Near:
					return EVerticalAlignment.Top;
				case StringAlignment.Center:
					return EVerticalAlignment.Middle;
				case StringAlignment.Far:
					return EVerticalAlignment.Bottom;
				default:
					throw new ArgumentOutOfRangeException("intAlignment");
			}
		}

		/// <summary>
		/// Converts a vertical alignment to vertical string alignment.
		/// </summary>
		/// <param name="intAlignment">The vertical alignment.</param>
		/// <returns>The vertical string alignment.</returns>
		public static StringAlignment ToStringAlignment(this EVerticalAlignment intAlignment)
		{
			// This is the inverse of ToVerticalAlignment for the three defined values.
			switch (intAlignment)
			{
				case EVerticalAlignment.Top:
					return StringAlignment.Near;
				case EVerticalAlignment.Middle:
					return StringAlignment.Center;
				case EVerticalAlignment.Bottom:
					return StringAlignment.Far;
				default:
					throw new ArgumentOutOfRangeException("intAlignment");
			}
		}

		/// <summary>
		/// Converts horizontal and vertical string alignment to text format flags.
		/// </summary>
		/// <param name="intHorizontalAlignment">The horizontal alignment.</param>
		/// <param name="intVerticalAlignment">The vertical alignment.</param>
		/// <returns>The textFormatFlags.</returns>
		public static TextFormatFlags ToTextFormatFlags(StringAlignment intHorizontalAlignment, StringAlignment intVerticalAlignment)
		{
			// TextFormatFlags.Default is zero, which already means left and top, so Near on either
			// axis adds no bit.
			TextFormatFlags intFeedback = TextFormatFlags.Default;

			// The horizontal and vertical bits are independent, so each axis is switched on
			// separately and the results are OR-ed together.
			switch (intHorizontalAlignment)
			{
				case StringAlignment.Near:
					intFeedback |= TextFormatFlags.Default;
					break;
				case StringAlignment.Center:
					intFeedback |= TextFormatFlags.HorizontalCenter;
					break;
				case StringAlignment.Far:
					intFeedback |= TextFormatFlags.Right;
					break;
				default:
					throw new ArgumentOutOfRangeException("intHorizontalAlignment");
			}

			// Any undefined StringAlignment on either axis throws, so a partially built flag set
			// is never returned.
			switch (intVerticalAlignment)
			{
				case StringAlignment.Near:
					intFeedback |= TextFormatFlags.Default;
					break;
				case StringAlignment.Center:
					intFeedback |= TextFormatFlags.VerticalCenter;
					break;
				case StringAlignment.Far:
					intFeedback |= TextFormatFlags.Bottom;
					break;
				default:
					throw new ArgumentOutOfRangeException("intVerticalAlignment");
			}

			return intFeedback;
		}

		#endregion
	}
}
