/*
 * Selections that Draw paints in list order, so later entries cover earlier ones. The copying
 * constructor takes only concrete TimelineSelection items.
 */
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
	public class TimelineSelectionCollection : List<ITimelineSelection>
	{
		public TimelineSelectionCollection()
		{
		}
		public TimelineSelectionCollection(int intCapacity)
			: base(intCapacity)
		{
		}
		public TimelineSelectionCollection(IEnumerable<TimelineSelection> objItems)
			: base(objItems)
		{
		}
	}
}
