using System.Drawing;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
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
		[Fact]
		public void DraggingTheFrameHandleCropsAndAClickBesideEndsCropping()
		{
			using (Bitmap objBitmap = new Bitmap(120, 80))
			using (CanvasHarness objCanvas = new CanvasHarness())
			{
				ImageShape objImage = objCanvas.AddShape(new ImageShape { Image = objBitmap }, 20f, 20f, 120f, 80f);
				objCanvas.Show();
				CanvasHarness.TestCanvasControl objControl = objCanvas.Control;
				ShapePageView objPageView = objCanvas.PageView;

				Point pntHandle = objCanvas.ToClient(new PointF(140f, 60f));
				Point pntBeside = objCanvas.ToClient(new PointF(180f, 160f));
				float fltDraggedRight;
				using (Graphics objGraphics = objControl.CreateGraphics())
					fltDraggedRight = objPageView.ClientToPage(new GraphicsDpiProvider(objGraphics), new PointF(pntHandle.X - 20, pntHandle.Y)).X;

				objPageView.SelectedShapes.Select(objCanvas.UIManager, objImage, false);
				objPageView.SelectedShapes.BeginCropImage();
				objControl.Mouse("down", MouseButtons.Left, pntHandle);
				for (int i = 1; i <= 4; i++)
					objControl.Mouse("move", MouseButtons.Left, new Point(pntHandle.X - i * 5, pntHandle.Y));
				objControl.Mouse("up", MouseButtons.Left, new Point(pntHandle.X - 20, pntHandle.Y));
				objControl.Mouse("move", MouseButtons.Left, pntBeside);
				objControl.Mouse("down", MouseButtons.Left, pntBeside);
				objControl.Mouse("up", MouseButtons.Left, pntBeside);

				// The frame's right side follows the mouse; the picture keeps its full size.
				Assert.False(objImage.IsEditing);
				Assert.Equal(fltDraggedRight - 20f, objImage.Bounds.Width, 1);
				Assert.Equal(120f, objImage.Format.Transform.Size.Width, 1);
			}
		}
	}
}
