using System;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Ui;
using Privivan.Ui.EntityModel.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The program's canvas offers "copy special" only for a shown page whose item layer holds
	/// shapes, while the user may work on it; without its UI service it cannot copy at all.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class ShapeCanvasTests
	{
		[Fact]
		public void CopySpecialNeedsShapesOnTheItemLayerOfTheShownPage()
		{
			using (UIManager objUIManager = new UIManager())
			using (ShapeDocument objDocument = new ShapeDocument())
			using (UIShapeCanvasControl objControl = new UIShapeCanvasControl())
			{
				CanvasHarness.TestItemsLayer objLayer = CanvasHarness.AddPage(objUIManager, objDocument);
				objControl.Document = objDocument;

				// An empty item layer gives nothing to copy.
				Assert.False(objControl.CanCopySpecial);

				RectangleShape objShape = new RectangleShape();
				objUIManager.InitializeObject(objShape);
				objLayer.Shapes.Add(objShape);
				Assert.True(objControl.CanCopySpecial);

				objControl.IsUserInputEnabled = false;
				Assert.False(objControl.CanCopySpecial);

				// The dialog is made by the UI service, which must have been given.
				objControl.IsUserInputEnabled = true;
				Assert.Throws<ApplicationException>(() => objControl.CopySpecial());
			}
		}
	}
}
