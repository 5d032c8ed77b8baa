/*
 * Checks that a run of page edits can be undone back to the empty page and then redone, comparing
 * text snapshots of the drop target layer after every step. The edits are adding two images,
 * aligning, bringing one to the front, grouping, ungrouping and deleting. DescribePage turns the
 * layer into a string, and AddState keeps a snapshot only when it differs from the last one. Undo
 * steps that change nothing visible, such as selection changes, therefore collapse into one state.
 * Read backwards, the recorded states must match those seen while undoing, and read forwards they
 * must match those seen while redoing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Belribex.ImagePrint.Client.Application;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Diagram.Shapes;
using Privivan.Drawing;
using Privivan.Undo;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Arranging images on the program's page is undone step by step back to the empty page and
	/// redone again, the page matching each earlier state (shapes, bounds, order, images).
	/// </summary>
	[Collection("Store")]
	public class UndoTests
	{
		/// <summary>
		/// Each shape becomes its type name, its bounds, its image size (or "-" when it is not an
		/// image shape) and, recursively in brackets, its children, so a group shows its members;
		/// shapes are joined by " | " and an empty layer gives an empty string.
		/// </summary>
		private static string DescribePage(ICanvasElement objLayer)
		{
			return string.Join(" | ", objLayer.Children.Cast<IShape>().Select(objShape =>
				objShape.GetType().Name + " " + objShape.Bounds + " " + ((objShape as ImageShape)?.Image?.Size.ToString() ?? "-") +
				(objShape.Children.Count > 0 ? " [" + DescribePage(objShape) + "]" : string.Empty)));
		}

		/// <summary>
		/// The states in order, each state once however many undo steps (a selection) keep it.
		/// </summary>
		private static void AddState(List<string> lstStates, string strState)
		{
			// Only a change from the last entry is added, e.g. [A, B] plus B stays [A, B], while
			// [A, B] plus A becomes [A, B, A].
			if (lstStates.Count == 0 || lstStates[lstStates.Count - 1] != strState)
				lstStates.Add(strState);
		}

		[Fact]
		public void ArrangingImagesIsUndoneToTheEmptyPageAndRedone()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				UndoController objUndo = objCanvas.UIManager.UndoController;
				ShapePageView objPageView = objCanvas.SelectedPageView;
				// The drop target layer is the one whose children every snapshot describes;
				// without one the test stops here.
				Assert.True(objPageView.TryGetDropTargetLayer(out IDropTargetElement objTarget));
				ICanvasElement objLayer = objTarget;
				SelectedShapeCollection objSelection = objCanvas.SelectedShapes;

				var lstStates = new List<string>();
				AddState(lstStates, DescribePage(objLayer));
				// The two blank bitmaps differ in size (400x300 and 300x400), so snapshots tell
				// the images apart even when their bounds match.
				BritetecImageShape.AddImages(objPageView, new PointF(2f, 2f), objTarget, new List<Image> { new Bitmap(400, 300), new Bitmap(300, 400) }, EAddShapeOptions.Default | EAddShapeOptions.AllowMultiple);
				AddState(lstStates, DescribePage(objLayer));
				objSelection.Select(objCanvas.UIManager, objLayer.Children.Cast<IShape>().ToList(), false);
				objSelection.Align(EItemAlignment.Right);
				AddState(lstStates, DescribePage(objLayer));
				// Moving the first child to the front changes the child order, which the snapshot
				// records.
				objSelection.Select(objCanvas.UIManager, (IShape)objLayer.Children[0], false);
				objSelection.ZOrder(EArrangeZOrder.BringToFront);
				AddState(lstStates, DescribePage(objLayer));
				objSelection.Select(objCanvas.UIManager, objLayer.Children.Cast<IShape>().ToList(), false);
				objSelection.Group<BritetecGroupShape>(2);
				AddState(lstStates, DescribePage(objLayer));
				objSelection.Ungroup(true);
				AddState(lstStates, DescribePage(objLayer));
				objSelection.Select(objCanvas.UIManager, (IShape)objLayer.Children[1], false);
				objSelection.Delete();
				AddState(lstStates, DescribePage(objLayer));
				// Seven distinct states, the empty page plus one per edit, prove that every edit
				// changed the page.
				Assert.Equal(7, lstStates.Count);

				var lstUndone = new List<string>();
				AddState(lstUndone, DescribePage(objLayer));
				// Undo runs until the controller has nothing left, so the last snapshot must be
				// the empty page.
				while (objUndo.CanUndo)
				{
					objUndo.Undo();
					AddState(lstUndone, DescribePage(objLayer));
				}
				// Enumerable.Reverse returns a reversed sequence; List<T>.Reverse would reverse
				// lstStates in place and return nothing.
				Assert.Equal(Enumerable.Reverse(lstStates), lstUndone);

				var lstRedone = new List<string>();
				AddState(lstRedone, DescribePage(objLayer));
				// Redo runs until nothing is left, so the last snapshot must equal the state after
				// the delete.
				while (objUndo.CanRedo)
				{
					objUndo.Redo();
					AddState(lstRedone, DescribePage(objLayer));
				}
				Assert.Equal(lstStates, lstRedone);
			});
		}
	}
}
