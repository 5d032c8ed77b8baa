/*
 * Shared helpers for autocomplete sources and drop-down drawing. They read an item's display text
 * and image index whether or not it implements IAutoCompleteItem, and match item text against the
 * typed fragment. They also track the first prefix match while results are filled, and draw item
 * text with each occurrence of the search text in its own font and brush. DrawText switches the
 * Graphics to antialiased output only for the call and restores the caller's settings afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Collections;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	public static class AutoCompleteUtility
	{
		#region <<  Members  >>

		public static string GetItemText(object objItem)
		{
			IAutoCompleteItem objAutoCompleteItem = objItem as IAutoCompleteItem;

			if (objAutoCompleteItem != null)
				return objAutoCompleteItem.Text;

			return objItem.ToString();
		}

		public static int GetItemImageIndex(object objItem)
		{
			IAutoCompleteItem objAutoCompleteItem = objItem as IAutoCompleteItem;

			if (objAutoCompleteItem != null)
				return objAutoCompleteItem.ImageIndex;

			// -1 signals that a plain object carries no image.
			return -1;
		}

		/// <summary>
		/// Call this right after adding objItem to objResult. When the item's text starts with the
		/// search text, ignoring case, it records objResult.Count - 1, the new item's position, as
		/// the selection. Once a match has been found, it does nothing.
		/// </summary>
		public static void UpdateSelectedIndex(AutoCompleteItemCollection objResult, object objItem, string strSearchText, ref int intSelectedItemIndex, ref bool bFoundSelected)
		{
			if (!bFoundSelected)
			{
				string strItemText = AutoCompleteUtility.GetItemText(objItem);
				if (!string.IsNullOrEmpty(strItemText) && strItemText.StartsWith(strSearchText, StringComparison.OrdinalIgnoreCase))
				{
					bFoundSelected = true;
					intSelectedItemIndex = objResult.Count - 1;
				}
			}
		}

		/// <summary>
		/// Null or empty item text is always Hidden. A match yields VisibleAndSelected and a miss
		/// yields Hidden, so this never returns plain Visible. Example: "Apple" against "pp" is
		/// Hidden for StartsWith but VisibleAndSelected for Contains. An unknown compare type
		/// throws, but only when the item text is non-empty.
		/// </summary>
		public static EAutoCompleteCompareResult Compare(string strItemText, string strFragmentText, EAutoCompleteCompareType intCompareType)
		{
			if (!string.IsNullOrEmpty(strItemText))
			{
				switch (intCompareType)
				{
					case EAutoCompleteCompareType.StartsWith:
						if (strItemText.StartsWith(strFragmentText, StringComparison.InvariantCultureIgnoreCase))
							return EAutoCompleteCompareResult.VisibleAndSelected;
						break;

					case EAutoCompleteCompareType.Contains:
						if (strItemText.IndexOf(strFragmentText, 0, StringComparison.InvariantCultureIgnoreCase) >= 0)
							return EAutoCompleteCompareResult.VisibleAndSelected;
						break;

					default:
						throw new ArgumentOutOfRangeException("intCompareType");
				}
			}

			return EAutoCompleteCompareResult.Hidden;
		}

		public static void DrawText(Graphics objGraphics, string strText, string strSearchText, RectangleF rcBounds, Brush objNormalBrush, Brush objSearchBrush, Font objNormalFont, Font objSearchFont, StringFormat objFormat)
		{
			PointF pointText = rcBounds.Location;

			StringFormatFlags intStringFormatFlags = objFormat.FormatFlags;
			// Trailing spaces must count in measured widths, or a piece ending in a space would
			// push the next piece too far left. The caller's flags are restored in the finally
			// block.
			objFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

			SmoothingMode intSmoothingMode = objGraphics.SmoothingMode;
			System.Drawing.Text.TextRenderingHint intTextRenderingHint = objGraphics.TextRenderingHint;
			
			objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
			objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			try
			{
				if (!string.IsNullOrEmpty(strSearchText))
				{
					int intTextLength = strText.Length;
					int intSearchTextLength = strSearchText.Length;
					int intCurrentIndex = 0;
					int intFoundIndex = -1;
					// Splits the text into alternating pieces: before-match, match, before-match,
					// match, then the remainder. Even positions hold normal text and odd positions
					// hold matches. Example: "banana" with "an" gives "b", "an", "", "an", "a".
					// Empty pieces are kept to preserve that parity.
					StringList lstTexts = new StringList(3);
					do
					{
						intFoundIndex = strText.IndexOf(strSearchText, intCurrentIndex, StringComparison.CurrentCultureIgnoreCase);
						if (intFoundIndex >= 0)
						{
							string strBefore = strText.Substring(intCurrentIndex, intFoundIndex - intCurrentIndex);
							lstTexts.Add(strBefore);

							string strMatch = strText.Substring(intFoundIndex, intSearchTextLength);
							lstTexts.Add(strMatch);

							intCurrentIndex = intFoundIndex + intSearchTextLength;
						}
						else if (intCurrentIndex < intTextLength)
						{
							string strAfter = strText.Substring(intCurrentIndex, intTextLength - intCurrentIndex);
							lstTexts.Add(strAfter); 
						}
					}
					while (intFoundIndex >= 0);

					int intNumberOfTexts = lstTexts.Count;
					for (int i = 0; i < intNumberOfTexts; ++i)
					{
						string strTextPart = lstTexts[i];
						if (!string.IsNullOrEmpty(strTextPart))
						{
							// An even index means unmatched text and an odd index means a match.
							// Empty pieces are skipped here, but only after they have kept the
							// count aligned.
							bool bIsNormalFont = (i & 1) == 0;
							Font objFont = bIsNormalFont ? objNormalFont : objSearchFont;
							Brush objBrush = bIsNormalFont ? objNormalBrush : objSearchBrush;

							//Draw the text
							objGraphics.DrawString(strTextPart, objFont, objBrush, pointText, objFormat);

							//Measure for incrementing the X value
							SizeF szPart = GraphicsExtension.MeasureString(objGraphics, strTextPart, objFont, objFormat);
							pointText.X += szPart.Width;
						}
					}
				}
				else
				{
					objGraphics.DrawString(strText, objNormalFont, objNormalBrush, pointText, objFormat);
				}
			}
			finally
			{
				objFormat.FormatFlags = intStringFormatFlags;
				objGraphics.SmoothingMode = intSmoothingMode;
				objGraphics.TextRenderingHint = intTextRenderingHint;
			}
		}

		/// <summary>
		/// Returns a typographic format that already counts trailing spaces, the same flag DrawText
		/// sets temporarily.
		/// </summary>
		public static StringFormat CreateStringFormat()
		{
			StringFormat objStringFormat = StringFormatUtility.CreateTypographic();
			objStringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			return objStringFormat;
		}

		/// <summary>
		/// Unlike DrawText, this changes the Graphics settings permanently, including the page
		/// unit.
		/// </summary>
		public static void InitializeGraphics(Graphics objGraphics)
		{
			objGraphics.PageUnit = GraphicsUnit.Pixel;
			objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
			objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
		}

		#endregion
	}
}
