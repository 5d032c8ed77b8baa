/*
 * Records where a context menu was opened on a shape page view. It holds the view, the drop-target
 * element found there if any, that spot in client coordinates as floats, and the control location
 * in whole pixels.
 */
using System.ComponentModel;
using System.Drawing;
using Privivan.Drawing;

#nullable enable

namespace Privivan.Diagram
{
	public sealed class ContextMenuStripDropTargetLocation
	{
		public ContextMenuStripDropTargetLocation(ShapePageView objPageView, IDropTargetElement? objDropTarget, in PointF pntDropTargetClientLocation, in Point pntControlLocation)
		{
			PageView = objPageView;
			DropTarget = objDropTarget;
			DropTargetClientLocation = pntDropTargetClientLocation;
			ControlLocation = pntControlLocation;
		}

		public ShapePageView PageView { get; private set; }

		public IDropTargetElement? DropTarget { get; private set; }

		/// <summary>
		/// Tells component-model consumers such as property grids to convert this value with
		/// PointFConverter.
		/// </summary>
		[TypeConverter(typeof(PointFConverter))]
		public PointF DropTargetClientLocation { get; private set; }

		public Point ControlLocation { get; private set; }
	}
}
