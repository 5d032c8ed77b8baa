/*
 * Picks the edit control: Textbox is 0, Checkbox2 is 1 and Checkbox3 is 2.
 */
namespace Privivan.Reflection
{
    //--------------------------------------------------------------------------------
    public enum EEditControlType : byte
    {
        Textbox = 0,

        Checkbox2,
        Checkbox3
    }
}
