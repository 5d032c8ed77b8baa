using System.Drawing;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The rulers count from the paper's corner when a shape lies left of and above the paper.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class RulerTests
	{
		[Fact]
		public void TheRulersStartAtThePapersCornerWithAShapeBeyondIt()
		{
			using (CanvasHarness objCanvas = new CanvasHarness())
			using (Bitmap objBitmap = new Bitmap(600, 500))
			using (Graphics objGraphics = Graphics.FromImage(objBitmap))
			{
				SizeF szPaper = objCanvas.Page.Size;
				objCanvas.AddShape(new RectangleShape(), -szPaper.Width / 10, -szPaper.Height / 10, szPaper.Width / 2, szPaper.Height / 2);
				objCanvas.Page.PaperMargins = new PaddingF(szPaper.Width / 20);
				objCanvas.Document.ShowRuler = true;
				objCanvas.Show();

				objCanvas.Control.PaintTo(objGraphics);
				// Each ruler paints the paper's first margin dark gray from the paper's corner on.
				Point pntCorner = Point.Round(objCanvas.PageView.PageToClient(new GraphicsDpiProvider(objGraphics), PointF.Empty));
				Rectangle rcTop = objCanvas.Control.TopRuler.BoundsInPixels;
				Rectangle rcLeft = objCanvas.Control.LeftRuler.BoundsInPixels;
				Assert.Equal(Color.DarkGray.ToArgb(), objBitmap.GetPixel(pntCorner.X + 2, rcTop.Top + rcTop.Height / 2).ToArgb());
				Assert.Equal(Color.DarkGray.ToArgb(), objBitmap.GetPixel(rcLeft.Left + rcLeft.Width / 2, pntCorner.Y + 2).ToArgb());
			}
		}
	}
}
