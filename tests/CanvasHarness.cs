using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace ImagePrint.Tests
{
	/// <summary>
	/// A document with one A4 page that holds one item layer, as the program's new document has,
	/// and a 600 x 500 canvas to show it on. Tests add what they need and then show the page.
	/// </summary>
	internal sealed class CanvasHarness : IDisposable
	{
		internal sealed class TestItemsLayer : ItemsShapePageLayer
		{
		}

		internal sealed class TestCanvasControl : ShapeCanvasControl
		{
			public void Mouse(string strEvent, MouseButtons intButton, Point pntClient)
			{
				// The control repeats the last mouse move after a layout, at the cursor's position.
				Cursor.Position = this.PointToScreen(pntClient);
				MouseEventArgs e = new MouseEventArgs(intButton, strEvent == "double" ? 2 : 1, pntClient.X, pntClient.Y, 0);
				switch (strEvent)
				{
					case "down": this.OnMouseDown(e); break;
					case "move": this.OnMouseMove(e); break;
					case "double": this.OnMouseDoubleClick(e); break;
					default: this.OnMouseUp(e); break;
				}
			}

			public void PaintTo(Graphics objGraphics)
			{
				// As ScrollViewControl paints a paint message: pixels, clipped to what is shown.
				objGraphics.PageUnit = GraphicsUnit.Pixel;
				objGraphics.SetClip(this.ClientRectangle);
				using (ControlDrawingContext objContext = this.CreateControlDrawingContext(objGraphics))
					this.OnPaintControl(objContext);
			}
		}

		public readonly UIManager UIManager = new UIManager();
		public readonly ShapeDocument Document = new ShapeDocument();
		public readonly TestCanvasControl Control = new TestCanvasControl { Size = new Size(600, 500), PageLayout = new CanvasSinglePageLayout() };
		public readonly ShapePage Page;
		public readonly TestItemsLayer Layer;

		public CanvasHarness()
		{
			this.Layer = AddPage(this.UIManager, this.Document);
			this.Page = (ShapePage)this.Document.Pages[0];
		}

		/// <summary>
		/// Adds an A4 page with one item layer to the document and returns the layer.
		/// </summary>
		internal static TestItemsLayer AddPage(UIManager objUIManager, ShapeDocument objDocument)
		{
			objUIManager.InitializeObject(objDocument);
			ShapePage objPage = new ShapePage { PaperSize = PaperSizeF.A4 };
			objUIManager.InitializeObject(objPage);
			objDocument.Pages.Add(objPage);
			TestItemsLayer objLayer = new TestItemsLayer();
			objUIManager.InitializeObject(objLayer);
			objPage.Layers.Add(objLayer);
			return objLayer;
		}

		/// <summary>
		/// Adds the shape to the item layer with the given bounds (in page units).
		/// </summary>
		public T AddShape<T>(T objShape, float fltX, float fltY, float fltWidth, float fltHeight) where T : Shape
		{
			this.UIManager.InitializeObject(objShape);
			this.Layer.Shapes.Add(objShape);
			objShape.SetBounds(new PointF(fltX, fltY), new SizeF(fltWidth, fltHeight), 0f, ECanvasElementBoundsChangedType.Bounds, false);
			return objShape;
		}

		/// <summary>
		/// Shows the document with its page fit into the canvas.
		/// </summary>
		public void Show()
		{
			this.Control.CreateControl();
			this.Control.Document = this.Document;
			this.Control.Zoom(EAutoZoomType.FitPageWidthAndHeight);
			this.Control.PerformLayout();
		}

		public ShapePageView PageView
		{
			get { return this.Control.SelectedPageView; }
		}

		/// <summary>
		/// The client point of a page point, at the canvas' own resolution.
		/// </summary>
		public Point ToClient(PointF pntPage)
		{
			using (Graphics objGraphics = this.Control.CreateGraphics())
				return Point.Round(this.PageView.PageToClient(new GraphicsDpiProvider(objGraphics), pntPage));
		}

		public void Dispose()
		{
			this.Control.Dispose();
			this.Document.Dispose();
			this.UIManager.Dispose();
		}
	}
}
