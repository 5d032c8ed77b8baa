/*
 * Converts between page-range collections and their display text, and expands a stored range
 * selection into the ranges a print run actually uses. Pages are zero-based internally, and text
 * uses an offset, by default 1, so users see one-based page numbers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using Privivan.Text;
using Privivan.Text.Expression;


namespace Privivan.Drawing.Printing
{
	public static class PageRangeUtility
	{
		public const int DefaultOffsetIndex = 1;
		/// <summary>
		/// Works on a clone, so the caller's collection stays unchanged. AllPages, or an empty
		/// selection, becomes one range covering the whole document: with 5 pages that is 0 to 4.
		/// </summary>
		public static PageRangeCollection GetPageRanges(this PageRangeCollection objPageRanges, EPrintRange intPrintRange, int intDocumentTotalPages)
		{
			objPageRanges = objPageRanges.Clone();
			if (intPrintRange == EPrintRange.AllPages || objPageRanges.Count == 0)
			{
				objPageRanges.Clear();
				objPageRanges.Add(new PageRange(0, intDocumentTotalPages - 1));
			}
			return objPageRanges;
		}
		/// <summary>
		/// Adds the offset back for display. With en-US, the ranges 0–2 and 4 and offset 1 produce
		/// "1-3, 5", using the culture's list separator followed by a space.
		/// </summary>
		public static string ToString(this IList<PageRange> objItems, CultureInfo objCulture, int intOffsetIndex = DefaultOffsetIndex)
		{
			var objBuilder = new System.Text.StringBuilder();
			string strSeparator = objCulture.TextInfo.ListSeparator;
			for (int i = 0; i < objItems.Count; i++)
			{
				PageRange objPageRange = objItems[i];
				if (objBuilder.Length > 0)
				{
					objBuilder.Append(strSeparator);
					objBuilder.AppendSpace();
				}
				if (objPageRange.IsRange)
				{
					objBuilder.Append((objPageRange.FromPage + intOffsetIndex).ToString(objCulture) + '-' + (objPageRange.ToPage + intOffsetIndex).ToString(objCulture));
				}
				else
				{
					objBuilder.Append((objPageRange.FromPage + intOffsetIndex).ToString(objCulture));
				}
			}
			return objBuilder.ToString();
		}
		/// <summary>
		/// Parsing accepts both ',' and ';' between entries, whatever the culture's list separator.
		/// </summary>
		private static readonly char[] Separators = new char[] { ',', ';' };
		public static PageRangeCollection Parse(string strValue, int intOffsetIndex = DefaultOffsetIndex) => Parse(strValue, intOffsetIndex, CultureInfo.CurrentCulture);
		/// <summary>
		/// Input that is empty or only whitespace yields an empty collection. Otherwise each entry
		/// is a number or a number-dash-number pair, shifted down by the offset.
		/// </summary>
		public static PageRangeCollection Parse(string strValue, int intOffsetIndex, CultureInfo objCulture)
		{
			var objItems = new PageRangeCollection();
			if (!string.IsNullOrWhiteSpace(strValue))
			{
				var objExpression = new ExpressionReader(objCulture, strValue);
				while (!objExpression.IsEof)
				{
					objExpression.SkipBlanks();
					if (objExpression.TryParseInt32(out int intFrom))
					{
						intFrom -= intOffsetIndex;
						objExpression.SkipBlanks();
						if (!objExpression.IsEof && objExpression.Current == '-')
						{
							objExpression.Next();
							objExpression.SkipBlanks();
							if (objExpression.TryParseInt32(out int intTo))
							{
								intTo -= intOffsetIndex;
								// Reversed ends are swapped and negative results are clamped to 0.
								// With offset 1, "3-1" gives 0–2, and "0" gives page 0.
								objItems.Add(new PageRange(Math.Max(0, Math.Min(intFrom, intTo)), Math.Max(0, Math.Max(intFrom, intTo))));
							}
							else
							{
								// A dash with no number after it, as in "4-", falls back to the
								// single page.
								objItems.Add(new PageRange(Math.Max(0, intFrom)));
							}
						}
						else
						{
							objItems.Add(new PageRange(Math.Max(0, intFrom)));
						}
					}
					// Moves on to the next separator and steps over it, so text that is not a
					// number is skipped rather than ending the parse.
					if (objExpression.SkipTo(Separators))
					{
						objExpression.Next();
					}
				}
			}
			return objItems;
		}
	}
}
