/*
 * A list of the markers that the renderer's Draw reads. The constructors pass a capacity or
 * initial items straight to List.
 */
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
	public class TimelineLineCollection : List<TimelineLine>
	{
		public TimelineLineCollection()
		{
		}
		public TimelineLineCollection(int intCapacity)
			: base(intCapacity)
		{
		}
		public TimelineLineCollection(IEnumerable<TimelineLine> objItems)
			: base(objItems)
		{
		}
	}
}
