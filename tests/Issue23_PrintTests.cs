using System.IO;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Drawing.Printing;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// File > Print: the page goes through the program's print controller to the default printer
	/// that CUPS serves (the README's cups-pdf queue), here into a file the printer writes.
	/// </summary>
	[Collection("Store")]
	public class Issue23_PrintTests
	{
		[Fact]
		public void PrintingTheNewPageSendsOnePageOfItsPaperToThePrinter()
		{
			string strFilename = Path.Combine(Path.GetTempPath(), "Issue23_PrintTests.ps");
			File.Delete(strFilename);
			MainFormHarness.Run((objService, objForm) =>
			{
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Insert_Tiles").PerformClick();
				CanvasControl objCanvasControl = MainFormHarness.GetField<CanvasControl>(objForm, "objCanvasControl");

				// As the print dialog's Print does, to the file the document names.
				CanvasPagePrintDocument objDocument = objCanvasControl.SelectedPage.PrintDocument;
				objDocument.OutputSettings.ShouldPrintToFile = true;
				objDocument.OutputSettings.PrintToFilename = strFilename;
				using (StandardPrintDocumentController objController = new StandardPrintDocumentController())
					objController.Print(objDocument);
			});

			// One page (a page is started twice, as the controller does it), of the new page's
			// paper: A4 landscape.
			string strPostScript = File.ReadAllText(strFilename);
			Assert.Contains("%%Pages: 1\n", strPostScript);
			Assert.Contains("%%DocumentMedia: 297x210mm ", strPostScript);
		}

		/// <summary>
		/// Work that fails in a progress dialog (as a print with no printer does) is told to the
		/// user, and the dialog does not answer that it was done.
		/// </summary>
		[Fact]
		public void AFailureOfTheWorkIsShownAndNotTakenAsDone()
		{
			var lstShown = new System.Collections.Generic.List<string>();
			using (Form objOwner = new Form())
			using (Timer objCloser = MainFormHarness.AnswerModalForms(objOpen =>
			{
				if (objOpen != objOwner)
				{
					lstShown.Add(objOpen.Text);
					objOpen.Close();
				}
			}))
			{
				objOwner.Show();

				bool bDone = Privivan.Ui.Forms.ProgressDialog.Execute(objOwner, (objProgress, objCancellation) => { throw new System.ArgumentException("Printer is missing!"); },
					Privivan.Ui.Forms.EProgressDialogOptions.None);

				Assert.False(bDone);
				Assert.Equal(new[] { "Execute Error" }, lstShown);
			}
		}
	}
}
