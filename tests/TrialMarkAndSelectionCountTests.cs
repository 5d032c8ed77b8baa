/*
 * Checks that the trial watermark layer paints visibly on the paper and that a selection change
 * after a Delete is counted against the page without the deleted shape. NewPageCountTests drive
 * the main form through MainFormHarness: they click menu items found by field name, answer each
 * modal form by its caption through the callback, and read the status label that counts selected
 * and selectable items.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Application;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Ui;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// A trial page shows its "Trial" mark, and the selection count the main window shows after a
	/// Delete is taken from the page without the deleted shapes.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class TrialMarkAndSelectionCountTests
	{
		[Fact]
		public void TheTrialMarkIsPaintedOnThePaper()
		{
			using (CanvasHarness objCanvas = new CanvasHarness())
			using (Bitmap objBitmap = new Bitmap(600, 500))
			using (Graphics objGraphics = Graphics.FromImage(objBitmap))
			{
				// The watermark layer is initialized by the UI manager before it joins the page's
				// layers, as the shapes in the other tests are.
				WatermarkShapePageLayer objWatermark = new WatermarkShapePageLayer();
				objCanvas.UIManager.InitializeObject(objWatermark);
				objCanvas.Page.Layers.Add(objWatermark);
				objCanvas.Show();

				objCanvas.Control.PaintTo(objGraphics);
				ShapePageView objPageView = objCanvas.PageView;
				// Maps the whole page, from (0, 0) to its size, into client pixels for this
				// graphics' DPI; rounding gives the paper's pixel rectangle in the bitmap.
				Rectangle rcPaper = Rectangle.Round(objPageView.PageToClient(new GraphicsDpiProvider(objGraphics), new RectangleF(PointF.Empty, objPageView.Page.Size)));
				int intMarked = 0;
				// Samples every second pixel in both directions, two pixels in from each edge so
				// the paper's border is left out; more than 100 non-white samples means a mark was
				// drawn.
				for (int y = rcPaper.Top + 2; y < rcPaper.Bottom - 2; y += 2)
					for (int x = rcPaper.Left + 2; x < rcPaper.Right - 2; x += 2)
						if (objBitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
							intMarked++;
				Assert.True(intMarked > 100, intMarked + " marked pixels on the paper");
			}
		}

		[Fact]
		public void DeletingOneOfTwoShapesTellsTheSelectionWithTheOtherLeft()
		{
			using (UIManager objUIManager = new UIManager())
			using (ShapeDocument objDocument = new ShapeDocument())
			using (ShapeCanvasControl objControl = new ShapeCanvasControl())
			{
				CanvasHarness.TestItemsLayer objLayer = CanvasHarness.AddPage(objUIManager, objDocument);
				RectangleShape objFirst = new RectangleShape();
				RectangleShape objSecond = new RectangleShape();
				objUIManager.InitializeObject(objFirst);
				objUIManager.InitializeObject(objSecond);
				objLayer.Shapes.Add(objFirst);
				objLayer.Shapes.Add(objSecond);
				objControl.UIManager = objUIManager;
				objControl.Document = objDocument;
				// Only the second shape is selected, so deleting the selection removes it and
				// leaves the first.
				objControl.SelectedShapes.Select(objUIManager, objSecond, false);

				// As the main window's status text: "selected of selectable".
				List<string> lstTold = new List<string>();
				// The handler runs once the deleted shape has left the page: no shape is selected
				// and only the first remains selectable, which gives "0 of 1", and only one event
				// is raised.
				objControl.SelectedShapesChanged += (s, e) => lstTold.Add(e.SelectedShapes.Count + " of " + objControl.SelectedPage.GetSelectableItemCount());
				objControl.SelectedShapes.Delete();

				Assert.Equal(new[] { "0 of 1" }, lstTold);
			}
		}
	}

	[Collection("Store")]
	public class NewPageCountTests
	{
		[Fact]
		public void FileNewTellsTheCountOfTheNewPage()
		{
			// The prompt to save the changes before the new page is answered No.
			MainFormHarness.Run((objService, objForm) =>
			{
				ToolStripItem objStatus = MainFormHarness.GetField<ToolStripItem>(objForm, "lblSelectedItems");

				// Insert > Tiles adds one tiles shape and selects it, hence "1 of 1".
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Insert_Tiles").PerformClick();
				Assert.Equal("1 of 1 items selected", objStatus.Text);
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_File_New").PerformClick();
				Assert.Equal("0 of 0 items selected", objStatus.Text);
			});
		}

		[Fact]
		public void FileNewKeepsThePageWhenTheSaveThatItsPromptStartedIsCancelled()
		{
			// The prompt to save the changes is answered Yes once; the save dialog, and each later
			// form, No.
			bool bSaveAnswered = false;
			MainFormHarness.Run((objService, objForm) =>
			{
				ToolStripItem objStatus = MainFormHarness.GetField<ToolStripItem>(objForm, "lblSelectedItems");

				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Insert_Tiles").PerformClick();
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_File_New").PerformClick();
				// The Yes started a save whose dialog was answered No, so File New stopped and the
				// page keeps its tile.
				Assert.True(bSaveAnswered);
				Assert.Equal("1 of 1 items selected", objStatus.Text);
			}, objOpen =>
			{
				// Only the first "Save Changes" prompt gets Yes; bSaveAnswered then stays true, so
				// the save dialog and every later form get No.
				bool bSave = !bSaveAnswered && objOpen.Text == "Save Changes";
				bSaveAnswered |= bSave;
				objOpen.DialogResult = bSave ? DialogResult.Yes : DialogResult.No;
			});
		}

		[Fact]
		public void FileNewOpensTheNewPageOnceTheSaveThatItsPromptStartedIsDone()
		{
			// A page opened from a file is saved there without a dialog.
			string strFileName = Path.Combine(Path.GetTempPath(), "NewPageCountTests_saved.cipx");
			MainFormHarness.Run((objService, objForm) =>
			{
				ToolStripItem objStatus = MainFormHarness.GetField<ToolStripItem>(objForm, "lblSelectedItems");
				// Saving to a temporary file and reopening it through the form's private
				// OpenFileInternal gives the page a file name, so the save the prompt starts goes
				// there without a dialog.
				objService.ApplyChanges(strFileName);
				typeof(MainForm).GetMethod("OpenFileInternal", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objForm, new object[] { strFileName });

				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Insert_Tiles").PerformClick();
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_File_New").PerformClick();
				Assert.Equal("0 of 0 items selected", objStatus.Text);
			}, objOpen => objOpen.DialogResult = objOpen.Text == "Save Changes" ? DialogResult.Yes : DialogResult.No);
			// The file is removed only after Run has returned.
			File.Delete(strFileName);
		}
	}
}
