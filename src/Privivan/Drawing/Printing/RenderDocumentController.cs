using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Collections;

namespace Privivan.Drawing.Printing
{
	/// <summary>
	/// Renders an <see cref="IRenderDocument"/> page by page onto graphics that a derived class
	/// creates for each page (an image, a metafile, a PDF page), raising events around the
	/// document and each page. The steps follow <see cref="PrintDocumentController.Print"/>.
	/// </summary>
	public abstract class RenderDocumentController : DisposableObject, IRenderDocumentController
	{
		#region Constants

		/// <summary>
		/// Page counts reported by a document are clamped to 1 through this value before rendering.
		/// </summary>
		public const int MaximumPages = 500;

		public const InterpolationMode DefaultInterpolationMode = InterpolationMode.HighQualityBicubic;

		#endregion

		#region Events

		public event RenderDocumentControllerEventHandler BeginDocument;
		public event RenderDocumentControllerEventHandler EndDocument;
		public event RenderDocumentControllerPageEventHandler BeginPage;
		public event RenderDocumentControllerPageEventHandler EndPage;

		#endregion

		#region Construction

		protected RenderDocumentController() : base() { }

		#endregion

		#region Properties

		/// <summary>
		/// The interpolation mode set on each page's graphics before the page is painted.
		/// </summary>
		public InterpolationMode InterpolationMode { get; set; } = DefaultInterpolationMode;

		#endregion

		#region Page graphics and events

		/// <summary>
		/// Creates the graphics the page of e is painted on. The controller disposes it after the
		/// page; the derived class keeps whatever the graphics draws into.
		/// </summary>
		protected abstract Graphics CreatePageGraphics(RenderDocumentControllerPageEventArgs e);

		Graphics IRenderDocumentController.CreatePageGraphics(RenderDocumentControllerPageEventArgs e)
		{
			return this.CreatePageGraphics(e);
		}

		protected virtual void OnBeginDocument(RenderDocumentControllerEventArgs e)
		{
			BeginDocument?.Invoke(this, e);
		}

		void IRenderDocumentController.OnBeginDocument(RenderDocumentControllerEventArgs e)
		{
			this.OnBeginDocument(e);
		}

		protected virtual void OnEndDocument(RenderDocumentControllerEventArgs e)
		{
			EndDocument?.Invoke(this, e);
		}

		void IRenderDocumentController.OnEndDocument(RenderDocumentControllerEventArgs e)
		{
			this.OnEndDocument(e);
		}

		protected virtual void OnBeginPage(RenderDocumentControllerPageEventArgs e)
		{
			BeginPage?.Invoke(this, e);
		}

		void IRenderDocumentController.OnBeginPage(RenderDocumentControllerPageEventArgs e)
		{
			this.OnBeginPage(e);
		}

		protected virtual void OnEndPage(RenderDocumentControllerPageEventArgs e)
		{
			EndPage?.Invoke(this, e);
		}

		void IRenderDocumentController.OnEndPage(RenderDocumentControllerPageEventArgs e)
		{
			this.OnEndPage(e);
		}

		#endregion

		#region Render()

		/// <summary>
		/// Renders the selected pages of the document in order. A cancel set by any event stops
		/// the rendering before the next page; EndPage and EndDocument are raised even when a page
		/// fails, and an exception is passed on after EndDocument has seen it (with Cancel set).
		/// </summary>
		public void Render(IRenderDocument objDocument)
		{
			if (objDocument == null)
				throw new ArgumentNullException(nameof(objDocument));

			// The same DPI as the progress display, so both count the same pages.
			int intTotalPages = objDocument.GetPageCount(ScreenDpiProvider.Default);
			CompareUtility.Clamp(ref intTotalPages, 1, MaximumPages);

			RenderDocumentControllerEventArgs objDocumentEventArgs = new RenderDocumentControllerEventArgs(objDocument);

			try
			{
				OnBeginDocument(objDocumentEventArgs);

				if (!objDocumentEventArgs.Cancel)
				{
					PageRangeCollection objPageRanges = objDocument.GetPageRanges(intTotalPages);
					int intProgressValue = 0;

					for (int intRange = 0; intRange < objPageRanges.Count && !objDocumentEventArgs.Cancel; intRange++)
					{
						PageRange objPageRange = objPageRanges[intRange];

						for (int intPageIndex = Math.Max(0, objPageRange.FromPage);
							intPageIndex <= Math.Min(objPageRange.ToPage, intTotalPages - 1) && !objDocumentEventArgs.Cancel;
							intPageIndex++)
						{
							RenderPageInternal(objDocument, objDocumentEventArgs, intPageIndex, intProgressValue);
							intProgressValue++;
						}
					}
				}
			}
			catch (Exception ex)
			{
				objDocumentEventArgs.Exception = ex;
				objDocumentEventArgs.Cancel = true;
				throw;
			}
			finally
			{
				OnEndDocument(objDocumentEventArgs);
			}
		}

		private void RenderPageInternal(IRenderDocument objDocument, RenderDocumentControllerEventArgs objDocumentEventArgs, int intPageIndex, int intProgressValue)
		{
			RenderDocumentControllerPageEventArgs objPageSetupEventArgs = new RenderDocumentControllerPageEventArgs(objDocument, intPageIndex, intProgressValue);

			using (Graphics objGraphics = this.CreatePageGraphics(objPageSetupEventArgs))
			{
				if (!objPageSetupEventArgs.Cancel)
				{
					objGraphics.InterpolationMode = this.InterpolationMode;
					objGraphics.SmoothingMode = SmoothingMode.AntiAlias;
					objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

					RenderDocumentPaintPageEventArgs objPaintEventArgs = new RenderDocumentPaintPageEventArgs(objDocument, objGraphics, intPageIndex, intProgressValue,
						objDocument.PaperSize, objDocument.PaperOrientation, objDocument.PaperMargins, objDocument.CustomPageScale);

					try
					{
						OnBeginPage(objPaintEventArgs);

						if (!objPaintEventArgs.Cancel)
						{
							objDocument.OnPaintPage(objPaintEventArgs);
						}
					}
					finally
					{
						OnEndPage(objPaintEventArgs);
					}

					objDocumentEventArgs.Cancel |= objPaintEventArgs.Cancel;
				}
			}

			objDocumentEventArgs.Cancel |= objPageSetupEventArgs.Cancel;
		}

		void IRenderDocumentController.Render(IRenderDocument objDocument)
		{
			this.Render(objDocument);
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool bIsDisposing)
		{
			if (!base.IsDisposed)
			{
				if (bIsDisposing)
				{
					// Dropping the subscribers releases handler targets so they are not kept alive
					// by this controller.
					BeginDocument = null;
					EndDocument = null;
					BeginPage = null;
					EndPage = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
