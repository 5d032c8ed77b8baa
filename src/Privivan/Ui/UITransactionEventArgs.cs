using System;

namespace Privivan.Ui
{
    /// <summary>
    /// Raised by a <see cref="UIManager"/> when one of its transactions opens.
    /// </summary>
    public class UITransactionEventArgs : EventArgs
    {
        public UITransactionEventArgs(UITransaction objTransaction)
        {
            Transaction = objTransaction;
        }

        public UITransaction Transaction
        {
            get;
            private set;
        }
    }
}
