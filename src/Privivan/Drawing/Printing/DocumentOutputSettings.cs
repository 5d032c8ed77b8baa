/*
 * Holds per-document output choices: which pages to print, a custom page scale, and print-to-file
 * options. Page ranges are created on first read, and GetPageRanges turns them plus PrintRange
 * into the concrete ranges for a given page count. The two scale methods serve scroll-style input:
 * they update CustomPageScale while the input moves and return true only at the End step, so a
 * caller can tell a finished change from an in-progress one.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using Privivan.Ui.Forms;
using Privivan.Windows.Win32;


namespace Privivan.Drawing.Printing
{
	public sealed class DocumentOutputSettings : ICloneable
	{
		public const EPrintRange DefaultPrintRange = EPrintRange.AllPages;
		public const float DefaultPageScale = 1f; // 100% in true proportion

		public DocumentOutputSettings()
		{
		}
		/// <summary>
		/// Checks the backing field directly, so asking never creates an empty collection the way
		/// reading PageRanges does.
		/// </summary>
		public bool HasPageRanges => m_objPageRanges != null;
		public PageRangeCollection PageRanges
		{
			get
			{
				if (m_objPageRanges == null)
				{
					m_objPageRanges = new PageRangeCollection();
				}
				return m_objPageRanges;
			}
			set => m_objPageRanges = value;
		}
		[DefaultValue(DefaultPrintRange)]
		public EPrintRange PrintRange { get; set; } = DefaultPrintRange;
		/// <summary>
		/// The stored ranges are cloned by the extension method, so expanding AllPages into a full
		/// range never alters this object's collection.
		/// </summary>
		public PageRangeCollection GetPageRanges(int intDocumentTotalPages) => PageRanges.GetPageRanges(PrintRange, intDocumentTotalPages);
		[DefaultValue(DefaultPageScale)]
		public float CustomPageScale { get; set; } = DefaultPageScale;

		/// <summary>
		/// The new value is computed first, with 0.01 and 10 passed to PageScaleIncrement as
		/// limits. Begin and any unlisted reason leave the scale untouched, Scroll applies it
		/// silently, and only End applies it and returns true.
		/// </summary>
		public bool IncrementCustomPageScale(int intIncrement, IScrollIncrementEventArgs e)
		{
			float sngNewValue = PageUtility.PageScaleIncrement(CustomPageScale, intIncrement, 0.01f, 10f);
			switch (e.Reason)
			{
				case EScrollValueReason.Begin:
				default:
					return false;
				case EScrollValueReason.Scroll:
					CustomPageScale = sngNewValue;
					return false;
				case EScrollValueReason.End:
					CustomPageScale = sngNewValue;
					return true;
			}
		}
		/// <summary>
		/// Begin stores the validated start value in e.State, and End compares against it. A drag
		/// from 1.0 that returns to 1.0 therefore returns false even though Scroll steps changed
		/// the scale along the way.
		/// </summary>
		public bool ApplyCustomPageScale(IScrollValueEventArgs e)
		{
			float sngNewValue = PageUtility.GetValidPageScale(e.Value, 0.01f, 10f);
			switch (e.Reason)
			{
				case EScrollValueReason.Begin:
					e.State = sngNewValue;
					break;
				case EScrollValueReason.Scroll:
					if (!FloatUtility.Equals(sngNewValue, CustomPageScale))
					{
						CustomPageScale = sngNewValue;
					}
					return false;
				case EScrollValueReason.End:
					object objState = e.State;
					if (objState is float sngBeginValue && !FloatUtility.Equals(sngBeginValue, sngNewValue))
					{
						CustomPageScale = sngNewValue;
						return true;
					}
					break;
			}
			return false;
		}
		[DefaultValue(false)]
		public bool ShouldPrintToFile { get; set; }
		public string PrintToFilename { get; set; }
		public DocumentOutputSettings Clone()
		{
			var objResult = new DocumentOutputSettings
			{
				PrintRange = PrintRange,
				CustomPageScale = CustomPageScale,
				ShouldPrintToFile = ShouldPrintToFile,
				PrintToFilename = PrintToFilename,
			};
			// The page ranges are deep-copied so that editing the clone's ranges cannot affect
			// this instance; a null field stays null, so HasPageRanges keeps its value.
			if (m_objPageRanges != null)
			{
				objResult.m_objPageRanges = m_objPageRanges.Clone();
			}
			return objResult;
		}
		object ICloneable.Clone() => Clone();
		private PageRangeCollection m_objPageRanges;
	}
}
