/*
 * Holds one date and pen; Draw puts a vertical marker there.
 */
using System;
using System.Drawing;

namespace Privivan.Ui.Forms
{
	public class TimelineLine
	{
		public TimelineLine()
		{
		}
		public DateTime DateTime { get; set; }
		public Pen Pen { get; set; }
	}
}
