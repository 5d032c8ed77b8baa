/*
 * Edit mode of an editable object: None (0) or Commited (1).
 */
namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    public enum EUIEditableObjectEditMode : byte
    {
        None = 0,

        Commited,
    }
}
