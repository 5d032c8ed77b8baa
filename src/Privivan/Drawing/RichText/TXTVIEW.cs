/*
 * View states, where active is 0 and inactive is -1.
 */
namespace Privivan.Drawing.RichText
{
    public enum TXTVIEW
    {
        TXTVIEW_ACTIVE,
        TXTVIEW_INACTIVE = -1
    }
}
