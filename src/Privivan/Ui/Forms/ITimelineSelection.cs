/*
 * A timeline selection holds settable start and end times and paints itself into a given
 * rectangle.
 */
using System;
using System.Drawing;

namespace Privivan.Ui.Forms {
	public interface ITimelineSelection {
		DateTime StartDateTime { get; set; }
		DateTime EndDateTime { get; set; }
		void FillRectangle( Graphics objGraphics, RectangleF rcRectangle );
	}

}
