/*
 * A list of load results that returns true for the base list's DisposeItems flag and false for its
 * AllowNull flag.
 */
namespace Privivan.Ui.EntityModel.Forms
{
    using Privivan.Collections;

    public class RendazoAsyncLoadResultCollection : ListBase<RendazoAsyncLoadResult>
    {
        public RendazoAsyncLoadResultCollection()
        {
        }

        protected override bool DisposeItems
        {
            get { return true; }
        }

        protected override bool AllowNull
        {
            get { return false; }
        }
    }
}
