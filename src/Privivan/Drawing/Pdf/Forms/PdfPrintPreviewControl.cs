/*
 * Fills a print preview with pages made by rendering the assigned render document through a PDF
 * render controller, which runs behind a progress dialog. The base preview control calls
 * PopulatePages with a collection to fill. If no document is set, that collection is left
 * unchanged. A single lazily created list of open progress dialogs is handed to every render, and
 * Dispose drops both held references.
 */
#region Using Directives

using System.ComponentModel;
using System.Windows.Forms;
using Privivan.Drawing.Printing;
using System.Collections.Generic;
using Privivan.Ui.Forms;
using Privivan.Diagram ;
using System.Drawing.Drawing2D;

#endregion

namespace Privivan.Drawing.Pdf.Forms
{
	/// <summary>
	/// Provides a pdf-based print preview control.
	/// </summary>
	public class PdfPrintPreviewControl: CanvasPreviewControl
	{
		#region Construction

		public PdfPrintPreviewControl()
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the render document to preview.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public IRenderDocument RenderDocument
		{
			get
			{
				return m_objRenderDocument;
			}
			set
			{
				// Assigning the same instance is a no-op, and a new document does not repopulate
				// pages by itself.
				if (value != m_objRenderDocument)
				{
					m_objRenderDocument = value;
				}
			}
		}
		
		#endregion

		#region Protected Methods
		
		protected override void PopulatePages( PreviewDocumentPageInfoCollection objPages )
		{
			if ( RenderDocument != null )
			{
				using ( PdfRenderDocumentController odcRenderDocumentController = new PdfRenderDocumentController() )
				{
					// Pages are produced in pixel units as JPEG images scaled with
					// nearest-neighbour interpolation.
					odcRenderDocumentController.OutputUnit = EScaleUnit.Pixel ;
					odcRenderDocumentController.ImageFormat = EImageFormat.Jpeg ;
					odcRenderDocumentController.InterpolationMode = InterpolationMode.NearestNeighbor ;
					
					using ( RenderDocumentControllerProgressDialog render_progress = new RenderDocumentControllerProgressDialog( odcRenderDocumentController, RenderDocument, "Generating PDF preview of page {page_index}\r\nof the document '{file_name}'..." ) )
					{
						// Pages are added only when Render returns true; otherwise the collection
						// is left as it was.
						if ( render_progress.Render( this, EProgressDialogOptions.None, OpenProgressDialogs, null ) )
							objPages.AddRange( odcRenderDocumentController.Pages ) ;
					}
				}
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Releases the resources used by the form.
		/// </summary>
		/// <param name="bIsDisposing"></param>
		protected override void Dispose( bool bIsDisposing )
		{
			// References are cleared only on the first managed dispose, but base.Dispose runs on
			// every call.
			if ( IsDisposed == false )
			{
				if ( bIsDisposing == true )
				{
					if ( m_objOpenProgressDialogs != null )
						m_objOpenProgressDialogs = null ;

					m_objRenderDocument = null ;
				}
			}
			
			base.Dispose( bIsDisposing );
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// The list is created on first access, so the field stays null until a render needs it.
		/// </summary>
		private List<Ui.Forms.ProgressDialog> OpenProgressDialogs
		{
			get
			{
				if ( m_objOpenProgressDialogs == null )
					m_objOpenProgressDialogs = new List<ProgressDialog>() ;

				return m_objOpenProgressDialogs ;
			}
		}
		
		#endregion
		
		#region Attributes
		
		private IRenderDocument m_objRenderDocument = null ;
		private List<ProgressDialog> m_objOpenProgressDialogs = null ;
		
		#endregion
	}
}
