/*
 * Edit-style values, where 0 means none and 1 marks a dialog.
 */
namespace Privivan.Drawing.RichText
{
    public enum TXES : uint
    {
        TXES_NONE = 0,
        TXES_ISDIALOG = 1
    }
}
