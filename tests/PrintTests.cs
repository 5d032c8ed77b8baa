using System;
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
	public class PrintTests
	{
		/// <summary>
		/// Clicks the menu item, then prints the page as the print dialog's Print does, to a file
		/// the document names; answers each modal form with objAnswer. The PostScript printed.
		/// </summary>
		private static string PrintAfter(string strMenuItem, Action<Form> objAnswer = null)
		{
			string strFilename = Path.Combine(Path.GetTempPath(), "PrintTests.ps");
			File.Delete(strFilename);
			MainFormHarness.Run((objService, objForm) =>
			{
				MainFormHarness.GetField<ToolStripItem>(objForm, strMenuItem).PerformClick();
				CanvasControl objCanvasControl = MainFormHarness.GetField<CanvasControl>(objForm, "objCanvasControl");

				CanvasPagePrintDocument objDocument = objCanvasControl.SelectedPage.PrintDocument;
				objDocument.OutputSettings.ShouldPrintToFile = true;
				objDocument.OutputSettings.PrintToFilename = strFilename;
				using (StandardPrintDocumentController objController = new StandardPrintDocumentController())
					objController.Print(objDocument);
			}, objAnswer);
			return File.ReadAllText(strFilename);
		}

		[Fact]
		public void PrintingTheNewPageSendsOnePageOfItsPaperToThePrinter()
		{
			string strPostScript = PrintAfter("mnuMain_Insert_Tiles");

			// One page (a page is started twice, as the controller does it), of the new page's
			// paper: A4 landscape.
			Assert.Contains("%%Pages: 1\n", strPostScript);
			Assert.Contains("%%DocumentMedia: 297x210mm ", strPostScript);
		}

		/// <summary>
		/// File > Page Setup, then File > Print: the page goes to the printer on a sheet of the paper
		/// chosen (cups-pdf lists A5 a little off the standard size, 584 x 826 hundredths of an inch).
		/// </summary>
		[Fact]
		public void AnA5PageChosenInPageSetupIsPrintedOnAnA5Sheet()
		{
			string strPostScript = PrintAfter("mnuMain_File_PageSetup", objOpen =>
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

			Assert.Contains("%%Pages: 1\n", strPostScript);
			Assert.Contains("%%DocumentMedia: A5 ", strPostScript);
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
