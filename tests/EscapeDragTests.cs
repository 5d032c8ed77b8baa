/*
 * Runs the real main form through a test harness and drives its page canvas with protected mouse
 * and key handlers called by reflection. One image is added, then a move and a resize are each
 * cancelled with Escape while the button is still down. Each must leave the image where it was,
 * add no undo step and leave no undo transaction open. A final uncancelled drag must then record
 * one Move step that a single Undo reverses. The Store collection keeps these tests from running
 * in parallel with the others in it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Undo;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Escape pressed during a drag on the program's page, with the button still down: the dragged image
	/// goes back with no undo step, and the next drag moves it as one step.
	/// </summary>
	[Collection("Store")]
	public class EscapeDragTests
	{
		[Fact]
		public void EscapeDuringAMoveOrAResizePutsTheImageBackAndTheNextDragIsOneUndoStep()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				// The canvas is a private field of the form, read by name through the harness.
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				UndoController objUndo = objCanvas.UIManager.UndoController;
				// Fitting the page keeps the image, and the points computed from it, inside the
				// client area.
				objCanvas.Zoom(EAutoZoomType.FitPageWidthAndHeight);
				// Adds one 300 × 200 bitmap at page point (2, 2); the test then takes the added
				// image as the first selected shape.
				BritetecImageShape.AddImages(objCanvas.SelectedPageView, new PointF(2f, 2f), null, new List<Image> { new Bitmap(300, 200) });
				IShape objImage = objCanvas.SelectedShapes[0];
				objCanvas.Refresh();
				RectangleF rcStart = objImage.Bounds;
				Point pntCenter, pntCorner;
				// PageToClient needs the canvas's DPI, taken from a Graphics created on it.
				// Results are rounded to whole pixels for the mouse events.
				using (Graphics objGraphics = objCanvas.CreateGraphics())
				{
					GraphicsDpiProvider objDpi = new GraphicsDpiProvider(objGraphics);
					pntCenter = Point.Round(objCanvas.SelectedPageView.PageToClient(objDpi, new PointF(rcStart.X + rcStart.Width / 2f, rcStart.Y + rcStart.Height / 2f)));
					pntCorner = Point.Round(objCanvas.SelectedPageView.PageToClient(objDpi, new PointF(rcStart.Right, rcStart.Bottom)));
				}

				// A move, then a resize by the bottom right handle, each ended by Escape before the release.
				foreach (Point pntFrom in new[] { pntCenter, pntCorner })
				{
					MainFormHarness.Mouse(objCanvas, "OnMouseDown", pntFrom);
					for (int i = 1; i <= 4; i++)
						MainFormHarness.Mouse(objCanvas, "OnMouseMove", new Point(pntFrom.X + 25 * i, pntFrom.Y + 20 * i));
					Assert.NotEqual(rcStart, objImage.Bounds);
					// OnKeyDown is protected on Control, so Escape is delivered by reflection
					// while the drag is still active.
					typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objCanvas, new object[] { new KeyEventArgs(Keys.Escape) });
					MainFormHarness.Mouse(objCanvas, "OnMouseUp", new Point(pntFrom.X + 100, pntFrom.Y + 80));
					Assert.Equal(rcStart, objImage.Bounds);
					// Add Images staying on top of the undo stack shows the cancelled drag
					// recorded nothing.
					Assert.Equal("Add Images", objUndo.UndoDescription);
					Assert.False(objUndo.InTransaction);
				}

				// The same four steps again, this time with no Escape, so the drag completes.
				MainFormHarness.Mouse(objCanvas, "OnMouseDown", pntCenter);
				for (int i = 1; i <= 4; i++)
					MainFormHarness.Mouse(objCanvas, "OnMouseMove", new Point(pntCenter.X + 25 * i, pntCenter.Y + 20 * i));
				MainFormHarness.Mouse(objCanvas, "OnMouseUp", new Point(pntCenter.X + 100, pntCenter.Y + 80));
				Assert.NotEqual(rcStart.Location, objImage.Bounds.Location);
				Assert.Equal("Move", objUndo.UndoDescription);
				// One Undo restores the whole starting rectangle, so the four moves formed a
				// single undo step.
				objUndo.Undo();
				Assert.Equal(rcStart, objImage.Bounds);
				Assert.Equal("Add Images", objUndo.UndoDescription);
			});
		}
	}
}
