using System.IO;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Drawing.Printing;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// File > Page Setup, then File > Print: the page goes to the printer on a sheet of the paper
	/// chosen (cups-pdf lists A5 a little off the standard size, 584 x 826 hundredths of an inch).
	/// </summary>
	[Collection("Store")]
	public class Issue34_PrintPaperTests
	{
		[Fact]
		public void AnA5PageChosenInPageSetupIsPrintedOnAnA5Sheet()
		{
			string strFilename = Path.Combine(Path.GetTempPath(), "Issue34_PrintPaperTests.ps");
			File.Delete(strFilename);
			MainFormHarness.Run((objService, objForm) =>
			{
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_File_PageSetup").PerformClick();
				CanvasControl objCanvasControl = MainFormHarness.GetField<CanvasControl>(objForm, "objCanvasControl");

				// As the print dialog's Print does, to the file the document names.
				CanvasPagePrintDocument objDocument = objCanvasControl.SelectedPage.PrintDocument;
				objDocument.OutputSettings.ShouldPrintToFile = true;
				objDocument.OutputSettings.PrintToFilename = strFilename;
				using (StandardPrintDocumentController objController = new StandardPrintDocumentController())
					objController.Print(objDocument);
			}, objOpen =>
			{
				if (objOpen is CanvasPageSetupDialog)
				{
					objOpen.Controls.Find("cmbOrientation", true)[0].Text = "Portrait";
					objOpen.Controls.Find("cmbPaperSize", true)[0].Text = "A5 (14.8 x 21 cm)";
					((Button)objOpen.Controls.Find("cmdOK", true)[0]).PerformClick();
				}
				else
				{
					objOpen.DialogResult = DialogResult.No;
				}
			});

			string strPostScript = File.ReadAllText(strFilename);
			Assert.Contains("%%Pages: 1\n", strPostScript);
			Assert.Contains("%%DocumentMedia: A5 ", strPostScript);
		}
	}
}
