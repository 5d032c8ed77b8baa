using System.Drawing;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Ui;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Format > Image > Crop: the crop frame's right handle, dragged, narrows the frame (not the
	/// picture under it), and a click beside the image ends cropping and keeps the crop.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class Issue25_CropTests
	{
		private sealed class TestItemsLayer : ItemsShapePageLayer
		{
		}

		private sealed class TestCanvasControl : ShapeCanvasControl
		{
			public void Mouse(string strEvent, Point pntClient)
			{
				Cursor.Position = this.PointToScreen(pntClient);
				MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, pntClient.X, pntClient.Y, 0);
				switch (strEvent)
				{
					case "down": this.OnMouseDown(e); break;
					case "move": this.OnMouseMove(e); break;
					default: this.OnMouseUp(e); break;
				}
			}
		}

		[Fact]
		public void DraggingTheFrameHandleCropsAndAClickBesideEndsCropping()
		{
			using (UIManager objUIManager = new UIManager())
			using (ShapeDocument objDocument = new ShapeDocument())
			using (Bitmap objBitmap = new Bitmap(120, 80))
			using (TestCanvasControl objControl = new TestCanvasControl { Size = new Size(600, 500), PageLayout = new CanvasSinglePageLayout() })
			{
				objUIManager.InitializeObject(objDocument);
				ShapePage objPage = new ShapePage { PaperSize = PaperSizeF.A4 };
				objUIManager.InitializeObject(objPage);
				objDocument.Pages.Add(objPage);
				TestItemsLayer objLayer = new TestItemsLayer();
				objUIManager.InitializeObject(objLayer);
				objPage.Layers.Add(objLayer);
				ImageShape objImage = new ImageShape { Image = objBitmap };
				objUIManager.InitializeObject(objImage);
				objLayer.Shapes.Add(objImage);
				objImage.SetBounds(new PointF(20f, 20f), new SizeF(120f, 80f), 0f, ECanvasElementBoundsChangedType.Bounds, false);
				objControl.CreateControl();
				objControl.Document = objDocument;
				objControl.Zoom(EAutoZoomType.FitPageWidthAndHeight);
				objControl.PerformLayout();
				ShapePageView objPageView = (ShapePageView)objControl.SelectedPageView;

				Point pntHandle, pntBeside;
				float fltDraggedRight;
				using (Graphics objGraphics = objControl.CreateGraphics())
				{
					GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
					pntHandle = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(140f, 60f)));
					pntBeside = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(180f, 160f)));
					fltDraggedRight = objPageView.ClientToPage(objDpiProvider, new PointF(pntHandle.X - 20, pntHandle.Y)).X;
				}

				objPageView.SelectedShapes.Select(objUIManager, objImage, false);
				objPageView.SelectedShapes.BeginCropImage();
				objControl.Mouse("down", pntHandle);
				for (int i = 1; i <= 4; i++)
					objControl.Mouse("move", new Point(pntHandle.X - i * 5, pntHandle.Y));
				objControl.Mouse("up", new Point(pntHandle.X - 20, pntHandle.Y));
				objControl.Mouse("move", pntBeside);
				objControl.Mouse("down", pntBeside);
				objControl.Mouse("up", pntBeside);

				// The frame's right side follows the mouse; the picture keeps its full size.
				Assert.False(objImage.IsEditing);
				Assert.Equal(fltDraggedRight - 20f, objImage.Bounds.Width, 1);
				Assert.Equal(120f, objImage.Format.Transform.Size.Width, 1);
			}
		}
	}
}
