/*
 * Chooses which resource string variant an enum value is rendered with.
 */
namespace Privivan.Resource
{
    public enum EStringResourceOptions : byte
    {
        None,
        Default = None,

        Plural,
        FriendlyName
    }
}
