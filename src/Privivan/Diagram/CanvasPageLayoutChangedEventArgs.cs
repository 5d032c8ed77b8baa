/*
 * Event data that carries the CanvasPageLayer whose layout changed; the layer is fixed at
 * construction.
 */
using System;

namespace Privivan.Diagram
{
	public class CanvasPageLayoutChangedEventArgs
		: EventArgs
	{
		public CanvasPageLayoutChangedEventArgs(
			CanvasPageLayer objPageLayer)
		{
			this.PageLayer = objPageLayer;
		}

		public CanvasPageLayer PageLayer { get; private set; }
	}
}
