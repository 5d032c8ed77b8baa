using System.Drawing;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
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
	public class PaintClipTests
	{
		[Fact]
		public void ThePageAndItsShapesArePaintedWithinThePaintClip()
		{
			using (CanvasHarness objCanvas = new CanvasHarness())
			using (Bitmap objBitmap = new Bitmap(600, 500))
			using (Graphics objGraphics = Graphics.FromImage(objBitmap))
			{
				RectangleShape objShape = objCanvas.AddShape(new RectangleShape(), 20f, 20f, 100f, 80f);
				objShape.Fill = new SolidBrush2D(Color.Red);
				objCanvas.Show();

				objCanvas.Control.PaintTo(objGraphics);
				GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
				ShapePageView objPageView = objCanvas.PageView;
				Point pntInShape = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(70f, 60f)));
				Point pntOnPaper = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(150f, 200f)));
				Assert.Equal(Color.Red.ToArgb(), objBitmap.GetPixel(pntInShape.X, pntInShape.Y).ToArgb());
				Assert.Equal(Color.White.ToArgb(), objBitmap.GetPixel(pntOnPaper.X, pntOnPaper.Y).ToArgb());
			}
		}
	}
}
