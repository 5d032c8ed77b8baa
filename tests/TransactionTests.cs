using System;
using System.Drawing;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Ui;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// A click of the Tiles tool without a drag leaves no shape, no count of it and no undo step, and a transaction
	/// in which an add fails rolls back what was added in it when it is cancelled.
	/// </summary>
	[Collection("Store")]
	public class TransactionTests
	{
		[Fact]
		public void ACancelledPlacementOrAddLeavesNoShapeAndNoUndoStep()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				UIManager objUIManager = objCanvas.UIManager;
				ShapePageView objPageView = objCanvas.SelectedPageView;
				Assert.True(objPageView.TryGetDropTargetLayer(out IDropTargetElement objTarget));
				ICanvasElement objLayer = objTarget;

				objCanvas.SelectedTool = MainFormHarness.GetField<BritetecTilesToolboxItem>(objForm, "m_objTilesToolboxItem");
				MainFormHarness.Mouse(objCanvas, "OnMouseDown", new Point(200, 200));
				MainFormHarness.Mouse(objCanvas, "OnMouseUp", new Point(200, 200));

				Assert.Empty(objLayer.Children);
				Assert.False(objUIManager.UndoController.CanUndo);
				Assert.Equal("0 of 0 items selected", MainFormHarness.GetField<ToolStripStatusLabel>(objForm, "lblSelectedItems").Text);

				using (UITransaction objTransaction = objUIManager.CreateTransaction("Add"))
				{
					BritetecGroupShape objGroup = new BritetecGroupShape();
					using (var objView = objLayer.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Add))
						objView.Add(objGroup);
					// A group cannot hold itself: the add throws after it was announced.
					Assert.ThrowsAny<Exception>(() =>
					{
						using (var objView = objGroup.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Add))
							objView.Add(objGroup);
					});
					objTransaction.Cancel();
				}

				Assert.Empty(objLayer.Children);
				Assert.False(objUIManager.UndoController.CanUndo);
			});
		}
	}
}
