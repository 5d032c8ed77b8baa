namespace Privivan.Ui
{
    /// <summary>
    /// Raised by a <see cref="UIManager"/> when one of its transactions closes; Committed tells a
    /// commit from a cancel.
    /// </summary>
    public class UITransactionCloseEventArgs : UITransactionEventArgs
    {
        public UITransactionCloseEventArgs(UITransaction objTransaction, bool bCommitted)
            : base(objTransaction)
        {
            Committed = bCommitted;
        }

        public bool Committed
        {
            get;
            private set;
        }
    }
}
