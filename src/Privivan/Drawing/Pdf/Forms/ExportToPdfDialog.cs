using System.IO;
using System.Windows.Forms;
using Privivan.Drawing.Printing;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;

namespace Privivan.Drawing.Pdf.Forms
{
	/// <summary>
	/// Exports a render document to a PDF file: asks for the file, renders the pages with a
	/// progress dialog and writes them as PDF pages.
	/// </summary>
	public static class ExportToPdfDialog
	{
		public const string FileExtension = ".pdf";

		/// <summary>
		/// Returns true once the file is written; false when the user cancels the file dialog or
		/// the rendering. The file name proposed is the document's name.
		/// </summary>
		public static bool Open(IWin32Window objOwner, UiService objUiService, RenderDocument objDocument)
		{
			string strFileName;

			using (SaveFileDialog objSaveFileDialog = new SaveFileDialog
			{
				Title = "Export to PDF",
				OverwritePrompt = true,
				AddExtension = true,
				DefaultExt = FileExtension,
				Filter = string.Format("PDF Document (*{0})|*{0}", FileExtension),
				FilterIndex = 0,
				AutoUpgradeEnabled = true,
			})
			{
				if (string.IsNullOrWhiteSpace(objDocument.Name) == false)
				{
					objSaveFileDialog.FileName = GetFileNameWithoutInvalidChars(objDocument.Name) + FileExtension;
				}

				if (objSaveFileDialog.ShowDialog(objOwner) != DialogResult.OK)
				{
					return false;
				}

				strFileName = objSaveFileDialog.FileName;
			}

			using (PdfRenderDocumentController objController = new PdfRenderDocumentController { ImageFormat = EImageFormat.EmfPlus })
			{
				using (RenderDocumentControllerProgressDialog objProgressDialog = new RenderDocumentControllerProgressDialog(objController, objDocument,
					"Exporting page {page_index}\r\nof the document '{file_name}' to PDF..."))
				{
					if (objProgressDialog.Render(objOwner, EProgressDialogOptions.None) == false)
					{
						return false;
					}
				}

				// The file is written only after every page has been rendered.
				using (PdfSharp.Pdf.PdfDocument objPdfDocument = objController.CreatePdfDocument())
				{
					objPdfDocument.Save(strFileName);
				}
			}

			return true;
		}

		private static string GetFileNameWithoutInvalidChars(string strName)
		{
			char[] arrInvalidChars = Path.GetInvalidFileNameChars();
			char[] arrName = strName.ToCharArray();

			for (int intIndex = 0; intIndex < arrName.Length; intIndex++)
			{
				if (System.Array.IndexOf(arrInvalidChars, arrName[intIndex]) >= 0)
				{
					arrName[intIndex] = '_';
				}
			}

			return new string(arrName);
		}
	}
}
