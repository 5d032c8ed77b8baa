namespace Privivan.Collections
{
    /// <summary>
    /// An item that has a name to show for it.
    /// </summary>
    public interface INamedItem
    {
        string Name { get; }
    }
}
