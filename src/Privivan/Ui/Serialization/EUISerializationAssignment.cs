/*
 * Byte-sized choice of reference or value assignment for UI serialization; ByReference is the
 * default value.
 */
namespace Privivan.Ui.Serialization
{
    public enum EUISerializationAssignment : byte
    {
        ByReference = 0,

        ByValue = 1
    }
}
