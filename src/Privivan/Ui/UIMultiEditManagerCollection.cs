using Privivan.Collections;

namespace Privivan.Ui
{
    /// <summary>
    /// Keeps multi-edit managers that are no longer in use until their owner goes; disposing the
    /// collection disposes them.
    /// </summary>
    public class UIMultiEditManagerCollection : ListBase<UIMultiEditManager>
    {
        public UIMultiEditManagerCollection()
        {
        }

        protected override bool AllowNull
        {
            get { return false; }
        }

        protected override bool DisposeItems
        {
            get { return true; }
        }
    }
}
