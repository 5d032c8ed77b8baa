/*
 * Carries the data for a change of a shape's in-place editor: the page view it happens in, the
 * editor and the change state, all set once by the constructor.
 */
namespace Privivan.Diagram {
	public class ShapeInPlaceEditorChangingEventArgs: System.EventArgs {
		public ShapeInPlaceEditorChangingEventArgs(ShapePageView objPageView, Privivan.Diagram.Shapes.ShapeInPlaceEditor objEditor, EShapeInPlaceEditorChangeState intState) {
			PageView = objPageView;
			Editor = objEditor;
			State = intState;
		}

		public ShapePageView PageView {
			get;
			private set;
		}

		public Privivan.Diagram.Shapes.ShapeInPlaceEditor Editor {
			get;
			private set;
		}

		public EShapeInPlaceEditorChangeState State {
			get;
			private set;
		}
	}
}
