using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Format > Image > Crop: a right-click in the crop frame after a handle drag ends cropping
	/// without an error and leaves undo working (undo brings cropping back), and Enter then ends
	/// cropping and keeps the crop.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class Issue30_CropRightClickAndEnterTests
	{
		[Fact]
		public void RightClickEndsCroppingWithUndoWorkingAndEnterEndsItAgain()
		{
			using (Bitmap objBitmap = new Bitmap(120, 80))
			using (CanvasHarness objCanvas = new CanvasHarness())
			{
				ImageShape objImage = objCanvas.AddShape(new ImageShape { Image = objBitmap }, 20f, 20f, 120f, 80f);
				objCanvas.Show();
				CanvasHarness.TestCanvasControl objControl = objCanvas.Control;
				ShapePageView objPageView = objCanvas.PageView;
				Point pntHandle = objCanvas.ToClient(new PointF(140f, 60f));
				Point pntInside = objCanvas.ToClient(new PointF(60f, 60f));

				objPageView.SelectedShapes.Select(objCanvas.UIManager, objImage, false);
				objPageView.SelectedShapes.BeginCropImage();
				objControl.Mouse("down", MouseButtons.Left, pntHandle);
				for (int i = 1; i <= 4; i++)
					objControl.Mouse("move", MouseButtons.None, new Point(pntHandle.X - i * 5, pntHandle.Y));
				objControl.Mouse("up", MouseButtons.Left, new Point(pntHandle.X - 20, pntHandle.Y));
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
			}
		}
	}
}
