using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Drawing;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// File > Page Setup on the new page: Width and Height show the chosen paper's size, and a margin
	/// that does not fit is told and not applied, also when its field is left with Tab.
	/// </summary>
	[Collection("Store")]
	public class PageSetupTests
	{
		private static T Find<T>(Form objDialog, string strName) where T : Control
		{
			return (T)objDialog.Controls.Find(strName, true)[0];
		}

		/// <summary>
		/// Opens Page Setup on the new page and hands the dialog to objEdit once; each other modal form
		/// (a message box) is named in the list returned and closed, the dialog shown again after it is
		/// cancelled. The page's paper, margins and orientation after the dialog.
		/// </summary>
		private static (PaperSizeF, PaddingF, EPaperOrientation) PageSetup(Action<Form> objEdit, List<string> lstShown)
		{
			var objAfter = default((PaperSizeF, PaddingF, EPaperOrientation));
			bool bIsEdited = false;
			MainFormHarness.Run((objService, objForm) =>
			{
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_File_PageSetup").PerformClick();
				CanvasPage objPage = MainFormHarness.GetField<CanvasControl>(objForm, "objCanvasControl").SelectedPage;
				objAfter = (objPage.PaperSize, objPage.PaperMargins, objPage.Orientation);
			}, objOpen =>
			{
				if (objOpen is CanvasPageSetupDialog)
				{
					if (bIsEdited)
					{
						objOpen.DialogResult = DialogResult.Cancel;
						return;
					}
					bIsEdited = true;
					// After this tick, so that a message box of OK is answered by the next ones.
					objOpen.BeginInvoke(new Action(() => objEdit(objOpen)));
				}
				else if (objOpen.Text == "Validation" || objOpen.Text == "Margins" || objOpen.Text == "Page size")
				{
					lstShown.Add(objOpen.Text);
					objOpen.Close();
				}
				else
				{
					objOpen.DialogResult = DialogResult.No;
				}
			});
			return objAfter;
		}

		[Fact]
		public void WidthAndHeightShowThePaperAndATypedCustomSizeIsThePagesSize()
		{
			var lstSizes = new List<string>();
			(PaperSizeF objPaperSize, PaddingF objMargins, EPaperOrientation intOrientation) = PageSetup(objDialog =>
			{
				PropertyControl txtPageWidth = Find<PropertyControl>(objDialog, "txtPageWidth");
				PropertyControl txtPageHeight = Find<PropertyControl>(objDialog, "txtPageHeight");
				lstSizes.Add(txtPageWidth.Text + " x " + txtPageHeight.Text);
				ComboBox cmbPaperSize = Find<ComboBox>(objDialog, "cmbPaperSize");
				cmbPaperSize.Text = "A5 (14.8 x 21 cm)";
				lstSizes.Add(txtPageWidth.Text + " x " + txtPageHeight.Text);
				cmbPaperSize.SelectedIndex = cmbPaperSize.Items.Count - 1;
				lstSizes.Add(cmbPaperSize.Text + ": " + txtPageWidth.Text + " x " + txtPageHeight.Text);
				txtPageWidth.Text = "20 cm";
				txtPageHeight.Text = "25 cm";
				Find<Button>(objDialog, "cmdOK").PerformClick();
			}, new List<string>());

			Assert.Equal(new[] { "21 cm x 29.7 cm", "14.8 cm x 21 cm", "Custom Size (21 x 29.7 cm): 21 cm x 29.7 cm" }, lstSizes);
			Assert.Equal(ScaleUnitUtility.Convert(new System.Drawing.SizeF(20, 25), EScaleUnit.Centimeter, objPaperSize.Unit), objPaperSize.Size);
		}

		/// <summary>
		/// The new page has the narrow margins, half an inch on every side.
		/// </summary>
		[Fact]
		public void TheNewPagesMarginsAreHalfAnInch()
		{
			var lstMargins = new List<string>();
			PageSetup(objDialog =>
			{
				foreach (string strName in new[] { "txtMarginLeft", "txtMarginTop", "txtMarginRight", "txtMarginBottom" })
					lstMargins.Add(Find<PropertyControl>(objDialog, strName).Text);
				objDialog.DialogResult = DialogResult.Cancel;
			}, new List<string>());

			Assert.Equal(new[] { "1.27 cm", "1.27 cm", "1.27 cm", "1.27 cm" }, lstMargins);
		}

		/// <summary>
		/// A5 portrait, Top 15 cm, then Bottom typed key by key: "1" fits, "10" does not.
		/// </summary>
		[Fact]
		public void AMarginThatDoesNotFitIsToldAndThePagesMarginsStay()
		{
			var lstShown = new List<string>();
			PaddingF objMarginsBefore = PaddingF.Empty;
			(PaperSizeF objPaperSize, PaddingF objMargins, EPaperOrientation intOrientation) = PageSetup(objDialog =>
			{
				objMarginsBefore = ((CanvasPageSetupDialog)objDialog).Page.PaperMargins;
				Find<ComboBox>(objDialog, "cmbOrientation").Text = "Portrait";
				Find<ComboBox>(objDialog, "cmbPaperSize").Text = "A5 (14.8 x 21 cm)";
				Find<PropertyControl>(objDialog, "txtMarginTop").Text = "15 cm";
				PropertyControl txtMarginBottom = Find<PropertyControl>(objDialog, "txtMarginBottom");
				foreach (string strTyped in new[] { "1", "10", "10 cm" })
					txtMarginBottom.Text = strTyped;
				Find<Button>(objDialog, "cmdOK").PerformClick();
			}, lstShown);

			Assert.Equal(new[] { "Validation" }, lstShown);
			Assert.Equal(objMarginsBefore, objMargins);
			Assert.Equal(EPaperOrientation.Landscape, intOrientation);
		}

		/// <summary>
		/// A4 portrait, Top typed "50 cm" and left with Tab, then typed "2 cm" and left with Tab, then OK.
		/// </summary>
		[Fact]
		public void AMarginThatDoesNotFitIsToldOnceWhenLeftWithTabAndTheCorrectedOneIsApplied()
		{
			var lstShown = new List<string>();
			(PaperSizeF objPaperSize, PaddingF objMargins, EPaperOrientation intOrientation) = PageSetup(objDialog =>
			{
				Find<ComboBox>(objDialog, "cmbOrientation").Text = "Portrait";
				TextBox txtMarginTop = Find<PropertyControl>(objDialog, "txtMarginTop").TextBox;
				foreach (string strTyped in new[] { "50 cm", "2 cm" })
				{
					txtMarginTop.Select();
					txtMarginTop.Text = strTyped;
					typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(txtMarginTop, new object[] { Keys.Tab });
				}
				Find<Button>(objDialog, "cmdOK").PerformClick();
			}, lstShown);

			Assert.Equal(new[] { "Validation" }, lstShown);
			Assert.Equal(2f, objMargins.Top);
			Assert.Equal(EPaperOrientation.Portrait, intOrientation);
		}
	}
}
