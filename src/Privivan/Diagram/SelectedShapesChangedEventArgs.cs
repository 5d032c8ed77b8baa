/*
 * Event data carrying the selected shape collection after the selection changes.
 */
using System;

namespace Privivan.Diagram {
	public class SelectedShapesChangedEventArgs : EventArgs {
		public SelectedShapesChangedEventArgs( SelectedShapeCollection objSelected ) {
			SelectedShapes = objSelected;
		}

		public SelectedShapeCollection SelectedShapes { get; private set; }
	}
}
