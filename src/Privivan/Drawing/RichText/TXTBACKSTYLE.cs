/*
 * Background styles, where transparent is 0 and opaque is 1.
 */
namespace Privivan.Drawing.RichText
{
    public enum TXTBACKSTYLE : uint
    {
        TXTBACK_TRANSPARENT,
        TXTBACK_OPAQUE
    }
}
