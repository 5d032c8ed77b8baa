/*
 * Four byte-sized UI serialization visibility levels; Hidden is zero, so it is the default.
 */
namespace Privivan.Ui.Serialization
{
    public enum EUISerializationVisibility : byte
    {
        Hidden = 0,

        Visible = 1,

        Content = 2,

        Id = 3
    }
}
