/*
 * Transaction options: Required (0) is the default value, then RequiresNew and Suppress.
 */
namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    public enum EUITransactionOptions : byte
    {
        Required = 0,
        RequiresNew,
        Suppress,
    }
}
