using System.Drawing;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// A paint message always comes with a clip. Under Mono (libgdiplus) the clip is carried
	/// wrongly through Graphics.MultiplyTransform when a second transform is prepended (the
	/// translation of the clip is not scaled), so the canvas transform followed by the page's
	/// left the page clipped away: the program showed an empty canvas. The canvas and the page layout
	/// therefore set the product as a whole (Graphics.Transform).
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class Part007_PaintClipTests
	{
		private sealed class TestItemsLayer : ItemsShapePageLayer
		{
		}

		private sealed class TestCanvasControl : ShapeCanvasControl
		{
			public void PaintTo(Graphics objGraphics)
			{
				// As ScrollViewControl paints a paint message: pixels, clipped to what is shown.
				objGraphics.PageUnit = GraphicsUnit.Pixel;
				objGraphics.SetClip(this.ClientRectangle);
				using (ControlDrawingContext objContext = this.CreateControlDrawingContext(objGraphics))
					this.OnPaintControl(objContext);
			}
		}

		[Fact]
		public void ThePageAndItsShapesArePaintedWithinThePaintClip()
		{
			using (UIManager objUIManager = new UIManager())
			using (ShapeDocument objDocument = new ShapeDocument())
			using (TestCanvasControl objControl = new TestCanvasControl { Size = new Size(600, 500), PageLayout = new CanvasSinglePageLayout() })
			using (Bitmap objBitmap = new Bitmap(600, 500))
			using (Graphics objGraphics = Graphics.FromImage(objBitmap))
			{
				objUIManager.InitializeObject(objDocument);
				ShapePage objPage = new ShapePage { PaperSize = PaperSizeF.A4 };
				objUIManager.InitializeObject(objPage);
				objDocument.Pages.Add(objPage);
				TestItemsLayer objLayer = new TestItemsLayer();
				objUIManager.InitializeObject(objLayer);
				objPage.Layers.Add(objLayer);
				RectangleShape objShape = new RectangleShape();
				objUIManager.InitializeObject(objShape);
				objLayer.Shapes.Add(objShape);
				objShape.SetBounds(new PointF(20f, 20f), new SizeF(100f, 80f), 0f, ECanvasElementBoundsChangedType.Bounds, false);
				objShape.Fill = new SolidBrush2D(Color.Red);
				objControl.CreateControl();
				objControl.Document = objDocument;
				objControl.Zoom(EAutoZoomType.FitPageWidthAndHeight);
				objControl.PerformLayout();

				objControl.PaintTo(objGraphics);
				GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
				ShapePageView objPageView = (ShapePageView)objControl.SelectedPageView;
				Point pntInShape = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(70f, 60f)));
				Point pntOnPaper = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(150f, 200f)));
				Assert.Equal(Color.Red.ToArgb(), objBitmap.GetPixel(pntInShape.X, pntInShape.Y).ToArgb());
				Assert.Equal(Color.White.ToArgb(), objBitmap.GetPixel(pntOnPaper.X, pntOnPaper.Y).ToArgb());
			}
		}
	}
}
