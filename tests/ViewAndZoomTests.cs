using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Drawing;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// View > Show Grid and Show Guides draw on the page; a click on a zoom button steps once;
	/// a factor typed into the zoom box and Enter zoom the canvas.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class ViewAndZoomTests
	{
		/// <summary>
		/// Paints an empty A4 page with 5 mm grid and 20 mm margins, as the document sets, and
		/// counts the pixels that are not white in a client rectangle given from the page's
		/// printable area.
		/// </summary>
		private static int CountInkedPixels(Action<ShapeDocument> actSetDocument, Func<RectangleF, Rectangle> fnArea)
		{
			using (CanvasHarness objCanvas = new CanvasHarness())
			using (Bitmap objBitmap = new Bitmap(600, 500))
			using (Graphics objGraphics = Graphics.FromImage(objBitmap))
			{
				ShapePage objPage = objCanvas.Page;
				objPage.GridSize = ScaleUnitUtility.Convert(new SizeF(5f, 5f), EScaleUnit.Millimeter, objPage.Unit);
				objPage.PaperMargins = ScaleUnitUtility.Convert(new PaddingF(20f), EScaleUnit.Millimeter, objPage.Unit);
				actSetDocument(objCanvas.Document);
				objCanvas.Show();

				objCanvas.Control.PaintTo(objGraphics);
				RectangleF rcPrintable = RectangleUtility.DeflateF(new RectangleF(PointF.Empty, objPage.Size), objPage.GetPaperMargins(objPage.Orientation));
				Rectangle rcArea = fnArea(objCanvas.PageView.PageToClient(new GraphicsDpiProvider(objGraphics), rcPrintable));
				int intCount = 0;
				for (int y = rcArea.Top; y < rcArea.Bottom; y++)
					for (int x = rcArea.Left; x < rcArea.Right; x++)
						if (objBitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
							intCount++;
				return intCount;
			}
		}

		[Fact]
		public void ShowGridDotsThePrintableArea()
		{
			int intCount = CountInkedPixels(objDocument => objDocument.ShowGrid = true,
				rcClient => Rectangle.Round(RectangleUtility.DeflateF(rcClient, 5f)));

			Assert.True(intCount > 0);
		}

		[Fact]
		public void ShowGuidesDrawsTheLeftMargin()
		{
			int intCount = CountInkedPixels(objDocument => objDocument.ShowPageMargins = true,
				rcClient => Rectangle.FromLTRB((int)Math.Round(rcClient.Left) - 1, (int)rcClient.Top + 5, (int)Math.Round(rcClient.Left) + 2, (int)rcClient.Bottom - 5));

			Assert.True(intCount > 0);
		}

		/// <summary>
		/// A click raises Begin on the press and End on the release, as the program's zoom
		/// buttons hand them on.
		/// </summary>
		[Fact]
		public void OneClickOnZoomInStepsOnce()
		{
			using (ShapeCanvasControl objControl = new ShapeCanvasControl())
			{
				objControl.Zoom(1f);

				objControl.ZoomIncrement(10, new ToolStripAutoRepeatButtonRepeatClickEventArgs(EScrollValueReason.Begin, null));
				objControl.ZoomIncrement(10, new ToolStripAutoRepeatButtonRepeatClickEventArgs(EScrollValueReason.End, null));

				Assert.Equal(1.1f, objControl.ZoomFactor, 3);
			}
		}

		/// <summary>
		/// Mono's tool strip leaves Enter to the hosted combo box's key press.
		/// </summary>
		[Fact]
		public void EnterInTheZoomBoxZoomsToTheTypedFactor()
		{
			using (ShapeCanvasControl objControl = new ShapeCanvasControl())
			using (ToolStripZoomComboBox objZoomBox = new ToolStripZoomComboBox())
			{
				objZoomBox.AddZoomFactors(ToolStripZoomComboBox.DefaultZoomFactors);
				objZoomBox.ZoomChanged += (sender, e) => objZoomBox.ApplyTo(objControl);
				objZoomBox.Text = "150";

				MethodInfo objOnKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
				objOnKeyPress.Invoke(objZoomBox.ComboBox, new object[] { new KeyPressEventArgs('\r') });

				Assert.Equal(1.5f, objControl.ZoomFactor, 3);
			}
		}
	}
}
