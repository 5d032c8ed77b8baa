/*
 * Draws a page icon with a folded top-right corner, turns scroll input into page scales written to
 * a float property found by name, and computes how many pages and how much paper printed content
 * needs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Ui.Forms;

namespace Privivan.Drawing
{
	public static class PageUtility
	{
		public static readonly SizeF DefaultIconSizeInPixels = new SizeF(21, 28);
		public static readonly SizeF DefaultIconCurlSizeInPixels = new SizeF(9, 9);
		/// <summary>
		/// The ratios are 21/28 = 0.75 and 9/21 ≈ 0.43; the second sizes the corner curl in
		/// DrawIcon.
		/// </summary>
		public static readonly float DefaultIconWidthOverHeightRatio = DefaultIconSizeInPixels.Width / DefaultIconSizeInPixels.Height;
		public static readonly float DefaultIconCurlWidthOverWidthRatio = DefaultIconCurlSizeInPixels.Width / DefaultIconSizeInPixels.Width;

		public static void DrawIcon(Graphics objGraphics, in RectangleF rcBounds, EPaperOrientation intOrientation, EPageDrawIconFillType intFillType)
		{
			// The curl is square, sized from the width for Portrait and from the height otherwise,
			// so a 42-wide portrait icon gets an 18×18 curl.
			float fltSize;
			if (intOrientation == EPaperOrientation.Portrait)
			{
				fltSize = rcBounds.Width * DefaultIconCurlWidthOverWidthRatio;
			}
			else
			{
				fltSize = rcBounds.Height * DefaultIconCurlWidthOverWidthRatio;
			}
			PageUtility.DrawIcon(objGraphics, in rcBounds, new SizeF(fltSize, fltSize), intFillType);
		}

		public static void DrawIcon(Graphics objGraphics, in RectangleF rcBounds, in SizeF szCornerCurl, EPageDrawIconFillType intFillType)
		{
			// Nothing is drawn for a zero or negative width or height.
			if (rcBounds.Width > 0 && rcBounds.Height > 0)
			{
				// Page outline, clockwise from top-left, with the top-right corner cut diagonally
				// by the curl size and closed back to the start.
				var aryPoints1 = new PointF[]
				{
					rcBounds.GetTopLeft(),
					new PointF(rcBounds.Right - szCornerCurl.Width, rcBounds.Top),
					new PointF(rcBounds.Right, rcBounds.Top + szCornerCurl.Height),
					rcBounds.GetBottomRight(),
					rcBounds.GetBottomLeft(),
					rcBounds.GetTopLeft()
				};
				// Triangle of the folded corner, bounded by the cut and the point one curl width
				// left of the right edge and one curl height below the top.
				var aryPoints2 = new PointF[]
				{
					new PointF(rcBounds.Right - szCornerCurl.Width, rcBounds.Top),
					new PointF(rcBounds.Right, rcBounds.Top + szCornerCurl.Height),
					new PointF(rcBounds.Right - szCornerCurl.Width, rcBounds.Top + szCornerCurl.Height),
					new PointF(rcBounds.Right - szCornerCurl.Width, rcBounds.Top)
				};
				// Any fill type other than Gradient or White leaves the page unfilled; the
				// outlines below are drawn for every type.
				switch (intFillType)
				{
					case EPageDrawIconFillType.Gradient:
						// Document Page
						using (var objBackGroundBrush = new LinearGradientBrush(rcBounds, Color.White, Color.LightGray, LinearGradientMode.Vertical))
						{
							objGraphics.FillPolygon(objBackGroundBrush, aryPoints1);
						}
						break;
					case EPageDrawIconFillType.White:
						// Document Page
						objGraphics.FillPolygon(Brushes.White, aryPoints1);
						break;
				}
				// Document Page
				objGraphics.DrawPolygon(Pens.Black, aryPoints1);

				// Only Gradient fills the fold, using a backward-diagonal gradient from light gray
				// to white over the curl's rectangle.
				if (intFillType == EPageDrawIconFillType.Gradient)
				{
					// Corner Curl
					using (var objBackGroundBrush = new LinearGradientBrush(
						new RectangleF(rcBounds.Right - szCornerCurl.Width, rcBounds.Top, szCornerCurl.Width, szCornerCurl.Height),
						Color.LightGray, Color.White,
						LinearGradientMode.BackwardDiagonal))
					{
						objGraphics.FillPolygon(objBackGroundBrush, aryPoints2);
					}
				}
				// Corner Curl
				objGraphics.DrawPolygon(Pens.Black, aryPoints2);
			}
		}

		#region PageScale Methods

		public const float NoPageScale = 1f;
		public const float MininmumPageScale = .01f;
		public const float MaximumPageScale = 10f;

		/// <summary>
		/// intIncrement is a percentage, so 10 becomes a step of 0.1 for
		/// ZoomUtility.ZoomIncrementF, together with the given bounds.
		/// </summary>
		public static float PageScaleIncrement(float fltCurrentPageScale, int intIncrement, float fltMinimum = MininmumPageScale, float fltMaximum = MaximumPageScale) 
			=> ZoomUtility.ZoomIncrementF(fltCurrentPageScale, intIncrement / 100f, fltMinimum, fltMaximum);

		/// <summary>
		/// Treats the integer as a percentage: 150 becomes 1.5, which is then passed to
		/// CompareUtility.Clamp with fltMinimum and fltMaximum.
		/// </summary>
		public static float GetValidPageScale(
			int intPageScale,
			float fltMinimum = MininmumPageScale,
			float fltMaximum = MaximumPageScale)
			=> CompareUtility.Clamp(intPageScale * MininmumPageScale, fltMinimum, fltMaximum);

		/// <summary>
		/// The property must hold a boxed float for the cast. Scroll and End write the stepped
		/// scale, but only End returns true; other reasons change nothing.
		/// </summary>
		public static bool IncrementCustomPageScale(this Object objInstance, String strPropertyName, int intIncrement, IScrollIncrementEventArgs e)
		{
			var fltNewPageScale = PageScaleIncrement((float)objInstance.GetPropertyValue(strPropertyName), intIncrement, MininmumPageScale, MaximumPageScale);
			switch (e.Reason)
			{
				case EScrollValueReason.Scroll:
				case EScrollValueReason.End:
					objInstance.SetPropertyValue(strPropertyName, fltNewPageScale);
					return e.Reason == EScrollValueReason.End;
			}
			return false;
		}

		/// <summary>
		/// Begin stores the starting scale in e.State, Scroll writes each changed value, and End
		/// writes and returns true only if the final scale differs from a float found in State.
		/// </summary>
		public static bool ApplyCustomPageScale(this Object objInstance, String strPropertyName, IScrollValueEventArgs e)
		{
			var fltNewValue = PageUtility.GetValidPageScale(e.Value, PageUtility.MininmumPageScale, PageUtility.MaximumPageScale);
			switch (e.Reason)
			{
				case EScrollValueReason.Begin:
					e.State = fltNewValue;
					break;
				case EScrollValueReason.Scroll:
					var fltValue = (float)objInstance.GetPropertyValue(strPropertyName);
					if (!FloatUtility.Equals(fltNewValue, fltValue))
					{
						objInstance.SetPropertyValue(strPropertyName, fltNewValue);
					}
					break;
				case EScrollValueReason.End:
					object objState;
					float fltOldPageScale;
					if ((objState = e.State) is float)
					{
						fltOldPageScale = (float)objState;
						if (!FloatUtility.Equals(fltOldPageScale, fltNewValue))
						{
							objInstance.SetPropertyValue(strPropertyName, fltNewValue);
							return true;
						}
					}
					break;
			}
			return false;
		}

		#endregion

		public static ScaleUnitSizeF GetPrintableDocumentSizeInScaleUnits(
			ScaleUnitRectangleF objContentBoundsInScaleUnits,
			PaperMarginsF objMarginsInScaleUnits,
			float fltPageScale,
			EPaperOrientation intOrientation = EPaperOrientation.Portrait,
			bool bIncludeMargins = true
		)
		{
			// Landscape gets transposed margins from GetOrientation before any use.
			objMarginsInScaleUnits = objMarginsInScaleUnits.GetOrientation(intOrientation);
			// Content is measured from the origin to its right and bottom edges, less the left or
			// top margin and never below 0. With Right 500, Bottom 700, all margins 50 (Horizontal
			// and Vertical 100) and scale 2, the result is 900+100 by 1300+100 = 1000×1400,
			// swapped to 1400×1000 for landscape.
			var fltWidth =
				Math.Max(0, Math.Max(0, objContentBoundsInScaleUnits.Right) - 0 - objMarginsInScaleUnits.Left);
			var fltHeight =
				Math.Max(0, Math.Max(0, objContentBoundsInScaleUnits.Bottom) - 0 - objMarginsInScaleUnits.Top);
			if (!FloatUtility.Equals(PageUtility.NoPageScale, fltPageScale))
			{
				fltWidth = fltWidth * fltPageScale;
				fltHeight = fltHeight * fltPageScale;
			}
			if (bIncludeMargins)
			{
				fltWidth = fltWidth + objMarginsInScaleUnits.Horizontal;
				fltHeight = fltHeight + objMarginsInScaleUnits.Vertical;
			}
			if (intOrientation == EPaperOrientation.Landscape)
			{
				MathUtility.Swap(ref fltWidth, ref fltHeight);
			}
			return new ScaleUnitSizeF(fltWidth, fltHeight, objContentBoundsInScaleUnits.Unit);
		}

		public static int GetUsedPages(
			IDpiProvider objDpiProvider,
			PaperSizeF objPaperSize,
			EPaperOrientation intPaperOrientation,
			ScaleUnitRectangleF objContentBoundsInScaleUnits,
			PaperMarginsF objPaperMarginsInScaleUnits,
			float fltPageScale,
			out int intOutRows, out int intOutColumns)
		{
			// Paper size and margins are converted into the content's unit and the given
			// orientation before counting.
			var szPaperSize = objPaperSize.GetPaperSize(objDpiProvider, objContentBoundsInScaleUnits.Unit, intPaperOrientation);
			var marginsF = objPaperMarginsInScaleUnits.GetPaperMargins(objDpiProvider, objContentBoundsInScaleUnits.Unit, intPaperOrientation);
			return GetUsedPages(szPaperSize, objContentBoundsInScaleUnits, marginsF, fltPageScale, out intOutRows, out intOutColumns);
		}

		public static int GetUsedPages(
			ScaleUnitSizeF objPaperSizeInScaleUnits,
			ScaleUnitRectangleF objContentBoundsInScaleUnits,
			PaperMarginsF objMarginsInScaleUnits,
			float fltPageScale,
			out int intOutRows, out int intOutColumns)
		{
			// Measured in portrait without margins, so it is compared with the paper less its
			// margins.
			var szPrintableDocumentSizeInScaleUnits =
				GetPrintableDocumentSizeInScaleUnits(
					objContentBoundsInScaleUnits,
					objMarginsInScaleUnits,
					fltPageScale, 
					EPaperOrientation.Portrait, 
					false
				);
			var szPaperSize = objPaperSizeInScaleUnits.Size;
			var szPrintableArea = new SizeF(szPaperSize.Width - objMarginsInScaleUnits.Horizontal, szPaperSize.Height - objMarginsInScaleUnits.Vertical);
			// A ratio that exceeds a whole number by less than this amount does not add a page; at
			// scale 1 it is 1e-7. Content 900 wide on a 450-wide printable area gives 2 columns,
			// and empty content still gives 1.
			float fltFudgeFactor = 0.00000001f / fltPageScale * PageUtility.MaximumPageScale;
			intOutColumns = Math.Max(1, (int)Math.Ceiling(szPrintableDocumentSizeInScaleUnits.Width/ szPrintableArea.Width - fltFudgeFactor));
			intOutRows = Math.Max(1, (int)Math.Ceiling(szPrintableDocumentSizeInScaleUnits.Height / szPrintableArea.Height - fltFudgeFactor));
			return intOutColumns * intOutRows;
		}

		public static ScaleUnitValueF GetUsedPaperArea(IDpiProvider objPrinterDpiProvider, PaperSizeF objPaperSize, EScaleUnit intUnit, int intTotalPages)
		{
			var szPaperSizeInScaleUnits =
				objPaperSize.ConvertTo(
					intUnit,
					objPrinterDpiProvider
				);
			// Area is pages times paper width times height, so 2 pages of 210×297 give 124,740
			// square units.
			return new ScaleUnitValueF(
				intTotalPages * ((float)szPaperSizeInScaleUnits.Width * (float)szPaperSizeInScaleUnits.Height),
				intUnit,
				EMeasurementType.Area
			);
		}

	}
}
