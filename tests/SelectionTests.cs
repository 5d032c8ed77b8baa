using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Selecting on the program's page: two images inserted at once stay selected together, a
	/// selection made by the menu repaints the page (its handles), and Ungroup leaves the released
	/// shapes where the group was in the paint order; Undo of Bring to Front gives the old paint
	/// order back and each step repaints the page; Undo of a deselect selects again in one step,
	/// and the status bar and the pane follow on.
	/// </summary>
	[Collection("Store")]
	public class SelectionTests
	{
		/// <summary>
		/// As Insert > Image does with the files picked: the images go onto the page's layer, which
		/// is returned.
		/// </summary>
		private static ICanvasElement AddImages(ShapeCanvasControl objCanvas, PointF pntLocation, params Image[] arrImages)
		{
			ShapePageView objPageView = objCanvas.SelectedPageView;
			Assert.True(objPageView.TryGetDropTargetLayer(out IDropTargetElement objTarget));
			BritetecImageShape.AddImages(objPageView, pntLocation, objTarget, arrImages.ToList(), EAddShapeOptions.Default | EAddShapeOptions.AllowMultiple);
			return objTarget;
		}

		[Fact]
		public void InsertedImagesStaySelectedSelectAllRepaintsAndUngroupKeepsThePaintOrder()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				SelectedShapeCollection objSelection = objCanvas.SelectedShapes;
				ICanvasElement objLayer = AddImages(objCanvas, new PointF(2f, 2f), new Bitmap(400, 300), new Bitmap(300, 400));
				List<IShape> lstImages = objLayer.Children.Cast<IShape>().ToList();
				Assert.Equal(lstImages, objSelection.ToList());

				objSelection.Group<BritetecGroupShape>(2);
				AddImages(objCanvas, new PointF(3f, 3f), new Bitmap(350, 350));
				IShape objAbove = objSelection.GetFirst();

				int intInvalidated = 0;
				objCanvas.Invalidated += (s, e) => intInvalidated++;
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Edit_Select_All").PerformClick();
				Assert.Equal(2, objSelection.Count);
				Assert.True(intInvalidated > 0, "the page is not repainted");

				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuShape_Grouping_Ungroup").PerformClick();
				Assert.Equal(lstImages.Concat(new[] { objAbove }), objLayer.Children.Cast<IShape>());
			});
		}

		[Fact]
		public void BringToFrontIsUndoneAndRedoneAndDrawnAtOnce()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				ICanvasElement objLayer = AddImages(objCanvas, new PointF(2f, 2f), new Bitmap(40, 30), new Bitmap(40, 30), new Bitmap(40, 30));
				List<IShape> lstABC = objLayer.Children.Cast<IShape>().ToList();
				List<IShape> lstBCA = new List<IShape> { lstABC[1], lstABC[2], lstABC[0] };
				objCanvas.SelectedShapes.Select(objCanvas.UIManager, lstABC[0], false);

				int intInvalidated = 0;
				objCanvas.Invalidated += (s, e) => intInvalidated++;
				foreach (var objStep in new[] { new { Menu = "mnuMain_Format_Order_BringToFront", Order = lstBCA }, new { Menu = "mnuMain_Edit_Undo", Order = lstABC }, new { Menu = "mnuMain_Edit_Redo", Order = lstBCA } })
				{
					intInvalidated = 0;
					MainFormHarness.GetField<ToolStripItem>(objForm, objStep.Menu).PerformClick();
					Assert.Equal(objStep.Order, objLayer.Children.Cast<IShape>());
					Assert.True(intInvalidated > 0, objStep.Menu + " does not repaint the page");
				}
			});
		}

		[Fact]
		public void UndoOfADeselectSelectsAgainAndTheStatusBarFollowsOn()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				var objGrid = MainFormHarness.GetField<UIPropertyGrid>(objForm, "objPropertyGrid");
				ToolStripItem objStatus = MainFormHarness.GetField<ToolStripItem>(objForm, "lblSelectedItems");
				BritetecImageShape.AddImages(objCanvas.SelectedPageView, new PointF(1f, 1f), null, new List<Image> { new Bitmap(40, 30) });

				// As a click on the empty page does.
				objCanvas.SelectedShapes.ClearSelection(objCanvas.UIManager);
				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Edit_Undo").PerformClick();
				Assert.Equal("1 of 1 items selected", objStatus.Text);

				BritetecImageShape.AddImages(objCanvas.SelectedPageView, new PointF(2f, 2f), null, new List<Image> { new Bitmap(40, 30) });
				Application.DoEvents();
				Assert.Equal("1 of 2 items selected", objStatus.Text);
				Assert.Same(objCanvas.SelectedShapes[0], objGrid.SelectedObject);
			});
		}
	}
}
