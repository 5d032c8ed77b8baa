using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// A shape dragged past the paper's top and left edge on the program's page stays where the
	/// pointer put it while the pointer is held there (the paper moves on the screen under it),
	/// lands there, and one Undo puts it back.
	/// </summary>
	[Collection("Store")]
	public class DragPastPaperEdgeTests
	{
		[Fact]
		public void AnImageDraggedPastThePapersTopLeftStaysWhereThePointerPutIt()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				BritetecImageShape.AddImages(objCanvas.SelectedPageView, new PointF(2f, 2f), null, new List<Image> { new Bitmap(300, 200) });
				IShape objImage = objCanvas.SelectedShapes[0];
				RectangleF rcStart = objImage.Bounds;
				PointF pntCenter = new PointF(rcStart.X + rcStart.Width / 2f, rcStart.Y + rcStart.Height / 2f);
				Point pntFrom, pntTo;
				SizeF szPixel;
				using (Graphics objGraphics = objCanvas.CreateGraphics())
				{
					GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
					pntFrom = Point.Round(objCanvas.SelectedPageView.PageToClient(objDpiProvider, pntCenter));
					pntTo = Point.Round(objCanvas.SelectedPageView.PageToClient(objDpiProvider, new PointF(pntCenter.X - 3f, pntCenter.Y - 3f)));
					szPixel = new SizeF(objCanvas.SelectedPageView.ClientToPage(objDpiProvider, new PointF(1f, 1f)) - new SizeF(objCanvas.SelectedPageView.ClientToPage(objDpiProvider, PointF.Empty)));
				}

				// The image's corner goes to -1, -1 cm; then the pointer goes 1 px right, then 1 px down.
				MainFormHarness.Mouse(objCanvas, "OnMouseDown", pntFrom);
				MainFormHarness.Mouse(objCanvas, "OnMouseMove", new Point(pntFrom.X, pntFrom.Y - 5));
				MainFormHarness.Mouse(objCanvas, "OnMouseMove", pntTo);
				PointF pntAbove = objImage.Location;
				Assert.Equal(-1f, pntAbove.X, 1);
				Assert.Equal(-1f, pntAbove.Y, 1);
				MainFormHarness.Mouse(objCanvas, "OnMouseMove", new Point(pntTo.X + 1, pntTo.Y));
				Assert.Equal(pntAbove.Y, objImage.Location.Y, 3);
				MainFormHarness.Mouse(objCanvas, "OnMouseMove", new Point(pntTo.X + 1, pntTo.Y + 1));
				MainFormHarness.Mouse(objCanvas, "OnMouseUp", new Point(pntTo.X + 1, pntTo.Y + 1));
				Assert.Equal(pntAbove.X + szPixel.Width, objImage.Location.X, 3);
				Assert.Equal(pntAbove.Y + szPixel.Height, objImage.Location.Y, 3);

				MainFormHarness.GetField<ToolStripItem>(objForm, "mnuMain_Edit_Undo").PerformClick();
				Assert.Equal(rcStart, objImage.Bounds);
			});
		}
	}
}
