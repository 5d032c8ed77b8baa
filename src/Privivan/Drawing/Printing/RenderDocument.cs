using System.ComponentModel;

namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// A document that a <see cref="RenderDocumentController"/> renders page by page (to images
	/// or PDF), laid out on a paper size and orientation, with margins, page scale and a page
	/// selection. Derived classes supply the content, its unit and page count, and paint the pages.
	/// </summary>
	public abstract class RenderDocument
		: CloneableObject
		, IRenderDocument
	{
		#region Constants

		public const EPaperOrientation DefaultPaperOrientation = EPaperOrientation.Portrait;
		public const EPrintRange DefaultPrintRange = EPrintRange.AllPages;
		public const float DefaultPageScale = 1f;

		#endregion

		#region Fields

		private string m_strName;
		private PaperSizeF m_objPaperSize = PaperSizeF.Letter;
		private EPaperOrientation m_intPaperOrientation = DefaultPaperOrientation;
		private float m_fltCustomPageScale = DefaultPageScale;
		private EPrintRange m_intPrintRange = DefaultPrintRange;
		private PageRangeCollection m_objPageRanges;

		#endregion

		#region Events

		/// <summary>
		/// Raised by <see cref="OnPaintPage"/> for each page painted.
		/// </summary>
		public event RenderDocumentPaintPageEventHandler PaintPage;

		#endregion

		#region Construction

		protected RenderDocument()
		{
		}

		#endregion

		#region Properties

		public string Name
		{
			get => m_strName;
			set => m_strName = value;
		}

		/// <summary>
		/// The paper the pages are laid out on; Letter until set.
		/// </summary>
		public PaperSizeF PaperSize
		{
			get => m_objPaperSize;
			set => m_objPaperSize = value;
		}

		[DefaultValue(DefaultPaperOrientation)]
		public EPaperOrientation PaperOrientation
		{
			get => m_intPaperOrientation;
			set => m_intPaperOrientation = value;
		}

		/// <summary>
		/// The unit of the document's content.
		/// </summary>
		public abstract EScaleUnit Unit { get; }

		/// <summary>
		/// The paper margins, in the document's unit; none unless a derived class says otherwise.
		/// </summary>
		public virtual PaperMarginsF PaperMargins
		{
			get => new PaperMarginsF(0, Unit);
		}

		/// <summary>
		/// The scale of the content on the paper; 1 is true size.
		/// </summary>
		[DefaultValue(DefaultPageScale)]
		public float CustomPageScale
		{
			get => m_fltCustomPageScale;
			set => m_fltCustomPageScale = value;
		}

		[DefaultValue(DefaultPrintRange)]
		public EPrintRange PrintRange
		{
			get => m_intPrintRange;
			set => m_intPrintRange = value;
		}

		/// <summary>
		/// Checks the field, so the lazy <see cref="PageRanges"/> getter does not create an empty
		/// collection.
		/// </summary>
		[Browsable(false)]
		public bool HasPageRanges => m_objPageRanges != null;

		/// <summary>
		/// The selected pages (used when <see cref="PrintRange"/> is not all pages); created empty
		/// on first read.
		/// </summary>
		public PageRangeCollection PageRanges
		{
			get => m_objPageRanges ?? (m_objPageRanges = new PageRangeCollection());
			set => m_objPageRanges = value;
		}

		#endregion

		#region Methods

		public abstract ScaleUnitRectangleF GetContentBoundsInScaleUnits();

		public abstract int GetPageCount(IDpiProvider objDpiProvider);

		/// <summary>
		/// Paints the page of e; the base raises <see cref="PaintPage"/>.
		/// </summary>
		public virtual void OnPaintPage(RenderDocumentPaintPageEventArgs e)
		{
			PaintPage?.Invoke(this, e);
		}

		#endregion

		#region CloneableObject

		/// <summary>
		/// The clone gets the same settings and its own copy of the page ranges; event handlers
		/// are not copied.
		/// </summary>
		protected override CloneableObject CloneCore()
		{
			RenderDocument objClone = (RenderDocument)base.CloneCore();
			objClone.m_strName = m_strName;
			objClone.m_objPaperSize = m_objPaperSize;
			objClone.m_intPaperOrientation = m_intPaperOrientation;
			objClone.m_fltCustomPageScale = m_fltCustomPageScale;
			objClone.m_intPrintRange = m_intPrintRange;
			objClone.m_objPageRanges = m_objPageRanges != null ? m_objPageRanges.Clone() : null;
			return objClone;
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed && bIsDisposing)
			{
				PaintPage = null;
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
