/*
 * Renders document pages into in-memory images and turns them into a PDFsharp document. For each
 * page, CreatePageGraphics makes either a small bitmap or an EMF+ metafile, records it in Pages,
 * and returns a Graphics set up for the document's unit. If rendering was cancelled, OnEndDocument
 * disposes and removes those pages. CreatePdfDocument then plays each metafile page onto a new PDF
 * page through PdfMetafileWriter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Privivan.Drawing.Printing;

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Encapsulates a PDF render document controller.
	/// </summary>
	public sealed class PdfRenderDocumentController : RenderDocumentController
	{
		#region Private Fields

		private PreviewDocumentPageInfoCollection m_objPages;
		private EImageFormat m_intImageFormat;
		/// <summary>
		/// The unit that page graphics map document coordinates to; points by default.
		/// </summary>
		private EScaleUnit m_intOutputUnit = EScaleUnit.Point;

		#endregion

		/// <summary>
		/// Initializes a new <see cref="PdfRenderDocumentController"/> class.
		/// </summary>
		public PdfRenderDocumentController()
		{
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets the <see cref="EImageFormat"/>.
		/// </summary>
		public EImageFormat ImageFormat
		{
			get { return m_intImageFormat; }
			set { m_intImageFormat = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="EScaleUnit"/>.
		/// </summary>
		public EScaleUnit OutputUnit
		{
			get { return m_intOutputUnit; }
			set { m_intOutputUnit = value; }
		}

		#endregion

		#region Public Methods

		public PdfSharp.Pdf.PdfDocument CreatePdfDocument()
		{
			PdfSharp.Pdf.PdfDocument objDocument = new PdfSharp.Pdf.PdfDocument();
			for( int intI = 0; intI < Pages.Count; intI++ )
			{
				PreviewDocumentPageInfo objPage = Pages[ intI ];
				// Bitmap pages are skipped, so only metafile pages produce PDF pages.
				if( objPage.Image is Metafile objMetafile )
				{
					PdfSharp.Pdf.PdfPage objPdfPage = objDocument.AddPage();
					PdfPageUtility.SetPageSizeInPoints( objPdfPage, objPage.PaperSize, objPage.PaperOrientation );

					using( XGraphics objXGraphics = XGraphics.FromPdfPage( objPdfPage ) )
					{
						// The metafile is locked while it is written, so a dispose under the same
						// lock in OnEndDocument cannot run partway through.
						lock( objMetafile )
						{
							using( PdfMetafileWriter objWriter = new PdfMetafileWriter( objMetafile, objXGraphics ) )
							{
								objWriter.Write( objPdfPage );
							}
						}
					}
				}
			}

			return objDocument;
		}

		#endregion

		#region OnPreview

		public PreviewDocumentPageInfoCollection Pages
		{
			get
			{
				if( m_objPages == null )
				{
					m_objPages = new PreviewDocumentPageInfoCollection();
				}

				return m_objPages;
			}
		}

		protected override void OnEndDocument( RenderDocumentControllerEventArgs e )
		{
			if( e.Cancel )
			{
				// Walks backwards so that RemoveAt does not shift the pages still to be visited.
				for( int intI = Pages.Count - 1; intI >= 0; intI-- )
				{
					PreviewDocumentPageInfo objPage = Pages[ intI ];
					Image objImage = objPage.Image;
					if( objImage != null )
					{
						lock( objImage )
						{
							objImage.Dispose();
						}
					}

					Pages.RemoveAt( intI );
				}
			}

			base.OnEndDocument( e );
		}

		protected override Graphics CreatePageGraphics( RenderDocumentControllerPageEventArgs e )
		{
			IRenderDocument objDocument = e.Document;
			EPaperOrientation intPaperOrientation = objDocument.PaperOrientation;
			PaperSizeF objPaperSize = objDocument.PaperSize;
			PaperMarginsF objPaperMargins = objDocument.PaperMargins;

			ScaleUnitRectangleF objPaperBounds = objPaperSize.GetPaperBounds( intPaperOrientation );

			float fltScale = 1f;

			Image objImage = null;
			switch( ImageFormat )
			{
				case EImageFormat.Png:
				{
					// Bitmap pages take the paper size in 72-dpi pixels, scaled by ScaleToMaximumF
					// to fit 400 by 400. The same factor is applied to the graphics below so that
					// drawing matches the reduced size.
					SizeF objMaximum = new SizeF( 400f, 400f );
					RectangleF objRectanglePixel = objPaperBounds.ConvertTo( EScaleUnit.Pixel, new ValueDpiProvider( 72f, 72f ) );
					SizeF objSizeF = objRectanglePixel.Size;
					fltScale = objSizeF.ScaleToMaximumF( ref objMaximum );
					objSizeF.Width *= fltScale;
					objSizeF.Height *= fltScale;

					Bitmap objBitmap = BitmapFactory.CreateBitmap( ref objSizeF );
					objBitmap.SetResolution( 72f, 72f );
					objImage = objBitmap;
					break;
				}
				case EImageFormat.EmfPlus:
				case EImageFormat.EmfPlusDual:
				{
					RectangleF objRectangleInch = objPaperBounds.ConvertTo( EScaleUnit.Inch, null );
					// Metafile pages keep the paper size in inches and record EMF+ only.
					objImage = MetafileFactory.CreateMetafile( objRectangleInch.Size, EScaleUnit.Inch, MetafileFrameUnit.Inch, EmfType.EmfPlusOnly, null );

					break;
				}

				default:
					throw new ArgumentOutOfRangeException( "ImageFormat" );
			}

			try
			{
				lock( objImage )
				{
					// The page is registered with its index, image, paper size, orientation and
					// margins, which CreatePdfDocument uses later.
					PreviewDocumentPageInfo objPageInfo = new PreviewDocumentPageInfo( e.PageIndex, objImage, objPaperSize, intPaperOrientation, objPaperMargins, true );
					Pages.Add( objPageInfo );

					Graphics objGraphics = Graphics.FromImage( objImage );

					try
					{
						if( objImage is Metafile objMetafile )
						{
							objMetafile.AdjustDpi( objGraphics );
						}

						// Only bitmap pages can have a factor other than 1 here.
						if( !FloatUtility.Equals( fltScale, 1f ) )
						{
							objGraphics.ScaleTransform( fltScale, MatrixOrder.Prepend );
						}

						// The page unit is reset to pixels before ApplyPageUnit sets the mapping
						// from the document's unit to OutputUnit.
						objGraphics.PageUnit = GraphicsUnit.Pixel;

						EScaleUnit intInputUnit = objDocument.Unit;

						objGraphics.ApplyPageUnit( intInputUnit, OutputUnit );

						return objGraphics;
					}
					catch( Exception e2 )
					{
						// On failure the Graphics is disposed and the exception is rethrown
						// through PreserveStackTrace. The outer handler then disposes the image.
						if( objGraphics != null )
						{
							objGraphics.Dispose();
						}

						throw e2.PreserveStackTrace();
					}
				}
			}
			catch( Exception e2 )
			{
				if( objImage != null )
				{
					objImage.Dispose();
					objImage = null;
				}

				throw e2.PreserveStackTrace();
			}
		}

		protected override void Dispose( bool bIsDisposing )
		{
			if( !IsDisposed )
			{
				if( bIsDisposing )
				{
					if( m_objPages != null )
					{
						// Only the reference to the page collection is dropped; the images in it
						// are not disposed here.
						m_objPages = null;
					}
				}
			}

			base.Dispose( bIsDisposing );
		}

		#endregion
	}
}
