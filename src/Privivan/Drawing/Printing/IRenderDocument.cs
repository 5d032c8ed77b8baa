using System;


namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Represents documents that can be printed or previewed.
	/// </summary>
	public interface IRenderDocument : IDisposableObject, ICloneable
	{
		/// <summary>
		/// Gets or sets the name given to documents created by rendering.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// The paper, unit and range members below define how the bounds are split into pages.
		/// </summary>
		ScaleUnitRectangleF GetContentBoundsInScaleUnits();
		void OnPaintPage(RenderDocumentPaintPageEventArgs e);

		int GetPageCount(IDpiProvider objDpiProvider);

		PaperSizeF PaperSize { get; set; }
		EPaperOrientation PaperOrientation { get; set; }
		EScaleUnit Unit { get; }
		PaperMarginsF PaperMargins { get; }
		/// <summary>
		/// A scale applied on top of the page scale.
		/// </summary>
		float CustomPageScale { get; set; }

		EPrintRange PrintRange { get; set; }
		/// <summary>
		/// Check this before reading PageRanges; it is relevant when PrintRange is SomePages.
		/// </summary>
		bool HasPageRanges { get; }
		PageRangeCollection PageRanges { get; set; }
	}
}
