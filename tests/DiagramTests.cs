/*
 * Drives the diagram engine through a document with one page and one item layer. The tests cover
 * rectangle bounds and rotation, locking, hit tests, finding layers, selection and alignment, drop
 * targets, clipboard serialization, painting, and mouse-driven selection, moves and tool
 * placement. Fixture builds the document, passing each object through UIManager.InitializeObject
 * before adding it. The painting and mouse tests attach the document to a TestCanvasControl, fit
 * the page and lay out before converting page points to client pixels. The toolbox subclass makes
 * a tool whose first new shape refuses every drop target.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Reflection;
using Privivan.Runtime.Serialization;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The rules the canvas jobs rest on: a shape's bounds follow its location, size and rotation
	/// (about its centre), hit tests use the transformed shape and skip hidden ones, layers are
	/// found by their kind, the selection takes only visible selectable shapes and aligns them,
	/// a drop climbs to the first parent that takes it, and shapes copied to the clipboard come
	/// back with their bounds.
	/// </summary>
	[Collection("Diagram canvas")] // shapes cache their designer types in a dictionary meant for the UI thread alone
	public class DiagramTests
	{
		/// <summary>
		/// An empty subclass is enough to give the page a layer that TryGetLayer finds under the
		/// Items kind, as the layer test asserts.
		/// </summary>
		private sealed class TestItemsLayer : ItemsShapePageLayer
		{
		}

		/// <summary>
		/// Paints the canvas into a graphics, as a paint message does.
		/// </summary>
		private sealed class TestCanvasControl : ShapeCanvasControl
		{
			/// <summary>
			/// Events are raised by calling the protected On handlers directly, so no message loop
			/// is needed. Any event name other than down or move is treated as an up.
			/// </summary>
			public void Mouse(string strEvent, MouseButtons intButton, Point pntClient)
			{
				// The control repeats the last mouse move after a layout, at the cursor's position.
				Cursor.Position = this.PointToScreen(pntClient);
				// The click count is 1 for every event, since this control never sends a double
				// click.
				MouseEventArgs e = new MouseEventArgs(intButton, 1, pntClient.X, pntClient.Y, 0);
				switch (strEvent)
				{
					case "down": this.OnMouseDown(e); break;
					case "move": this.OnMouseMove(e); break;
					default: this.OnMouseUp(e); break;
				}
			}

			/// <summary>
			/// The graphics is painted as it comes: its page unit and clip are not set first.
			/// </summary>
			public void PaintTo(Graphics objGraphics)
			{
				using (ControlDrawingContext objContext = this.CreateControlDrawingContext(objGraphics))
					this.OnPaintControl(objContext);
			}
		}

		/// <summary>
		/// A clipboard serializer whose supported assemblies are fixed here, so a test can give the
		/// document it writes the same set.
		/// </summary>
		private sealed class TestClipboardSerializer : XmlShapeClipboardDataObjectFormatSerializer
		{
			/// <summary>
			/// The assemblies of the shapes and of the values they hold, as the program's own
			/// serializer names them.
			/// </summary>
			public static void Populate(AssemblyCollection objSupportedAssemblies)
			{
				// The shapes' assembly, the core library for int, System.Drawing for Point, and
				// Windows Forms.
				objSupportedAssemblies.AddRange(new[] { typeof(RectangleShape).Assembly, typeof(int).Assembly, typeof(Point).Assembly, typeof(System.Windows.Forms.Control).Assembly });
			}

			protected override void PopulateSupportedAssemblies(AssemblyCollection objSupportedAssemblies)
			{
				// The override and the test's written document both go through Populate, so they
				// share a single list.
				Populate(objSupportedAssemblies);
			}
		}

		/// <summary>
		/// A document with one page that holds one item layer, as the program's new document has.
		/// </summary>
		private sealed class Fixture : IDisposable
		{
			public readonly UIManager UIManager = new UIManager();
			public readonly ShapeDocument Document = new ShapeDocument();
			/// <summary>
			/// The page starts without a paper size; the tests that paint or lay out set A4
			/// themselves.
			/// </summary>
			public readonly ShapePage Page = new ShapePage();
			public readonly TestItemsLayer Layer = new TestItemsLayer();

			public Fixture()
			{
				// Each object is initialized before it joins its parent: first the document, then
				// the page, then the layer.
				UIManager.InitializeObject(Document);
				UIManager.InitializeObject(Page);
				Document.Pages.Add(Page);
				UIManager.InitializeObject(Layer);
				Page.Layers.Add(Layer);
			}

			public RectangleShape AddRectangle(float fltX, float fltY, float fltWidth, float fltHeight)
			{
				RectangleShape objShape = new RectangleShape();
				UIManager.InitializeObject(objShape);
				Layer.Shapes.Add(objShape);
				// SetBounds runs after the shape is in the layer. The last argument, false, keeps
				// any lock in force; the locking test shows that true ignores it.
				objShape.SetBounds(new PointF(fltX, fltY), new SizeF(fltWidth, fltHeight), 0f, ECanvasElementBoundsChangedType.Bounds, false);
				return objShape;
			}

			public void Dispose()
			{
				// The document is disposed before the UIManager that initialized its objects.
				Document.Dispose();
				UIManager.Dispose();
			}
		}

		/// <summary>
		/// A rectangle tool whose first new shape refuses every drop target.
		/// </summary>
		private sealed class RefusedFirstToolboxItem : Privivan.Diagram.Shapes.Tools.RectangleToolboxItem
		{
			private sealed class RefusingShape : RectangleShape
			{
				public override bool AllowDropTo(ICanvasElement objNewParent)
				{
					// Refusing every new parent means a drop search finds no target for this
					// shape, so the tool cannot place it.
					return false;
				}
			}

			protected override bool TryCreateShapeInstances(ShapePageView objPageView, UIManager objUIManager, PointF pntLocation, LoadShapeStateCollection objResult)
			{
				// The refusing shape goes into the result ahead of whatever the base tool adds,
				// which makes it the first new shape.
				RefusingShape objRefused = new RefusingShape();
				// It is initialized through the page view's site manager, not the UIManager passed
				// in.
				objPageView.GetUISiteManager().InitializeObject(objRefused);
				objResult.Add(objRefused);
				return base.TryCreateShapeInstances(objPageView, objUIManager, pntLocation, objResult);
			}
		}

		private static void AssertRectangle(RectangleF rcExpected, RectangleF rcActual)
		{
			// Three decimals absorb the float rounding that a rotation brings.
			Assert.Equal(rcExpected.X, rcActual.X, 3);
			Assert.Equal(rcExpected.Y, rcActual.Y, 3);
			Assert.Equal(rcExpected.Width, rcActual.Width, 3);
			Assert.Equal(rcExpected.Height, rcActual.Height, 3);
		}

		[Fact]
		public void BoundsFollowLocationSizeAndARotationAboutTheCentre()
		{
			using (Fixture objFixture = new Fixture())
			{
				// Location (10, 20) and size 40 x 20 put the centre at (30, 30).
				RectangleShape objShape = objFixture.AddRectangle(10f, 20f, 40f, 20f);
				AssertRectangle(new RectangleF(10f, 20f, 40f, 20f), objShape.GetBounds(EElementBoundType2D.TransformedPathBounds));

				// A quarter turn about the centre (30, 30) stands the shape upright.
				Assert.True(objShape.SetBounds(PointF.Empty, SizeF.Empty, 90f, ECanvasElementBoundsChangedType.Rotation, false));
				// Turned a quarter, the 40 x 20 box becomes 20 x 40 about the same centre: left 30
				// - 10 = 20, top 30 - 20 = 10.
				AssertRectangle(new RectangleF(20f, 10f, 20f, 40f), objShape.GetBounds(EElementBoundType2D.TransformedPathBounds));
				// Location keeps the unrotated corner; only the transformed bounds move.
				Assert.Equal(new PointF(10f, 20f), objShape.Location);

				// Setting only the width keeps the rest; the same bounds again change nothing.
				Assert.True(objShape.SetBounds(PointF.Empty, new SizeF(60f, 0f), 0f, ECanvasElementBoundsChangedType.Width, false));
				// The width of 60 replaces 40 while the height stays 20, even though the size
				// passed had a height of 0.
				Assert.Equal(new SizeF(60f, 20f), objShape.Size);
				// Location, size and the rotation of 90 already match, so SetBounds returns false
				// to say nothing changed.
				Assert.False(objShape.SetBounds(new PointF(10f, 20f), new SizeF(60f, 20f), 90f, ECanvasElementBoundsChangedType.All, false));
			}
		}

		[Fact]
		public void ALockedShapeKeepsItsBoundsUnlessTheLockIsIgnored()
		{
			using (Fixture objFixture = new Fixture())
			{
				RectangleShape objShape = objFixture.AddRectangle(0f, 0f, 10f, 10f);
				objShape.Locked = true;

				// While the lock holds, a move returns false and the location stays at the origin.
				Assert.False(objShape.SetBounds(new PointF(5f, 5f), SizeF.Empty, 0f, ECanvasElementBoundsChangedType.Location, false));
				Assert.Equal(PointF.Empty, objShape.Location);
				// Passing true as the last argument ignores the lock, so the same move now
				// succeeds.
				Assert.True(objShape.SetBounds(new PointF(5f, 5f), SizeF.Empty, 0f, ECanvasElementBoundsChangedType.Location, true));
				Assert.Equal(new PointF(5f, 5f), objShape.Location);
			}
		}

		[Fact]
		public void HitTestUsesTheRotatedShapeAndSkipsHiddenOnes()
		{
			using (Fixture objFixture = new Fixture())
			{
				RectangleShape objShape = objFixture.AddRectangle(10f, 20f, 40f, 20f);
				// With a tolerance of 0, (15, 25) lies within x 10..50 and y 20..40, while (5, 25)
				// lies to the left of it.
				Assert.True(objShape.HitTest(new PointF(15f, 25f), 0f, EVisualElementHitTestOptions.None));
				Assert.False(objShape.HitTest(new PointF(5f, 25f), 0f, EVisualElementHitTestOptions.None));

				// Upright after a quarter turn it spans x 20..40 and y 10..50.
				objShape.SetBounds(PointF.Empty, SizeF.Empty, 90f, ECanvasElementBoundsChangedType.Rotation, false);
				// The point that hit before the turn now misses, because x 15 is left of the
				// upright shape; (25, 45) hits only because the shape now stands upright.
				Assert.False(objShape.HitTest(new PointF(15f, 25f), 0f, EVisualElementHitTestOptions.None));
				Assert.True(objShape.HitTest(new PointF(25f, 45f), 0f, EVisualElementHitTestOptions.None));

				objShape.Visible = false;
				// With the IsVisible option, a hidden shape is not hit even where its geometry is.
				Assert.False(objShape.HitTest(new PointF(25f, 45f), 0f, EVisualElementHitTestOptions.IsVisible));
			}
		}

		[Fact]
		public void LayersAreFoundByTheirKind()
		{
			using (Fixture objFixture = new Fixture())
			{
				// The watermark layer is added after the item layer, so it sits at index 1.
				WatermarkShapePageLayer objWatermark = new WatermarkShapePageLayer();
				objFixture.UIManager.InitializeObject(objWatermark);
				objFixture.Page.Layers.Add(objWatermark);

				Assert.True(objFixture.Page.Layers.TryGetLayer(ECanvasPageLayerType.Items, out ShapePageLayer objItems));
				Assert.Same(objFixture.Layer, objItems);
				// IndexOf for the kind None finds index 1, the watermark layer.
				Assert.Equal(1, objFixture.Page.Layers.IndexOf(ECanvasPageLayerType.None));
				// No connectors layer was ever added, so TryGetLayer returns false and sets its
				// out value to null.
				Assert.False(objFixture.Page.Layers.TryGetLayer(ECanvasPageLayerType.Connectors, out ShapePageLayer objConnectors));
				Assert.Null(objConnectors);
				Assert.Same(objWatermark, objFixture.Page.Layers.GetLayerByType<WatermarkShapePageLayer>());
			}
		}

		[Fact]
		public void SelectAllTakesVisibleShapesAndAlignMovesThemToTheCommonEdge()
		{
			using (Fixture objFixture = new Fixture())
			using (ShapeCanvasControl objControl = new ShapeCanvasControl())
			{
				RectangleShape objFirst = objFixture.AddRectangle(10f, 10f, 20f, 20f);
				RectangleShape objSecond = objFixture.AddRectangle(50f, 40f, 10f, 10f);
				// The hidden shape at the origin is the one that SelectAll must leave out.
				RectangleShape objHidden = objFixture.AddRectangle(0f, 0f, 5f, 5f);
				objHidden.Visible = false;

				objControl.Document = objFixture.Document;
				ShapePageView objPageView = objControl.SelectedPageView;
				SelectedShapeCollection objSelection = objPageView.SelectedShapes;

				objSelection.SelectAll(objFixture.UIManager, false);
				// The selection keeps the order in which the shapes were added.
				Assert.Equal(new IShape[] { objFirst, objSecond }, objSelection.ToArray());

				// Aligning left moves objSecond to x 10, the left edge of objFirst, and keeps its
				// y of 40.
				objSelection.Align(EItemAlignment.Left);
				Assert.Equal(10f, objSecond.Location.X);
				Assert.Equal(40f, objSecond.Location.Y);

				// A locked shape is not deleted with the others.
				objSecond.Locked = true;
				// Delete mode leaves out the locked shape, so only the unlocked one remains.
				Assert.Equal(new IShape[] { objFirst }, objSelection.GetSafeSelectedShapes<IShape>(EShapeSelectionMode.Delete).ToArray());

				objSelection.ClearSelection(objFixture.UIManager);
				Assert.Empty(objSelection);
			}
		}

		[Fact]
		public void ADropClimbsToTheFirstParentThatTakesIt()
		{
			using (Fixture objFixture = new Fixture())
			{
				RectangleShape objTarget = objFixture.AddRectangle(0f, 0f, 50f, 50f);
				RectangleShape objDragged = objFixture.AddRectangle(60f, 0f, 10f, 10f);

				// The target rectangle is not taken as the drop target, so the search climbs on to
				// the layer, which takes it.
				objFixture.Layer.AllowDrop = true;
				Assert.True(DropTargetElementUtility.TryGetDropTarget(objTarget, objDragged, out IDropTargetElement objDropTarget));
				Assert.Same(objFixture.Layer, objDropTarget);

				// With both the layer and the page refusing, no parent takes the drop, and the out
				// value is null.
				objFixture.Layer.AllowDrop = false;
				objFixture.Page.AllowDrop = false;
				Assert.False(DropTargetElementUtility.TryGetDropTarget(objTarget, objDragged, out objDropTarget));
				Assert.Null(objDropTarget);
			}
		}

		[Fact]
		public void ShapesCopiedToTheClipboardComeBackWithTheirBounds()
		{
			using (Fixture objFixture = new Fixture())
			using (ShapeCanvasControl objControl = new ShapeCanvasControl())
			{
				RectangleShape objShape = objFixture.AddRectangle(10f, 20f, 40f, 30f);
				objControl.Document = objFixture.Document;

				// Drag data is what is written, the XML document what is read.
				TestClipboardSerializer objSerializer = new TestClipboardSerializer();
				// The drag data carries the canvas, the shape and a zero offset.
				ShapeDragData objDragData = new ShapeDragData(objControl, new IShape[] { objShape }, PointF.Empty);
				// The serializer writes drag data but does not read it as such; what it reads is
				// an XML document.
				Assert.True(objSerializer.IsSupportedData("shapes", objDragData, EDataObjectFormatSerializerMode.Write));
				Assert.False(objSerializer.IsSupportedData("shapes", objDragData, EDataObjectFormatSerializerMode.Read));

				// The shapes as the serializer writes them (its header needs the program's entry
				// assembly, which a test run has not).
				XmlUIObjectDocument objWritten = new XmlUIObjectDocument();
				// The written document gets the same assembly list as the serializer, so the
				// serializer can accept it when reading it back.
				TestClipboardSerializer.Populate(objWritten.SupportedAssemblies);
				// The shape is serialized in the context of the page that holds it.
				objWritten.Serialize(new UISerializationContext(objFixture.Page), new object[] { objShape });

				using (MemoryStream objStream = new MemoryStream())
				{
					XmlSerializationUtility.SerializeToStream(objStream, objWritten, false);
					// The stream is rewound so the reader starts at the beginning of what was
					// written.
					objStream.Position = 0;
					// Of the arguments, only the format name and the stream carry values here.
					using (DataObjectFormatSerializerStreamReadArgs objRead = new DataObjectFormatSerializerStreamReadArgs(null, null, "shapes", -1, objStream))
					{
						Assert.True(objSerializer.TryReadDataFromStream(objRead));
						XmlUIObjectDocument objDocument = Assert.IsType<XmlUIObjectDocument>(objRead.Data);
						Assert.True(objSerializer.IsSupportedData("shapes", objDocument, EDataObjectFormatSerializerMode.Read));

						// The document is deserialized through the UIManager. Single requires
						// exactly one object back, and it must be a new rectangle with the same
						// location and size.
						RectangleShape objCopy = Assert.IsType<RectangleShape>(Assert.Single(objDocument.Deserialize(new UISerializationContext(objFixture.UIManager))));
						Assert.NotSame(objShape, objCopy);
						Assert.Equal(objShape.Location, objCopy.Location);
						Assert.Equal(objShape.Size, objCopy.Size);
					}
				}
			}
		}

		[Fact]
		public void TheCanvasPaintsThePageAndItsShapesBesideTheRulers()
		{
			using (Fixture objFixture = new Fixture())
			using (TestCanvasControl objControl = new TestCanvasControl { Size = new Size(600, 500), PageLayout = new CanvasSinglePageLayout() })
			using (Bitmap objBitmap = new Bitmap(600, 500))
			using (Graphics objGraphics = Graphics.FromImage(objBitmap))
			{
				// A4 paper gives the page a size to fit, to paint and to place the shape on.
				objFixture.Page.PaperSize = PaperSizeF.A4;
				RectangleShape objShape = objFixture.AddRectangle(20f, 20f, 100f, 80f);
				objShape.Fill = new SolidBrush2D(Color.Red);
				// CreateControl gives the control its handle before the document is set and laid
				// out.
				objControl.CreateControl();
				objControl.Document = objFixture.Document;
				GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);

				// Without rulers the canvas starts at the control's corner.
				Assert.False(objControl.IsRulerVisible);
				Assert.Equal(Point.Empty, objControl.GetCanvasRectangleInPixels(objDpiProvider).Location);

				// Rulers belong to the document. Once they are on, zoom and layout put the canvas
				// right of the left ruler and below the top one.
				objFixture.Document.ShowRuler = true;
				objControl.Zoom(EAutoZoomType.FitPageWidthAndHeight);
				objControl.PerformLayout();
				Rectangle rcCanvas = objControl.GetCanvasRectangleInPixels(objDpiProvider);
				Assert.True(objControl.IsRulerVisible);
				Assert.Equal(objControl.LeftRuler.BoundsInPixels.Right, rcCanvas.Left);
				Assert.Equal(objControl.TopRuler.BoundsInPixels.Bottom, rcCanvas.Top);

				objControl.PaintTo(objGraphics);
				ShapePageView objPageView = objControl.SelectedPageView;
				// (70, 60) is the centre of the red 100 x 80 rectangle at (20, 20); (150, 200)
				// lies outside it but still on the A4 paper.
				Point pntInShape = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(70f, 60f)));
				Point pntOnPaper = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(150f, 200f)));
				Assert.Equal(Color.Red.ToArgb(), objBitmap.GetPixel(pntInShape.X, pntInShape.Y).ToArgb());
				Assert.Equal(Color.White.ToArgb(), objBitmap.GetPixel(pntOnPaper.X, pntOnPaper.Y).ToArgb());
				// The corner between the rulers has the colour table's tool strip colour.
				Assert.Equal(objControl.ColorTable.ToolStripGradientMiddle.ToArgb(), objBitmap.GetPixel(5, 5).ToArgb());

				// Without a scale unit manager the rulers count in the unit set, else in the page's.
				Assert.Equal(objFixture.Page.Unit, objControl.GetRulerUnit());
				// Setting RulerUnit to inch takes the rulers off the page unit.
				objControl.RulerUnit = ESystemScaleUnit.Inch;
				Assert.Equal(EScaleUnit.Inch, objControl.GetRulerUnit());
			}
		}

		[Fact]
		public void ClickingAShapeSelectsItAndDraggingMovesIt()
		{
			using (Fixture objFixture = new Fixture())
			using (TestCanvasControl objControl = new TestCanvasControl { Size = new Size(600, 500), PageLayout = new CanvasSinglePageLayout() })
			{
				objFixture.Page.PaperSize = PaperSizeF.A4;
				RectangleShape objShape = objFixture.AddRectangle(20f, 20f, 100f, 80f);
				objControl.CreateControl();
				objControl.Document = objFixture.Document;
				objControl.Zoom(EAutoZoomType.FitPageWidthAndHeight);
				objControl.PerformLayout();
				ShapePageView objPageView = objControl.SelectedPageView;

				Point pntDown;
				float fltFiftyPixels;
				using (Graphics objGraphics = objControl.CreateGraphics())
				{
					GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
					pntDown = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(70f, 60f)));
					// fltFiftyPixels is the page distance covered by 50 client pixels at the
					// fitted zoom, so the expected move does not depend on screen resolution.
					fltFiftyPixels = objPageView.ClientToPage(objDpiProvider, new PointF(pntDown.X + 50, pntDown.Y)).X - objPageView.ClientToPage(objDpiProvider, pntDown).X;
				}
				// A press and release in place selects the shape under the point.
				objControl.Mouse("down", MouseButtons.Left, pntDown);
				objControl.Mouse("up", MouseButtons.Left, pntDown);
				Assert.Equal(new IShape[] { objShape }, objPageView.SelectedShapes.ToArray());

				objControl.Mouse("down", MouseButtons.Left, pntDown);
				// Five moves of 10 pixels each. The release at +50 is where the last move already
				// was, so it adds no further movement.
				for (int i = 1; i <= 5; i++)
					objControl.Mouse("move", MouseButtons.Left, new Point(pntDown.X + i * 10, pntDown.Y));
				objControl.Mouse("up", MouseButtons.Left, new Point(pntDown.X + 50, pntDown.Y));
				// The shape follows the mouse: 50 pixels to the right, not further.
				Assert.Equal(20f + fltFiftyPixels, objShape.Location.X, 2);
				// The drag runs along x only, so y stays at 20.
				Assert.Equal(20f, objShape.Location.Y, 2);
			}
		}

		[Fact]
		public void TheImageToolPlacesEachPictureSeenAtItsSizeAndTheDragSizesTheFirst()
		{
			using (Fixture objFixture = new Fixture())
			using (TestCanvasControl objControl = new TestCanvasControl { Size = new Size(600, 500), PageLayout = new CanvasSinglePageLayout() })
			{
				// The program's page and its item layer take drops.
				objFixture.Page.PaperSize = PaperSizeF.A4;
				// Both the page and its layer take drops, so the tool's new shapes have somewhere
				// to go.
				objFixture.Page.AllowDrop = objFixture.Layer.AllowDrop = true;
				objFixture.Page.GridSize = new SizeF(2f, 2f);
				objControl.CreateControl();
				objControl.Document = objFixture.Document;
				objControl.Zoom(EAutoZoomType.FitPageWidthAndHeight);
				objControl.PerformLayout();
				ShapePageView objPageView = objControl.SelectedPageView;

				Belribex.ImagePrint.Client.Data.BritetecImageToolboxItem objTool = new Belribex.ImagePrint.Client.Data.BritetecImageToolboxItem();
				// One 4:3 landscape picture and one 3:4 portrait picture, so each placed shape's
				// aspect ratio shows which picture it holds.
				objTool.SelectedImages.Add(new Bitmap(400, 300));
				objTool.SelectedImages.Add(new Bitmap(300, 400));
				objControl.SelectedTool = objTool;

				Point pntDown, pntUp;
				using (Graphics objGraphics = objControl.CreateGraphics())
				{
					GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
					// The drag from (20, 20) to (60, 50) spans 40 x 30 page units, already a 4:3
					// box.
					pntDown = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(20f, 20f)));
					pntUp = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(60f, 50f)));
				}
				objControl.Mouse("down", MouseButtons.Left, pntDown);
				objControl.Mouse("move", MouseButtons.Left, pntUp);
				objControl.Mouse("up", MouseButtons.Left, pntUp);

				// Both pictures are painted (none stays hidden), the second one a tool's offset away.
				IShape[] arrShapes = objFixture.Layer.Shapes.Cast<IShape>().ToArray();
				// Two shapes, one for each selected picture.
				Assert.Equal(2, arrShapes.Length);
				Assert.False(objPageView.HasSystemHiddenShapes);
				Assert.NotEqual(arrShapes[0].Location, arrShapes[1].Location);
				// The drag sets the first picture's bounds, in the picture's own aspect ratio.
				Assert.Equal(4f / 3f, arrShapes[0].Size.Width / arrShapes[0].Size.Height, 2);
				// A width above 30 shows that the drag, not some small default, sized the first
				// picture.
				Assert.True(arrShapes[0].Size.Width > 30f);
				// The second one takes its size from its picture, not the one pixel it was made with.
				Assert.Equal(3f / 4f, arrShapes[1].Size.Width / arrShapes[1].Size.Height, 2);
				Assert.True(arrShapes[1].Size.Height > 30f);
			}
		}

		[Fact]
		public void WhenTheTargetRefusesTheFirstNewShapeTheDragSizesTheFirstPlacedOne()
		{
			using (Fixture objFixture = new Fixture())
			using (TestCanvasControl objControl = new TestCanvasControl { Size = new Size(600, 500), PageLayout = new CanvasSinglePageLayout() })
			{
				objFixture.Page.PaperSize = PaperSizeF.A4;
				objFixture.Page.AllowDrop = objFixture.Layer.AllowDrop = true;
				objControl.CreateControl();
				objControl.Document = objFixture.Document;
				objControl.Zoom(EAutoZoomType.FitPageWidthAndHeight);
				objControl.PerformLayout();
				ShapePageView objPageView = objControl.SelectedPageView;
				// This tool's first new shape refuses every target, so the rectangle from the base
				// tool is the only one left to place.
				objControl.SelectedTool = new RefusedFirstToolboxItem();

				Point pntDown, pntUp;
				using (Graphics objGraphics = objControl.CreateGraphics())
				{
					GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
					pntDown = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(20f, 20f)));
					pntUp = Point.Round(objPageView.PageToClient(objDpiProvider, new PointF(60f, 50f)));
				}
				objControl.Mouse("down", MouseButtons.Left, pntDown);
				objControl.Mouse("move", MouseButtons.Left, pntUp);
				objControl.Mouse("up", MouseButtons.Left, pntUp);

				// Only the rectangle is placed, where the press was, and the drag sizes it.
				IShape objShape = Assert.Single(objFixture.Layer.Shapes.Cast<IShape>());
				// With zero decimals, the location only has to round to the press point's x of 20.
				Assert.Equal(20f, objShape.Location.X, 0);
				Assert.True(objShape.Size.Width > 30f);
			}
		}
	}
}
