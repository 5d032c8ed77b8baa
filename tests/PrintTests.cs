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

		private sealed class PixelDocument : PrintDocument
		{
			public override Privivan.Drawing.EScaleUnit Unit => Privivan.Drawing.EScaleUnit.Pixel;
			public override int GetPageCount(Privivan.Drawing.IDpiProvider objDpiProvider) => 1;
		}

		/// <summary>A printer context that counts the pages started and ended on it.</summary>
		private sealed class PageCountingContext : IPrinterDeviceContext
		{
			public int Started, Ended;
			private readonly System.Drawing.Bitmap m_objPage = new System.Drawing.Bitmap(10, 10);
			public IntPtr Hdc => IntPtr.Zero;
			public float DpiX => 96;
			public float DpiY => 96;
			public int StartDoc(IPrintDocument objDocument) => 1;
			public void EndDoc() { }
			public void AbortDoc() { }
			public void StartPage() => Started++;
			public void EndPage() => Ended++;
			public System.Drawing.Graphics CreateGraphics() => System.Drawing.Graphics.FromImage(m_objPage);
			public void Apply(DocumentPagePrinterSettings objPagePrinterSettings) { }
			public Privivan.Drawing.PaperMarginsF GetHardPaperMargins(Privivan.Drawing.EScaleUnit intUnit) => new Privivan.Drawing.PaperMarginsF(0, intUnit);
			public Privivan.Drawing.ScaleUnitRectangleF GetPrintableArea(Privivan.Drawing.EScaleUnit intUnit) => null;
			public void Dispose() => m_objPage.Dispose();
		}

		/// <summary>
		/// The controller's page cycle (page graphics, begin page, end page) starts the page on the
		/// printer once and ends it once.
		/// </summary>
		[Fact]
		public void EachPageIsStartedOnceAndEndedOnce()
		{
			var objDocument = new PixelDocument();
			using (var objContext = new PageCountingContext())
			using (IPrintDocumentController objController = new StandardPrintDocumentController())
			{
				using (var objGraphics = objController.CreatePageGraphics(new PrintDocumentControllerPageSetupEventArgs(objDocument, objContext, 0, null, null)))
				{
					var objPageArgs = new PrintDocumentControllerPagePrintEventArgs(objDocument, objContext, objGraphics, 0, null, null, 0);
					objController.OnBeginPage(objPageArgs);
					objController.OnEndPage(objPageArgs);
				}

				Assert.Equal(1, objContext.Started);
				Assert.Equal(1, objContext.Ended);
			}
		}

		[Fact]
		public void PrintingTheNewPageSendsOnePageOfItsPaperToThePrinter()
		{
			string strPostScript = PrintAfter("mnuMain_Insert_Tiles");

			// One page, of the new page's paper: A4 landscape.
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
