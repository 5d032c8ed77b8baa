/*
 * Base for layouts whose Arrange positions the items within a canvas rectangle and returns a
 * rectangle.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Privivan.Drawing
{
	public abstract class LayoutEngine
	{
		protected LayoutEngine()
		{
		}

		public abstract RectangleF Arrange<TArrangableItem>(IList<TArrangableItem> objItems, RectangleF rcCanvasRectangle) where TArrangableItem : IArrangableItem;
	}
}
