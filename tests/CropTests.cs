using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Format > Image > Crop: the crop frame's right handle, dragged, narrows the frame (not the
	/// picture under it); a click beside the image, a right-click in the frame or Enter ends
	/// cropping and keeps the crop.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class CropTests
	{
		/// <summary>
		/// Shows a 120 x 80 image at (20, 20), begins cropping it and drags the crop frame's right
		/// handle 20 pixels to the left; objTest goes on from there.
		/// </summary>
		private static void CropByDraggingTheRightHandle(Action<CanvasHarness, ImageShape> objTest)
		{
			using (Bitmap objBitmap = new Bitmap(120, 80))
			using (CanvasHarness objCanvas = new CanvasHarness())
			{
				ImageShape objImage = objCanvas.AddShape(new ImageShape { Image = objBitmap }, 20f, 20f, 120f, 80f);
				objCanvas.Show();
				Point pntHandle = objCanvas.ToClient(new PointF(140f, 60f));

				objCanvas.PageView.SelectedShapes.Select(objCanvas.UIManager, objImage, false);
				objCanvas.PageView.SelectedShapes.BeginCropImage();
				objCanvas.Control.Mouse("down", MouseButtons.Left, pntHandle);
				for (int i = 1; i <= 4; i++)
					objCanvas.Control.Mouse("move", MouseButtons.Left, new Point(pntHandle.X - i * 5, pntHandle.Y));
				objCanvas.Control.Mouse("up", MouseButtons.Left, new Point(pntHandle.X - 20, pntHandle.Y));
				objTest(objCanvas, objImage);
			}
		}

		[Fact]
		public void DraggingTheFrameHandleCropsAndAClickBesideEndsCropping()
		{
			CropByDraggingTheRightHandle((objCanvas, objImage) =>
			{
				CanvasHarness.TestCanvasControl objControl = objCanvas.Control;
				Point pntHandle = objCanvas.ToClient(new PointF(140f, 60f));
				Point pntBeside = objCanvas.ToClient(new PointF(180f, 160f));
				float fltDraggedRight;
				using (Graphics objGraphics = objControl.CreateGraphics())
					fltDraggedRight = objCanvas.PageView.ClientToPage(new GraphicsDpiProvider(objGraphics), new PointF(pntHandle.X - 20, pntHandle.Y)).X;

				objControl.Mouse("move", MouseButtons.Left, pntBeside);
				objControl.Mouse("down", MouseButtons.Left, pntBeside);
				objControl.Mouse("up", MouseButtons.Left, pntBeside);

				// The frame's right side follows the mouse; the picture keeps its full size.
				Assert.False(objImage.IsEditing);
				Assert.Equal(fltDraggedRight - 20f, objImage.Bounds.Width, 1);
				Assert.Equal(120f, objImage.Format.Transform.Size.Width, 1);
			});
		}

		/// <summary>
		/// A right-click in the crop frame after a handle drag ends cropping without an error and
		/// leaves undo working (undo brings cropping back), and Enter then ends cropping and keeps
		/// the crop.
		/// </summary>
		[Fact]
		public void RightClickEndsCroppingWithUndoWorkingAndEnterEndsItAgain()
		{
			CropByDraggingTheRightHandle((objCanvas, objImage) =>
			{
				CanvasHarness.TestCanvasControl objControl = objCanvas.Control;
				Point pntInside = objCanvas.ToClient(new PointF(60f, 60f));
				objControl.Mouse("move", MouseButtons.None, pntInside);
				objControl.Mouse("down", MouseButtons.Right, pntInside);
				objControl.Mouse("up", MouseButtons.Right, pntInside);
				Assert.False(objImage.IsEditing);
				float fltCroppedWidth = objImage.Bounds.Width;
				Assert.True(fltCroppedWidth < 115f);

				// Undoing the end of cropping brings the crop frame back; Enter ends it again.
				objCanvas.UIManager.UndoController.Undo();
				Assert.True(objImage.IsEditing);
				MethodInfo objOnKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
				objOnKeyDown.Invoke(objControl, new object[] { new KeyEventArgs(Keys.Return) });
				Assert.False(objImage.IsEditing);
				Assert.Equal(fltCroppedWidth, objImage.Bounds.Width, 1);
				Assert.Equal(120f, objImage.Format.Transform.Size.Width, 1);
			});
		}
	}
}
