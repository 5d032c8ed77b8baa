using System.Drawing;
using Privivan.Diagram;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The Navigation pane shows the page at the smallest zoom, where the page lies centred in a
	/// canvas much larger than it.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class ZoomTests
	{
		[Fact]
		public void TheNavigationPanePaintsThePageAtTheSmallestZoom()
		{
			using (CanvasHarness objCanvas = new CanvasHarness())
			using (CanvasNavigationControl objNavigation = new CanvasNavigationControl { Size = new Size(200, 150) })
			using (Bitmap objBitmap = new Bitmap(200, 150))
			{
				objCanvas.Show();
				objCanvas.Control.Zoom(CanvasControl.MinimumZoomFactor);
				objNavigation.CanvasControl = objCanvas.Control;

				objNavigation.DrawToBitmap(objBitmap, new Rectangle(0, 0, 200, 150));

				// The paper, white, fills the pane from its corner.
				Assert.Equal(Color.White.ToArgb(), objBitmap.GetPixel(60, 40).ToArgb());
			}
		}
	}
}
