using Privivan.Collections;

namespace Privivan.Ui
{
    /// <summary>
    /// Stack of the transactions a view keeps open, innermost on top. It owns them: disposing the
    /// stack disposes the transactions still open, which cancels them.
    /// </summary>
    public class UITransactionStack : StackBase<UITransaction>
    {
        public UITransactionStack()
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
