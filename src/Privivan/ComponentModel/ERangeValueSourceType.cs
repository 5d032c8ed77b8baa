/*
 * Says whether a range bound is a literal value or comes from a method or a property.
 */
namespace Privivan.ComponentModel
{
    //--------------------------------------------------------------------------------
    public enum ERangeValueSourceType : byte
    {
        Value = 0,
        Method = 1,
        Property = 2,
    }
}
