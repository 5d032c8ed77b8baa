/*
 * Breadcrumb name for the flow item collection, adding no behaviour.
 */
namespace Privivan.Ui.Forms
{
    public class BreadCrumbItemCollection : FlowItemCollection
    {
        public BreadCrumbItemCollection()
            : base()
        {
            // Nothing to do.
        }
    }
}
