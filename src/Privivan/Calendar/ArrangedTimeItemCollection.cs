/*
 * A List of ArrangedTimeItem with no behaviour of its own; its three constructors forward to
 * List's empty, capacity and copy-from-sequence constructors.
 */
using System.Collections.Generic;

namespace Privivan.Calendar
{
    public class ArrangedTimeItemCollection : List<ArrangedTimeItem>
    {
        public ArrangedTimeItemCollection()
        {

        }

        public ArrangedTimeItemCollection(int intCapacity) : base(intCapacity)
        {

        }

        public ArrangedTimeItemCollection(IEnumerable<ArrangedTimeItem> objItems) : base(objItems)
        {

        }
    }
}
