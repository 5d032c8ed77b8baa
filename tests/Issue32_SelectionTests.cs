using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Selecting on the program's page: two images inserted at once stay selected together, a
	/// selection made by the menu repaints the page (its handles), and Ungroup leaves the released
	/// shapes where the group was in the paint order.
	/// </summary>
	[Collection("Store")]
	public class Issue32_SelectionTests
	{
		[Fact]
		public void InsertedImagesStaySelectedSelectAllRepaintsAndUngroupKeepsThePaintOrder()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				ShapePageView objPageView = (ShapePageView)objCanvas.SelectedPageView;
				Assert.True(objPageView.TryGetDropTargetLayer(out IDropTargetElement objTarget));
				ICanvasElement objLayer = (ICanvasElement)objTarget;
				SelectedShapeCollection objSelection = objCanvas.SelectedShapes;

				// As Insert > Image does with two files picked.
				BritetecImageShape.AddImages(objPageView, new PointF(2f, 2f), objTarget, new List<Image> { new Bitmap(400, 300), new Bitmap(300, 400) }, EAddShapeOptions.Default | EAddShapeOptions.AllowMultiple);
				List<IShape> lstImages = objLayer.Children.Cast<IShape>().ToList();
				Assert.Equal(lstImages, objSelection.ToList());

				objSelection.Group<BritetecGroupShape>(2);
				BritetecImageShape.AddImages(objPageView, new PointF(3f, 3f), objTarget, new List<Image> { new Bitmap(350, 350) }, EAddShapeOptions.Default | EAddShapeOptions.AllowMultiple);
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
	}
}
