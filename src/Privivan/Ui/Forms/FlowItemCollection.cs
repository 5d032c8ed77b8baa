/*
 * A List of IFlowItem entries that adds no behavior beyond List.
 */
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
    public class FlowItemCollection : List<IFlowItem>
    {
        public FlowItemCollection()
        {

        }
    }
}
