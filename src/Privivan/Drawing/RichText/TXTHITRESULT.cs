/*
 * Hit-test outcomes numbered 0 to 3, from NOHIT through HIT.
 */
namespace Privivan.Drawing.RichText
{
    public enum TXTHITRESULT : uint
    {
        TXTHITRESULT_NOHIT,
        TXTHITRESULT_TRANSPARENT,
        TXTHITRESULT_CLOSE,
        TXTHITRESULT_HIT
    }
}
