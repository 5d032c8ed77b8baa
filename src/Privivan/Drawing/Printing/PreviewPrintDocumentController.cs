/*
 * Runs a print job into in-memory images instead of a printer, recording one
 * PreviewDocumentPageInfo per page in Pages for display. Each page's Graphics draws onto a new
 * metafile or a 72-DPI bitmap sized from the page's paper bounds. Measurements and the metafile's
 * reference device come from the information context of the source controller passed to the
 * constructor. The page list is cleared when a document begins and emptied, with its images
 * disposed, when the run ends cancelled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace Privivan.Drawing.Printing
{
	public sealed class PreviewPrintDocumentController : PrintDocumentController
	{
		private PreviewDocumentPageInfoCollection m_objPages;
		private EImageFormat m_intImageFormat;
		public PreviewPrintDocumentController(IPrintDocumentController objSourcePrintController) => m_objSourcePrintController = objSourcePrintController;
		public EImageFormat ImageFormat
		{
			get => this.m_intImageFormat;
			set => this.m_intImageFormat = value;
		}
		/// <summary>
		/// Nearest-neighbor interpolation keeps the scaled bitmap output from being smoothed.
		/// </summary>
		protected override InterpolationMode InterpolationMode => InterpolationMode.NearestNeighbor;
		/// <summary>
		/// Preview uses the real printer's information context, so paper bounds and the printable
		/// area match the target device without starting a print job.
		/// </summary>
		protected override IPrinterDeviceContext CreatePrinterDeviceContext(IPrintDocument objDocument) => m_objSourcePrintController.CreatePrinterInformationContext(objDocument);
		public PreviewDocumentPageInfoCollection Pages
		{
			get
			{
				if (m_objPages == null)
				{
					m_objPages = new PreviewDocumentPageInfoCollection();
				}
				return m_objPages;
			}
		}
		/// <summary>
		/// Pages from an earlier run are dropped before the new run adds any.
		/// </summary>
		protected override void OnBeginDocument(PrintDocumentControllerPrintEventArgs e)
		{
			base.OnBeginDocument(e);
			Pages.Clear();
		}
		/// <summary>
		/// On cancellation every page image is disposed under its own lock, matching the lock
		/// CreatePageGraphics takes, and the entries are removed from the end backwards so indexes
		/// stay valid.
		/// </summary>
		protected override void OnEndDocument(PrintDocumentControllerPrintEventArgs e)
		{
			if (e.Cancel)
			{
				for (int i = Pages.Count - 1; i >= 0; i--)
				{
					Image objImage = Pages[i].Image;
					if (objImage != null)
					{
						lock (objImage)
						{
							objImage.Dispose();
						}
					}
					Pages.RemoveAt(i);
				}
			}
			base.OnEndDocument(e);
		}
		protected override Graphics CreatePageGraphics(PrintDocumentControllerPageSetupEventArgs e)
		{
			IPrintDocument objDocument = e.Document;
			DocumentPagePrinterSettings objDocumentPagePrinterSettings = e.PagePrinterSettings;
			IPrinterDeviceContext objPrinterDeviceContext = e.PrinterDeviceContext;
			// The page settings are applied to the device context before any bounds are read from
			// it.
			objPrinterDeviceContext.Apply(objDocumentPagePrinterSettings);
			Printer objPrinter = objDocumentPagePrinterSettings.DocumentPrinterSettings.Printer;
			ScaleUnitRectangleF objPaperBoundsF = objDocumentPagePrinterSettings.GetPaperBounds();
			float sngScale = 1.0f;
			Image objImage = null;
			switch (ImageFormat)
			{
				// Metafiles are sized in inches to the full paper bounds and use the printer's HDC
				// as reference, so they keep the device's metrics.
				case EImageFormat.EnhMetafile:
				case EImageFormat.EmfPlus:
					var objRect = objPaperBoundsF.ConvertTo(EScaleUnit.Inch, null);
					objImage = MetafileFactory.CreateMetafile(objPrinterDeviceContext.Hdc, objRect.Size, EScaleUnit.Inch, MetafileFrameUnit.Inch, EmfType.EmfPlusOnly, null);
					break;
				// The paper is measured in pixels at 72 DPI, and a factor from ScaleToMaximumF
				// against a 400 by 400 box is applied to both sides. The same factor later becomes
				// the graphics scale transform. For a 612 by 792 page and a factor of 0.5, the
				// bitmap is 306 by 396, and drawing in page units still covers the whole page.
				case EImageFormat.Bitmap:
					SizeF objMetafilePaperSizeInScaleUnit = new SizeF(400f, 400f);
					var objRect2 = objPaperBoundsF.ConvertTo(EScaleUnit.Pixel, new ValueDpiProvider(72f, 72f));
					SizeF objBitmapSize = objRect2.Size;
					sngScale = ScaleUtility.ScaleToMaximumF(objBitmapSize, objMetafilePaperSizeInScaleUnit);
					objBitmapSize.Width *= sngScale;
					objBitmapSize.Height *= sngScale;
					Bitmap objBitmap = BitmapFactory.CreateBitmap(objBitmapSize);
					objBitmap.SetResolution(72, 72);
					objImage = objBitmap;
					break;
				default:
					// Only the three handled formats produce an image; any other value throws
					// before anything is added to Pages.
					throw new ArgumentOutOfRangeException(nameof(ImageFormat));
			}
			try
			{
				// The page is recorded before its Graphics is created. Color is flagged only when
				// the page settings ask for it and the printer supports it.
				lock (objImage)
				{
					// Add the image to our collection, so we always have a reference to it
					PreviewDocumentPageInfo objPreviewDocumentPageInfo = new PreviewDocumentPageInfo(e.PageIndex, objImage, objDocumentPagePrinterSettings.PaperSize, objDocumentPagePrinterSettings.Orientation, e.PaperMargins, objDocumentPagePrinterSettings.UseColor && objPrinter.SupportsColor);
					Pages.Add(objPreviewDocumentPageInfo);

					Graphics objGraphics = Graphics.FromImage(objImage);
					try
					{
						// if we are using metafiles, make sure we render it in the correct DPI, must be done before the 
						// next codepart
						if (objImage is Metafile objMetafile)
						{
							MetafileUtility.AdjustDpi(objMetafile, objGraphics);
						}

						// Never remove this scale transform, it is needed for rendering the graphics correct to the output medium
						if (!FloatUtility.Equals(sngScale, 1f))
						{
							objGraphics.ScaleTransform(sngScale, sngScale, MatrixOrder.Prepend);
						}

						// Convert to pixel because we are using a metafile or a bitmap with 72 DPI for both resolutions
						objGraphics.PageUnit = GraphicsUnit.Pixel;
						// After the page unit is set to pixels, the document's own unit is mapped
						// onto it, so the document can draw in its native units on either image
						// type.
						EScaleUnit intScaleUnit = objDocument.Unit;
						objGraphics.ApplyPageUnit(intScaleUnit, EScaleUnit.Pixel);

						// Make sure the printable area can't be exceeded - for example in preview mode
						ScaleUnitRectangleF objMetafilePageBoundsInUnit = objPrinterDeviceContext.GetPrintableArea(intScaleUnit);
						// Clipping to the printer's printable area keeps the preview from showing
						// content a real printer could not print.
						objGraphics.IntersectClip(objMetafilePageBoundsInUnit.Rectangle);
						return objGraphics;
					}
					catch (Exception objException)
					{
						objGraphics?.Dispose();
						throw objException.PreserveStackTrace();
					}
				}
			}
			catch (Exception objException)
			{
				// The outer handler disposes the image if building the page fails, then rethrows
				// with the original stack trace.
				objImage?.Dispose();
				objImage = null;
				throw objException.PreserveStackTrace();
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// When disposing, this drops the references to the page list and the source
					// controller.
					m_objPages = null;
					m_objSourcePrintController = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
		private IPrintDocumentController m_objSourcePrintController;
	}
	/// <summary>
	/// An immutable record of one rendered preview page: its document index, its image, and the
	/// paper, orientation, margins and color setting it was rendered with.
	/// </summary>
	public sealed class PreviewDocumentPageInfo
	{
		public PreviewDocumentPageInfo(int intDocumentPageIndex, Image objImage, PaperSizeF objPaperSize, EPaperOrientation intPaperOrientation, PaperMarginsF objPaperMargins, bool bUseColor)
		{
			DocumentPageIndex = intDocumentPageIndex;
			Image = objImage;
			PaperSize = objPaperSize;
			PaperOrientation = intPaperOrientation;
			PaperMargins = objPaperMargins;
			UseColor = bUseColor;
		}
		public int DocumentPageIndex { get; private set; }
		public Image Image { get; private set; }
		public PaperSizeF PaperSize { get; private set; }
		public EPaperOrientation PaperOrientation { get; private set; }
		public PaperMarginsF PaperMargins { get; private set; }
		public bool UseColor { get; private set; }
	}
}
