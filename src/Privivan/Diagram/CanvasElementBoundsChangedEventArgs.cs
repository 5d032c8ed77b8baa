/*
 * Event data naming which kind of bounds change happened to a canvas element.
 */
using System;

namespace Privivan.Diagram {
	public class CanvasElementBoundsChangedEventArgs : EventArgs {
		public CanvasElementBoundsChangedEventArgs( ECanvasElementBoundsChangedType intType ) {
			BoundsChangedType = intType;
		}

		public ECanvasElementBoundsChangedType BoundsChangedType { get; private set; }
	}
}
