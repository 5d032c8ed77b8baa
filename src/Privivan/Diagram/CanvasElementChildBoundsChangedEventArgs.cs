/*
 * Event data for a bounds change on a child canvas element, carrying the affected child along with
 * the change type.
 */
namespace Privivan.Diagram {
	public class CanvasElementChildBoundsChangedEventArgs : CanvasElementBoundsChangedEventArgs {
		public CanvasElementChildBoundsChangedEventArgs( CanvasElement objChild, ECanvasElementBoundsChangedType intType )
			: base( intType ) {
			Child = objChild;
		}

		public CanvasElement Child { get; private set; }
	}
}
