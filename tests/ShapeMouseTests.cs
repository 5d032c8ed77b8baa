using System.Drawing;
using System.Windows.Forms;
using Privivan.Diagram.Shapes;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Insert > Image names its file types from its resources; the mouse over a shape shows the
	/// shape's cursor; a right press on a shape selects it and goes to the control's ShapeMouseDown
	/// (the shape menu) instead of its CanvasMouseDown (the page menu); a double click reaches the
	/// shape as a shape mouse event, in the shape's coordinates.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class ShapeMouseTests
	{
		private sealed class TestShape : RectangleShape
		{
			public ShapeMouseEventArgs DoubleClickArgs;

			protected override void OnMouseDoubleClick(ShapeMouseEventArgs e)
			{
				this.DoubleClickArgs = e;
				base.OnMouseDoubleClick(e);
			}
		}

		/// <summary>
		/// A shown A4 page with one draggable 100 x 80 shape at (20, 20), as the program's image
		/// shapes are draggable; the callback gets the client point of a page point.
		/// </summary>
		private static void WithShape(System.Action<CanvasHarness.TestCanvasControl, TestShape, System.Func<PointF, Point>> objTest)
		{
			using (CanvasHarness objCanvas = new CanvasHarness())
			{
				TestShape objShape = objCanvas.AddShape(new TestShape { AllowDrag = true }, 20f, 20f, 100f, 80f);
				objCanvas.Show();
				objTest(objCanvas.Control, objShape, objCanvas.ToClient);
			}
		}

		[Fact]
		public void TheImageDialogListsAllImagesFirstAndAllFilesLast()
		{
			string strFilter = ImageSelectorUtility.OpenImageFilter;

			Assert.StartsWith("All Image Files |", strFilter);
			Assert.EndsWith("|All Files (*.*)|*.*", strFilter);
		}

		[Fact]
		public void TheMouseOverAShapeShowsItsMovePointer()
		{
			WithShape((objControl, objShape, ToClient) =>
			{
				objControl.Mouse("move", MouseButtons.None, ToClient(new PointF(70f, 60f)));

				Assert.Same(CursorUtility.MovePointer, objControl.Cursor);
			});
		}

		[Fact]
		public void ARightPressOnAShapeSelectsItAndRaisesShapeMouseDownInsteadOfCanvasMouseDown()
		{
			WithShape((objControl, objShape, ToClient) =>
			{
				ShapePageMouseEventArgs objShapeArgs = null;
				int intCanvasPresses = 0;
				objControl.ShapeMouseDown += (sender, e) => { objShapeArgs = e; e.Handled = true; };
				objControl.CanvasMouseDown += (sender, e) => intCanvasPresses++;

				objControl.Mouse("down", MouseButtons.Right, ToClient(new PointF(70f, 60f)));
				objControl.Mouse("up", MouseButtons.Right, ToClient(new PointF(70f, 60f)));

				Assert.Same(objShape, objShapeArgs.Shape);
				Assert.Equal(MouseButtons.Right, objShapeArgs.Button);
				Assert.Equal(70f, objShapeArgs.PageClientLocation.X, 0);
				Assert.Equal(new IShape[] { objShape }, objControl.SelectedShapes.ToArray());
				Assert.Equal(0, intCanvasPresses);

				// A right press beside the shape is the page's own.
				objControl.Mouse("down", MouseButtons.Right, ToClient(new PointF(150f, 200f)));
				Assert.Equal(1, intCanvasPresses);
			});
		}

		[Fact]
		public void ADoubleClickReachesTheShapeInItsOwnCoordinates()
		{
			WithShape((objControl, objShape, ToClient) =>
			{
				IShape objEventShape = null;
				objControl.ShapeMouseDoubleClick += (sender, e) => objEventShape = e.Shape;

				objControl.Mouse("double", MouseButtons.Left, ToClient(new PointF(70f, 60f)));

				Assert.Same(objShape, objEventShape);
				Assert.Equal(2, objShape.DoubleClickArgs.Clicks);
				Assert.Equal(50f, objShape.DoubleClickArgs.Location.X, 0);
				Assert.Equal(40f, objShape.DoubleClickArgs.Location.Y, 0);
			});
		}
	}
}
