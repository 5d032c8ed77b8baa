/*
 * Transaction state: Recording (0), then Committed or Canceled.
 */
namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    public enum EUITransactionState : byte
    {
        Recording = 0,
        Committed,
        Canceled,
    }
}
