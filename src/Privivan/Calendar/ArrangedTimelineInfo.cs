/*
 * Holds a column total and a list of ArrangedTimeItem entries. The list is created on the first
 * read of Items with room for ten entries, so Items never returns null and callers can fill it
 * directly.
 */
using System;

namespace Privivan.Calendar
{
    public class ArrangedTimelineInfo
    {
        private ArrangedTimeItemCollection m_objItems;

        public ArrangedTimelineInfo()
        {

        }

        public ArrangedTimelineInfo(int intTotalColumns)
        {
            TotalColumns = intTotalColumns;
        }

        public ArrangedTimeItemCollection Items
        {
            get
            {
                if (m_objItems == null)
                {
                    m_objItems = new ArrangedTimeItemCollection(10);
                }
                return m_objItems;
            }
        }

        public Int32 TotalColumns { get; set; }
    }
}
