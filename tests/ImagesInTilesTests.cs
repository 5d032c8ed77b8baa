using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Application;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Images in a tiles shape on the program's page: a click selects one alone, an image dragged
	/// onto the tiles goes into them (Undo takes it out), one dragged out of them goes onto the
	/// page, the Properties pane shows a pasted image where the tiles put it, and the status bar
	/// counts the images in the tiles among the selectable items.
	/// </summary>
	[Collection("Store")]
	public class ImagesInTilesTests
	{
		/// <summary>
		/// Inserts tiles holding two images (a wide and a tall one) on the shown page and hands them on
		/// selected.
		/// </summary>
		private static void WithTiles(Action<MainForm, ShapeCanvasControl, BritetecTilesShape> objTest)
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				objCanvas.Zoom(EAutoZoomType.FitPageWidthAndHeight);
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Insert_Tiles").PerformClick();
				var objTiles = (BritetecTilesShape)objCanvas.SelectedShapes[0];
				BritetecImageShape.AddImages(objCanvas.SelectedPageView, PointF.Empty, objTiles, new List<Image> { new Bitmap(120, 90), new Bitmap(90, 120) }, EAddShapeOptions.Default | EAddShapeOptions.AllowMultiple);
				objCanvas.SelectedShapes.Select(objCanvas.UIManager, objTiles, false);
				objCanvas.Refresh();
				objTest(objForm, objCanvas, objTiles);
			});
		}

		/// <summary>
		/// The client point of a page point, or of the centre of a shape on the page.
		/// </summary>
		private static Point ToClient(ShapeCanvasControl objCanvas, PointF pntPage)
		{
			using (Graphics objGraphics = objCanvas.CreateGraphics())
				return Point.Round(objCanvas.SelectedPageView.PageToClient(new GraphicsDpiProvider(objGraphics), pntPage));
		}

		private static Point ToClient(ShapeCanvasControl objCanvas, IShape objShape)
		{
			RectangleF rcBounds = objShape.Bounds;
			PointF pntCenter = new PointF(rcBounds.X + rcBounds.Width / 2f, rcBounds.Y + rcBounds.Height / 2f);
			return ToClient(objCanvas, CanvasElementUtility.ElementToParent(objShape.Parent, objCanvas.SelectedPageView.Page, ETransformOptions.ElementClient, pntCenter));
		}

		private static void Drag(Control objControl, Point pntFrom, Point pntTo)
		{
			MainFormHarness.Mouse(objControl, "OnMouseDown", pntFrom);
			for (int i = 1; i <= 4; i++)
				MainFormHarness.Mouse(objControl, "OnMouseMove", new Point(pntFrom.X + (pntTo.X - pntFrom.X) * i / 4, pntFrom.Y + (pntTo.Y - pntFrom.Y) * i / 4));
			MainFormHarness.Mouse(objControl, "OnMouseUp", pntTo);
		}

		[Fact]
		public void AClickOnAnImageInTheTilesSelectsItAlone()
		{
			WithTiles((objForm, objCanvas, objTiles) =>
			{
				IShape objSecond = objTiles.Children[1];
				Point pntSecond = ToClient(objCanvas, objSecond);
				MainFormHarness.Mouse(objCanvas, "OnMouseDown", pntSecond);
				MainFormHarness.Mouse(objCanvas, "OnMouseUp", pntSecond);

				Assert.Same(objSecond, Assert.Single(objCanvas.SelectedShapes));
				Assert.True(MainFormHarness.GetField<ToolStripItem>(objForm, "mnuShape_Image_Crop").Enabled);
			});
		}

		[Fact]
		public void AnImageDraggedOntoTheTilesGoesIntoItsSlotAndOneDraggedOutGoesOntoThePage()
		{
			WithTiles((objForm, objCanvas, objTiles) =>
			{
				ShapePageView objPageView = objCanvas.SelectedPageView;
				Assert.True(objPageView.TryGetDropTargetLayer(out IDropTargetElement objLayer));
				BritetecImageShape.AddImages(objPageView, new PointF(15f, 12f), objLayer, new List<Image> { new Bitmap(100, 100) });
				IShape objImage = objCanvas.SelectedShapes[0];
				IShape objFirst = objTiles.Children[0];

				// Dropped on the first image, it takes the first slot; Undo puts it back on the page.
				Drag(objCanvas, ToClient(objCanvas, objImage), ToClient(objCanvas, objFirst));
				Assert.Same(objTiles, objImage.Parent);
				Assert.Same(objImage, objTiles.Children[0]);
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Edit_Undo").PerformClick();
				Assert.Same(objLayer, objImage.Parent);
				Assert.Equal(2, objTiles.Children.Count);

				// The first image dragged to an empty part of the page lands there.
				objCanvas.Refresh();
				Drag(objCanvas, ToClient(objCanvas, objFirst), ToClient(objCanvas, new PointF(20f, 16f)));
				Assert.Same(objLayer, objFirst.Parent);
				RectangleF rcBounds = objFirst.Bounds;
				Assert.Equal(20f, rcBounds.X + rcBounds.Width / 2f, 0);
				Assert.Equal(16f, rcBounds.Y + rcBounds.Height / 2f, 0);
			});
		}

		[Fact]
		public void ThePropertiesPaneShowsAnImagePastedIntoTheTilesWhereTheTilesPutIt()
		{
			WithTiles((objForm, objCanvas, objTiles) =>
			{
				var objGrid = MainFormHarness.GetField<UIPropertyGrid>(objForm, "objPropertyGrid");
				objCanvas.SelectedShapes.Select(objCanvas.UIManager, objTiles.Children[0], false);
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Edit_Copy").PerformClick();
				objCanvas.SelectedShapes.Select(objCanvas.UIManager, objTiles, false);
				// The Edit menu, opened, enables Paste.
				MainFormHarness.GetField<ToolStripMenuItem>(objForm, "mnuMain_Edit").ShowDropDown();
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Edit_Paste").PerformClick();
				IShape objPasted = objCanvas.SelectedShapes[0];
				Assert.Same(objTiles, objPasted.Parent);

				// The tiles lay the image out as the page is painted; the pane reads its values again then.
				int intGridRefreshed = 0;
				objGrid.Invalidated += (s, e) => intGridRefreshed++;
				objCanvas.Refresh();
				Assert.Same(objPasted, objGrid.SelectedObject);
				Assert.True(intGridRefreshed > 0, "the Properties pane still shows the location before the layout");
			});
		}

		[Fact]
		public void TheStatusBarCountsTheImagesInTheTilesAsSelectableItems()
		{
			WithTiles((objForm, objCanvas, objTiles) =>
			{
				ToolStripItem objStatus = MainFormHarness.GetField<ToolStripItem>(objForm, "lblSelectedItems");
				Assert.Equal("1 of 3 items selected", objStatus.Text);
				objCanvas.SelectedShapes.Select(objCanvas.UIManager, new[] { objTiles.Children[0], objTiles.Children[1] }, false);
				Assert.Equal("2 of 3 items selected", objStatus.Text);
			});
		}
	}
}
